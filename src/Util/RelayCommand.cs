using System;
using System.Windows.Input;

namespace GurLoader.Util
{
    /// <summary>
    /// A command whose action and check take the command parameter as a T.
    /// </summary>
    public class RelayCommand<T> : ICommand
    {
        public Action<T> CommandAction { get; set; }

        public Func<T, bool> CanExecuteFunc { get; set; }

        public bool CanExecute(object parameter)
        {
            return CanExecuteFunc == null || CanExecuteFunc((T)parameter);
        }

        public void Execute(object parameter)
        {
            CommandAction((T)parameter);
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }
    }
}
