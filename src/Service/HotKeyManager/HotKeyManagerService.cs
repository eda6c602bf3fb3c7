/*
 * Binds global hotkeys to screenshot uploads according to the capture settings in the preferences.
 * CreateBindings adds one hotkey for full-screen capture and one for area capture, each only when
 * its setting is enabled. RemoveBindings clears every hotkey from the host. Because the
 * AppPreferences setter subscribes to PreferencesSaved, each save rebuilds the bindings by
 * removing and then recreating them. One constructor builds its own hotkey window and host; the
 * other takes a ready host and owns no window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GurLoader.Preferences;
using GurLoader.GlobalHotkey;
using GurLoader.Service.ScreenshotUpload;
using GurLoader.View;

namespace GurLoader.Service.HotKeyManager
{
    public class HotKeyManagerService : IHotKeyManagerService, IDisposable
    {
        /// <summary>
        /// The backing field lets the setter move the PreferencesSaved subscription from the old
        /// preferences object to the new one.
        /// </summary>
        private GurLoaderPreferences appPreferences;

        public HotKeyManagerService(
            GurLoaderPreferences appPreferences, 
            IDispatcher dispatcher,
            IScreenshotUploadService screenshotUploadService, 
            IViewBuilder viewBuilder, 
            IHwndSourceFactory hwndSourceFactory, 
            IWindowsHotkeyProvider windowsHotkeyProvider)
        {
            if (appPreferences == null)
            {
                throw new ArgumentNullException("appPreferences");
            }
            if (dispatcher == null)
            {
                throw new ArgumentNullException("dispatcher");
            }
            if (screenshotUploadService == null)
            {
                throw new ArgumentNullException("screenshotUploadService");
            }
            if (viewBuilder == null)
            {
                throw new ArgumentNullException("viewBuilder");
            }
            if (hwndSourceFactory == null)
            {
                throw new ArgumentNullException("hwndSourceFactory");
            }
            if (windowsHotkeyProvider == null)
            {
                throw new ArgumentNullException("windowsHotkeyProvider");
            }
            AppPreferences = appPreferences;
            ScreenshotUploadService = screenshotUploadService;
            Dispatcher = dispatcher;
            // The window must exist before the host, because the host is built on the HwndSource
            // obtained for this window.
            this.HotkeyWindow = viewBuilder.CreateHotkeyWindow(false);
            this.HotkeyHost = 
                new HotKeyHost(
                    hwndSourceFactory.GetHwndSource(this.HotkeyWindow),
                    windowsHotkeyProvider);
        }

        /// <summary>
        /// With a supplied host, HotkeyWindow stays null, so Dispose has no window to close.
        /// </summary>
        public HotKeyManagerService(
            GurLoaderPreferences appPreferences,
            IDispatcher dispatcher,
            IScreenshotUploadService screenshotUploadService,
            IHotKeyHost hotkeyHost)
        {
            if (appPreferences == null)
            {
                throw new ArgumentNullException("appPreferences");
            }
            if (dispatcher == null)
            {
                throw new ArgumentNullException("dispatcher");
            }
            if (screenshotUploadService == null)
            {
                throw new ArgumentNullException("screenshotUploadService");
            }
            if (hotkeyHost == null)
            {
                throw new ArgumentNullException("hotkeyHost");
            }
            // Assigning through the property, not the field, is what subscribes to
            // PreferencesSaved.
            AppPreferences = appPreferences;
            ScreenshotUploadService = screenshotUploadService;
            this.HotkeyHost = hotkeyHost;
            Dispatcher = dispatcher;
        }

        public GurLoaderPreferences AppPreferences
        {
            get { return appPreferences; }
            set
            {
                // Unsubscribing from the replaced object stops its later saves from triggering
                // rebinds. A null value is accepted and leaves nothing subscribed.
                if (appPreferences != null)
                    appPreferences.PreferencesSaved -= OnPreferencesSaved;
                appPreferences = value;
                if (appPreferences != null)
                    appPreferences.PreferencesSaved += OnPreferencesSaved;
            }
        }
        private IScreenshotUploadService ScreenshotUploadService { get; set; }
        private IWindow HotkeyWindow { get; set; }
        private IHotKeyHost HotkeyHost { get; set; }
        private IDispatcher Dispatcher { get; set; }

        /// <summary>
        /// Nothing is removed first, so a second call without RemoveBindings passes the same keys
        /// to AddHotKey again. Each lambda captures this, so it reads ScreenshotUploadService and
        /// Dispatcher at the time the key is pressed.
        /// </summary>
        public void CreateBindings()
        {
            if (AppPreferences.FullScreenCaptureEnabled)
            {
                this.HotkeyHost
                        .AddHotKey(new HotKey(
                                    AppPreferences.FullScreenCaptureKey,
                                    AppPreferences.FullScreenCaptureModifierKeys,
                                    true,
                                    () => ScreenshotUploadService.UploadFullScreen()));
            }
            if (AppPreferences.AreaScreenCaptureEnabled)
            {
                this.HotkeyHost
                        .AddHotKey(new HotKey(
                                    AppPreferences.AreaScreenCaptureKey,
                                    AppPreferences.AreaScreenCaptureModifierKeys,
                                    true,
                                    () => ScreenshotUploadService.UploadScreenArea(Dispatcher, true)));
            }
        }

        public void RemoveBindings()
        {
            // A snapshot is taken so the loop does not walk the host's collection while
            // RemoveHotKey changes it.
            var hotkeys = this.HotkeyHost.HotKeys.ToList();
            foreach (var h in hotkeys)
            {
                this.HotkeyHost.RemoveHotKey(h);
            }
        }

        public IEnumerable<HotKey> Bindings
        {
            get
            {
                // The host's HotKeys sequence is returned as is, with no snapshot taken here.
                return this.HotkeyHost.HotKeys;
            }
        }

        public void Dispose()
        {
            Dispose(isDisposing: true);
            GC.SuppressFinalize(this);
        }

        private bool disposed = false;
        protected virtual void Dispose(bool isDisposing)
        {
            // This guard makes any repeated Dispose call a no-op.
            if (this.disposed)
                return;
            if (isDisposing)
            {
                // Later saves of the preferences must not rebind on the disposed host.
                this.appPreferences.PreferencesSaved -= OnPreferencesSaved;
                // The host is disposed only when it implements IDisposable. The window is closed
                // only inside that same branch, so with a non-disposable host the window stays
                // open.
                var disposableHost = this.HotkeyHost as IDisposable;
                if (disposableHost != null)
                {
                    if (this.HotkeyHost != null)
                    {
                        disposableHost.Dispose();
                    }
                    if (this.HotkeyWindow != null)
                    {
                        this.HotkeyWindow.CloseWindow();
                    }
                }
            }
            // The flag is set even when isDisposing is false, so a later call with true does
            // nothing.
            this.disposed = true;
        }

        protected void OnPreferencesSaved(object sender, EventArgs e)
        {
            // Removing before creating means a save replaces the old keys rather than adding to
            // them. A capture whose setting was switched off loses its hotkey.
            RemoveBindings();
            CreateBindings();
        }
    }
}
