/*
 * Carries an upload task together with the cancellation source and progress reporter that belong
 * to it. An event handler can then await the result, cancel the work or follow its progress. The
 * constructor rejects a null for any of the three, and outside code can't replace them afterwards.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using GurLoader.Service;
using GurLoader.Service.ImgurTaskBuilder;

namespace GurLoader
{
    public class CommandPreparedEventArgs : EventArgs
    {
        public CommandPreparedEventArgs(Task<ImgurProcessResult> task, CancellationTokenSource cancellationTokenSource, Progress<IDelegatingCommandProgress> progress)
        {
            if (task == null)
            {
                throw new ArgumentNullException("task");
            }
            if (cancellationTokenSource == null)
            {
                throw new ArgumentNullException("cancellationTokenSource");
            }
            if (progress == null)
            {
                throw new ArgumentNullException("progress");
            }
            Task = task;
            CancellationTokenSource = cancellationTokenSource;
            Progress = progress;
        }

        public Task<ImgurProcessResult> Task { get; private set; }
        public CancellationTokenSource CancellationTokenSource { get; private set; }
        public Progress<IDelegatingCommandProgress> Progress { get; private set; }
    }
}
