/*
 * Calls the Win32 RegisterHotKey and UnregisterHotKey functions in user32 through P/Invoke. They
 * are exposed as IWindowsHotkeyProvider methods that return the raw results unchanged.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace GurLoader.GlobalHotkey
{
    [ExcludeFromCodeCoverage]
    public class DefaultWindowsHotkeyProvider : IWindowsHotkeyProvider
    {
        /// <summary>
        /// Because of SetLastError, a caller that gets zero, meaning failure, can read the Win32
        /// error with Marshal.GetLastWin32Error.
        /// </summary>
        [DllImport("user32", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        static extern int RegisterHotKey(IntPtr hwnd, int id, int modifiers, int key);

        [DllImport("user32", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        static extern int UnregisterHotKey(IntPtr hwnd, int id);

        public int RegisterWindowsHotKey(IntPtr hwnd, int id, int modifiers, int key)
        {
            return RegisterHotKey(hwnd, id, modifiers, key);
        }

        public int UnregisterWindowsHotKey(IntPtr hwnd, int id)
        {
            return UnregisterHotKey(hwnd, id);
        }
    }
}
