using System;
using System.Windows;
using System.Windows.Navigation;
using GalaSoft.MvvmLight.Command;

namespace GurLoader.ViewModel
{
    /// <summary>
    /// Holds the data and logic for the login window
    /// </summary>
    public class LoginViewModel
    {
        /// <summary>
        /// Event fired when the CurrentUri has been changed.
        /// </summary>
        public event EventHandler<UriPropertyChangedEventArgs> CurrentUriChanged;


        #region Data Members

        private Uri currentUri;

        #endregion //Data Members

        #region Constructor

        /// <summary>
        /// Initializes an instance of LoginViewModel
        /// </summary>
        /// <param name="loginUri">The uree of the login URI</param>
        public LoginViewModel(Uri loginUri)
        {
            // Rejecting null here, and assigning only non-null values in NavigatedCommand, means
            // CurrentUri is never null.
            if (loginUri == null)
            {
                throw new ArgumentNullException("loginUri");
            }

            // Set through the property so the change event fires, though no handler can be
            // attached yet during construction.
            this.CurrentUri = loginUri;
        }

        #endregion //Constructor

        #region Public Properties
        /// <summary>
        /// Gets the current login URI
        /// </summary>
        public Uri CurrentUri
        {
            get
            {
                return this.currentUri;
            }
            private set
            {
                this.currentUri = value;
                // Fires on every assignment, even when the same URI is set again.
                this.FireCurrentUriChanged(currentUri);

            }
        }

        /// <summary>
        /// Holds the commnad to fire when the browse control has been navigated to a URI
        /// </summary>
        public RelayCommand<object> NavigatedCommand
        {
            get
            {
                // A new command instance is built on every get.
                return new RelayCommand<object>(o =>
                {
                    // Accepts either a Uri or the NavigationEventArgs of a navigation; any other
                    // parameter, or a null Uri, leaves CurrentUri unchanged.
                    Uri loginUri = o as Uri;
                    if (loginUri == null)
                    {
                        NavigationEventArgs loginEventArgs = o as NavigationEventArgs;
                        if (loginEventArgs != null)
                        {
                            loginUri = loginEventArgs.Uri;
                        }
                    }
                    if (loginUri != null)
                    {
                        this.CurrentUri = loginUri;
                    }
                });
            }
        }
        #endregion //Public Properties

        private void FireCurrentUriChanged(Uri uri)
        {
            // Copied to a local so a handler removed between the null check and the call cannot
            // cause a null reference.
            EventHandler<UriPropertyChangedEventArgs> currentUriChanged = this.CurrentUriChanged;
            if (currentUriChanged != null)
            {
                currentUriChanged(this, new UriPropertyChangedEventArgs(uri));
            }
        }
    }

    public class UriPropertyChangedEventArgs : EventArgs
    {
         /// <summary>
        /// Initializes a new instance of the <see cref="UriPropertyChangedEventArgs"/> class.
        /// </summary>
        /// <param name="currentUri">The current URI.</param>
        public UriPropertyChangedEventArgs(Uri currentUri)
        {
            this.CurrentUri = currentUri;
        }

        /// <summary>
        /// Holds the current URI.
        /// </summary>
        public Uri CurrentUri { get; private set; }
    }
}
