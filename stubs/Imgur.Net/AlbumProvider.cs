// Stand-in for the Imgur client's album creation: each album is a text record in the local store.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Imgur.Net.Auth;

namespace Imgur.Net
{
    public enum LayoutStyle
    {
        blog,
        grid,
        horizontal,
        vertical
    }

    public enum PrivacyLevel
    {
        Public
    }

    public class AlbumInfo
    {
        public string Id { get; set; }
        public string Link { get; set; }
    }

    public class AlbumProvider
    {
        public AlbumProvider(ImgurAuthProvider authenticationProvider)
        {
            AuthenticationProvider = authenticationProvider;
        }

        public ImgurAuthProvider AuthenticationProvider { get; set; }

        /// <summary>
        /// Writes the title, description, privacy, layout and then the image ids in order, one a
        /// line; every id must name an uploaded image.
        /// </summary>
        public AlbumInfo CreateAlbum(List<string> imageIds, string title, string description, PrivacyLevel privacy, LayoutStyle layout)
        {
            AuthenticationProvider.GetAuthorizationHeader();
            string images = ImgurStore.Folder("images");
            foreach (string imageId in imageIds)
            {
                if (!Directory.EnumerateFiles(images, imageId + "*").Any())
                {
                    throw new ArgumentException("Unknown image: " + imageId);
                }
            }
            string id = ImgurStore.NewId();
            string path = Path.Combine(ImgurStore.Folder("albums"), id + ".txt");
            var lines = new List<string> { title ?? string.Empty, description ?? string.Empty, privacy.ToString(), layout.ToString() };
            File.WriteAllLines(path, lines.Concat(imageIds));
            return new AlbumInfo { Id = id, Link = ImgurStore.Link(path) };
        }
    }

    public class DefaultAlbumProvider : AlbumProvider
    {
        public DefaultAlbumProvider(ImgurAuthProvider authenticationProvider) : base(authenticationProvider)
        {
        }
    }
}
