// Stands in for AsyncAwaitBestPractices (SafeFireAndForget, SafeFireAndForgetExtensions).
// A task started and not awaited: its exception goes to the handler set by SetDefaultExceptionHandling.
namespace AsyncAwaitBestPractices;

/// <summary>Runs a task without awaiting it, handing its exception to a default handler.</summary>
public static class SafeFireAndForgetExtensions
{
    static Action<Exception> defaultExceptionHandler;

    /// <summary>Prepares fire-and-forget handling; the stand-in needs no preparation.</summary>
    public static void Initialize() { }

    /// <summary>Sets the handler that gets the exception of every task run with SafeFireAndForget.</summary>
    public static void SetDefaultExceptionHandling(Action<Exception> onException) => defaultExceptionHandler = onException;

    /// <summary>Lets the task run on; if it fails, its exception goes to the default handler.</summary>
    public static async void SafeFireAndForget(this Task task)
    {
        try
        {
            await task.ConfigureAwait(false);
        }
        catch (Exception exception)
        {
            defaultExceptionHandler?.Invoke(exception);
        }
    }
}
