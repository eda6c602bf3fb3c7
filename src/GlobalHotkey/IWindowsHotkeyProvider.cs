/*
 * Declares registering and unregistering a hotkey by window handle and id.
 */
using System;

namespace GurLoader.GlobalHotkey {
	public interface IWindowsHotkeyProvider
	{
		int RegisterWindowsHotKey(IntPtr hwnd, int id, int modifiers, int key);
		int UnregisterWindowsHotKey(IntPtr hwnd, int id);
	}
}
