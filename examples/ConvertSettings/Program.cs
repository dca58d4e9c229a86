/*
 * Reads a target SID document, a source settings file and an optional XML map, then converts the
 * settings one target parameter at a time. The source settings are loaded into a SettingsAccess,
 * whose target starts as a copy of the source; each conversion then edits that target through the
 * same ConversionMessages and ConverterData. Once all conversions have run, the program prints the
 * target settings sorted by name, then the collected warnings.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Obtanix.Sid;
using Obtanix.SidAnalyzer;
using Obtanix.SidParameterMapper;
using Obtanix.SettingsConversion;

namespace ConvertSettings
{
    /// <summary>
    /// Converts a settings file of name=value lines into settings for the target SID document, and
    /// prints the target settings and the conversion's warnings.
    /// </summary>
    static class Program
    {
        static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.WriteLine("usage: ConvertSettings <target SID xml> <source settings> [<map xml>] [<settings group>]");
                return 1;
            }
            SidDocumentwSettingsGroup targetSid = new SidDocumentwSettingsGroup(args[0]);
            // Only lines containing '=' are kept, and each is split at its first '=' only, so
            // "Gain = 1=2" gives key "Gain" and value "1=2". A name that appears twice makes
            // ToDictionary throw. Every value is a string, which SettingsAccess stores as a
            // BasicSetting.
            Dictionary<string, object> sourceSettings = File.ReadAllLines(args[1]).Where(line => line.Contains('='))
                .Select(line => line.Split('=', 2)).ToDictionary(pair => pair[0].Trim(), pair => (object)pair[1].Trim());
            List<ConversionElement> mapData = new List<ConversionElement>();
            if (args.Length > 2)
            {
                using (FileStream mapFile = File.OpenRead(args[2]))
                {
                    // Without a map argument, mapData stays empty, so every conversion below
                    // receives null entries.
                    mapData = ((SettingsConversionMap)new XmlSerializer(typeof(SettingsConversionMap)).Deserialize(mapFile)).Conversions;
                }
            }

            SettingsAccess settingsAccess = new SettingsAccess(sourceSettings);
            // The settings group defaults to "User Configuration", and the source file is treated
            // as complete.
            ConverterData converterData = new ConverterData(args.Length > 3 ? args[3] : "User Configuration", false);
            ConversionMessages messages = new ConversionMessages();
            ParameterCheckFactory factory = new ParameterCheckFactory(targetSid);
            foreach (IParameterDescriptor descriptor in targetSid.Settings)
            {
                // A base parameter is converted through its calculated parameter.
                ParameterDescriptorType type = targetSid.GetParameterDescriptorType(descriptor);
                if (type == ParameterDescriptorType.Unknown || type == ParameterDescriptorType.Other || type == ParameterDescriptorType.BaseNumeric)
                {
                    continue;
                }
                // Entries match the descriptor by exact, case-sensitive name; when none match,
                // null is passed instead of an empty list.
                List<ConversionElement> entries = mapData.Where(entry => entry.TargetParameter.Name == descriptor.Name.ToString()).ToList();
                ((ParameterConversion)factory.Create(descriptor)).Convert(settingsAccess, messages, converterData, entries.Count > 0 ? entries : null);
            }

            // Ordinal ordering makes the output order independent of the current culture.
            foreach (KeyValuePair<string, object> setting in settingsAccess.TargetSettings.OrderBy(setting => setting.Key, StringComparer.Ordinal))
            {
                if (setting.Value is LookupTableSetting table)
                {
                    // An output array 1,2 with index array X of 0,10 prints as "T=1,2; X=0,10".
                    Console.WriteLine(setting.Key + "=" + Join(table.OutputValues) + string.Concat(table.IndexValues.Select(index => "; " + index.Key + "=" + Join(index.Value))));
                }
                else
                {
                    // A setting that is not a lookup table is a BasicSetting, because
                    // SettingsAccess creates only those two kinds.
                    Console.WriteLine(setting.Key + "=" + ((BasicSetting)setting.Value).Value.ToString(CultureInfo.InvariantCulture));
                }
            }
            foreach (string warning in messages.Warnings)
            {
                Console.WriteLine("warning: " + warning);
            }
            return 0;
        }

        static string Join(IEnumerable<IConvertible> values)
        {
            return string.Join(",", values.Select(value => value.ToString(CultureInfo.InvariantCulture)));
        }
    }
}
