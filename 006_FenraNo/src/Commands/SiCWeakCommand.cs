/*
 * Wraps a command in a WeakReference so the wrapper does not keep it alive; each member reads the
 * target once and forwards to it only while it still exists.
 */
using System;
using System.Windows.Input;

namespace FenraNo.Commands
{
  /// <summary>
  /// Holds a command only weakly: once the command has been collected, CanExecute is false and
  /// Execute does nothing.
  /// </summary>
  public class SiCWeakCommand : ICommand
  {
    private readonly WeakReference _command;

    public SiCWeakCommand(ICommand command)
    {
      if (command == null)
        throw new ArgumentNullException("command");
      _command = new WeakReference(command);
    }

    public bool IsAlive()
    {
      return _command.IsAlive;
    }

    public bool CompareCommand(ICommand command)
    {
      return ReferenceEquals(_command.Target, command);
    }

    public bool CanExecute(object parameter)
    {
      // Reading Target once into a local holds the command strongly for both the check and the
      // call, so it cannot be collected in between.
      ICommand command = (ICommand)_command.Target;
      return command != null && command.CanExecute(parameter);
    }

    public void Execute(object parameter)
    {
      ICommand command = (ICommand)_command.Target;
      if (command != null)
        command.Execute(parameter);
    }

    public event EventHandler CanExecuteChanged
    {
      // Handlers go straight onto the live command; once it has been collected, adding or removing
      // a handler does nothing.
      add
      {
        ICommand command = (ICommand)_command.Target;
        if (command != null)
          command.CanExecuteChanged += value;
      }
      remove
      {
        ICommand command = (ICommand)_command.Target;
        if (command != null)
          command.CanExecuteChanged -= value;
      }
    }
  }
}
