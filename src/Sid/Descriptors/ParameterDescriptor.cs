using System;
using System.Linq;
using System.Xml.Linq;

namespace Obtanix.Sid.Descriptors
{
    /// <summary>
    /// One parameter of a SID document, read from its Parameter element, or one array of a lookup
    /// table, read from its IndexArray or OutputArray element.
    /// </summary>
    public class ParameterDescriptor : IParameterDescriptor
    {
        internal ParameterDescriptor(XElement element, string name)
        {
            Name = new ParameterName(name);
            DataTypeDescriptor = CreateDataType(element);
            Minimum = CreateRangeLimit(element.Attribute("Minimum"));
            Maximum = CreateRangeLimit(element.Attribute("Maximum"));
            InitialValue = element.Attribute("Initial") == null ? null : new TextValue((string)element.Attribute("Initial"));
            IsSetting = (bool?)element.Attribute("Setting") ?? false;
            IsReadOnly = element.Attribute("Access") != null && Enum.Parse<AccessType>((string)element.Attribute("Access")) == AccessType.ReadOnly;
            IsHidden = (bool?)element.Attribute("Hidden") ?? false;
            CommunicationProperties = new CommunicationProperties((uint?)element.Attribute("Handle"));
            IsDerived = element.Element("Expression") != null;
            ExpressionDescriptor = new ExpressionDescriptor(element.Element("Expression"));
        }

        public ParameterName Name { get; }
        public IDataTypeDescriptor DataTypeDescriptor { get; }
        public RangeLimitDescriptor Minimum { get; }
        public RangeLimitDescriptor Maximum { get; }
        public TextValue InitialValue { get; }
        public bool IsSetting { get; }
        public bool IsReadOnly { get; }
        public bool IsHidden { get; }
        public bool SupportsTextSearch => DataTypeDescriptor.SupportsTextSearch;
        public CommunicationProperties CommunicationProperties { get; }

        /// <summary>
        /// The identity when the element has no Expression child.
        /// </summary>
        public ExpressionDescriptor ExpressionDescriptor { get; }

        /// <summary>
        /// True for a parameter calculated from another: partial, gain, rate, scaled, percent or converted.
        /// </summary>
        public bool IsDerived { get; }

        private static RangeLimitDescriptor CreateRangeLimit(XAttribute attribute)
        {
            return attribute == null ? null : new RangeLimitDescriptor(new TextValue(attribute.Value));
        }

        /// <summary>
        /// The Type attribute names a System.TypeCode; the children tell arrays, enumerations and bit fields apart.
        /// </summary>
        private static DataTypeDescriptor CreateDataType(XElement element)
        {
            TypeCode typeCode = Enum.Parse<TypeCode>((string)element.Attribute("Type"));
            if (element.Name != "Parameter")
            {
                return new MultiParameterArrayDescriptor(typeCode, element.Elements("Element")
                    .Select(e => new MultiParamArrayElementDescriptor(new CommunicationProperties((uint?)e.Attribute("Handle")))).ToArray());
            }
            if (element.Element("Element") != null)
            {
                return new EnumeratedIntegerDescriptor(typeCode, new EnumerationDescriptor(element.Elements("Element")
                    .Select(e => new EnumerationDescriptor.EnumerationElement((string)e.Attribute("Name"), (int)e.Attribute("Value"))).ToList()));
            }
            if (element.Element("BitField") != null)
            {
                return new BitFieldsDescriptor(typeCode, element.Elements("BitField").Select(e => new BitFieldDescriptor((string)e.Attribute("Name"))).ToArray());
            }
            return typeCode == TypeCode.String ? new StringDescriptor() : new DataTypeDescriptor(typeCode);
        }
    }
}
