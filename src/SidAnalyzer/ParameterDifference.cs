/*
 * Base for one parameter's difference between an original and another SID specification. The
 * constructor stores both specification strings, the descriptor and its settings group names.
 * ParameterName comes from the descriptor's escaped name, and each subclass supplies its own
 * Notes.
 */
using System.Collections.Generic;
using Obtanix.Sid;

namespace Obtanix.SidAnalyzer
{
    public interface ISidDifference
    {
        string OriginalSidSpecification { get; }
        string OtherSidSpecfication { get; }
        List<string> Notes { get; }
        string ParameterName { get; }
    }

    public abstract class ParameterDifference : ISidDifference
    {
        public string OriginalSidSpecification { get; }
        public string OtherSidSpecfication { get; }
        protected IParameterDescriptor ParameterDescriptor { get; set; }
        protected List<string> SettingsGroupsDescriptors { get; private set; }

        /// <summary>
        /// Dereferences ParameterDescriptor on every read, so a null descriptor throws here.
        /// </summary>
        public string ParameterName => ParameterDescriptor.Name.EscapedName;
        public abstract List<string> Notes { get; }

        protected ParameterDifference(string originalSidSpec, string otherSidSpec,
                                      IParameterDescriptor parameterDescriptor,
                                      List<string> settingsGroupsDescriptors)
        {
            OriginalSidSpecification = originalSidSpec;
            OtherSidSpecfication = otherSidSpec;
            ParameterDescriptor = parameterDescriptor;
            SettingsGroupsDescriptors = settingsGroupsDescriptors;
        }
    }
}
