namespace GurLoader
{
    /// <summary>
    /// What a command or a progress entry does.
    /// </summary>
    public enum Command
    {
        None,
        SendImage,
        SendImages,
        SendAlbum,
        CreateAlbum,
        UploadImage
    }
}
