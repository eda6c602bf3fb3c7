// Stand-in for the Imgur client's account tokens and the parsing of the sign-in redirect.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Imgur.Net.Auth
{
    public interface RegistrationTokenContext
    {
        string AccessToken { get; }
        string RefreshToken { get; }
        DateTime ExpiresAt { get; }
    }

    public class DefaultRegistrationTokenContext : RegistrationTokenContext
    {
        public DefaultRegistrationTokenContext(string accessToken, string refreshToken, DateTime expiresAt)
        {
            AccessToken = accessToken;
            RefreshToken = refreshToken;
            ExpiresAt = expiresAt;
        }

        public string AccessToken { get; private set; }
        public string RefreshToken { get; private set; }
        public DateTime ExpiresAt { get; private set; }
    }

    public class AuthUtils
    {
        /// <summary>
        /// Reads access_token, refresh_token and expires_in from the redirect's fragment; throws
        /// when one is missing.
        /// </summary>
        public RegistrationTokenContext ParseOAuthResponse(Uri uri)
        {
            var values = new Dictionary<string, string>();
            foreach (string pair in uri.Fragment.TrimStart('#').Split('&'))
            {
                string[] parts = pair.Split(new[] { '=' }, 2);
                if (parts.Length == 2)
                {
                    values[parts[0]] = Uri.UnescapeDataString(parts[1]);
                }
            }
            if (!values.ContainsKey("access_token") || !values.ContainsKey("refresh_token") || !values.ContainsKey("expires_in"))
            {
                throw new ArgumentException("The URI carries no OAuth tokens.", "uri");
            }
            int expiresIn = int.Parse(values["expires_in"], CultureInfo.InvariantCulture);
            return new DefaultRegistrationTokenContext(values["access_token"], values["refresh_token"], DateTime.Now.AddSeconds(expiresIn));
        }
    }
}
