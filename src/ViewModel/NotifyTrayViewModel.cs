/*
 * Supplies the tray commands. One opens a preferences window bound to a new PreferencesViewModel
 * and reports itself unavailable while that window is open. The other shuts the application down.
 * The preferences, application and command manager given to the constructor are kept and passed to
 * each new preferences view model.
 */
using System.Windows.Input;
using GurLoader.Preferences;
using GurLoader.Util;
using GurLoader.View;

namespace GurLoader.ViewModel
{
    public class NotifyTrayViewModel
    {
        /// <summary>
        /// Guards reads of IsPreferencesWindowShow in CanExecuteFunc and the write made just before
        /// the window is shown.
        /// </summary>
        private readonly object _preferencesWindowLock = new object();

        private GurLoaderPreferences AppPreferences { get; set; }
        private IApplication CurrentApplication { get; set; }
        private ICommandManager CommandManager { get; set; }

        /// <summary>
        /// True from just before the preferences window is shown until it starts closing; this is
        /// what keeps a second window from being opened.
        /// </summary>
        private bool IsPreferencesWindowShow { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="NotifyTrayViewModel" /> class.
        /// </summary>
        /// <param name="appPreferences">The application preferences.</param>
        /// <param name="currentApplication">The current application.</param>
        /// <param name="commandManager">The command manager.</param>
        public NotifyTrayViewModel(GurLoaderPreferences appPreferences, IApplication currentApplication,
            ICommandManager commandManager)
        {
            AppPreferences = appPreferences;
            CurrentApplication = currentApplication;
            CommandManager = commandManager;
        }

        /// <summary>
        /// The command to execute to show the preferences window
        /// </summary>
        public ICommand ShowPreferencesCommand
        {
            get
            {
                // A new command object is built on every get, but all of them read this instance's
                // flag, so each reports the same availability.
                return new DelegateCommand
                {
                    CommandAction = () =>
                    {
                        var preferencesWindow = new PreferencesWindow();

                        var model = new PreferencesViewModel(AppPreferences, CommandManager);
                        preferencesWindow.DataContext = model;

                        // The OK and Cancel commands of PreferencesViewModel raise RequestClose,
                        // which closes the window here.
                        model.RequestClose += (sender, args) => { preferencesWindow.Close(); };

                        // Clearing the flag on Closing lets the command run again once the window
                        // goes away, whichever way it is closed.
                        preferencesWindow.Closing += (sender, args) =>
                        {
                            IsPreferencesWindowShow = false;
                        };
                        lock (_preferencesWindowLock)
                        {
                            IsPreferencesWindowShow = true;
                        }
                        // Show is not modal, so the action returns at once while the window stays
                        // open.
                        preferencesWindow.Show();
                    },
                    CanExecuteFunc = () =>
                    {
                        bool isShown;
                        lock (_preferencesWindowLock)
                        {
                            isShown = IsPreferencesWindowShow;
                        }

                        return !isShown;
                    }
                };
            }
        }

        /// <summary>
        /// Gets the exit application command.
        /// </summary>
        public ICommand ExitApplicationCommand
        {
            get
            {
                // The action only calls Shutdown on the application given to the constructor.
                return new DelegateCommand
                {
                    CommandAction = () => { CurrentApplication.Shutdown(); }
                };
            }
        }
    }
}
