/*
 * Passes MainWindow and both Shutdown overloads straight to the wrapped WPF Application, so
 * callers can depend on IApplication instead.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;

namespace GurLoader.Util
{
    [ExcludeFromCodeCoverage]
    public class ApplicationWrapper : IApplication
    {
        private readonly Application application;

        public ApplicationWrapper(Application application)
        {
            this.application = application;
        }

        public Window MainWindow => application.MainWindow;

        public void Shutdown()
        {
            application.Shutdown();
        }

        public void Shutdown(int exitCode)
        {
            application.Shutdown(exitCode);
        }
    }
}
