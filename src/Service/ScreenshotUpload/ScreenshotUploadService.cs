/*
 * Captures a rectangle of the virtual screen into a PNG stream and hands one upload task for it to
 * the execution service, which shows progress and starts the task. UploadFullScreen captures the
 * whole virtual screen. UploadScreenArea first shows a picker sized to that screen and, once the
 * picker returns, converts the picked rectangle to screen coordinates. Both paths end in Upload,
 * which builds the task with this service's own dispatcher and the open-when-complete preference.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using GurLoader.ExtensionMethods;
using GurLoader.Preferences;
using GurLoader.Service.ImgurTaskBuilder;
using GurLoader.Service.TaskExecution;
using GurLoader.Util;
using GurLoader.View;
using GurLoader.ViewModel;

namespace GurLoader.Service.ScreenshotUpload
{
    /// <summary>
    /// Captures the whole virtual screen, or an area the user drags over it, and uploads it as one
    /// PNG image through the execution service.
    /// </summary>
    public class ScreenshotUploadService : IScreenshotUploadService
    {
        public ScreenshotUploadService(ITaskBuilderService taskBuilder, ITaskExecutionService executionService, IViewBuilder viewBuilder, IDispatcher dispatcher, ICommandManager commandManager, GurLoaderPreferences appPreferences)
        {
            TaskBuilder = taskBuilder;
            ExecutionService = executionService;
            ViewBuilder = viewBuilder;
            Dispatcher = dispatcher;
            CommandManager = commandManager;
            AppPreferences = appPreferences;
        }

        private ITaskBuilderService TaskBuilder { get; set; }
        private ITaskExecutionService ExecutionService { get; set; }
        private IViewBuilder ViewBuilder { get; set; }
        private IDispatcher Dispatcher { get; set; }
        private ICommandManager CommandManager { get; set; }
        private GurLoaderPreferences AppPreferences { get; set; }

        public void UploadFullScreen()
        {
            Upload(SystemInformation.VirtualScreen);
        }

        /// <summary>
        /// The picker covers the virtual screen and returns once it has closed; a cancelled or empty
        /// pick uploads nothing.
        /// </summary>
        public void UploadScreenArea(IDispatcher dispatcher, bool invokeRequired)
        {
            // The virtual screen spans all monitors, and its Left or Top is negative when a
            // monitor lies left of or above the primary one.
            Rectangle screen = SystemInformation.VirtualScreen;
            var model = new CaptureAreaViewModel();
            Action pickArea = () => ViewBuilder.CreateCaptureAreaWindow(model, screen.Top, screen.Left, screen.Width, screen.Height);
            // When invokeRequired is true, the picker is created through the given dispatcher,
            // which blocks until it returns.
            if (invokeRequired)
            {
                dispatcher.Invoke(pickArea);
            }
            else
            {
                pickArea();
            }

            if (model.IsAreaChosen)
            {
                System.Windows.Rect area = model.SelectionArea;
                // The selection is relative to the window's top left, so the screen origin is
                // added back. For example, with Left at -1920, a selection at X 100 starts at
                // screen X -1820. The int casts drop any fractions.
                Upload(new Rectangle(screen.Left + (int)area.X, screen.Top + (int)area.Y, (int)area.Width, (int)area.Height));
            }
        }

        private void Upload(Rectangle area)
        {
            var image = new MemoryStream();
            using (var bitmap = new Bitmap(area.Width, area.Height))
            {
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    // Copies the area's pixels from the screen into the bitmap, starting at the
                    // bitmap's own top left.
                    graphics.CopyFromScreen(area.Location, Point.Empty, area.Size);
                }
                bitmap.Save(image, ImageFormat.Png);
            }
            // Rewinds the stream after writing, so the upload reads the PNG from its first byte.
            image.Position = 0;

            var cancellationTokenSource = new CancellationTokenSource();
            var progress = new Progress<IDelegatingCommandProgress>();
            Task<ImgurProcessResult> task = TaskBuilder.UploadImages(new[] { new ImageContent(image, "Screen capture") }, progress, cancellationTokenSource.Token, true, Dispatcher, AppPreferences.OpenWhenComplete);
            ExecutionService.ExecuteTask(task, progress, cancellationTokenSource, CommandManager);
        }
    }
}
