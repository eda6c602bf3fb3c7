using System.Collections.Generic;

namespace GurLoader.GlobalHotkey
{
    /// <summary>
    /// Holds the registered hotkeys.
    /// </summary>
    public interface IHotKeyHost
    {
        void AddHotKey(HotKey hotKey);
        void RemoveHotKey(HotKey hotKey);
        IEnumerable<HotKey> HotKeys { get; }
    }
}
