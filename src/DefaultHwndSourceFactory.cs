/*
 * Wraps the native window source of a hotkey window in DefaultHwndSourceWrapper.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using GurLoader.GlobalHotkey;
using GurLoader.Service.HotKeyManager;
using GurLoader.View;

namespace GurLoader
{
    [ExcludeFromCodeCoverage]
    public class DefaultHwndSourceFactory : IHwndSourceFactory
    {
        public IHwndSource GetHwndSource(IWindow hotkeyWindow)
        {
            // The window must be a Visual backed by an HwndSource, or the casts throw. A null
            // source makes the wrapper constructor throw ArgumentNullException.
            return new DefaultHwndSourceWrapper(
                (HwndSource)PresentationSource.FromVisual((Visual)hotkeyWindow));
        }
    }
}
