/*
 * Describes a primitive type by its TypeCode and handles its values as text. Numeric values are
 * parsed as double for comparison and conversion, while string values are compared ordinally.
 * Default range limits come from the primitive type's MinValue and MaxValue fields, read by
 * reflection; IsRangeConstrained compares a parameter's limits against those defaults. On a
 * stream, every value is written and read as a length-prefixed UTF-8 string, whatever its type.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using Obtanix.Utility;

namespace Obtanix.Sid.Descriptors
{
    /// <summary>
    /// A primitive data type, named by its TypeCode. The other data types derive from it.
    /// </summary>
    public class DataTypeDescriptor : IBasicDataTypeDescriptor
    {
        public DataTypeDescriptor(TypeCode typeCode)
        {
            TypeCode = typeCode;
        }

        public TypeCode TypeCode { get; }

        /// <summary>
        /// TypeCodes not listed here, such as String, DateTime and Object, have size 0.
        /// </summary>
        public int ByteCount
        {
            get
            {
                switch (TypeCode)
                {
                    case TypeCode.Boolean: case TypeCode.SByte: case TypeCode.Byte: return 1;
                    case TypeCode.Char: case TypeCode.Int16: case TypeCode.UInt16: return 2;
                    case TypeCode.Int32: case TypeCode.UInt32: case TypeCode.Single: return 4;
                    case TypeCode.Int64: case TypeCode.UInt64: case TypeCode.Double: return 8;
                    case TypeCode.Decimal: return 16;
                    default: return 0;
                }
            }
        }

        public bool SupportsTextSearch => TypeCode == TypeCode.String;

        public RangeLimitDescriptor DefaultMinimumRangeLimit()
        {
            return DefaultRangeLimit("MinValue");
        }

        public RangeLimitDescriptor DefaultMaximumRangeLimit()
        {
            return DefaultRangeLimit("MaxValue");
        }

        /// <summary>
        /// The primitive's MinValue or MaxValue; none for strings.
        /// </summary>
        private RangeLimitDescriptor DefaultRangeLimit(string fieldName)
        {
            // For Int16 this reads System.Int16.MinValue, giving "-32768". System.String has no
            // MinValue or MaxValue field, so GetField returns null and the result is null.
            object limit = Type.GetType("System." + TypeCode).GetField(fieldName)?.GetValue(null);
            return limit == null ? null : new RangeLimitDescriptor(new TextValue(Convert.ToString(limit, CultureInfo.InvariantCulture)));
        }

        public IConvertible ConvertToPrimitive(TextValue value)
        {
            if (TypeCode == TypeCode.String)
            {
                return value.ToString();
            }
            // The text is parsed as a double before being changed to the target type, so "2.5"
            // becomes 2 for Int32 because Convert rounds half to even. A value outside the target
            // type's range throws OverflowException.
            return (IConvertible)Convert.ChangeType(value.AsDouble(), TypeCode, CultureInfo.InvariantCulture);
        }

        public int Compare(TextValue value1, TextValue value2)
        {
            if (TypeCode == TypeCode.String)
            {
                return string.CompareOrdinal(value1.ToString(), value2.ToString());
            }
            // Comparing as double ranks "10" above "9", whereas an ordinal string comparison would
            // put it below.
            return value1.AsDouble().CompareTo(value2.AsDouble());
        }

        public TextValue CreateValue(string value)
        {
            return new TextValue(value);
        }

        public bool CanParse(TextValue inputValue)
        {
            // NumberStyles.Any also accepts forms such as "1,000", "(5)" and "1e3".
            return TypeCode == TypeCode.String || double.TryParse(inputValue.ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out double _);
        }

        /// <summary>
        /// True for a value the user may still be typing: empty, a lone sign, or one that parses.
        /// </summary>
        public bool IsPartialInputValid(TextValue inputValue)
        {
            return inputValue.ToString() == "" || inputValue.ToString() == "-" || CanParse(inputValue);
        }

        /// <summary>
        /// True when the limits narrow the data type's own range.
        /// </summary>
        public bool IsRangeConstrained(RangeLimitDescriptor minimum, RangeLimitDescriptor maximum)
        {
            RangeLimitDescriptor defaultMinimum = DefaultMinimumRangeLimit();
            RangeLimitDescriptor defaultMaximum = DefaultMaximumRangeLimit();
            // For Byte with limits 0 and 200, the minimum equals the default, but the maximum is
            // below 255, so the result is true. For strings both defaults are null, so the result
            // is always false.
            return (minimum != null && defaultMinimum != null && Compare(minimum.ConstantValue, defaultMinimum.ConstantValue) > 0) ||
                   (maximum != null && defaultMaximum != null && Compare(maximum.ConstantValue, defaultMaximum.ConstantValue) < 0);
        }

        public void WriteValueToStream(TextValue value, DataStream dataStream)
        {
            // The writer leaves dataStream open. Write(string) puts a 7-bit-encoded length before
            // the UTF-8 bytes, and ReadValueFromStream reads the value back in that same format.
            using (BinaryWriter writer = new BinaryWriter(dataStream, Encoding.UTF8, true))
            {
                writer.Write(value.ToString());
            }
        }

        public TextValue ReadValueFromStream(DataStream dataStream)
        {
            using (BinaryReader reader = new BinaryReader(dataStream, Encoding.UTF8, true))
            {
                return new TextValue(reader.ReadString());
            }
        }

        public void WriteServlinkTypeIdToStream(DataStream dataStream)
        {
            // Writes the TypeCode's enum value as a single byte, for example 9 for Int32.
            dataStream.WriteByte((byte)TypeCode);
        }
    }
}
