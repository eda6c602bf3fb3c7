using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using GurLoader.Service.ImgurTaskBuilder;
using GurLoader.Util;
using GurLoader.View;
using GurLoader.ViewModel;

namespace GurLoader.Service.TaskExecution
{
    /// <summary>
    /// Opens the progress window for an upload on the UI thread, then starts the upload.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class DefaultTaskExecutionService : ITaskExecutionService
    {
        public DefaultTaskExecutionService(Dispatcher dispatcher, IViewBuilder viewBuilder)
        {
            Dispatcher = dispatcher;
            ViewBuilder = viewBuilder;
        }

        private Dispatcher Dispatcher { get; set; }
        private IViewBuilder ViewBuilder { get; set; }

        public void ExecuteTask(Task<ImgurProcessResult> task, Progress<IDelegatingCommandProgress> progress, CancellationTokenSource cancellationTokenSource, ICommandManager commandManager)
        {
            // The view model subscribes to the progress before the task can report.
            Dispatcher.Invoke(() => ViewBuilder.CreateMainWindow(new GurLoaderViewModel(progress, cancellationTokenSource, commandManager), true));

            task.ContinueWith(finished =>
            {
                // Reading the exception observes a fault, so it does not end the program.
                Exception fault = finished.Exception;
                Dispatcher.Invoke(() => commandManager.InvalidateRequerySuggested());
            });
            task.Start();
        }
    }
}
