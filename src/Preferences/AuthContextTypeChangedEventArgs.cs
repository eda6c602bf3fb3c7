/*
 * Event data carrying one flag, fixed at construction, that tells whether the anonymous auth
 * context is in use.
 */
using System;

namespace GurLoader.Preferences
{
    public class AuthContextTypeChangedEventArgs : EventArgs
    {
        public bool UseAnonymousAuthContext { get; private set; }

        public AuthContextTypeChangedEventArgs(bool useAnonymousAuthContext)
        {
            UseAnonymousAuthContext = useAnonymousAuthContext;
        }
    }
}
