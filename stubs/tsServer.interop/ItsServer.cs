// Stand-in for the data server's COM interop assembly: the server interface the program reads the mode from.
using System.Runtime.InteropServices;

namespace tsServer.interop
{
    /// <summary>The data server object (created by CLSID); Mode is its current data mode number.</summary>
    [ComImport, Guid("B7C3E1A2-5D4F-4E8B-9A61-2C7D0F3E8A15"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ItsServer
    {
        int Mode { get; }
    }
}
