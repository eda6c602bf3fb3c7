using System.Collections.Generic;
using System.IO;
using Imgur.Net;

namespace GurLoader.Service.ImgurTaskBuilder
{
    /// <summary>
    /// Base of what an upload task yields.
    /// </summary>
    public abstract class ImgurProcessResult
    {
    }

    public class AlbumUploadResult : ImgurProcessResult
    {
        public AlbumUploadResult(AlbumInfo albumInfo)
        {
            this.AlbumInfo = albumInfo;
        }

        public AlbumInfo AlbumInfo { get; private set; }
    }

    /// <summary>
    /// One result per image, in image order; a failed image's entry is null.
    /// </summary>
    public class BatchImageUploadResult : ImgurProcessResult
    {
        public BatchImageUploadResult(List<ImageUploadResult> results)
        {
            this.Results = results;
        }

        public List<ImageUploadResult> Results { get; private set; }
    }

    /// <summary>
    /// An image to upload; the description is shown in the progress window.
    /// </summary>
    public class ImageContent
    {
        public ImageContent(Stream imageData, string description)
        {
            this.ImageData = imageData;
            this.Description = description;
        }

        public Stream ImageData { get; private set; }

        public string Description { get; private set; }
    }
}
