namespace BELVADOR.App.Controls;

/// <summary>
/// The on-screen keyboard of the search popups: each key appends to InputValue, Back removes the
/// last character, Clear empties it (ClearPressed) and Enter asks for a search (EnterPressed).
/// Every press raises PropertyChanged for InputValue.
/// </summary>
public class Keyboard : ContentView
{
    private string _inputValue = "";

    public bool EnterPressed { get; private set; }
    public bool ClearPressed { get; private set; }

    public string InputValue
    {
        get => _inputValue;
        set { _inputValue = value; OnPropertyChanged(); }
    }

    /// <param name="showNumbers">adds the row of digits above the letters</param>
    /// <param name="showEmailKeys">adds the "@", "." and "_" keys used in e-mail addresses</param>
    public Keyboard(bool showNumbers, bool showEmailKeys)
    {
        var rows = new List<string[]>();
        if (showNumbers) rows.Add("1 2 3 4 5 6 7 8 9 0".Split(' '));
        rows.Add("Q W E R T Y U I O P".Split(' '));
        rows.Add("A S D F G H J K L".Split(' '));
        rows.Add("Z X C V B N M".Split(' '));
        rows.Add(showEmailKeys ? new[] { "@", ".", "_", "Space", "Back", "Clear", "Enter" } : new[] { "Space", "Back", "Clear", "Enter" });

        var stack = new VerticalStackLayout();
        foreach (var row in rows)
        {
            var line = new HorizontalStackLayout { HorizontalOptions = LayoutOptions.Center };
            foreach (var key in row)
            {
                var button = new Button { Text = key, StyleId = "key" + key };
                button.Clicked += (_, _) => Press(key);
                line.Add(button);
            }
            stack.Add(line);
        }
        Content = stack;
    }

    private void Press(string key)
    {
        EnterPressed = key == "Enter";
        ClearPressed = key == "Clear";
        var text = InputValue ?? "";
        InputValue = key switch
        {
            "Enter" => text,
            "Clear" => "",
            "Back" => text.Length > 0 ? text[..^1] : text,
            "Space" => text + " ",
            _ => text + key
        };
        EnterPressed = false;
        ClearPressed = false;
    }
}
