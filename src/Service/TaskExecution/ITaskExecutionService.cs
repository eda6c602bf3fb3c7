/*
 * Declares running an upload task with a concrete Progress reporter, a cancellation token source
 * and a command manager.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using GurLoader.Service.ImgurTaskBuilder;
using GurLoader.ExtensionMethods;
using GurLoader.Preferences;
using GurLoader.Util;

namespace GurLoader.Service.TaskExecution
{
    public interface ITaskExecutionService
    {
        /// <summary>
        /// Taking the token source rather than a token lets implementations trigger cancellation as
        /// well as observe it.
        /// </summary>
        void ExecuteTask(Task<ImgurProcessResult> task, Progress<IDelegatingCommandProgress> progress, CancellationTokenSource cancellationTokenSource, ICommandManager commandManager);
    }
}
