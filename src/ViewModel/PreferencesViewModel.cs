using System;
using System.ComponentModel;
using System.Windows.Input;
using GurLoader.Preferences;
using GurLoader.Util;
using GurLoader.View;

namespace GurLoader.ViewModel
{
    /// <summary>
    /// Edits the shared preferences in a session begun in the constructor and ended by OK, which
    /// commits and saves, or Cancel.
    /// </summary>
    public class PreferencesViewModel : INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Notifies listener that it wants to close
        /// </summary>
        public event EventHandler RequestClose;
        /// <summary>
        /// Occurs when a when a proeprty value changes
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;


        /// <summary>
        /// Gets the application preferences
        /// </summary>
        public GurLoaderPreferences AppPreferences { get; private set; }

        private ICommandManager CommandMngr { get; set; }

        /// <summary>
        /// Initializes a new instance of <see cref="PreferencesViewModel"/>
        /// </summary>
        /// <param name="appPreferences">Holds the application preferences.</param>
        /// <param name="commandMngr">The command manager used to invalidate the required suggested bindings</param>
        public PreferencesViewModel(GurLoaderPreferences appPreferences, ICommandManager commandMngr)
        {
            AppPreferences = appPreferences;
            CommandMngr = commandMngr;
            // The edit session starts here, and only OkCommand or CancelCommand ends it.
            AppPreferences.BeginEdit();

            // Until Dispose removes this handler, the preferences object keeps a reference to this
            // model.
            AppPreferences.PropertyChanged += OnPreferencesPropertyChanged;
        }

        protected void OnPreferencesPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("IsDirty"))
            {
                // Only IsDirty affects a command; requerying makes OkCommand re-evaluate
                // CanExecuteFunc.
                this.CommandMngr.InvalidateRequerySuggested();
            }
        }

        /// <summary>
        /// Holds the comamnd to execute when the preferences are to be saved
        /// </summary>
        public ICommand OkCommand
        {
            get
            {
                return new DelegateCommand
                {
                    CanExecuteFunc = () =>
                    {
                        // OK is enabled only once the preferences have changed.
                        return this.AppPreferences.IsDirty;
                    },
                    CommandAction = () =>
                    {
                        // The edit is ended before Save, so what is persisted is the committed
                        // state.
                        this.AppPreferences.EndEdit();
                        this.AppPreferences.Save();
                        if (RequestClose != null)
                        {
                            // The window closes only if a listener handles this event.
                            RequestClose(this, EventArgs.Empty);
                        }
                    }
                };
            }
        }

        /// <summary>
        /// Holds the comamnd to execute when the preferences are to be cancelled/see
        /// </summary>
        public ICommand CancelCommand
        {
            get
            {
                return new DelegateCommand
                {
                    CommandAction = () =>
                    {
                        // Cancelling ends the edit session without saving.
                        this.AppPreferences.CancelEdit();
                        if (RequestClose != null)
                        {
                            RequestClose(this, EventArgs.Empty);
                        }
                    }
                };
            }
        }

        /// <summary>
        /// Implementation of <see cref="IDisposable"/> to clean up resources that are managed
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // Finalization is suppressed because cleanup already ran.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Clean up managed resources
        /// </summary>
        /// <param name="isDisposing">Manage which resources should dispose of.  If false, it will only dispose
        /// of unmanaged resources</param>
        protected virtual void Dispose(bool isDisposing)
        {
            // The handler is removed only on a call from Dispose(); with false nothing is
            // released.
            if (isDisposing)
            {
                AppPreferences.PropertyChanged -= OnPreferencesPropertyChanged;
            }
        }
    }
}
