/*
 * A grid of digit buttons: each press adds its key to InputValue or empties it, and raises
 * PropertyChanged every time.
 */
using System.ComponentModel;

namespace BELVADOR.Views;

/// <summary>
/// A digit pad: each press appends to InputValue, Clear empties it (ClearPressed tells which).
/// </summary>
public class NumberPad : ContentView
{
    private string _inputValue = "";

    public bool ClearPressed { get; private set; }

    public string InputValue
    {
        get => _inputValue;
        set { _inputValue = value; OnPropertyChanged(); }
    }

    public NumberPad(bool showDecimal)
    {
        var grid = new Grid { ColumnDefinitions = new ColumnDefinitionCollection(new ColumnDefinition(), new ColumnDefinition(), new ColumnDefinition()) };
        // When showDecimal is false, the decimal slot is an empty string and is skipped below, so
        // its cell stays blank and 0 keeps the middle of the last row.
        var keys = new List<string> { "1", "2", "3", "4", "5", "6", "7", "8", "9", showDecimal ? "." : "", "0", "Clear" };
        for (var i = 0; i < keys.Count; i++)
        {
            if (keys[i] == "") continue;
            var key = keys[i];
            var button = new Button { Text = key, StyleId = "key" + key };
            button.Clicked += (_, _) =>
            {
                // Set first so that a PropertyChanged handler can already tell whether this press
                // was Clear.
                ClearPressed = key == "Clear";
                InputValue = ClearPressed ? "" : (InputValue ?? "") + key;
            };
            // The column is i % 3 and the row is i / 3, so Clear at index 11 lands in column 2,
            // row 3.
            grid.Add(button, i % 3, i / 3);
        }
        Content = grid;
    }
}
