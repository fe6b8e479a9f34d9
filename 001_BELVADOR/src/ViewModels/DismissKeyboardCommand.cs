using System.Windows.Input;

namespace BELVADOR.ViewModels;

/// <summary>
/// A search command: runs its action (the on-screen keyboard goes with the focus).
/// </summary>
public class DismissKeyboardCommand : Command
{
    public DismissKeyboardCommand(Action execute) : base(execute)
    {
    }
}
