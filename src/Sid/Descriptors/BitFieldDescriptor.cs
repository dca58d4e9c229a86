namespace Obtanix.Sid.Descriptors
{
    /// <summary>
    /// One named bit of a bit-field data type.
    /// </summary>
    public class BitFieldDescriptor
    {
        public BitFieldDescriptor(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
