using System;
using System.Windows.Threading;

namespace GurLoader.ExtensionMethods
{
    public static class DispatcherExtensions
    {
        /// <summary>
        /// Runs the action through the dispatcher at normal priority and blocks until it returns.
        /// </summary>
        public static void Invoke(this IDispatcher dispatcher, Action action)
        {
            dispatcher.Invoke(action, DispatcherPriority.Normal);
        }
    }
}
