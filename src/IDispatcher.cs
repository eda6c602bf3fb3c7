using System;
using System.Windows.Threading;

namespace GurLoader
{
    /// <summary>
    /// Runs delegates on the UI thread, behind an interface so tests can run them in place.
    /// </summary>
    public interface IDispatcher
    {
        object Invoke(Delegate method, DispatcherPriority priority, params object[] pObjects);
    }
}
