using System;
using System.Windows.Input;

namespace KBDMgr.ViewModel
{
    /// <summary>
    /// Runs an Action with the command parameter. XAML passes a parameter as text, so one that is
    /// not already a T is converted to it, e.g. "1" for RelayCommand&lt;int&gt;.
    /// </summary>
    public class RelayCommand<T> : ICommand
    {
        private readonly Action<T> m_execute;

        public RelayCommand(Action<T> execute)
        {
            m_execute = execute;
        }

        /// <summary>
        /// A command is always enabled, so this is never raised.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            if (parameter is T)
            {
                m_execute((T)parameter);
            }
            else
            {
                m_execute(parameter == null ? default(T) : (T)Convert.ChangeType(parameter, typeof(T)));
            }
        }
    }
}
