namespace BELVADOR.App.UI.Services;

/// <summary>
/// Messages between view models and services: a subscriber hears each message sent under its
/// name with the same sender and argument types (MAUI's own MessagingCenter is internal).
/// </summary>
public class MessagingService
{
    public static MessagingService Instance { get; } = new MessagingService();

    private readonly List<(object Subscriber, string Message, Type Sender, Type Args, Action<object, object> Callback)> _subscriptions = new();

    public void Subscribe<TSender, TArgs>(object subscriber, string message, Action<TSender, TArgs> callback)
    {
        lock (_subscriptions)
            _subscriptions.Add((subscriber, message, typeof(TSender), typeof(TArgs), (s, a) => callback((TSender)s, (TArgs)a)));
    }

    public void Unsubscribe<TSender, TArgs>(object subscriber, string message)
    {
        lock (_subscriptions)
            _subscriptions.RemoveAll(s => s.Subscriber == subscriber && s.Message == message && s.Sender == typeof(TSender) && s.Args == typeof(TArgs));
    }

    public void Send<TSender, TArgs>(TSender sender, string message, TArgs args)
    {
        List<Action<object, object>> callbacks;
        lock (_subscriptions)
            callbacks = _subscriptions.Where(s => s.Message == message && s.Sender == typeof(TSender) && s.Args == typeof(TArgs))
                .Select(s => s.Callback).ToList();
        foreach (var callback in callbacks)
            callback(sender, args);
    }
}
