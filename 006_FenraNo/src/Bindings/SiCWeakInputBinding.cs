/*
 * An InputBinding built with a SiCWeakCommand, wrapping a plain ICommand when needed. IsAlive and
 * CompareCommand forward to that wrapper and return false once Command holds anything else.
 */
using System.Windows.Input;
using FenraNo.Commands;


namespace FenraNo.Bindings
{
  public class SiCWeakInputBinding : InputBinding
  {
    public SiCWeakInputBinding(ICommand command, SiCKeyGesture gesture)
      : base(new SiCWeakCommand(command), gesture)
    {
    }

    public SiCWeakInputBinding(SiCWeakCommand command, SiCKeyGesture gesture)
      : base(command, gesture)
    {
    }

    public bool IsAlive()
    {
      bool alive = false;
      SiCWeakCommand weakCommand = Command as SiCWeakCommand;
      if (weakCommand != null)
      {
        alive = weakCommand.IsAlive();
      }
      return alive;
    }

    public bool CompareCommand(ICommand command)
    {
      bool match = false;
      SiCWeakCommand weakCommand = Command as SiCWeakCommand;
      if (weakCommand != null)
      {
        match = weakCommand.CompareCommand(command);
      }
      return match;
    }
  }
}
