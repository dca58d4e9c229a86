using System;
using System.Xml.Linq;

namespace Obtanix.Sid.Descriptors
{
    /// <summary>
    /// The data type of a text parameter.
    /// </summary>
    public class StringDescriptor : DataTypeDescriptor
    {
        public StringDescriptor() : base(TypeCode.String) { }
    }

    /// <summary>
    /// A field of a structure parameter.
    /// </summary>
    public class StructureFieldParameterDescriptor : ParameterDescriptor
    {
        internal StructureFieldParameterDescriptor(XElement element, string name) : base(element, name) { }
    }

    // The SID XML format has nothing for the types below; ISidDocument names them, no code calls a
    // member of them, and SidDocument leaves them empty or null.
    public class StructureParameterDescriptor { }

    public class SecurityDescriptor { }

    public class FunctionDescriptor { }

    public class FunctionCommandDescriptor { }
}
