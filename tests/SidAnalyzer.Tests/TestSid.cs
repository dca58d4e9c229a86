/*
 * Opens the shared test SID, Pump.sid.xml, from the test output folder or reads a SID from XML
 * text. RecordingCallback turns each difference callback into one text line in Heard, in call
 * order, so tests can compare whole sequences.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Obtanix.Sid;
using Obtanix.SidAnalyzer;

namespace SidAnalyzer.Tests
{
    /// <summary>
    /// The test SID document, Pump.sid.xml, and a callback that records what it is told.
    /// </summary>
    static class TestSid
    {
        /// <summary>
        /// The file must sit in the test output folder beside the assembly.
        /// </summary>
        public static readonly string Path = System.IO.Path.Combine(AppContext.BaseDirectory, "Pump.sid.xml");

        public static SidDocumentwSettingsGroup Open()
        {
            // Each call parses the file again, so a test never sees a document another test has
            // used.
            return new SidDocumentwSettingsGroup(Path);
        }

        public static SidDocumentwSettingsGroup Read(string xml)
        {
            // The XML text is UTF-8 encoded into a memory stream and read by the stream
            // constructor.
            return new SidDocumentwSettingsGroup(new MemoryStream(System.Text.Encoding.UTF8.GetBytes(xml)));
        }
    }

    class RecordingCallback : ISidDifferencesCallbackExtended
    {
        /// <summary>
        /// Lines are added in the order the callbacks arrive.
        /// </summary>
        public readonly List<string> Heard = new List<string>();

        public void ParameterRemoved(IParameterDescriptor otherParameterDescriptor) { Heard.Add("removed " + otherParameterDescriptor.Name); }
        public void ParameterAdded(IParameterDescriptor referenceParameterDescriptor) { Heard.Add("added " + referenceParameterDescriptor.Name); }
        public void ParameterChanged(IParameterDescriptor referenceParameterDescriptor, IParameterDescriptor otherParameterDescriptor, IEnumerable<ParameterDifferenceType> differences)
        {
            // Differences are joined with commas, using the enum member names.
            Heard.Add("changed " + referenceParameterDescriptor.Name + " " + string.Join(",", differences));
        }
        public void ParameterChanged(IParameterDescriptor referenceParameterDescriptor, IParameterDescriptor otherParameterDescriptor, IEnumerable<ParameterDifferenceTypeExtended> differences)
        {
            // The extended overload writes "reference/other", which tells it apart from the other
            // ParameterChanged.
            Heard.Add("changed " + referenceParameterDescriptor.Name + "/" + otherParameterDescriptor.Name + " " + string.Join(",", differences));
        }
        public void ClassifySettings(IParameterDescriptor referenceParameterDescriptor, IEnumerable<ParameterDifferenceTypeExtended> differences)
        {
            // Written with no prefix, as the parameter name and its differences only.
            Heard.Add(referenceParameterDescriptor.Name + " " + string.Join(",", differences));
        }
    }
}
