/*
 * Builds the Imgur page address for an upload result. A link already present in the album or image
 * info is used as it stands; when it is null or empty, the address is formed from the item's Id
 * with the matching template.
 */
using GurLoader.Service.ImgurTaskBuilder;
using Imgur.Net;

namespace GurLoader.Util
{
    public static class LinkHelper
    {
        const string AlbumInfoLinkTemplate = "http://imgur.com/a/{0}";
        const string ImageInfoLinkTemplate = "http://imgur.com/{0}";

        public static string GetLinkUrl(object o)
        {
            if (o == null)
            {
                return string.Empty;
            }
            // Exact type comparison, so a subclass of either result type gets an empty string, as
            // does any other object.
            if (o.GetType() == typeof (AlbumUploadResult))
            {
                return GetLinkUrl(((AlbumUploadResult) o).AlbumInfo);
            }
            if (o.GetType() == typeof (ImageUploadResult))
            {
                return GetLinkUrl(((ImageUploadResult) o).ImageInfo);
            }
            return string.Empty;
        }

        public static string GetLinkUrl(ImageInfo imageInfo)
        {
            // A null or empty Link falls back to the image template filled with Id. A null
            // imageInfo throws NullReferenceException here.
            if (string.IsNullOrEmpty(imageInfo.Link))
            {
                return string.Format(ImageInfoLinkTemplate, imageInfo.Id);
            }
            return imageInfo.Link;
        }

        public static string GetLinkUrl(AlbumInfo albumInfo)
        {
            // Same rule as for images, but with the album template, which adds the album path
            // segment before the Id.
            if (string.IsNullOrEmpty(albumInfo.Link))
            {
                return string.Format(AlbumInfoLinkTemplate, albumInfo.Id);
            }
            return albumInfo.Link;
        }
    }
}
