/*
 * Declares a disposable service that creates and removes hotkey bindings and lists them, plus a
 * factory giving an IHwndSource for a window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GurLoader.ExtensionMethods;
using GurLoader.GlobalHotkey;
using GurLoader.Preferences;
using GurLoader.Util;
using GurLoader.View;


namespace GurLoader.Service.HotKeyManager
{
	internal interface IHotKeyManagerService : IDisposable {

		void CreateBindings();
		void RemoveBindings();
		IEnumerable<HotKey> Bindings {
			get;
		}
	}

	public interface IHwndSourceFactory {
		IHwndSource GetHwndSource(IWindow hotkeyWindow);
	}
}
