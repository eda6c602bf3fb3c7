/*
 * Narrows the application to its main window and shutdown, with optional exit code.
 */
using System.Windows;

namespace GurLoader.Util
{
	public interface IApplication
	{
		Window MainWindow { get; }
		void Shutdown();
		void Shutdown(int exitCode);
	}
}
