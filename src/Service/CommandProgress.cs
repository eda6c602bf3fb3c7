/*
 * Holds the observable progress state of one command: its percentage, status, content description,
 * cancellation flag and result. Each setter stores its value and then raises PropertyChanged. The
 * event args are built once per property in static fields and reused for every notification.
 * Completion is not stored; it is derived from the percentage, so IsComplete is announced from the
 * ProgressPercentage setter.
 */
using System.ComponentModel;
using GurLoader.Util;

namespace GurLoader.Service
{
    public class CommandProgress : ICommandProgress
    {
        /// <summary>
        /// These are static, so every instance and every notification shares the same args object
        /// for a given property.
        /// </summary>
        private static readonly PropertyChangedEventArgs isCompleteChangeArgs = ObservableHelper.CreateArgs<CommandProgress>(x => x.IsComplete);
        private static readonly PropertyChangedEventArgs progressPercentageChangeArgs = ObservableHelper.CreateArgs<CommandProgress>(x => x.ProgressPercentage);
        private static readonly PropertyChangedEventArgs statusChangeArgs = ObservableHelper.CreateArgs<CommandProgress>(x => x.Status);
        private static readonly PropertyChangedEventArgs contentDescriptionChangeArgs = ObservableHelper.CreateArgs<CommandProgress>(x => x.ContentDescription);
        private static readonly PropertyChangedEventArgs isCancelledChangeArgs = ObservableHelper.CreateArgs<CommandProgress>(x => x.IsCancelled);

        private int progressPercentage;
        private bool isCancelled;

        public CommandProgress(Command command, int progressPercentage, string contentDescription, string status)
        {
            // The field is assigned directly, so this constructor raises no percentage or
            // completion notification. In the other constructors the setters do raise them, but no
            // handler can be attached during construction.
            this.progressPercentage = progressPercentage;
            ContentDescription = contentDescription;
            Command = command;
            Status = status;
        }

        /// <summary>
        /// ContentDescription keeps the empty string from its field initializer.
        /// </summary>
        public CommandProgress(Command command, int progressPercentage, string status)
        {
            Command = command;
            ProgressPercentage = progressPercentage;
            Status = status;
        }

        /// <summary>
        /// Setting 100 marks the progress finished, so IsComplete is true for this result-carrying
        /// form.
        /// </summary>
        public CommandProgress(Command command, string status, object result)
        {
            Command = command;
            ProgressPercentage = 100;
            Result = result;
            Status = status;
        }

        public virtual bool IsCancelled
        {
            get { return isCancelled; }
            set
            {
                isCancelled = value;
                FireIsCancelledChanged();
            }
        }

        protected void FireIsCancelledChanged()
        {
            NotifyPropertyChanged(isCancelledChangeArgs);
        }

        private string status = string.Empty;
        private string contentDescription = string.Empty;

        public string ContentDescription
        {
            get { return contentDescription; }
            set
            {
                contentDescription = value;
                NotifyPropertyChanged(contentDescriptionChangeArgs);
            }
        }

        //will never change
        public Command Command { get; private set; }

        /// <summary>
        /// For example, 99 gives false and 100 gives true. Any value above 100 also gives false.
        /// </summary>
        public virtual bool IsComplete
        {
            get { return ProgressPercentage == 100; }
        }

        protected void FireIsCompleteChanged()
        {
            NotifyPropertyChanged(isCompleteChangeArgs);
        }

        public virtual int ProgressPercentage
        {
            get { return progressPercentage; }
            set
            {
                progressPercentage = value;
                FireProgressPercentageChanged();
                // Completion is announced only when exactly 100 is written. Writing 50 after 100
                // makes IsComplete false without a separate notification for it.
                if (IsComplete)
                    FireIsCompleteChanged();
            }
        }

        protected void FireProgressPercentageChanged()
        {
            NotifyPropertyChanged(progressPercentageChangeArgs);
        }

        public string Status
        {
            get { return status; }
            set
            {
                status = value;
                NotifyPropertyChanged(statusChangeArgs);
            }
        }
        /// <summary>
        /// Unlike the other settable properties, Result raises no PropertyChanged.
        /// </summary>
        public object Result { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged(PropertyChangedEventArgs args)
        {
            // The delegate is copied to a local so that a handler removed between the null check
            // and the call cannot leave a null delegate to invoke.
            var propertyChanged = PropertyChanged;
            if (propertyChanged != null)
                propertyChanged(this, args);
        }
    }
}
