/*
 * Declares uploading the full screen or a chosen screen area.
 */
namespace GurLoader.Service.ScreenshotUpload
{
	public interface IScreenshotUploadService
	{
		void UploadFullScreen();
		void UploadScreenArea(IDispatcher dispatcher, bool invokeRequired);
	}
}
