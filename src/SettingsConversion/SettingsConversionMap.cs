using System.Collections.Generic;
using System.Xml.Serialization;
using Obtanix.SidParameterMapper;

namespace Obtanix.SettingsConversion
{
    /// <summary>
    /// A map file: the entries that say how target settings come from source settings. Read it
    /// with XmlSerializer.
    /// </summary>
    public class SettingsConversionMap
    {
        [XmlElement("Conversion")]
        public List<ConversionElement> Conversions = new List<ConversionElement>();
    }
}
