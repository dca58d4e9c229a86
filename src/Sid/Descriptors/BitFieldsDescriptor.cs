using System;

namespace Obtanix.Sid.Descriptors
{
    /// <summary>
    /// An integer data type whose bits are named fields; a field's bit is its position in GetFields().
    /// </summary>
    public class BitFieldsDescriptor : DataTypeDescriptor
    {
        private readonly BitFieldDescriptor[] fields;

        public BitFieldsDescriptor(TypeCode typeCode, BitFieldDescriptor[] fields) : base(typeCode)
        {
            this.fields = fields;
        }

        public BitFieldDescriptor[] GetFields()
        {
            return fields;
        }
    }
}
