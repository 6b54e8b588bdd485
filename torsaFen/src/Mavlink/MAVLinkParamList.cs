/*
 * A list of MAVLink parameters that callers can look up and replace by name. Lookups are linear
 * scans under a private lock, and setting a name that already exists replaces that entry instead
 * of adding a second.
 */
using System.Collections.Generic;
using System.Linq;

namespace torsaFen.Mavlink
{

    /// <summary>
    /// A fast List per object on MAVLinkParam for O(1) lookup
    /// </summary>
    public class MAVLinkParamList : List<MAVLinkParam>
    {
        /// <summary>
        /// Reset to 0 by Clear.
        /// </summary>
        public int TotalReported { get; set; }

        object locker = new object();

        /// <summary>
        /// Returns the first parameter with this name, or null when none has it.
        /// </summary>
        public new MAVLinkParam this[string name]
        {
            get
            {
                lock (locker)
                {
                    foreach (var mavLinkParam in this)
                    {
                        if (mavLinkParam.Name == name)
                            return mavLinkParam;
                    }
                }
                return null;
            }
            set
            {
                int index = 0;

                lock (locker)
                {
                    foreach (var mavLinkParam in this)
                    {
                        if (mavLinkParam.Name == name)
                        {
                            // Replaces the first entry with a matching name in place; otherwise
                            // the value is appended at the end.
                            base[index] = value;
                            return;
                        }

                        index++;
                    }

                    // else add
                    base.Add(value);
                }
            }
        }

        public new IEnumerable<string> Keys
        {
            get
            {
                // Iterates over a snapshot from ToArray, so the list can change while callers
                // enumerate.
                foreach (var mavLinkParam in ToArray())
                {
                    yield return mavLinkParam.Name;
                }
            }
        }


        public bool ContainsKey(string v)
        {
            lock (locker)
            {
                foreach (var mavLinkParam in this)
                {
                    if (mavLinkParam.Name == v)
                        return true;
                }
            }
            return false;
        }

        public new void Clear()
        {
            lock (locker)
            {
                TotalReported = 0;
                base.Clear();
            }
        }

        /// <summary>
        /// Goes through the name indexer, so adding a name already present replaces that entry.
        /// </summary>
        public new void Add(MAVLinkParam item)
        {
            this[item.Name] = item;
        }

        /// <summary>
        /// Appends the items as given, without the by-name replacement that Add applies.
        /// </summary>
        public new void AddRange(IEnumerable<MAVLinkParam> collection)
        {
            lock (locker)
            {
                base.AddRange(collection);
            }
        }

        public static implicit operator Dictionary<string, double>(MAVLinkParamList list)
        {
            var answer = new Dictionary<string, double>();

            foreach (var param in list.ToArray())
            {
                // If two entries share a name, the later one's value is kept.
                answer[param.Name] = param.Value;
            }

            return answer;
        }
    }
}
