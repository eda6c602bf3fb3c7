/*
 * Sets up the WPF tray application at startup: it loads preferences, builds the tray icon, the
 * Imgur image and album providers, the task builder and execution services, the hotkey bindings
 * and the message listener loop. At exit it disposes the tray icon and the hotkey manager.
 * Preferences are loaded first because the tray view model, auth provider, hotkey manager and
 * listener all read them. One auth provider is shared by the image and album wrappers, and a
 * change of auth context type in the preferences builds a new provider and pushes it into both.
 * Commands prepared by the listener loop go to the execution service together with the shared
 * command manager.
 */
using GurLoader.ExtensionMethods;
using GurLoader.GlobalHotkey;
using GurLoader.Preferences;
using GurLoader.Service.HotKeyManager;
using GurLoader.Service.ImgurTaskBuilder;
using GurLoader.Service.MessageProcessing;
using GurLoader.Service.ScreenshotUpload;
using GurLoader.Service.TaskExecution;
using GurLoader.Util;
using GurLoader.View;
using GurLoader.ViewModel;
using H.NotifyIcon;
using Imgur.Net;
using Imgur.Net.Auth;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;

namespace GurLoader
{
    [ExcludeFromCodeCoverage]
    public partial class App : Application
    {
        private IAppConfiguration AppConfiguration { get; set; }

        /// <summary>
        /// Taken from the application resources at startup and disposed in OnExit.
        /// </summary>
        private TaskbarIcon TaskbarIcon { get; set; }

        private GurLoaderPreferences AppPreferences { get; set; }

        private ITaskExecutionService ExecutionService { get; set; }

        private IHotKeyManagerService HotKeyManager { get; set; }
        
        private IViewBuilder ViewBuilder { get; set; }

        private ICommandManager CommandManager { get; set; }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            this.AppConfiguration = new DefaultAppConfiguration();

            this.CommandManager = new CommandManagerWrapper();

            IDispatcher dispatcher = new DefaultDispatcherWrapper();

            this.ViewBuilder = new DefaultViewBuilder();

            this.AppPreferences = GurLoaderPreferences.Load(new LocalIOFileOperations());

            // FindResource throws if no resource has this key, so startup stops here when the tray
            // icon is not declared.
            TaskbarIcon = (TaskbarIcon)FindResource("TaskbarIcon");

            // Forces the icon to be created even though it comes from resources and not from a
            // window's visual tree.
            TaskbarIcon.ForceCreate();

            TaskbarIcon.DataContext = new NotifyTrayViewModel(this.AppPreferences, new ApplicationWrapper(this), this.CommandManager);

            // The starting context type comes from the saved preferences; later changes are
            // handled by the AuthContextTypeChanged handler below.
            ImgurAuthProvider authProvider = this.CreateAuthProvider(this.AppPreferences.UseAnonymousContext, dispatcher);

            IImageProvider imageProvider = new ImageProviderWrapper(new DefaultImageProvider(authProvider));

            IAlbumProvider albumProvider = new AlbumProviderWrapper(new DefaultAlbumProvider(authProvider));

            // The handler captures the same wrapper instances given to the task builder, so
            // swapping their provider affects every service that holds them without rebuilding
            // those services.
            this.AppPreferences.AuthContextTypeChanged += (object sender, AuthContextTypeChangedEventArgs args) =>
            {
                ImgurAuthProvider newAuthProvider = this.CreateAuthProvider(args.UseAnonymousAuthContext, dispatcher);

                imageProvider.UpdateAuthProvider(newAuthProvider);

                albumProvider.UpdateAuthProvider(newAuthProvider);
            };

            ITaskBuilderService taskBuilderService = new ImgurTaskBuilderService(imageProvider, albumProvider);

            this.ExecutionService = new DefaultTaskExecutionService(Current.Dispatcher, this.ViewBuilder);

            ScreenshotUploadService screenshotUploadService = new ScreenshotUploadService(taskBuilderService, this.ExecutionService, this.ViewBuilder, dispatcher, this.CommandManager, this.AppPreferences);

            this.HotKeyManager = new HotKeyManagerService(this.AppPreferences, dispatcher, screenshotUploadService, this.ViewBuilder, new DefaultHwndSourceFactory(), new DefaultWindowsHotkeyProvider());

            // Bindings are created only after the screenshot upload service exists, because the
            // hotkey manager is given that service.
            this.HotKeyManager.CreateBindings();

            MessageProcessingService messageProcessingService = new MailslotMessageProcessingService(taskBuilderService, dispatcher, this.AppPreferences);

            ListenerLoop listenerLoop = new ListenerLoop(this.AppPreferences, messageProcessingService, this.AppConfiguration);

            // Subscribed before Start so that any command the loop prepares is already routed to
            // the execution service.
            listenerLoop.CommandPrepared += this.OnCommandPrepared;

            listenerLoop.Start();
        }

        /// <summary>
        /// Chooses anonymous or registered auth from the flag; the registered provider is given a
        /// callback that shows a login window and returns the parsed tokens.
        /// </summary>
        protected virtual ImgurAuthProvider CreateAuthProvider(bool isAnonymous, IDispatcher dispatcher)
        {
            ImgurAuthProvider authProvider;

            if (isAnonymous)
            {
                authProvider = new AnonymousAuthenticationProvider(this.AppConfiguration.Settings["clientId"]);
            }
            else
            {
                // With no saved tokens, a context built from two empty strings and the current
                // time is passed so the registered provider can still be constructed.
                RegistrationTokenContext registrationContext = this.AppPreferences.RegistrationTokens ?? new DefaultRegistrationTokenContext(string.Empty, string.Empty, DateTime.Now);

                authProvider = new RegisteredAuthenticationProvider(this.AppConfiguration.Settings["clientId"], this.AppConfiguration.Settings["clientSecret"], registrationContext,
                                                                    (Uri uri) =>
                                                                    {
                                                                        // Stays null if the login window closes before any
                                                                        // navigated URI parses, so the callback then returns
                                                                        // null.
                                                                        RegistrationTokenContext tokenContext = null;

                                                                        // Invoke runs the dialog on the UI thread and blocks
                                                                        // until it closes, so tokenContext is final when it
                                                                        // is returned below.
                                                                        dispatcher.Invoke(() =>
                                                                        {
                                                                            AuthUtils authUtils = new AuthUtils();

                                                                            LoginViewModel viewmodel = new LoginViewModel(uri);

                                                                            IWindow authWindow = this.ViewBuilder.CreateLoginWindow(viewmodel);

                                                                            viewmodel.CurrentUriChanged += (object sender, UriPropertyChangedEventArgs uriChangedArgs) =>
                                                                            {
                                                                                // Every URI change is tried; a parse failure is
                                                                                // swallowed so the window stays open until a URI
                                                                                // that parses is reached, which then closes it.
                                                                                try
                                                                                {
                                                                                    tokenContext = authUtils.ParseOAuthResponse(uriChangedArgs.CurrentUri);
                                                                                    authWindow.CloseWindow();
                                                                                }
                                                                                catch
                                                                                {
                                                                                }
                                                                            };

                                                                            authWindow.ShowDialogWindow();
                                                                        });

                                                                        return tokenContext;
                                                                    });

                ((RegisteredAuthenticationProvider)authProvider).RegistrationTokensChanged += (object sender, RegistrationTokensChangedEventArgs args) => this.AppPreferences.RegistrationTokens = args.RegistrationTokens;
            }

            // For the registered case, token changes reported by the provider are written back to
            // the preferences by the handler just above.
            return authProvider;
        }

        private void OnCommandPrepared(object sender, CommandPreparedEventArgs args)
        {
            // Runs the prepared task with its progress reporter and cancellation source, sharing
            // the application's command manager.
            ExecutionService.ExecuteTask(args.Task, args.Progress, args.CancellationTokenSource, this.CommandManager);
        }

        protected override void OnExit(ExitEventArgs e)
        {
            // Disposing the tray icon and hotkey manager before base.OnExit removes the icon and
            // releases the bindings before shutdown finishes.
            this.TaskbarIcon.Dispose();

            this.HotKeyManager.Dispose();

            base.OnExit(e);
        }
    }
}
