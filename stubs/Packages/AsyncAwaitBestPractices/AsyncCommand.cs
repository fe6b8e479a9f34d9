// Stands in for AsyncAwaitBestPractices.MVVM (AsyncCommand): an ICommand that runs an async method.
using System.Windows.Input;

namespace AsyncAwaitBestPractices.MVVM;

/// <summary>A command whose Execute starts <c>execute</c> without awaiting it (SafeFireAndForget).</summary>
public class AsyncCommand : ICommand
{
    readonly Func<Task> execute;

    public AsyncCommand(Func<Task> execute) => this.execute = execute ?? throw new ArgumentNullException(nameof(execute));

    public event EventHandler CanExecuteChanged { add { } remove { } }

    public bool CanExecute(object parameter) => true;

    public void Execute(object parameter) => execute().SafeFireAndForget();
}
