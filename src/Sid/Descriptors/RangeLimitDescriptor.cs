namespace Obtanix.Sid.Descriptors
{
    /// <summary>
    /// A parameter's minimum or maximum.
    /// </summary>
    public class RangeLimitDescriptor
    {
        public RangeLimitDescriptor(TextValue constantValue)
        {
            ConstantValue = constantValue;
        }

        public TextValue ConstantValue { get; }
    }
}
