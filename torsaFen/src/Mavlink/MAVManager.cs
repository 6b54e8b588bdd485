/*
 * Keeps a list of MAVConnection objects keyed by ConnectionName and starts or stops their
 * connection threads as they are added or removed. Adding under a name already in use replaces the
 * old connection, and changes to the list and the start and stop loops run under a lock on the
 * list.
 */
using System.Collections.Generic;
using System.Linq;

namespace torsaFen.Mavlink
{
   
       internal class MAVManager
    {
        List<MAVConnection> connections = new List<MAVConnection>();

        public bool AddConnection(MAVConnection connectionInterface)
        {
            // Connections without a name are rejected; every other add returns true.
            if (string.IsNullOrEmpty(connectionInterface.ConnectionName))
                return false;

            lock (connections)
            {
                MAVConnection existing = connections.Find(x => x.ConnectionName.Equals(connectionInterface.ConnectionName));
                if (existing != null)
                {
                    // The new connection is started and added before the old one is stopped and
                    // removed, so a connection with this name stays in the list throughout.
                    connectionInterface.StartConnectionThread();

                    connections.Add(connectionInterface);

                    existing.StopConnectionThread();

                    connections.Remove(existing);
                    return true;
                }
                else
                {
                    connectionInterface.StartConnectionThread();

                    connections.Add(connectionInterface);
                    return true;
                }
            }
        }

        public bool RemoveConnection(MAVConnection connectionInterface)
        {
            // Matches by reference, not by name; the connection is stopped before it leaves the
            // list.
            lock (connections)
            {
                if (connections.Contains(connectionInterface))
                {
                    connectionInterface.StopConnectionThread();

                    connections.Remove(connectionInterface);
                    return true;
                }
                else
                    return false;
            }
        }

        public bool RemoveConnectionByName(string name)
        {
            // Only the first connection with this name is stopped and removed.
            lock (connections)
            {
                MAVConnection existing = connections.Find(x => x.ConnectionName.Equals(name));
                if (existing != null)
                {
                    existing.StopConnectionThread();

                    connections.Remove(existing);
                    return true;
                }
                else
                    return false;
            }
        }

        public bool RemoveAll()
        {
            // Stops every connection, then empties the list; always returns true.
            lock (connections)
            {
                foreach (MAVConnection connection in connections)
                {
                    connection.StopConnectionThread();
                }

                connections.Clear();
            }

            return true;
        }

        public void StartAllConnections()
        {
            lock (connections)
            {
                foreach (MAVConnection connection in connections)
                    connection.StartConnectionThread();
            }
        }

        public void StopAllConnections()
        {
            lock (connections)
            {
                foreach (MAVConnection connection in connections)
                    connection.StopConnectionThread();
            }
        }

        public List<MAVConnection> GetAllConnections()
        {
            // Returns the manager's own list, not a copy, so changes made by callers affect the
            // manager.
            return connections;
        }

        public MAVConnection GetByName(string name)
        {
            // Returns null when no connection has this name.
            return connections.Find(x => x.ConnectionName.Equals(name));
        }
    }

}
