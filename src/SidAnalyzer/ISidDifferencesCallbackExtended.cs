/*
 * Extends the difference callback with an overload that takes the wider difference kinds, settings
 * groups among them, and with a hook that classifies settings one parameter at a time.
 */
using System.Collections.Generic;
using Obtanix.Sid;

namespace Obtanix.SidAnalyzer
{
    public interface ISidDifferencesCallbackExtended : ISidDifferencesCallback
    {
        void ParameterChanged(IParameterDescriptor referenceParameterDescriptor, IParameterDescriptor otherParameterDescriptor, IEnumerable<ParameterDifferenceTypeExtended> differences);
        void ClassifySettings(IParameterDescriptor referenceParameterDescriptor, IEnumerable<ParameterDifferenceTypeExtended> differences);
    }
}
