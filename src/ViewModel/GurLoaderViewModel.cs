/*
 * Exposes the progress of a running command to a bound view and offers commands to cancel it, open
 * an item's link with the shell's default handler, or copy that link to the clipboard. The
 * constructor requires a Progress reporter, a cancellation source and a command manager, and
 * subscribes to the reporter so that the first progress object it reports becomes CommandProgress.
 * Cancelling only signals the shared CancellationTokenSource, so the code running the command must
 * observe its token. Property changes reach the view through PropertyChanged.
 */
using System;
using System.Linq.Expressions;
using System.ComponentModel;
using GurLoader.Service;
using GurLoader.View;
using System.Threading;
using System.Windows.Input;
using GurLoader.Util;
using System.Diagnostics;
using System.Windows;
namespace GurLoader.ViewModel
{
    public class GurLoaderViewModel : INotifyPropertyChanged
    {
        private static readonly PropertyChangedEventArgs commandProgressChangeArgs = ObservableHelper.CreateArgs<GurLoaderViewModel>(x => x.CommandProgress);
        private IDelegatingCommandProgress commandProgress;
        public GurLoaderViewModel(Progress<IDelegatingCommandProgress> progress,
            CancellationTokenSource cancellationTokenSource,
            ICommandManager commandManager)
        {
            if (progress == null)
            {
                throw new ArgumentNullException("progress");
            }
            
            if (cancellationTokenSource == null)
            {
                throw new ArgumentNullException("cancellationTokenSource");
            }
            
            if (commandManager == null)
            {
                throw new ArgumentNullException("commandManager");
            }
            
            ProgressContainer = progress;
            CancelTokenSource = cancellationTokenSource;
            CommandManager = commandManager;

            // Progress<T> raises ProgressChanged through the synchronization context captured when
            // it was created, so a reporter built on the UI thread runs this handler there.
            progress.ProgressChanged += progress_ProgressChanged;
        }

        // Constructor Arg Came through
        private Progress<IDelegatingCommandProgress> ProgressContainer { get; set; }
        private CancellationTokenSource CancelTokenSource { get; set; }
        private ICommandManager CommandManager { get; set; }

        // Data Context Items
        public IDelegatingCommandProgress CommandProgress
        {
            get { 
                return commandProgress;
            }

            set
            {
                commandProgress = value;
                NotifyPropertyChanged(commandProgressChangeArgs);
            }
        }

        // Commands
        public ICommand RequestCancelCommand
        {
            // Each read of the property returns a new command instance.
            get
            {
                // Executable only before cancellation is requested, after progress has been
                // reported, and while total progress is incomplete; for example, once Cancel runs
                // it turns false.
                return new DelegateCommand
                {
                    CommandAction = () => CancelTokenSource.Cancel(),
                    CanExecuteFunc = () => !CancelTokenSource.IsCancellationRequested &&
                        CommandProgress != null &&
                        !CommandProgress.IsTotalProgressComplete
                };
            }
        }

        public ICommand BrowserOpenItemLinkCommand
        {
            get
            {
                // Takes the item as its parameter; executable only for a non-null item whose
                // IsComplete is true.
                return new RelayCommand<ICommandProgress>
                {
                    CommandAction = p =>
                    {
                        // An item with no result of its own, such as a container, falls back to
                        // the first child in Children order whose Result is non-null; if no child
                        // has one, result stays null.
                        object result = p.Result;
                        if (result == null && p is DelegatingCommandProgress)
                        {
                            var containerProgress = p as DelegatingCommandProgress;
                            foreach (var childProgress in containerProgress.Children)
                            {
                                if (childProgress.Result != null)
                                {
                                    result = childProgress.Result;
                                    break;
                                }                                
                            }                            
                        }

                        // With no link nothing is opened; otherwise Process.Start hands the URL to
                        // the shell, which opens it with the default handler.
                        string linkUrl = LinkHelper.GetLinkUrl(result);
                        if (string.IsNullOrEmpty(linkUrl))
                        {
                            return;
                        }

                        Process.Start(linkUrl);
                    },
                    CanExecuteFunc = p => p == null ? false : p.IsComplete
                };                
            }
        }

        public ICommand ClipboardCopyItemLinkCommand
        {
            get
            {
                return new RelayCommand<ICommandProgress>
                {
                    CommandAction = p =>
                    {
                        // Same fallback as the open command: the item's own result, or else the
                        // first non-null child result.
                        object result = p.Result;
                        if (result == null && p is DelegatingCommandProgress)
                        {
                            var containerProgress = p as DelegatingCommandProgress;
                            foreach (var childProgress in containerProgress.Children)
                            {
                                if (childProgress.Result != null)
                                {
                                    result = childProgress.Result;
                                    break;
                                }
                            }
                        }

                        string linkUrl = LinkHelper.GetLinkUrl(result);
                        Clipboard.SetText(linkUrl);
                    },
                    CanExecuteFunc = p => p == null ? false : p.IsComplete
                };
            }
        }

        // Events    
        public event PropertyChangedEventHandler PropertyChanged;

        // Event Handlers
        private void progress_ProgressChanged(object sender, IDelegatingCommandProgress e)
        {            
            // Only the first reported object is stored; later reports do not replace it, so a
            // different progress object reported afterwards is ignored.
            if (commandProgress == null)
            {
                CommandProgress = e;
            }
        }

        // Helper Methods
        protected void NotifyPropertyChanged(PropertyChangedEventArgs args)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, args);
            }
        }
    }
}
