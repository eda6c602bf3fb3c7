/*
 * An immutable value that holds a key, its modifiers, an enabled flag and the action to run; the
 * constructor sets every property once.
 */
using System;
using System.Windows.Input;

namespace GurLoader.GlobalHotkey
{
    /// <summary>
    /// A global key combination and the action it runs.
    /// </summary>
    public class HotKey
    {
        public HotKey(Key key, ModifierKeys modifiers, bool enabled, Action action)
        {
            Key = key;
            Modifiers = modifiers;
            Enabled = enabled;
            Action = action;
        }

        public Key Key { get; private set; }

        public ModifierKeys Modifiers { get; private set; }

        /// <summary>
        /// HotKeyHost keeps a disabled hotkey in its table but never registers it with Windows.
        /// </summary>
        public bool Enabled { get; private set; }

        public Action Action { get; private set; }
    }
}
