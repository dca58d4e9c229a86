using System.IO;

namespace Obtanix.Utility
{
    /// <summary>
    /// In-memory stream that data types write their values to and read them back from.
    /// </summary>
    public class DataStream : MemoryStream
    {
    }
}
