using System.Xml.Serialization;

namespace Obtanix.SidParameterMapper
{
    /// <summary>
    /// One entry of a settings conversion map. Each part is created with the entry, so an entry that leaves one out still reads.
    /// </summary>
    public class ConversionElement
    {
        public SourceParameterElement SourceParameter = new SourceParameterElement();
        public TargetParameterElement TargetParameter = new TargetParameterElement();
        public ActionElement Action = new ActionElement();
        public MappingsElement Mappings = new MappingsElement();
        public DefaultElement Default = new DefaultElement();
    }
}
