/*
 * Adapts a WPF HwndSource to IHwndSource. Hook registration, hook removal and the native window
 * handle pass straight through to the wrapped source, which the constructor requires to be
 * non-null.
 */
using System.Windows;
using System.Windows.Interop;
using GurLoader.Service;


namespace GurLoader.GlobalHotkey
{
    
    public class DefaultHwndSourceWrapper 
        : IHwndSource
    {
        private HwndSource Source { get; set; }

        public DefaultHwndSourceWrapper(HwndSource source) 
        {
            if (source == null)
            {
                throw new System.ArgumentNullException("source");
            }
            Source =  source;
        }

        /// <summary>
        /// A hook added here receives the wrapped window's messages until it is removed with the
        /// same delegate.
        /// </summary>
        public void AddHook(HwndSourceHook hook)
        {
            Source.AddHook(hook);
        }

        public void RemoveHook(HwndSourceHook hook)
        {
            Source.RemoveHook(hook);
        }

        public System.IntPtr Handle
        {
            get { return Source.Handle; }
        }
    }
}
