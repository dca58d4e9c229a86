using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Obtanix.Sid.Descriptors
{
    /// <summary>
    /// A settings group: the names of the parameters and lookup tables that are its members.
    /// </summary>
    public class GroupDescriptor
    {
        private readonly string name;

        internal GroupDescriptor(XElement element)
        {
            name = (string)element.Attribute("Name");
            ParameterNames = element.Elements("Member").Select(e => new ParameterName((string)e.Attribute("Name"))).ToList();
        }

        public IEnumerable<ParameterName> ParameterNames { get; }

        public override string ToString()
        {
            return name;
        }
    }
}
