/*
 * Checks that ParameterCheckFactory.Create picks the check class by the descriptor's
 * classification: one class for each of calculated, plain numeric, enumeration, bit field, string
 * and lookup table. Base and unclassified parameters have no check.
 */
using System.Collections.Generic;
using Obtanix.Sid;
using Obtanix.SidAnalyzer;
using Xunit;

namespace SidAnalyzer.Tests
{
    public class ParameterCheckFactoryTests
    {
        [Fact]
        public void CreatesTheCheckForEachClassification()
        {
            SidDocumentwSettingsGroup sid = TestSid.Open();
            ParameterCheckFactory factory = new ParameterCheckFactory(sid);
            // Parameter lookups are cast to the interface that Create takes.
            IParameterDescriptor Parameter(string name) => (IParameterDescriptor)sid.ParameterDescriptors[name];

            Assert.IsType<CalculatedParameterCheck>(factory.Create(Parameter("Pump.Speed.Percent")));
            Assert.IsType<NotCalculatedParameterCheck>(factory.Create(Parameter("Pump.Pressure")));
            Assert.IsType<EnumeratedParameterCheck>(factory.Create(Parameter("Pump.Mode")));
            Assert.IsType<BitFieldParameterCheck>(factory.Create(Parameter("Pump.Options")));
            Assert.IsType<StringParameterCheck>(factory.Create(Parameter("Pump.Label")));
            LookupTableCheck table = Assert.IsType<LookupTableCheck>(factory.Create((IParameterDescriptor)sid.LookupTableDescriptors["Curve"]));
            // The lookup table check carries the table's name.
            Assert.Equal("Curve", table.ParameterName);
            // Base parameters are converted through their calculated parameter, and other parameters not at all.
            Assert.Throws<KeyNotFoundException>(() => factory.Create(Parameter("Pump.Speed")));
            Assert.Throws<KeyNotFoundException>(() => factory.Create(Parameter("Pump.Hours")));
        }
    }
}
