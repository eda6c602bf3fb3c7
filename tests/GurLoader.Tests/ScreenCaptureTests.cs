/*
 * Tests screen captures started by hotkeys. HotKeyManagerService binds the captures that the
 * preferences enable, using an in-memory host. Calling a binding's Action makes
 * ScreenshotUploadService capture the screen and hand an upload task to StartingExecutionService,
 * which records the task and starts it. AreaPickingViewBuilder takes the place of the capture-area
 * window, and its Pick delegate plays the user's drag on the capture model. Each uploaded image is
 * read back from the store as a bitmap.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Input;
using GurLoader.GlobalHotkey;
using GurLoader.Preferences;
using GurLoader.Service.HotKeyManager;
using GurLoader.Service.ImgurTaskBuilder;
using GurLoader.Service.ScreenshotUpload;
using GurLoader.View;
using GurLoader.ViewModel;
using Xunit;

namespace GurLoader.Tests
{
    public class ScreenCaptureTests
    {
        private class ListHotKeyHost : IHotKeyHost
        {
            /// <summary>
            /// The hotkeys that the manager registers, kept in a list.
            /// </summary>
            private readonly List<HotKey> hotKeys = new List<HotKey>();
            public void AddHotKey(HotKey hotKey) => hotKeys.Add(hotKey);
            public void RemoveHotKey(HotKey hotKey) => hotKeys.Remove(hotKey);
            public IEnumerable<HotKey> HotKeys => hotKeys;
        }

        /// <summary>Stands for the capture area window: the user's gestures are played on its model.</summary>
        private class AreaPickingViewBuilder : IViewBuilder
        {
            /// <summary>
            /// Each area test sets this before calling Action; left null, it would throw as soon as
            /// a capture window is created.
            /// </summary>
            public Action<CaptureAreaViewModel> Pick;
            public IWindow CreateCaptureAreaWindow(CaptureAreaViewModel vm, int top, int left, int width, int height)
            {
                Pick(vm);
                return null;
            }
            public IWindow CreateMainWindow(GurLoaderViewModel vm, bool isVisible) => null;
            public IWindow CreateHotkeyWindow(bool isVisible) => null;
            public IWindow CreateLoginWindow(LoginViewModel viewModel) => null;
        }

        private readonly GurLoaderPreferences preferences = GurLoaderPreferences.Load(new MemoryFileOperations());
        private readonly StartingExecutionService execution = new StartingExecutionService();
        private readonly AreaPickingViewBuilder viewBuilder = new AreaPickingViewBuilder();
        private readonly ScreenshotUploadService screenshots;
        private readonly HotKeyManagerService hotKeyManager;

        public ScreenCaptureTests()
        {
            preferences.OpenWhenComplete = false;
            var dispatcher = new InlineDispatcher();
            screenshots = new ScreenshotUploadService(Support.AnonymousTaskBuilder(), execution, viewBuilder, dispatcher, new CountingCommandManager(), preferences);
            hotKeyManager = new HotKeyManagerService(preferences, dispatcher, screenshots, new ListHotKeyHost());
        }

        private Bitmap UploadedImage(int taskIndex)
        {
            // Result blocks until the upload ends. Each capture is uploaded as a batch of exactly
            // one image.
            var batch = Assert.IsType<BatchImageUploadResult>(execution.Tasks[taskIndex].Result);
            // The bitmap is read from the stored file, and the caller disposes it.
            return new Bitmap(Support.LocalPath(Assert.Single(batch.Results).ImageInfo.Link));
        }

        [Fact]
        public void FullScreenHotkeyUploadsAPngOfTheScreen()
        {
            preferences.FullScreenCaptureEnabled = true;
            preferences.FullScreenCaptureKey = Key.F12;
            // Only the full-screen capture is enabled, so exactly one binding is made.
            hotKeyManager.CreateBindings();

            Assert.Single(hotKeyManager.Bindings).Action();

            using (Bitmap image = UploadedImage(0))
            {
                Assert.Equal(ImageFormat.Png, image.RawFormat);
                // The capture covers the virtual screen, which spans all monitors.
                Assert.Equal(SystemInformation.VirtualScreen.Size, image.Size);
            }
        }

        [Fact]
        public void AreaHotkeyUploadsTheDraggedAreaAndNothingWhenThePickIsCancelled()
        {
            preferences.AreaScreenCaptureEnabled = true;
            hotKeyManager.CreateBindings();
            HotKey areaCapture = Assert.Single(hotKeyManager.Bindings);

            // A drag from (10, 20) to (50, 45) should give a capture 40 wide and 25 high.
            viewBuilder.Pick = vm => { vm.StartSelection(new System.Windows.Point(10, 20)); vm.EndSelection(new System.Windows.Point(50, 45)); };
            areaCapture.Action();
            using (Bitmap image = UploadedImage(0))
            {
                Assert.Equal(new Size(40, 25), image.Size);
            }

            // A cancelled pick, and then a drag that ends where it started, are both expected to
            // upload nothing.
            viewBuilder.Pick = vm => { vm.StartSelection(new System.Windows.Point(10, 20)); vm.CancelSelection(); };
            areaCapture.Action();
            viewBuilder.Pick = vm => { vm.StartSelection(new System.Windows.Point(10, 20)); vm.EndSelection(new System.Windows.Point(10, 20)); };
            areaCapture.Action();
            // Only the first drag made a task.
            Assert.Single(execution.Tasks);
        }

        [Fact]
        public void OnlyEnabledCapturesAreBoundAndASaveRebindsWithTheNewKeys()
        {
            hotKeyManager.CreateBindings();
            // Nothing is enabled in a fresh store, so nothing is bound.
            Assert.Empty(hotKeyManager.Bindings);

            preferences.AreaScreenCaptureEnabled = true;
            preferences.AreaScreenCaptureKey = Key.F10;
            // The test expects Save to rebind the keys without another call to CreateBindings.
            preferences.Save();
            Assert.Equal(Key.F10, Assert.Single(hotKeyManager.Bindings).Key);

            preferences.AreaScreenCaptureKey = Key.F9;
            preferences.FullScreenCaptureEnabled = true;
            preferences.FullScreenCaptureKey = Key.F8;
            preferences.FullScreenCaptureModifierKeys = ModifierKeys.Control;
            preferences.Save();
            // Both captures are bound with their new keys, the full-screen binding first.
            Assert.Equal(new[] { Key.F8, Key.F9 }, hotKeyManager.Bindings.Select(binding => binding.Key).ToArray());
            // The first binding is the full-screen one, and it carries the Control modifier.
            Assert.Equal(ModifierKeys.Control, hotKeyManager.Bindings.First().Modifiers);
        }
    }
}
