using System.IO;

namespace com.net.interfaces
{
    /// <summary>One message received from the game server.</summary>
    public interface INetData
    {
        MemoryStream GetMemoryStream();
    }
}
