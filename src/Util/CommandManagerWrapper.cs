/*
 * Forwards to WPF's static CommandManager, which makes bound commands ask CanExecute again.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Input;

namespace GurLoader.Util
{
    [ExcludeFromCodeCoverage]
    public class CommandManagerWrapper : ICommandManager
    {
        public void InvalidateRequerySuggested()
        {
            CommandManager.InvalidateRequerySuggested();
        }
    }
}
