/*
 * Holds the user's settings for the uploader: whether to open results when done, whether to use an
 * anonymous auth context, the key and modifier combinations and enabled flags for full-screen and
 * area captures, and the registration tokens. Every public setter stores its field, raises
 * PropertyChanged for that property, then sets IsDirty, which raises its own PropertyChanged, so
 * bound views see both the new value and the unsaved state. Saving goes through the base class and
 * then always raises AuthContextTypeChanged with the current UseAnonymousContext value, so
 * listeners can rebuild their auth context after each save.
 */
using System.Windows.Input;
using System.ComponentModel;
using System.Linq.Expressions;
using System;
using GurLoader.Util;
using Newtonsoft.Json;
using System.Xaml;
using Imgur.Net.Auth;

namespace GurLoader.Preferences
{
    public class GurLoaderPreferences : ApplicationPreferencesBase<GurLoaderPreferences>, INotifyPropertyChanged
    {
        /// <summary>
        /// Each args object is built once per type from a lambda selecting its property and reused
        /// on every notification, so setters allocate no new args.
        /// </summary>
        private static readonly PropertyChangedEventArgs OpenWhenCompleteChangeArgs = ObservableHelper.CreateArgs<GurLoaderPreferences>(x => x.OpenWhenComplete);
        private static readonly PropertyChangedEventArgs UseAnonymousContextChangeArgs = ObservableHelper.CreateArgs<GurLoaderPreferences>(x => x.UseAnonymousContext);
        private static readonly PropertyChangedEventArgs IsDirtyChangeArgs = ObservableHelper.CreateArgs<GurLoaderPreferences>(x => x.IsDirty);
        private static readonly PropertyChangedEventArgs FullScreenCaptureKeyChangeArgs = ObservableHelper.CreateArgs<GurLoaderPreferences>(x => x.FullScreenCaptureKey);
        private static readonly PropertyChangedEventArgs FullScreenCaptureModifierKeysChangeArgs = ObservableHelper.CreateArgs<GurLoaderPreferences>(x => x.FullScreenCaptureModifierKeys);
        private static readonly PropertyChangedEventArgs AreaScreenCaptureKeyChangeArgs = ObservableHelper.CreateArgs<GurLoaderPreferences>(x => x.AreaScreenCaptureKey);
        private static readonly PropertyChangedEventArgs AreaScreenCaptureModifierKeysChangeArgs = ObservableHelper.CreateArgs<GurLoaderPreferences>(x => x.AreaScreenCaptureModifierKeys);
        private static readonly PropertyChangedEventArgs FullScreenCaptureEnabledChangeArgs = ObservableHelper.CreateArgs<GurLoaderPreferences>(x => x.FullScreenCaptureEnabled);
        private static readonly PropertyChangedEventArgs AreaScreenCaptureEnabledChangeArgs = ObservableHelper.CreateArgs<GurLoaderPreferences>(x => x.AreaScreenCaptureEnabled);
        private static readonly PropertyChangedEventArgs RegistrationTokensChangeArgs = ObservableHelper.CreateArgs<GurLoaderPreferences>(x => x.RegistrationTokens);
        private Key fullScreenCaptureKey;
        private Key areaScreenCaptureKey;
        private ModifierKeys fullScreenCaptureModifierKeys;
        private ModifierKeys areaScreenCaptureModifierKeys;

        private bool fullScreenCaptureEnabled;
        private bool areaScreenCaptureEnabled;

        /// <summary>
        /// A new instance starts with OpenWhenComplete and UseAnonymousContext enabled, both
        /// capture shortcuts disabled and the key fields at their enum defaults.
        /// </summary>
        private bool openWhenComplete = true;
        private bool useAnonymousContext = true;

        public GurLoaderPreferences()
        {
        }

        public bool OpenWhenComplete
        {
            get
            {
                return openWhenComplete;
            }
            set
            {
                // The field is written before notifying so handlers that read the property see the
                // new value; there is no equality check, so assigning the current value still
                // notifies and marks the instance dirty.
                openWhenComplete = value;
                NotifyPropertyChanged(OpenWhenCompleteChangeArgs);
                IsDirty = true;
            }
        }

        public bool UseAnonymousContext
        {
            get
            {
                return useAnonymousContext;
            }

            set
            {
                // Besides the usual notify-and-dirty steps, this setter also records a change of
                // auth mode in isAuthContextTypeChanged, even when the value is unchanged.
                useAnonymousContext = value;
                NotifyPropertyChanged(UseAnonymousContextChangeArgs);
                IsDirty = true;
                isAuthContextTypeChanged = true;
            }
        }

        private RegistrationTokenContext registrationTokens;        

        private bool isAuthContextTypeChanged;

        private bool isDirty;
        /// <summary>
        /// Excluded from JSON, so the dirty state is never written to the preferences file; its
        /// setter is private, so only this class sets it.
        /// </summary>
        [JsonIgnore]
        public virtual bool IsDirty
        {
            get
            {
                return isDirty;
            }

            private set
            {
                isDirty = value;
                NotifyPropertyChanged(IsDirtyChangeArgs);
            }
        }

        public ModifierKeys FullScreenCaptureModifierKeys
        {
            get
            {
                return fullScreenCaptureModifierKeys;
            }

            set
            {
                fullScreenCaptureModifierKeys = value;
                NotifyPropertyChanged(FullScreenCaptureModifierKeysChangeArgs);
                IsDirty = true;
            }
        }

        public Key FullScreenCaptureKey
        {
            get
            {
                return fullScreenCaptureKey;
            }

            set
            {
                fullScreenCaptureKey = value;
                NotifyPropertyChanged(FullScreenCaptureKeyChangeArgs);
                IsDirty = true;
            }
        }

        public bool FullScreenCaptureEnabled
        {
            get
            {
                return fullScreenCaptureEnabled;
            }

            set
            {
                fullScreenCaptureEnabled = value;
                NotifyPropertyChanged(FullScreenCaptureEnabledChangeArgs);
                IsDirty = true;
            }
        }

        public ModifierKeys AreaScreenCaptureModifierKeys
        {
            get
            {
                return areaScreenCaptureModifierKeys;
            }

            set
            {
                areaScreenCaptureModifierKeys = value;
                NotifyPropertyChanged(AreaScreenCaptureModifierKeysChangeArgs);
                IsDirty = true;
            }
        }

        public Key AreaScreenCaptureKey
        {
            get
            {
                return areaScreenCaptureKey;
            }

            set
            {
                areaScreenCaptureKey = value;
                NotifyPropertyChanged(AreaScreenCaptureKeyChangeArgs);
                IsDirty = true;
            }
        }

        public bool AreaScreenCaptureEnabled
        {
            get
            {
                return areaScreenCaptureEnabled;
            }

            set
            {
                areaScreenCaptureEnabled = value;
                NotifyPropertyChanged(AreaScreenCaptureEnabledChangeArgs);
                IsDirty = true;
            }
        }

        /// <summary>
        /// Serialized through RegistrationTokenContextConverter closed over
        /// DefaultRegistrationTokenContext rather than through default handling of the declared
        /// type.
        /// </summary>
        [JsonConverter(typeof(RegistrationTokenContextConverter<DefaultRegistrationTokenContext>))]
        public RegistrationTokenContext RegistrationTokens
        {
            get
            {
                return registrationTokens;
            }

            set
            {
                registrationTokens = value;
                NotifyPropertyChanged(RegistrationTokensChangeArgs);
                IsDirty = true;
            }
        }

        public virtual event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Overridable; with no subscribers it does nothing.
        /// </summary>
        protected virtual void NotifyPropertyChanged(PropertyChangedEventArgs args)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, args);
            }
        }

        public virtual event EventHandler<AuthContextTypeChangedEventArgs> AuthContextTypeChanged;

        /// <summary>
        /// The event fires after the base save returns, on every save whether or not
        /// UseAnonymousContext changed and even when suppressSavedEvent is true; if the base save
        /// throws, it is not raised.
        /// </summary>
        public override void Save(string fileName, bool suppressSavedEvent = false)
        {
            base.Save(fileName, suppressSavedEvent);
            FireAuthContextTypeChanged();
        }

        protected void FireAuthContextTypeChanged()
        {
            if (AuthContextTypeChanged != null)
            {
                // The args carry the current mode: true for anonymous, false otherwise.
                AuthContextTypeChanged(this, new AuthContextTypeChangedEventArgs(UseAnonymousContext));
            }
        }
    }
}
