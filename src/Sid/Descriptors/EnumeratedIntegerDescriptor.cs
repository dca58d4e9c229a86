using System;

namespace Obtanix.Sid.Descriptors
{
    /// <summary>
    /// An integer data type whose values have names.
    /// </summary>
    public class EnumeratedIntegerDescriptor : DataTypeDescriptor
    {
        public EnumeratedIntegerDescriptor(TypeCode typeCode, EnumerationDescriptor enumeration) : base(typeCode)
        {
            Enumeration = enumeration;
        }

        public EnumerationDescriptor Enumeration { get; }
    }
}
