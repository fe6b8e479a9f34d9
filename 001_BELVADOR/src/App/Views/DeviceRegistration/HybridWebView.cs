/*
 * The event argument types carry either a new page source or a message posted by the page. The
 * view exposes Source as a bindable property, and every change to it raises SourceChanged. The
 * platform handler passes page messages in through InvokeAction.
 */
namespace BELVADOR.App.Views.DeviceRegistration;

public class SourceChangedEventArgs : EventArgs
{
    public SourceChangedEventArgs(string source)
    {
        Source = source;
    }

    public string Source { get; }
}

public class JavaScriptActionEventArgs : EventArgs
{
    public JavaScriptActionEventArgs(string payload)
    {
        Payload = payload;
    }

    public string Payload { get; }
}

/// <summary>
/// A web view whose page talks back to the app: the platform handler shows Source and raises
/// JavaScriptAction with each message the page posts.
/// </summary>
public class HybridWebView : View
{
    public static readonly BindableProperty SourceProperty = BindableProperty.Create(nameof(Source), typeof(string), typeof(HybridWebView),
        propertyChanged: (bindable, _, newValue) => ((HybridWebView)bindable).SourceChanged?.Invoke(bindable, new SourceChangedEventArgs((string)newValue)));

    public event EventHandler<SourceChangedEventArgs> SourceChanged;
    public event EventHandler<JavaScriptActionEventArgs> JavaScriptAction;

    public string Source
    {
        get => (string)GetValue(SourceProperty);
        set => SetValue(SourceProperty, value);
    }

    public void ReloadWithSource(string source)
    {
        Source = source;
        // Setting an unchanged value raises no property change, so the event is also raised here
        // to force a reload; with a new value, handlers hear it twice.
        SourceChanged?.Invoke(this, new SourceChangedEventArgs(source));
    }

    public void InvokeAction(string payload)
    {
        JavaScriptAction?.Invoke(this, new JavaScriptActionEventArgs(payload));
    }

    public void Cleanup()
    {
        // Drops every subscriber, so neither event reaches a handler afterwards.
        JavaScriptAction = null;
        SourceChanged = null;
    }
}
