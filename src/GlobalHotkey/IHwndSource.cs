using System;
using System.Windows.Interop;

namespace GurLoader.GlobalHotkey
{
    /// <summary>
    /// The message source of a window: its handle and hooks on its messages.
    /// </summary>
    public interface IHwndSource
    {
        void AddHook(HwndSourceHook hook);
        void RemoveHook(HwndSourceHook hook);
        IntPtr Handle { get; }
    }
}
