/*
 * Declares creation of the main, hotkey, capture-area and login windows, each returned as an
 * IWindow; the capture area also takes position and size.
 */
using GurLoader.ViewModel;

namespace GurLoader.View {
	public interface IViewBuilder {
		IWindow CreateMainWindow (GurLoaderViewModel vm, bool isVisible);

		IWindow CreateHotkeyWindow (bool isVisible);

		IWindow CreateCaptureAreaWindow(CaptureAreaViewModel vm, int top, int left, int width, int height);

		IWindow CreateLoginWindow(LoginViewModel viewModel);
	}
}
