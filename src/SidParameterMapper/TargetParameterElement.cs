using System.Xml.Serialization;

namespace Obtanix.SidParameterMapper
{
    /// <summary>
    /// The map entry's target parameter; SubName is empty for the whole parameter, else a bit field's name.
    /// </summary>
    public class TargetParameterElement
    {
        [XmlAttribute]
        public string Name;

        [XmlAttribute]
        public string SubName = "";
    }
}
