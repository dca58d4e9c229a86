using System.Collections.Generic;

namespace Obtanix.Sid.Descriptors
{
    /// <summary>
    /// The named values of an enumerated parameter.
    /// </summary>
    public class EnumerationDescriptor
    {
        public class EnumerationElement
        {
            private readonly string name;

            public EnumerationElement(string name, int value)
            {
                this.name = name;
                Value = value;
            }

            public int Value { get; }

            public override string ToString()
            {
                return name;
            }
        }

        public EnumerationDescriptor(List<EnumerationElement> elements)
        {
            Elements = elements;
        }

        public List<EnumerationElement> Elements { get; }

        /// <summary>
        /// An element's name or an integer's text to its int value.
        /// </summary>
        public int ConvertToPrimitive(TextValue value)
        {
            EnumerationElement element = Elements.Find(e => e.ToString() == value.ToString());
            return element != null ? element.Value : value.AsInt();
        }
    }
}
