/*
 * Tests that run single settings through the check the ParameterCheckFactory makes for each SID
 * descriptor, then read the target values back. Each test builds a SettingsAccess from source
 * texts or objects, calls Convert once per setting name, and asserts on TargetSettings. Several
 * conversions can share one SettingsAccess, so they all write into the same target. Map entries
 * reach Convert as a list already filtered to the setting being converted.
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
using Xunit;

namespace SidAnalyzer.Tests
{
    public class ConversionTests
    {
        private readonly SidDocumentwSettingsGroup sid = TestSid.Open();

        /// <summary>
        /// Source settings from "name=value" texts, as a settings file holds them.
        /// </summary>
        private static SettingsAccess Source(params string[] settings)
        {
            // ToDictionary throws on a repeated setting name, so each name may appear once per
            // call; values stay strings, as they are read from a settings file.
            return new SettingsAccess(settings.Select(setting => setting.Split('=')).ToDictionary(pair => pair[0], pair => (object)pair[1]));
        }

        /// <summary>
        /// Converts one setting as a caller does: the factory's check for its descriptor, then Convert.
        /// </summary>
        private ConversionMessages Convert(SettingsAccess settings, string name, string settingsGroup = "User Configuration", List<ConversionElement> mapData = null)
        {
            // Parameters are looked up first and lookup tables only when the name is no parameter,
            // so "Curve" reaches the table descriptor.
            IParameterDescriptor descriptor = (IParameterDescriptor)sid.ParameterDescriptors[name] ?? (IParameterDescriptor)sid.LookupTableDescriptors[name];
            ConversionMessages messages = new ConversionMessages();
            ((ParameterConversion)new ParameterCheckFactory(sid).Create(descriptor)).Convert(settings, messages, new ConverterData(settingsGroup, false), mapData);
            // The messages are returned so tests can check warnings and errors; the target values
            // land in the SettingsAccess that was passed in.
            return messages;
        }

        private static string Target(SettingsAccess settings, string name)
        {
            // Invariant culture keeps numbers such as 0.5 written with a point on any machine.
            return settings.TargetBasicSetting(name).Value.ToString(CultureInfo.InvariantCulture);
        }

        [Fact]
        public void PlainNumericIsClampedDefaultedOrRemovedOutsideTheGroup()
        {
            SettingsAccess settings = Source("Pump.Pressure=300", "Service.Interval=20");
            Convert(settings, "Pump.Pressure");
            Convert(settings, "Service.Interval");
            // 300 is above the range and is clamped to 250.
            Assert.Equal("250", Target(settings, "Pump.Pressure"));
            // Service.Interval belongs only to Pump Setup and Service, not to User Configuration,
            // so it is dropped from the target.
            Assert.False(settings.TargetSettings.ContainsKey("Service.Interval"));

            settings = Source();
            Convert(settings, "Pump.Pressure");
            // Nothing in the source, so the SID default of 100 is written.
            Assert.Equal("100", Target(settings, "Pump.Pressure"));

            // In the source, but the map's source setting is missing: the default is written.
            ConversionElement missingSource = new ConversionElement();
            missingSource.SourceParameter.Name = "Old.Pressure";
            settings = Source("Pump.Pressure=80");
            Convert(settings, "Pump.Pressure", mapData: new List<ConversionElement> { missingSource });
            // The source's own Pump.Pressure=80 is not used once a map entry names another source
            // setting.
            Assert.Equal("100", Target(settings, "Pump.Pressure"));
        }

        [Fact]
        public void CalculatedParameterWritesItsBaseParameter()
        {
            SettingsAccess settings = Source();
            Convert(settings, "Pump.Speed.Percent");
            Assert.Equal("1500", Target(settings, "Pump.Speed"));
            // Converting the calculated parameter writes its base parameter, Pump.Speed, at 1500;
            // the calculated name itself never reaches the target.
            Assert.False(settings.TargetSettings.ContainsKey("Pump.Speed.Percent"));
        }

        [Fact]
        public void EnumerationKeepsNamesAndReplacesValuesOutOfRangeWithAWarning()
        {
            SettingsAccess settings = Source("Pump.Mode=Manual");
            Assert.False(Convert(settings, "Pump.Mode").ContainsMessages);
            // A valid enumeration name is copied unchanged and produces no messages.
            Assert.Equal("Manual", Target(settings, "Pump.Mode"));

            settings = Source("Pump.Mode=7");
            IUserMessages messages = Convert(settings, "Pump.Mode");
            Assert.Equal("Auto", Target(settings, "Pump.Mode"));
            Assert.Equal(1, messages.WarningCount);
            Assert.Equal(0, messages.ErrorCount);
            // 7 names no member of Pump.Mode, so the default Auto is written with one warning and
            // no error.
            Assert.Equal("Pump.Mode: 7 was out of range and is set to Auto.", ((ConversionMessages)messages).Warnings.Single());

            // Not in the source, and no mapping matches the source value: the default is written.
            ConversionElement modeMap = new ConversionElement();
            modeMap.SourceParameter.Name = "Old.Mode";
            modeMap.Action.Type = ActionElementTypes.MapEnumeration;
            modeMap.Mappings.List.Add(new MappingElement { SourceValue = "0", TargetValue = "Off" });
            settings = Source("Old.Mode=5");
            Convert(settings, "Pump.Mode", mapData: new List<ConversionElement> { modeMap });
            // Old.Mode=5 has no mapping; the only mapping is for 0.
            Assert.Equal("Auto", Target(settings, "Pump.Mode"));
        }

        [Fact]
        public void BitFieldWritesTheParameterAndEachField()
        {
            SettingsAccess settings = Source("Pump.Options=6", "Pump.Options-Enable=False");
            Convert(settings, "Pump.Options");
            // The whole parameter keeps the source value 6, and Enable keeps its source False.
            Assert.Equal("6", Target(settings, "Pump.Options"));
            Assert.Equal("False", Target(settings, "Pump.Options-Enable"));
            // Fields missing from the source take their bit of the initial value 5.
            Assert.Equal("False", Target(settings, "Pump.Options-Alarm"));
            Assert.Equal("True", Target(settings, "Pump.Options-Log"));
        }

        [Fact]
        public void StringIsCopied()
        {
            SettingsAccess settings = Source("Pump.Label=Aux pump");
            Convert(settings, "Pump.Label");
            Assert.Equal("Aux pump", Target(settings, "Pump.Label"));
        }

        [Fact]
        public void LookupTableIsRebuiltFromItsElementsOrKeptFromTheSource()
        {
            SettingsAccess settings = Source("Curve.X1=20", "Curve.X2=10", "Curve.Y1=5", "Curve.Y2=20");
            Convert(settings, "Curve", "Pump Setup");
            LookupTableSetting table = (LookupTableSetting)settings.TargetSettings["Curve"];
            // Y1=5 and Y2=20 become the output values 0.5 and 2.
            Assert.Equal(new[] { "0.5", "2" }, table.OutputValues.Select(value => value.ToString(CultureInfo.InvariantCulture)));
            // Not increasing: the index array takes its elements' initial values.
            Assert.Equal(new[] { "0", "100" }, table.IndexValues["Curve.X"].Select(value => value.ToString(CultureInfo.InvariantCulture)));

            LookupTableSetting sourceTable = new LookupTableSetting(new IConvertible[] { 1 }, new Dictionary<string, IEnumerable<IConvertible>>());
            settings = new SettingsAccess(new Dictionary<string, object> { ["Curve"] = sourceTable });
            Convert(settings, "Curve", "Pump Setup");
            // A source entry that is already a LookupTableSetting object is kept as the same
            // instance, not rebuilt.
            Assert.Same(sourceTable, settings.TargetSettings["Curve"]);
        }

        [Fact]
        public void MapEntriesSetConstantsCopyAndMapValuesAndOverrideDefaults()
        {
            const string mapXml = @"<SettingsConversionMap>
  <Conversion><TargetParameter Name='Pump.Pressure'/><Action Type='Constant' ConstantValue='42'/></Conversion>
  <Conversion><SourceParameter Name='Old.Label'/><TargetParameter Name='Pump.Label'/><Action Type='MapValue'/></Conversion>
  <Conversion><SourceParameter Name='Old.Mode'/><TargetParameter Name='Pump.Mode'/><Action Type='MapEnumeration'/>
    <Mappings><Mapping SourceValue='0' TargetValue='Off'/><Mapping SourceValue='1' TargetValue='Manual'/></Mappings></Conversion>
  <Conversion><SourceParameter Name='Old.X1'/><TargetParameter Name='Curve.X1'/><Action Type='MapValue'/><Default FromSid='No' OverrideValue='7'/></Conversion>
</SettingsConversionMap>";
            // XmlSerializer reads the map; entries with no SourceParameter, Mappings or Default
            // still get the empty parts ConversionElement creates.
            SettingsConversionMap map = (SettingsConversionMap)new XmlSerializer(typeof(SettingsConversionMap)).Deserialize(new StringReader(mapXml));
            SettingsAccess settings = Source("Pump.Pressure=80", "Pump.Mode=Off", "Old.Label=Spare pump", "Old.Mode=1");
            foreach (string name in new[] { "Pump.Pressure", "Pump.Label", "Pump.Mode", "Curve.X1" })
            {
                // Each conversion receives only the entries whose target is the setting converted,
                // and all four write into the same settings.
                Convert(settings, name, mapData: map.Conversions.Where(entry => entry.TargetParameter.Name == name).ToList());
            }
            // The Constant entry wins over the source's Pump.Pressure=80.
            Assert.Equal("42", Target(settings, "Pump.Pressure"));
            Assert.Equal("Spare pump", Target(settings, "Pump.Label"));
            // Old.Mode=1 maps to Manual, and the value 2 is written, which is Manual's number in
            // the Pump.Mode enumeration.
            Assert.Equal("2", Target(settings, "Pump.Mode"));
            // Old.X1 is not in the source, and FromSid "No" makes the default the override value
            // 7.
            Assert.Equal("7", Target(settings, "Curve.X1"));
        }
    }
}
