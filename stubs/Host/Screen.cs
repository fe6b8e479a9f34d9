// Stands in for the screen, keyboard, camera and printer tray of MAUI's Windows host: creates the app's
// window, reads typed commands on standard input, runs them on the UI thread and prints what a person would see.
using System.Collections;
using System.Reflection;
using System.Windows.Input;
using BELVADOR.Stubs;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Hosting;

namespace BELVADOR.Host;

public static class Screen
{
    const string Help = "commands: show | tap NAME | type NAME TEXT | enter NAME | pick NAME ITEM | press LIST BUTTON ITEM | check NAME | scan CODE | net Internet|None|Local | wait SECONDS | quit";
    static Window _window;
    static readonly Dictionary<string, DateTime> Printed = new();
    static int _shownShared;

    /// <summary>Starts the app made by <paramref name="create"/> and serves commands until quit or end of input.</summary>
    public static int Run(Func<MauiApp> create, TextReader input = null)
    {
        input ??= Console.In;
        PlatformServices.Install();
        Directory.CreateDirectory(PrinterFolder);
        foreach (var f in Directory.EnumerateFiles(PrinterFolder, "*", SearchOption.AllDirectories)) Printed[f] = File.GetLastWriteTimeUtc(f);
        _window = PlatformServices.StartApp(create);
        Console.WriteLine("Started. " + Help);
        string line;
        while ((line = input.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith('#')) continue;
            if (Console.IsInputRedirected) Console.WriteLine("> " + line);
            var parts = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            var (cmd, name, rest) = (parts[0].ToLowerInvariant(), parts.ElementAtOrDefault(1), parts.ElementAtOrDefault(2));
            if (cmd == "quit") break;
            if (cmd is "tap" or "check" or "enter" && rest != null) name += " " + rest; // a name may be a visible text with spaces
            try
            {
                if (cmd == "wait") Wait(double.Parse(name ?? "1", System.Globalization.CultureInfo.InvariantCulture));
                else Console.Write(PlatformServices.Invoke(() => Command(cmd, name, rest)));
                PlatformServices.Settle();
            }
            catch (Exception e) { Console.WriteLine("! " + (e is TargetInvocationException { InnerException: { } i } ? i : e).Message); }
            ShowPrinted();
            ShowMail();
        }
        return 0;
    }

    static string Command(string cmd, string name, string rest)
    {
        if (cmd == "show") return Show();
        if (cmd == "net") { PlatformServices.NetworkAccess = System.Enum.Parse<Microsoft.Maui.Networking.NetworkAccess>(name ?? "Internet", true); return ""; }
        if (cmd == "scan")
        {
            var reader = Tree(TopPage()).FirstOrDefault(e => e.GetType().GetMethod("SimulateScan", new[] { typeof(string) }) != null)
                         ?? throw new InvalidOperationException("no camera on this page");
            reader.GetType().GetMethod("SimulateScan", new[] { typeof(string) })!.Invoke(reader, new object[] { (name + " " + rest).Trim() });
            return "";
        }
        var e = Find(name ?? throw new ArgumentException(Help));
        switch (cmd)
        {
            case "tap": Tap(e); break;
            // Sets the whole text in one step, so TextChanged fires once with the full value. On a
            // real keyboard it fires per keystroke, and typing appends to the existing text
            // instead of replacing it.
            case "type" when e is InputView input: input.Text = rest ?? ""; break;
            case "enter" when e is Entry entry: entry.SendCompleted(); break;
            case "pick": Pick(e, rest ?? ""); break;
            case "press": Press(e, rest ?? ""); break;
            case "check" when e is CheckBox box: box.IsChecked = !box.IsChecked; break;
            case "check" when e is Switch toggle: toggle.IsToggled = !toggle.IsToggled; break;
            case "check" when e is RadioButton radio: radio.IsChecked = true; break;
            default: throw new ArgumentException($"cannot {cmd} a {e.GetType().Name}. {Help}");
        }
        return "";
    }

    /// <summary>The page on top: the last modal page (popups are modal pages), else the window's page, through navigation pages.</summary>
    static Page TopPage()
    {
        var page = _window.Navigation.ModalStack.LastOrDefault() ?? _window.Page;
        while (true)
        {
            var inner = page switch
            {
                NavigationPage n => n.CurrentPage,
                FlyoutPage f => f.Detail,
                TabbedPage t => t.CurrentPage,
                Shell s => s.CurrentPage,
                _ => null
            };
            if (inner == null) return page;
            page = inner;
        }
    }

    /// <summary>The visible elements under the root, parents first; a hidden element hides its children.</summary>
    static IEnumerable<Element> Tree(Element root)
    {
        if (root is VisualElement { IsVisible: false }) yield break;
        yield return root;
        foreach (var child in ((IVisualTreeElement)root).GetVisualChildren().OfType<Element>())
            foreach (var e in Tree(child)) yield return e;
    }

    /// <summary>x:Name of each element: the StyleId XAML sets, else the fields of the page and of its own views.</summary>
    static Dictionary<Element, string> Names(Element page)
    {
        var names = new Dictionary<Element, string>();
        foreach (var owner in Tree(page).Where(o => !o.GetType().Assembly.GetName().Name!.StartsWith("Microsoft.Maui")))
            foreach (var field in owner.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (typeof(Element).IsAssignableFrom(field.FieldType) && field.GetValue(owner) is Element e && !field.Name.Contains('<'))
                    names.TryAdd(e, field.Name);
        foreach (var e in Tree(page))
            if (!string.IsNullOrEmpty(e.StyleId)) names[e] = e.StyleId;
        return names;
    }

    static string Show()
    {
        var page = TopPage();
        var names = Names(page);
        var modal = _window.Navigation.ModalStack.Count;
        var text = new System.Text.StringBuilder($"== {page.GetType().Name}{(string.IsNullOrEmpty(page.Title) ? "" : " \"" + page.Title + "\"")}{(modal > 0 ? $" (popup, {modal} open)" : "")}\n");
        foreach (var e in Tree(page).Skip(1))
        {
            names.TryGetValue(e, out var name);
            var value = Value(e);
            if (value == null || (name == null && e is not (Label or Button))) continue;
            if (e is VisualElement { IsEnabled: false }) value += " (disabled)";
            text.Append($"  {e.GetType().Name} {name ?? "-"}: {value}\n");
            foreach (var item in Items(e)) text.Append($"      {(Selected(e, item) ? "*" : "-")} {ItemText(item)}\n");
        }
        return text.ToString();
    }

    static string Q(string s) => s == null ? "\"\"" : "\"" + s.Replace("\n", "\\n") + "\"";

    static string Value(Element e) => e switch
    {
        Label l => Q(l.Text ?? string.Concat(l.FormattedText?.Spans.Select(s => s.Text) ?? Array.Empty<string>())),
        Button b => $"[{b.Text}]",
        ImageButton => "[image]",
        Entry { IsPassword: true } en => $"{Q(new string('*', en.Text?.Length ?? 0))} placeholder {Q(en.Placeholder)}",
        InputView i => $"{Q(i.Text)} placeholder {Q(i.Placeholder)}",
        Picker p => $"{Q(p.Title)} selected {Q(p.SelectedIndex >= 0 && p.SelectedIndex < p.Items.Count ? p.Items[p.SelectedIndex] : null)}",
        CheckBox c => c.IsChecked ? "[x]" : "[ ]",
        Switch s => s.IsToggled ? "[on]" : "[off]",
        RadioButton r => $"({(r.IsChecked ? "o" : " ")}) {r.Content}",
        DatePicker d => d.Date?.ToString("yyyy-MM-dd") ?? "",
        ItemsView or ListView => $"{Items(e).Count} items",
        ActivityIndicator a => a.IsRunning ? "(busy)" : null,
        ProgressBar p => $"{p.Progress:P0}",
        WebView w => w.Source is HtmlWebViewSource h ? $"html {h.Html?.Length ?? 0} chars" : $"{(w.Source as UrlWebViewSource)?.Url}",
        Image => "[image]",
        View v when v.GestureRecognizers.OfType<TapGestureRecognizer>().Any() => "(tappable)",
        _ => e.GetType().GetMethod("SimulateScan", new[] { typeof(string) }) != null ? "(camera: scan CODE)" : null
    };

    static List<object> Items(Element e) => e switch
    {
        Picker p => p.Items.Cast<object>().ToList(),
        ItemsView i => (i.ItemsSource as IEnumerable)?.Cast<object>().ToList() ?? new(),
        ListView l => (l.ItemsSource as IEnumerable)?.Cast<object>().ToList() ?? new(),
        _ => new()
    };

    static bool Selected(Element e, object item) => e switch
    {
        Picker p => p.SelectedIndex >= 0 && p.SelectedIndex < p.Items.Count && Equals(p.Items[p.SelectedIndex], item),
        SelectableItemsView s => Equals(s.SelectedItem, item) || s.SelectedItems?.Contains(item) == true,
        ListView l => Equals(l.SelectedItem, item),
        _ => false
    };

    /// <summary>An item's text: its own ToString, else a text-like property, else its string properties.</summary>
    static string ItemText(object item)
    {
        if (item == null) return "";
        var type = item.GetType();
        if (type.GetMethod("ToString", Type.EmptyTypes)!.DeclaringType != typeof(object)) return item.ToString();
        var props = type.GetProperties().Where(p => p.GetIndexParameters().Length == 0 && (p.PropertyType == typeof(string) || p.PropertyType.IsValueType)).ToList();
        var named = props.FirstOrDefault(p => new[] { "Text", "Name", "Title", "Description", "DisplayName" }.Contains(p.Name));
        return named != null ? $"{named.GetValue(item)}" : string.Join(", ", props.Take(4).Select(p => $"{p.Name}={p.GetValue(item)}"));
    }

    /// <summary>An element of the page on top (or under root) by x:Name, else by its visible text (exact, then ignoring case).</summary>
    static Element Find(string name, Element root = null)
    {
        var page = root ?? TopPage();
        var names = Names(page);
        var all = Tree(page).ToList();
        return all.FirstOrDefault(e => names.TryGetValue(e, out var n) && n == name)
               ?? all.FirstOrDefault(e => Text(e) == name)
               ?? all.FirstOrDefault(e => names.TryGetValue(e, out var n) && string.Equals(n, name, StringComparison.OrdinalIgnoreCase))
               ?? all.FirstOrDefault(e => string.Equals(Text(e), name, StringComparison.OrdinalIgnoreCase))
               ?? throw new ArgumentException($"nothing named or showing \"{name}\" on {page.GetType().Name}");
    }

    static string Text(Element e) => e switch { Label l => l.Text, Button b => b.Text, Span s => s.Text, _ => null };

    /// <summary>A button is clicked; anything else is tapped through its (or its nearest parent's) tap gesture.</summary>
    static void Tap(Element e)
    {
        // Throws for a disabled element. On a real screen, tapping a disabled control just does
        // nothing.
        if (e is VisualElement { IsEnabled: false }) throw new InvalidOperationException("it is disabled");
        // Raises only Clicked (and the command). A real tap on a MAUI button also raises Pressed
        // and Released first.
        if (e is IButtonController button) { button.SendClicked(); return; }
        for (var el = e; el != null; el = el.Parent)
        {
            if (el is not View view) continue;
            var tap = view.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
            if (tap == null) continue;
            var send = typeof(TapGestureRecognizer).GetMethod("SendTapped", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            if (send != null) send.Invoke(tap, new object[] { view, null });
            else if (tap.Command?.CanExecute(tap.CommandParameter) == true) tap.Command.Execute(tap.CommandParameter);
            return;
        }
        throw new InvalidOperationException($"a {e.GetType().Name} cannot be tapped");
    }

    static void Pick(Element e, string wanted)
    {
        var items = Items(e);
        var index = ItemIndex(items, wanted);
        switch (e)
        {
            case Picker p: p.SelectedIndex = index; break;
            case SelectableItemsView s: s.SelectedItem = items[index]; break;
            case ListView l: l.SelectedItem = items[index]; l.NotifyRowTapped(index, null); break;
            default: throw new ArgumentException($"cannot pick in a {e.GetType().Name}");
        }
        TapRow(e, items[index]);
    }

    static int ItemIndex(List<object> items, string wanted)
    {
        var index = items.FindIndex(i => ItemText(i) == wanted);
        if (index < 0) index = items.FindIndex(i => string.Equals(ItemText(i), wanted, StringComparison.OrdinalIgnoreCase));
        if (index < 0 && int.TryParse(wanted, out var n) && n >= 0 && n < items.Count) index = n;
        if (index < 0) throw new ArgumentException($"no item \"{wanted}\" (pick by text or index)");
        return index;
    }

    /// <summary>Builds the list's row for an item, as pick does, and taps the element of that row found as tap finds one on a page (x:Name, else its text).</summary>
    static void Press(Element list, string rest)
    {
        var (button, wanted) = (rest.Split(' ', 2)[0], rest.Split(' ', 2).ElementAtOrDefault(1) ?? "");
        var items = Items(list);
        var row = Row(list, items[ItemIndex(items, wanted)]) ?? throw new ArgumentException("the list has no row template");
        Tap(Find(button, row));
    }

    /// <summary>A list's rows are never drawn here: a row whose template has a tap gesture is built for the item and tapped, as a finger on it would.</summary>
    static void TapRow(Element list, object item)
    {
        var row = Row(list, item);
        var tapped = row == null ? null : Tree(row).OfType<View>().FirstOrDefault(v => v.GestureRecognizers.OfType<TapGestureRecognizer>().Any());
        if (tapped != null) Tap(tapped);
    }

    /// <summary>The list's row for an item, built from its template and bound to the item; null without a template.</summary>
    static View Row(Element list, object item)
    {
        var template = list switch { ItemsView i => i.ItemTemplate, ListView l => l.ItemTemplate, _ => null };
        if (template is DataTemplateSelector selector) template = selector.SelectTemplate(item, list);
        if (template?.CreateContent() is not { } content) return null;
        var row = content is ViewCell cell ? cell.View : content as View;
        if (row == null) return null;
        row.BindingContext = item;
        row.Parent = list;
        return row;
    }

    /// <summary>Lets the UI thread run (timers, background work) while the printer tray is watched.</summary>
    static void Wait(double seconds)
    {
        var end = DateTime.UtcNow.AddSeconds(seconds);
        while (DateTime.UtcNow < end)
        {
            Thread.Sleep(TimeSpan.FromMilliseconds(Math.Min(250, Math.Max(1, (end - DateTime.UtcNow).TotalMilliseconds))));
            ShowPrinted();
            ShowMail();
        }
    }

    static string PrinterFolder => Path.Combine(PlatformServices.DataFolder, "printer");

    /// <summary>Prints each new or rewritten document in the printer stand-in's folder.</summary>
    static void ShowPrinted()
    {
        foreach (var file in Directory.EnumerateFiles(PrinterFolder, "*", SearchOption.AllDirectories).Order())
        {
            var time = File.GetLastWriteTimeUtc(file);
            if (Printed.TryGetValue(file, out var seen) && seen == time) continue;
            Printed[file] = time;
            var bytes = File.ReadAllBytes(file);
            Console.WriteLine($"-- printed {Path.GetRelativePath(PrinterFolder, file)}");
            Console.WriteLine(bytes.Contains((byte)0) ? $"({bytes.Length} bytes)" : System.Text.Encoding.UTF8.GetString(bytes).TrimEnd());
            Console.WriteLine("-- end");
        }
    }

    /// <summary>Names the address of each e-mail the app composed since the last look.</summary>
    static void ShowMail()
    {
        lock (PlatformServices.Shared)
        {
            foreach (var mail in PlatformServices.Shared.Skip(_shownShared).OfType<Microsoft.Maui.ApplicationModel.Communication.EmailMessage>())
                Console.WriteLine($"-- e-mail to {string.Join(", ", mail.To ?? new List<string>())}");
            _shownShared = PlatformServices.Shared.Count;
        }
    }
}
