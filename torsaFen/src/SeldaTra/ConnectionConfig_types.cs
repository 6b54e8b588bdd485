/*
 * Describes connection settings as string-only structs: a configuration lists UAV systems, and
 * each system holds its own endpoints and serial channels.
 */
using System.Collections.Generic;

namespace torsaFen.SeldaTra
{
    public struct ConnectionChannel
    {
        public string SerialPort;
        public string SerialBaud;
        public string Direction;
        public string SystemID;
    }

    public struct ConnectionConfig
    {
        public string Name;
        /// <summary>
        /// Copying a ConnectionConfig shares this List rather than duplicating it, and a
        /// default-constructed struct leaves the List null.
        /// </summary>
        public List<UavSystem> Uavs;
        public string Address;
        public string Port;
        public string ListeningPort;
        public string Key;
        public string SystemID;
    }

    public struct ConnectionEndpoint
    {
        public string Address;
        public string Port;
        public string ListeningPort;
        public string Key;
        public string SystemID;
    }

    public struct UavSystem
    { 
        public string UavSystemName;
        /// <summary>
        /// The same sharing and null-by-default rule applies to the Endpoints and Channels lists.
        /// </summary>
        public List<ConnectionEndpoint> Endpoints;
        public List<ConnectionChannel> Channels;
    }
}
