// Stand-in for the Imgur image host: a local folder that keeps the uploaded images and albums.
// The folder is IMGUR_STAND_IN_STORE, or imgur-stand-in in the system's temporary folder.
using System;
using System.IO;

namespace Imgur.Net
{
    internal static class ImgurStore
    {
        public static string Folder(string name)
        {
            string root = Environment.GetEnvironmentVariable("IMGUR_STAND_IN_STORE");
            if (string.IsNullOrEmpty(root))
            {
                root = Path.Combine(Path.GetTempPath(), "imgur-stand-in");
            }
            return Directory.CreateDirectory(Path.Combine(root, name)).FullName;
        }

        public static string NewId()
        {
            return Guid.NewGuid().ToString("N").Substring(0, 7);
        }

        public static string Link(string path)
        {
            return new Uri(path).AbsoluteUri;
        }
    }
}
