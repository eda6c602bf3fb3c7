// Stand-in for the Imgur client's authentication: anonymous uploads name the client id, account
// uploads a bearer token that the local sign-in page hands out.
using System;

namespace Imgur.Net.Auth
{
    public abstract class ImgurAuthProvider
    {
        /// <summary>
        /// The Authorization header a request to the host carries; throws when there is none.
        /// </summary>
        public abstract string GetAuthorizationHeader();
    }

    public class AnonymousAuthenticationProvider : ImgurAuthProvider
    {
        public AnonymousAuthenticationProvider(string clientId)
        {
            ClientId = clientId;
        }

        public string ClientId { get; private set; }

        public override string GetAuthorizationHeader()
        {
            if (string.IsNullOrEmpty(ClientId))
            {
                throw new InvalidOperationException("No client id is set.");
            }
            return "Client-ID " + ClientId;
        }
    }
}
