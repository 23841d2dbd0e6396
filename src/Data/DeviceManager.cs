using System.Collections.Generic;
using System.Linq;

namespace Alpaca.Alnitak.Data
{
    /// <summary>
    /// The Alpaca device numbers served, shared by every connection; device 0 is there from the start.
    /// </summary>
    public static class DeviceManager
    {
        private static readonly object DeviceLock = new object();

        private static readonly List<int> Keys = new List<int> { 0 };

        /// <summary>
        /// A copy, in ascending order, since callers enumerate it while others may change the list.
        /// </summary>
        public static List<int> GetKeys()
        {
            lock (DeviceLock)
            {
                return new List<int>(Keys);
            }
        }

        public static void AddNewInstance()
        {
            lock (DeviceLock)
            {
                Keys.Add(Keys.Max() + 1);
            }
        }

        public static void RemoveInstance(int key)
        {
            lock (DeviceLock)
            {
                Keys.Remove(key);
            }
        }
    }
}
