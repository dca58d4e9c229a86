using System.Xml.Serialization;

namespace Obtanix.SidParameterMapper
{
    /// <summary>
    /// What the map entry does: set a constant, copy a value or map enumeration values.
    /// </summary>
    public class ActionElement
    {
        [XmlAttribute]
        public ActionElementTypes Type;

        [XmlAttribute]
        public string ConstantValue;
    }
}
