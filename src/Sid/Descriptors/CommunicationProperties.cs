namespace Obtanix.Sid.Descriptors
{
    /// <summary>
    /// How a parameter is reached on the device: its Servlink handle, null when it has none.
    /// </summary>
    public class CommunicationProperties
    {
        public CommunicationProperties(uint? servlinkHandle)
        {
            ServlinkHandle = servlinkHandle;
        }

        public uint? ServlinkHandle { get; }
    }
}
