namespace Obtanix.Sid.Descriptors
{
    /// <summary>
    /// One element of an array: the handle of the parameter that holds its value.
    /// </summary>
    public class MultiParamArrayElementDescriptor
    {
        public MultiParamArrayElementDescriptor(CommunicationProperties communicationProperties)
        {
            CommunicationProperties = communicationProperties;
        }

        public CommunicationProperties CommunicationProperties { get; }
    }
}
