// Stand-in for the Imgur client's image uploads: each image is kept in the local store.
using System.IO;
using Imgur.Net.Auth;

namespace Imgur.Net
{
    public class ImageInfo
    {
        public string Id { get; set; }
        public string Link { get; set; }
    }

    public class ImageProvider
    {
        public ImageProvider(ImgurAuthProvider authenticationProvider)
        {
            AuthenticationProvider = authenticationProvider;
        }

        public ImgurAuthProvider AuthenticationProvider { get; set; }

        /// <summary>
        /// Stores the stream's bytes under a new id, named with the extension its first bytes show.
        /// </summary>
        public ImageInfo UploadImage(Stream image)
        {
            AuthenticationProvider.GetAuthorizationHeader();
            var data = new MemoryStream();
            image.CopyTo(data);
            byte[] bytes = data.ToArray();
            string extension = bytes.Length > 0 && bytes[0] == 0x89 ? ".png" : bytes.Length > 0 && bytes[0] == 0xFF ? ".jpg" : bytes.Length > 0 && bytes[0] == 'G' ? ".gif" : string.Empty;
            string id = ImgurStore.NewId();
            string path = Path.Combine(ImgurStore.Folder("images"), id + extension);
            File.WriteAllBytes(path, bytes);
            return new ImageInfo { Id = id, Link = ImgurStore.Link(path) };
        }
    }

    public class DefaultImageProvider : ImageProvider
    {
        public DefaultImageProvider(ImgurAuthProvider authenticationProvider) : base(authenticationProvider)
        {
        }
    }
}
