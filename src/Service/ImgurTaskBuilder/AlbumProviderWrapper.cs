/*
 * Wraps an Imgur.Net AlbumProvider behind IAlbumProvider. UpdateAuthProvider replaces the wrapped
 * provider's AuthenticationProvider in place.
 */
using Imgur.Net;
using Imgur.Net.Auth;

namespace GurLoader.Service.ImgurTaskBuilder
{
    public class AlbumProviderWrapper : IAlbumProvider
    {
        public AlbumProvider Provider { get; private set; }

        public AlbumProviderWrapper(AlbumProvider provider)
        {
            Provider = provider;
        }

        public void UpdateAuthProvider(ImgurAuthProvider ctx)
        {
            Provider.AuthenticationProvider = ctx;
        }
    }
}
