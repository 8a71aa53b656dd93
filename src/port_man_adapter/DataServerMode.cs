namespace DormeMex.port_man_adapter
{
    /// <summary>
    /// The data server's own numbering of its modes: DataRangeWindow casts the server's integer
    /// Mode straight to this enum, and passes it to the engine to switch the server.
    /// </summary>
    public enum DataServerMode
    {
        /// <summary>Offline: local data only.</summary>
        loc1 = 0,
        /// <summary>Online.</summary>
        dll_server1 = 1,
        /// <summary>Online without backfilling historical data.</summary>
        dll_server2 = 2,
    }
}
