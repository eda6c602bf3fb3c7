/*
 * Maps global hotkeys to integer ids, registers them on one window's handle, and runs the matching
 * action from a hook on that window's messages. The constructor adds WndProc as the hook.
 * AddHotKey draws an id and registers the key only if it is enabled, but every key goes into the
 * dictionary. WndProc looks up a WM_HOTKEY message's id there. Dispose removes every key before it
 * takes the hook off.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace GurLoader.GlobalHotkey
{
    /// <summary>
    /// Registers hotkeys on a window's handle and runs a hotkey's action when its WM_HOTKEY
    /// message arrives.
    /// </summary>
    public class HotKeyHost : IHotKeyHost, IDisposable
    {
        /// <summary>
        /// Win32 sends this message when a registered hotkey is pressed, and its wParam carries the
        /// id that was given at registration.
        /// </summary>
        private const int WM_HOTKEY = 0x0312;

        private readonly IHwndSource hwndSource;
        private readonly IWindowsHotkeyProvider hotkeyProvider;
        private readonly SerialCounter idCounter = new SerialCounter(0);
        private readonly Dictionary<int, HotKey> hotKeys = new Dictionary<int, HotKey>();

        public HotKeyHost(IHwndSource hwndSource, IWindowsHotkeyProvider hotkeyProvider)
        {
            this.hwndSource = hwndSource;
            this.hotkeyProvider = hotkeyProvider;
            hwndSource.AddHook(WndProc);
        }

        public IEnumerable<HotKey> HotKeys
        {
            get { return hotKeys.Values; }
        }

        /// <summary>
        /// ModifierKeys values are the Win32 MOD_ flags; a disabled hotkey is kept unregistered.
        /// </summary>
        public void AddHotKey(HotKey hotKey)
        {
            // An id is drawn even for a disabled key, so that its dictionary entry still has a
            // key.
            int id = idCounter.Next();
            if (hotKey.Enabled)
            {
                hotkeyProvider.RegisterWindowsHotKey(hwndSource.Handle, id, (int)hotKey.Modifiers, KeyInterop.VirtualKeyFromKey(hotKey.Key));
            }
            hotKeys.Add(id, hotKey);
        }

        public void RemoveHotKey(HotKey hotKey)
        {
            // ToList copies the ids first, because removing from the dictionary while enumerating
            // it would throw. A HotKey that was added twice is removed under each of its ids.
            foreach (int id in hotKeys.Where(pair => pair.Value == hotKey).Select(pair => pair.Key).ToList())
            {
                hotkeyProvider.UnregisterWindowsHotKey(hwndSource.Handle, id);
                hotKeys.Remove(id);
            }
        }

        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            HotKey hotKey;
            if (msg == WM_HOTKEY && hotKeys.TryGetValue(wParam.ToInt32(), out hotKey))
            {
                hotKey.Action();
                handled = true;
            }
            return IntPtr.Zero;
        }

        public void Dispose()
        {
            foreach (HotKey hotKey in hotKeys.Values.ToList())
            {
                RemoveHotKey(hotKey);
            }
            hwndSource.RemoveHook(WndProc);
        }
    }
}
