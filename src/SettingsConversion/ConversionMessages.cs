/*
 * Collects a conversion's user messages in three separate lists that grow in the order the
 * messages are added. UpdateMessages turns a conversion whose value was corrected into a warning,
 * built from the conversion's name, previous value and converted value.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Obtanix.Sid;
using Obtanix.SidAnalyzer;

namespace Obtanix.SettingsConversion
{
    /// <summary>
    /// The errors, warnings and information that a conversion leaves for the user.
    /// </summary>
    public class ConversionMessages : IUserMessages
    {
        public List<string> Errors { get; } = new List<string>();
        public List<string> Warnings { get; } = new List<string>();
        public List<string> Information { get; } = new List<string>();

        public void AddError(string error)
        {
            Errors.Add(error);
        }

        public void AddWarning(string warning)
        {
            Warnings.Add(warning);
        }

        public void AddInformation(string information)
        {
            Information.Add(information);
        }

        /// <summary>
        /// True as soon as any one of the three lists holds a message.
        /// </summary>
        public bool ContainsMessages => ErrorCount + WarningCount + InformationCount > 0;
        public int ErrorCount => Errors.Count;
        public int WarningCount => Warnings.Count;
        public int InformationCount => Information.Count;
        /// <summary>
        /// Returns an empty string when there are no errors.
        /// </summary>
        public string ErrorsAsString => string.Join(Environment.NewLine, Errors);

        /// <summary>
        /// Warns that the conversion corrected the parameter's value.
        /// </summary>
        public void UpdateMessages(ParameterConversion conversion)
        {
            // Formats with the invariant culture, so decimals use '.', e.g. "Gain: 120.5 was out
            // of range and is set to 100.".
            AddWarning(string.Format(CultureInfo.InvariantCulture, "{0}: {1} was out of range and is set to {2}.",
                conversion.ParameterName, conversion.PreviousValue, conversion.ConvertedValue));
        }
    }
}
