using System.Xml.Linq;

namespace Obtanix.Sid.Descriptors
{
    /// <summary>
    /// How a value is calculated: value * Scale + Offset, from the parameter it names, if any.
    /// </summary>
    public class ExpressionDescriptor
    {
        private readonly double scale;
        private readonly double offset;

        /// <summary>
        /// A null element gives the identity.
        /// </summary>
        internal ExpressionDescriptor(XElement element)
        {
            string parameterName = (string)element?.Attribute("Parameter");
            ParameterName = parameterName == null ? null : new ParameterName(parameterName);
            scale = (double?)element?.Attribute("Scale") ?? 1;
            offset = (double?)element?.Attribute("Offset") ?? 0;
        }

        public ParameterName ParameterName { get; }

        public double Evaluate(TextValue value)
        {
            return value.AsDouble() * scale + offset;
        }
    }
}
