/*
 * Reads the test SID document and checks its header values, descriptor lookups and settings
 * groups. It also checks the base and calculated parameter links, lookups by handle, and each
 * parameter's classification. SelectSettings and CompareSettingsGroups are checked by recording
 * their callbacks in order with RecordingCallback.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Obtanix.Sid;
using Obtanix.Sid.Descriptors;
using Obtanix.SidAnalyzer;
using Xunit;

namespace SidAnalyzer.Tests
{
    public class SidDocumentTests
    {
        private readonly SidDocumentwSettingsGroup sid = TestSid.Open();

        private ParameterDescriptor Parameter(string name) => (ParameterDescriptor)sid.ParameterDescriptors[name];

        [Fact]
        public void ReadsTheDocumentFromAPathAndFromAStream()
        {
            using (Stream stream = File.OpenRead(TestSid.Path))
            {
                SidDocumentwSettingsGroup fromStream = new SidDocumentwSettingsGroup(stream);
                // Reading from a stream yields the same parameter names, in the same order, as
                // reading from the path.
                Assert.Equal(sid.ParameterDescriptors.Keys.Cast<string>(), fromStream.ParameterDescriptors.Keys.Cast<string>());
            }
            Assert.Equal("5418-2000B", sid.Specification);
            Assert.Equal("Pump controller", sid.ApplicationDescription);
            Assert.Equal(4096u, sid.IdentifierAddress);
            Assert.Equal(NonVolatileProtocolType.NonVolatileGroup, sid.NonVolatileProtocol);
            Assert.Equal(new uint[] { 1, 2 }, sid.NonVolatileGroupIds);
            Assert.True(sid.IsMostSignificantByteFirst);
            Assert.False(sid.AllowPartialSettingsCreation);
            Assert.True(sid.SupportsGroups);
            // Arrays are listed with Curve.X before Curve.
            Assert.Equal(new[] { "Curve.X", "Curve" }, sid.ArrayDescriptors.Keys.Cast<string>());
            // The setting parameters in document order, then the setting lookup tables; Pump.Hours is no setting.
            Assert.Equal(sid.ParameterDescriptors.Keys.Cast<string>().Where(name => name != "Pump.Hours").Append("Curve"),
                         sid.Settings.Select(setting => setting.Name.ToString()));

            ParameterDescriptor speed = Parameter("Pump.Speed");
            Assert.Equal("3600", speed.Maximum.ConstantValue.ToString());
            Assert.Equal(1u, speed.CommunicationProperties.ServlinkHandle);
            // Pump.Hours has no initial value and is read-only.
            Assert.Null(Parameter("Pump.Hours").InitialValue);
            Assert.True(Parameter("Pump.Hours").IsReadOnly);
            Assert.True(Parameter("Pump.Label").SupportsTextSearch);
            // Manual's number in the Pump.Mode enumeration is 2.
            Assert.Equal(2, ((EnumeratedIntegerDescriptor)Parameter("Pump.Mode").DataTypeDescriptor).Enumeration.ConvertToPrimitive(new TextValue("Manual")));
        }

        [Fact]
        public void ParameterSettingsGroupsDefaultToUserConfiguration()
        {
            // A parameter in several groups gets all of them; one in no group gets User
            // Configuration.
            Assert.Equal(new[] { "Pump Setup", "Service" }, sid.GetParameterSettingsGroups(Parameter("Service.Interval")));
            Assert.Equal(new[] { "Pump Setup" }, sid.GetParameterSettingsGroups((LookupTableDescriptor)sid.LookupTableDescriptors["Curve"]));
            Assert.Equal(new[] { "User Configuration" }, sid.GetParameterSettingsGroups(Parameter("Pump.Label")));
        }

        [Fact]
        public void FindsBaseAndCalculatedParameters()
        {
            ParameterDescriptor percent = Parameter("Pump.Speed.Percent");
            ParameterDescriptor speed = Parameter("Pump.Speed");
            Assert.Same(speed, sid.GetBaseParameterDescriptor(percent));
            // A parameter with no base parameter is its own base.
            Assert.Same(speed, sid.GetBaseParameterDescriptor(speed));
            Assert.True(sid.HasBaseParameter(percent));
            Assert.False(sid.HasBaseParameter(speed));
            Assert.True(sid.HasCalculatedParameter(speed));
            Assert.False(sid.HasCalculatedParameter(Parameter("Pump.Pressure")));
        }

        [Fact]
        public void FindsParametersByHandle()
        {
            Assert.Same(Parameter("Pump.Mode"), sid.GetParameterDescriptorFromHandle(2));
            Assert.Same(Parameter("Curve.Y2"), sid.GetParameterDescriptorFromHandle(21));
            // An unknown handle gives null.
            Assert.Null(sid.GetParameterDescriptorFromHandle(99));
            // Read-only parameters are not written through their handle.
            Assert.Null(sid.GetParameterDescriptorFromHandle(5));
        }

        [Fact]
        public void ClassifiesEachKindOfParameter()
        {
            Assert.Equal(ParameterDescriptorType.BaseNumeric, sid.GetParameterDescriptorType(Parameter("Pump.Speed")));
            Assert.Equal(ParameterDescriptorType.CalculatedNumeric, sid.GetParameterDescriptorType(Parameter("Pump.Speed.Percent")));
            Assert.Equal(ParameterDescriptorType.NotCalculatedNumeric, sid.GetParameterDescriptorType(Parameter("Pump.Pressure")));
            Assert.Equal(ParameterDescriptorType.Enumeration, sid.GetParameterDescriptorType(Parameter("Pump.Mode")));
            Assert.Equal(ParameterDescriptorType.BitField, sid.GetParameterDescriptorType(Parameter("Pump.Options")));
            Assert.Equal(ParameterDescriptorType.String, sid.GetParameterDescriptorType(Parameter("Pump.Label")));
            Assert.Equal(ParameterDescriptorType.Other, sid.GetParameterDescriptorType(Parameter("Pump.Hours")));
            Assert.Equal(ParameterDescriptorType.LookupTable, sid.GetParameterDescriptorType((LookupTableDescriptor)sid.LookupTableDescriptors["Curve"]));
        }

        [Fact]
        public void SelectSettingsReportsEveryParameterAndLookupTable()
        {
            RecordingCallback callback = new RecordingCallback();
            sid.SelectSettings(callback);
            // Every parameter, including Pump.Hours, which is no setting, and then the Curve table
            // are reported once to ClassifySettings with RangeToCheck.
            Assert.Equal(sid.ParameterDescriptors.Keys.Cast<string>().Append("Curve").Select(name => name + " RangeToCheck"), callback.Heard);
        }

        [Fact]
        public void CompareSettingsGroupsReportsParametersThatChangeGroup()
        {
            // A and B are the same in both documents; only their groups differ.
            const string parameters = "<Parameter Name='A' Handle='1' Type='Int16' Setting='true'/><Parameter Name='B' Handle='2' Type='Int16' Setting='true'/>";
            SidDocumentwSettingsGroups reference = TestSid.Read("<Sid>" + parameters + "<Group Name='G1'><Member Name='A'/><Member Name='B'/></Group></Sid>");
            SidDocument other = TestSid.Read("<Sid>" + parameters + "<Group Name='G2'><Member Name='A'/></Group><Group Name='G1'><Member Name='B'/></Group></Sid>");
            RecordingCallback callback = new RecordingCallback();
            reference.CompareSettingsGroups(other, callback);
            // A moves from G1 to G2 and is reported through the extended ParameterChanged
            // overload; B stays in G1 and is not reported.
            Assert.Equal(new[] { "changed A/A SettingsGroup" }, callback.Heard);
        }
    }
}
