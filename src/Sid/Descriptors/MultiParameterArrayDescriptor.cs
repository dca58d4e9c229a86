using System;

namespace Obtanix.Sid.Descriptors
{
    /// <summary>
    /// The data type of a lookup table's array, whose elements are parameters of their own.
    /// </summary>
    public class MultiParameterArrayDescriptor : DataTypeDescriptor
    {
        public MultiParameterArrayDescriptor(TypeCode typeCode, MultiParamArrayElementDescriptor[] elementDescriptors) : base(typeCode)
        {
            ElementDescriptors = elementDescriptors;
        }

        public int Size => ElementDescriptors.Length;

        public MultiParamArrayElementDescriptor[] ElementDescriptors { get; }
    }
}
