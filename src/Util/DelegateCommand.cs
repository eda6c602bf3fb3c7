using System;
using System.Windows.Input;

namespace GurLoader.Util
{
    /// <summary>
    /// A command that runs CommandAction; with no CanExecuteFunc it can always execute. WPF asks
    /// CanExecute again whenever the command manager suggests a requery.
    /// </summary>
    public class DelegateCommand : ICommand
    {
        public Action CommandAction { get; set; }

        public Func<bool> CanExecuteFunc { get; set; }

        public bool CanExecute(object parameter)
        {
            return CanExecuteFunc == null || CanExecuteFunc();
        }

        public void Execute(object parameter)
        {
            CommandAction();
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }
    }
}
