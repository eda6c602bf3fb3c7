/*
 * Implements IDispatcher by passing each call to the current WPF application's dispatcher, so
 * dependent code can take a substitute instead.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Threading;

namespace GurLoader
{
    [ExcludeFromCodeCoverage]
    public class DefaultDispatcherWrapper : IDispatcher
    {
        public object Invoke(Delegate method, DispatcherPriority priority, params object[] pObjects)
        {
            return Application.Current.Dispatcher.Invoke(method, priority, pObjects);
        }
    }
}
