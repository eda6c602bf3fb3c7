// Stand-in for the Imgur client's account sign-in: with no valid token it asks the callback to
// sign in on a local page, whose link leads to a redirect carrying new tokens in its fragment.
using System;
using System.IO;

namespace Imgur.Net.Auth
{
    public class RegisteredAuthenticationProvider : ImgurAuthProvider
    {
        private readonly object signInLock = new object();

        public RegisteredAuthenticationProvider(string clientId, string clientSecret, RegistrationTokenContext registrationTokens, Func<Uri, RegistrationTokenContext> signIn)
        {
            ClientId = clientId;
            RegistrationTokens = registrationTokens;
            SignIn = signIn;
        }

        public event EventHandler<RegistrationTokensChangedEventArgs> RegistrationTokensChanged;

        public string ClientId { get; private set; }
        public RegistrationTokenContext RegistrationTokens { get; private set; }
        private Func<Uri, RegistrationTokenContext> SignIn { get; set; }

        /// <summary>
        /// Uploads running side by side share one sign-in.
        /// </summary>
        public override string GetAuthorizationHeader()
        {
            lock (signInLock)
            {
                if (RegistrationTokens == null || string.IsNullOrEmpty(RegistrationTokens.AccessToken) || RegistrationTokens.ExpiresAt <= DateTime.Now)
                {
                    RegistrationTokenContext tokens = SignIn(CreateSignInPage());
                    if (tokens == null)
                    {
                        throw new InvalidOperationException("Sign-in was not completed.");
                    }
                    RegistrationTokens = tokens;
                    RegistrationTokensChanged?.Invoke(this, new RegistrationTokensChangedEventArgs(tokens));
                }
                return "Bearer " + RegistrationTokens.AccessToken;
            }
        }

        private Uri CreateSignInPage()
        {
            if (string.IsNullOrEmpty(ClientId))
            {
                throw new InvalidOperationException("No client id is set.");
            }
            string folder = ImgurStore.Folder("signin");
            string redirect = Path.Combine(folder, "signed-in.html");
            File.WriteAllText(redirect, "<html><body>Signed in.</body></html>");
            string fragment = string.Format("#access_token={0}&refresh_token={1}&expires_in=3600&token_type=bearer", ImgurStore.NewId(), ImgurStore.NewId());
            string page = Path.Combine(folder, ImgurStore.NewId() + ".html");
            File.WriteAllText(page, string.Format("<html><body><p>Client {0}</p><a href=\"{1}\">Sign in</a></body></html>", ClientId, ImgurStore.Link(redirect) + fragment));
            return new Uri(page);
        }
    }

    public class RegistrationTokensChangedEventArgs : EventArgs
    {
        public RegistrationTokensChangedEventArgs(RegistrationTokenContext registrationTokens)
        {
            RegistrationTokens = registrationTokens;
        }

        public RegistrationTokenContext RegistrationTokens { get; private set; }
    }
}
