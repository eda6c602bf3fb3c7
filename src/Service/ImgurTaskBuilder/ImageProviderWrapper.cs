/*
 * Wraps an Imgur.Net ImageProvider behind IImageProvider. UpdateAuthProvider replaces the wrapped
 * provider's AuthenticationProvider in place.
 */
using Imgur.Net;
using Imgur.Net.Auth;

namespace GurLoader.Service.ImgurTaskBuilder
{
    public class ImageProviderWrapper : IImageProvider
    {
        public ImageProvider Provider { get; private set; }

        public ImageProviderWrapper(ImageProvider provider)
        {
            Provider = provider;
        }

        public void UpdateAuthProvider(ImgurAuthProvider ctx)
        {
            Provider.AuthenticationProvider = ctx;
        }
    }
}
