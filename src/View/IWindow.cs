/*
 * Declares closing, showing, hiding and modal showing of a window.
 */
namespace GurLoader.View
{
	public interface IWindow
	{
		void CloseWindow ();
		void ShowWindow ();
		void HideWindow ();
		void ShowDialogWindow ();
	}
}
