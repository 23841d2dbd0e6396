using System;

namespace Alpaca.Alnitak.Data
{
    /// <summary>
    /// Tells components that show the device list, such as the navigation menu, that it changed.
    /// </summary>
    public class MenuRefreshService
    {
        public event Action RefreshRequested;

        public void Changed()
        {
            RefreshRequested?.Invoke();
        }
    }
}
