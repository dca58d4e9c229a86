using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Obtanix.Sid.Descriptors
{
    /// <summary>
    /// A lookup table of a SID document: its index arrays and its output array, whose elements are
    /// parameters of their own.
    /// </summary>
    public class LookupTableDescriptor : IParameterDescriptor
    {
        internal LookupTableDescriptor(XElement element)
        {
            Name = new ParameterName((string)element.Attribute("Name"));
            IsSetting = (bool?)element.Attribute("Setting") ?? false;
            IsHidden = (bool?)element.Attribute("Hidden") ?? false;
            IndexArrayDescriptors = element.Elements("IndexArray").Select(e => new ParameterDescriptor(e, (string)e.Attribute("Name"))).ToList();
            // The output array carries the table's own name, so the table is classified and grouped through it.
            OutputArrayDescriptor = new ParameterDescriptor(element.Element("OutputArray"), Name.ToString());
        }

        public ParameterName Name { get; }
        public bool IsSetting { get; }
        public bool IsHidden { get; }
        public bool SupportsTextSearch => false;
        public IEnumerable<ParameterDescriptor> IndexArrayDescriptors { get; }
        public ParameterDescriptor OutputArrayDescriptor { get; }
    }
}
