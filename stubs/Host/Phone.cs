// Stand-in for the phone: starts the app as Android does (MainApplication -> MauiProgram -> App -> MainActivity -> window),
// prints the screen as text and acts as the user (show, tap, type, enter, pick, swipe, answer, back, refresh).
using System.Collections;
using System.Text;
using Android.Runtime;
using Jetty_Mobile;
using Jetty_Mobile.Platforms.Android;
using Microsoft.Maui;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Mopups.Pages;
using Mopups.Services;

namespace PhoneHost;

public sealed class Phone
{
    private readonly MainLoop _loop = new();
    private readonly List<string> _deviceActions = new();
    private readonly List<string> _popupsShown = new();
    public TimeSpan Timeout { get; set; } = TimeSpan.FromSeconds(30);

    // ==============================================================================
    // Starts the app the way Android does and returns the first screen.
    public string Start()
    {
        MainThread.MainContext = _loop;
        Microsoft.Maui.Devices.DeviceRecorder.Recorded += action => _deviceActions.Add(action);
        MopupService.Instance.Pushed += (_, e) => _popupsShown.Add($"{e.Page.GetType().Name}: "
            + string.Join(" | ", Walk(e.Page.Content).Select(TextOf).Where(t => !string.IsNullOrWhiteSpace(t))));
        Page firstPage = null;
        _loop.Run(() =>
        {
            var application = new MainApplication(IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
            application.OnCreate();
            firstPage = ((Application)application.Application).MainPage;
            new MainActivity().PerformCreate(null);
        }, Timeout);
        var screen = Render();
        return firstPage is null || firstPage == CurrentPage ? screen : Render(firstPage) + "\n" + screen;
    }

    public void Stop()
    {
        // Only the main context is cleared. The app gets none of the pause, stop or destroy calls
        // that Android makes when an activity closes.
        MainThread.MainContext = null;
    }

    // ==============================================================================
    // Runs one command line and returns the screen after it.
    public string Execute(string line)
    {
        var parts = (line ?? "").Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0)
            return Render();
        var verb = parts[0].ToLowerInvariant();
        var rest = parts.Length > 1 ? parts[1].Trim() : "";
        string problem = null;
        _popupsShown.Clear();
        // Anything the app throws while the command runs is caught by the loop, written to
        // standard error, and the loop goes on. On Android, an unhandled exception on the UI
        // thread ends the app.
        _loop.Run(() => problem = Act(verb, rest), Timeout, WaitingForUser);
        _loop.Run(LoadWebPages, Timeout, WaitingForUser);
        // popups that came and went during the command (toasts, please-wait): what they said
        var gone = _popupsShown.Where(p => !p.StartsWith("PleaseWaitPopup")).Select(p => "popup shown: " + p);
        return string.Join("\n", new[] { problem, Render() }.Concat(gone).Where(l => l is not null));
    }

    private string Act(string verb, string rest)
    {
        switch (verb)
        {
            case "show":
                return null;
            case "tap":
                return Tap(rest);
            case "type":
                {
                    var (name, text) = SplitFirst(rest);
                    if (Find(name) is Element box && Walk(box).OfType<HybridWebView>().FirstOrDefault() is { ScriptResponder: not null } web)
                    {   // typing into a web editor: its page takes the new body, and Quill reports a change for each key typed
                        // The whole body reaches the editor in one script. A real Quill editor
                        // changes its content key by key, so only the number of TEXT_CHANGED
                        // messages matches real typing, not the bodies in between. For "abc", this
                        // loop sends two messages and the responder posts a third.
                        web.ScriptResponder("quill.root.innerHTML = `" + text + "`");
                        for (int key = 1; key < text.Length; key++)
                            web.SendRawMessageReceived("TEXT_CHANGED");
                        return null;
                    }
                    if (Find(name) is not InputView input)
                        return $"! no entry named '{name}'";
                    // Text is set once, so the app sees a single change to the final text. A real
                    // keyboard changes Text character by character, raising a change for each key.
                    input.Text = text;
                    return null;
                }
            case "enter":
                switch (Find(rest))
                {
                    case SearchBar searchBar: searchBar.SendSearchButtonPressed(); return null;
                    case Entry entry: entry.SendCompleted(); return null;
                    case Editor editor: editor.SendCompleted(); return null;
                    default: return $"! no entry named '{rest}'";
                }
            case "pick":
                {
                    var (name, number) = SplitLast(rest);
                    return Pick(Find(name), number, name);
                }
            case "swipe":
                {
                    var (listAndRow, itemText) = SplitAfterNumber(rest);
                    return Swipe(listAndRow, itemText);
                }
            case "answer":
                if (DeviceDialogs.Current is null)
                    return "! no alert is open";
                DeviceDialogs.Current.Answer(rest);
                return null;
            case "back":
                return Back();
            case "refresh":
                if (Find(rest) is not ListView pulled)
                    return $"! no list named '{rest}'";
                pulled.SendRefreshing();
                return null;
            case "hold":
                if (Find(rest) is not Element held
                    || Walk(held).Concat(Ancestors(held)).OfType<View>().SelectMany(v => v.Behaviors).OfType<CommunityToolkit.Maui.Behaviors.TouchBehavior>().FirstOrDefault() is not { } touch)
                    return $"! '{rest}' can't be pressed and held";
                touch.SendLongPressCompleted();
                return null;
            default:
                return $"! unknown command '{verb}' (show, tap, type, enter, pick, swipe, answer, back, refresh, hold, quit)";
        }
    }

    // The web page of each newly shown HybridWebView (no script runs here): it keeps the Quill editor's body
    // (quill.root.innerHTML), posts EDITOR_INITIALIZED, and TEXT_CHANGED after each body the app sets, as Quill does.
    private void LoadWebPages()
    {
        foreach (var web in Visible().OfType<HybridWebView>().Where(w => w.ScriptResponder is null).ToList())
        {
            string body = "";
            web.ScriptResponder = script =>
            {
                if (!script.StartsWith("quill.root.innerHTML = `"))
                    return script == "quill.root.innerHTML" ? body : script == "quill.hasFocus()" ? "false" : null;
                _loop.Post(_ => web.SendRawMessageReceived("TEXT_CHANGED"), null);
                return body = script[24..^1];
            };
            web.SendRawMessageReceived("EDITOR_INITIALIZED");
        }
    }

    // The app awaits the user: an alert is open, or a popup that asks (not the please-wait one or a toast) is on top.
    private static bool WaitingForUser()
    {
        var popups = MopupService.Instance.PopupStack;
        return DeviceDialogs.Current is not null || (popups.Count > 0 && popups[^1].GetType().Name is not ("PleaseWaitPopup" or "ToastPopup"));
    }

    // ==============================================================================
    // What the user sees: the top popup, else the window's page drilled down to the visible page.
    public Page CurrentPage
    {
        get
        {
            var popups = MopupService.Instance.PopupStack;
            if (popups.Count > 0)
                return popups[popups.Count - 1];
            Page page = Application.Current?.Windows.Count > 0 ? Application.Current.Windows[0].Page : Application.Current?.MainPage;
            while (true)
            {
                switch (page)
                {
                    case FlyoutPage flyout:
                        page = flyout.IsPresented ? flyout.Flyout : flyout.Detail;
                        continue;
                    case NavigationPage navigation when navigation.CurrentPage is not null:
                        page = navigation.CurrentPage;
                        continue;
                }
                return page;
            }
        }
    }

    // The app shell's flyout page (side menu), if the window shows one.
    private static FlyoutPage Flyout => (Application.Current?.Windows.Count > 0 ? Application.Current.Windows[0].Page : null) as FlyoutPage;

    public string Render() => Render(CurrentPage);

    private string Render(Page page)
    {
        var sb = new StringBuilder();
        if (page is null)
            return "(no page)";
        sb.Append($"== {page.GetType().Name}");
        if (!string.IsNullOrEmpty(page.Title))
            sb.Append($" \"{page.Title}\"");
        if (page is PopupPage)
            sb.Append(" (popup)");
        sb.AppendLine();
        var toolbar = page.ToolbarItems.Select(ToolbarLabel).Where(t => t is not null).Select(t => $"[{t}]").ToList();
        if (Flyout is { IsGestureEnabled: true } && page is not PopupPage)
            toolbar.Insert(0, "[menu]");
        if (toolbar.Count > 0)
            sb.AppendLine("toolbar: " + string.Join(" ", toolbar));
        if (page is ContentPage contentPage && contentPage.Content is not null)
            RenderElement(sb, contentPage.Content, 1);
        var dialog = DeviceDialogs.Current ?? DeviceDialogs.Last;
        if (dialog is not null)
        {
            var buttons = dialog.Buttons?.Length > 0 ? dialog.Buttons : new[] { dialog.Accept, dialog.Cancel, dialog.Destruction };
            sb.AppendLine($"{(DeviceDialogs.Current is null ? "last alert" : "ALERT")}: \"{dialog.Title}\" {dialog.Message} "
                + string.Join(" ", buttons.Where(b => !string.IsNullOrEmpty(b)).Select(b => $"<{b}>")));
        }
        if (_deviceActions.Count > 0)
            sb.AppendLine("device: " + _deviceActions[^1]);
        return sb.ToString().TrimEnd();
    }

    private void RenderElement(StringBuilder sb, object element, int depth)
    {
        if (element is VisualElement visual && !visual.IsVisible)
            return;
        var line = Describe(element);
        var childDepth = depth;
        if (line is not null)
        {
            sb.Append(new string(' ', depth * 2)).AppendLine(line);
            childDepth = depth + 1;
        }
        if (element is ListView listView)
        {
            RenderHeaderFooter(sb, listView.Header, childDepth);
            var row = 0;
            foreach (var cell in listView.RealizedCells)
            {
                sb.Append(new string(' ', childDepth * 2)).AppendLine($"[{++row}]");
                RenderElement(sb, cell, childDepth + 1);
            }
            RenderHeaderFooter(sb, listView.Footer, childDepth);
            return;
        }
        if (element is Telerik.Maui.Controls.Compatibility.DataControls.RadListView radList)
        {
            var row = 0;
            foreach (var item in radList.RealizedItems)
            {
                sb.Append(new string(' ', childDepth * 2)).AppendLine($"[{++row}]");
                RenderElement(sb, item, childDepth + 1);
            }
            if (radList.LoadOnDemandItem is not null)
                RenderElement(sb, radList.LoadOnDemandItem, childDepth);
            return;
        }
        if (element is Telerik.Maui.Controls.RadTabView tabView)
        {
            sb.Append(new string(' ', childDepth * 2)).AppendLine("tabs: " + string.Join(" ", tabView.Items.Select((t, i) =>
                i == tabView.SelectedIndex ? $"({i + 1}) *{t.HeaderText}*" : $"({i + 1}) {t.HeaderText}")));
            if (tabView.SelectedItem?.Content is { } tabContent)
                RenderElement(sb, tabContent, childDepth);
            return;
        }
        if (element is Picker picker)
        {
            var row = 0;
            foreach (var item in picker.ItemsSource ?? (IList)picker.Items)
                sb.Append(new string(' ', childDepth * 2)).AppendLine($"({++row}) {PickerText(picker, item)}");
            return;
        }
        if (element is IVisualTreeElement tree)
            foreach (var child in tree.GetVisualChildren())
                RenderElement(sb, child, childDepth);
    }

    // A toolbar item by its text, else by its icon's file name.
    private static string ToolbarLabel(ToolbarItem item)
    {
        if (!string.IsNullOrEmpty(item.Text))
            return item.Text;
        return item.IconImageSource is FileImageSource file && !string.IsNullOrEmpty(file.File) ? Path.GetFileNameWithoutExtension(file.File) : null;
    }

    private void RenderHeaderFooter(StringBuilder sb, object content, int depth)
    {
        if (content is View view)
            RenderElement(sb, view, depth);
        else if (content is not null)
            sb.Append(new string(' ', depth * 2)).AppendLine($"\"{content}\"");
    }

    private static string PickerText(Picker picker, object item)
    {
        if (picker.ItemDisplayBinding is Binding binding && item is not null && !string.IsNullOrEmpty(binding.Path))
            return item.GetType().GetProperty(binding.Path)?.GetValue(item)?.ToString() ?? "";
        return item?.ToString() ?? "";
    }

    // One line for an element that shows something or can be acted on; null for plain containers.
    private static string Describe(object element)
    {
        var parts = new List<string>();
        var name = element is Element e ? e.StyleId : null;
        string text = element switch
        {
            Label label => label.FormattedText is not null ? string.Concat(label.FormattedText.Spans.Select(s => s.Text)) : label.Text,
            Button button => button.Text,
            InputView input => input.Text,
            TextCell cell => cell.Text,
            Image or ImageButton => ImageName(element),
            HybridWebView web => web.ScriptResponder?.Invoke("quill.root.innerHTML"),
            _ => element.GetType().GetProperty("Text")?.GetValue(element) as string,
        };
        if (element is InputView inputView && string.IsNullOrEmpty(text) && !string.IsNullOrEmpty(inputView.Placeholder))
            parts.Add($"placeholder \"{inputView.Placeholder}\"");
        if (element is Entry { IsPassword: true } && !string.IsNullOrEmpty(text))
            text = new string('*', text.Length);
        if (element is CheckBox checkBox)
            parts.Add(checkBox.IsChecked ? "[x]" : "[ ]");
        if (element is Switch toggle)
            parts.Add(toggle.IsToggled ? "(on)" : "(off)");
        if (element is Picker picker)
        {
            if (!string.IsNullOrEmpty(picker.Title))
                parts.Add($"title \"{picker.Title}\"");
            parts.Add(picker.SelectedItem is null ? "nothing picked" : $"picked \"{PickerText(picker, picker.SelectedItem)}\"");
        }
        if (element is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().Any() && element is not Layout)
            parts.Add("(tap)");
        if (element is HybridWebView editorView && EditorButtons(editorView).Any())
            parts.Add("toolbar: " + string.Join(" ", EditorButtons(editorView).Select(b => $"[{b}]")));
        if (element is SwipeView swipe)
        {
            var items = swipe.LeftItems.Concat(swipe.RightItems).OfType<MenuItem>().Select(i => $"<{i.Text}>").ToList();
            if (items.Count > 0)
                parts.Add("swipe: " + string.Join(" ", items));
        }
        var interesting = !string.IsNullOrEmpty(text) || !string.IsNullOrEmpty(name) || parts.Count > 0
            || element is Button or ImageButton or InputView or ListView or Picker or CheckBox or Switch;
        if (!interesting)
            return null;
        var sb = new StringBuilder(element.GetType().Name);
        if (!string.IsNullOrEmpty(name))
            sb.Append($" #{name}");
        if (!string.IsNullOrEmpty(text))
            sb.Append($" \"{text}\"");
        foreach (var part in parts)
            sb.Append(' ').Append(part);
        return sb.ToString();
    }

    // ==============================================================================
    // Finding what the user means: an x:Name, else a visible text (exact, then contained), on the current page.
    private IEnumerable<object> Visible()
    {
        var page = CurrentPage;
        if (page is ContentPage { Content: not null } contentPage)
            foreach (var element in Walk(contentPage.Content))
                yield return element;
    }

    private static IEnumerable<object> Walk(object element)
    {
        if (element is VisualElement visual && !visual.IsVisible)
            yield break;
        yield return element;
        IEnumerable children = element switch
        {
            ListView listView => new object[] { listView.Header }.Concat(listView.RealizedCells).Append(listView.Footer).Where(c => c is Element),
            Telerik.Maui.Controls.Compatibility.DataControls.RadListView radList => radList.RealizedItems.Append(radList.LoadOnDemandItem).Where(i => i is not null),
            Telerik.Maui.Controls.RadTabView tabView => new object[] { tabView.SelectedItem?.Content }.Where(c => c is not null),
            IVisualTreeElement tree => tree.GetVisualChildren(),
            _ => Array.Empty<object>(),
        };
        foreach (var child in children)
            foreach (var descendant in Walk(child))
                yield return descendant;
    }

    private object Find(string nameOrText)
    {
        if (string.IsNullOrEmpty(nameOrText))
            return null;
        var all = Visible().ToList();
        return all.FirstOrDefault(e => e is Element el && string.Equals(el.StyleId, nameOrText, StringComparison.OrdinalIgnoreCase))
            ?? all.FirstOrDefault(e => string.Equals(TextOf(e), nameOrText, StringComparison.OrdinalIgnoreCase))
            ?? all.FirstOrDefault(e => string.Equals(e.GetType().Name, nameOrText, StringComparison.OrdinalIgnoreCase))
            ?? all.FirstOrDefault(e => TextOf(e)?.Contains(nameOrText, StringComparison.OrdinalIgnoreCase) == true);
    }

    // An image by its file name without extension (what the user recognises it by).
    private static string ImageName(object element)
    {
        var source = element switch { Image image => image.Source, ImageButton button => button.Source, _ => null };
        return source is FileImageSource file && !string.IsNullOrEmpty(file.File) ? Path.GetFileNameWithoutExtension(file.File) : null;
    }

    private static string TextOf(object element) => element switch
    {
        Image or ImageButton => ImageName(element),
        InputView input => string.IsNullOrEmpty(input.Text) ? input.Placeholder : input.Text,
        Label label when label.FormattedText is not null => string.Concat(label.FormattedText.Spans.Select(s => s.Text)),
        _ => element.GetType().GetProperty("Text")?.GetValue(element) as string,
    };

    // The toolbar buttons the app showed on a web editor: the last showToolbarButton('<name>', '<state>') per name.
    private static IEnumerable<string> EditorButtons(HybridWebView web) => web.EvaluatedScripts
        .Where(s => s.StartsWith("showToolbarButton('")).Select(s => s.Split('\'')).GroupBy(p => p[1])
        .Where(g => g.Last()[3] == "true").Select(g => g.Key);

    private string Tap(string what)
    {
        var page = CurrentPage;
        if (string.Equals(what, "menu", StringComparison.OrdinalIgnoreCase) && Flyout is { IsGestureEnabled: true } flyout && page is not PopupPage)
        {
            flyout.IsPresented = !flyout.IsPresented;
            return null;
        }
        var toolbarItem = page?.ToolbarItems.FirstOrDefault(t => string.Equals(ToolbarLabel(t), what, StringComparison.OrdinalIgnoreCase));
        if (toolbarItem is not null)
        {
            toolbarItem.SendClicked();
            return null;
        }
        // a button of a web editor's own toolbar that the app showed: the page posts INJECT_<NAME> to the app
        var editor = Visible().OfType<HybridWebView>().FirstOrDefault(w => EditorButtons(w).Contains(what, StringComparer.OrdinalIgnoreCase));
        if (editor is not null)
        {
            editor.SendRawMessageReceived("INJECT_" + what.Replace(" ", "").ToUpperInvariant());
            return null;
        }
        var target = Find(what);
        if (target is null)
            return $"! nothing named or showing '{what}'";
        return TapElement(target, what);
    }

    private string TapElement(object target, string what)
    {
        // A real touch goes to the view under the finger. Here the first button, image button,
        // menu item, check box, switch or tap recognizer found wins. The target itself and its
        // descendants are searched first, then its ancestors up to the page, so tapping a label
        // inside a tappable frame fires the frame's recognizer.
        foreach (var candidate in Walk(target).Concat(Ancestors(target)))
        {
            switch (candidate)
            {
                case Button button: button.SendClicked(); return null;
                case ImageButton imageButton: imageButton.SendClicked(); return null;
                case MenuItem menuItem: menuItem.SendClicked(); return null;
                case CheckBox checkBox: checkBox.IsChecked = !checkBox.IsChecked; return null;
                case Switch toggle: toggle.IsToggled = !toggle.IsToggled; return null;
                case View view when view.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault() is { } tap
                    && !(view.Parent is Page):
                    tap.SendTapped(view);
                    return null;
            }
        }
        return $"! '{what}' can't be tapped";
    }

    private static IEnumerable<object> Ancestors(object element)
    {
        for (var parent = (element as Element)?.Parent; parent is not null and not Page; parent = parent.Parent)
            yield return parent;
    }

    private string Pick(object target, int number, string name)
    {
        switch (target)
        {
            case ListView listView:
                var cells = listView.RealizedCells;
                if (number < 1 || number > cells.Count)
                    return $"! '{name}' has no row {number}";
                listView.SendItemTapped(cells[number - 1].BindingContext);
                return null;
            case Telerik.Maui.Controls.Compatibility.DataControls.RadListView radList:
                var items = radList.RealizedItems;
                if (number < 1 || number > items.Count)
                    return $"! '{name}' has no row {number}";
                radList.SendItemTapped(items[number - 1].BindingContext);
                return null;
            case Telerik.Maui.Controls.RadTabView tabView:
                if (number < 1 || number > tabView.Items.Count)
                    return $"! '{name}' has no tab {number}";
                tabView.SelectedIndex = number - 1;
                return null;
            case Picker picker:
                var count = (picker.ItemsSource ?? (IList)picker.Items).Count;
                if (number < 1 || number > count)
                    return $"! '{name}' has no item {number}";
                // The item is selected directly. On Android the user would first see the picker's
                // dialog and choose from it there.
                picker.SelectedIndex = number - 1;
                return null;
            default:
                return $"! no list or picker named '{name}'";
        }
    }

    private string Swipe(string listAndRow, string itemText)
    {
        var (name, number) = SplitLast(listAndRow);
        IReadOnlyList<object> rows = Find(name) switch
        {
            ListView listView => listView.RealizedCells.Cast<object>().ToList(),
            Telerik.Maui.Controls.Compatibility.DataControls.RadListView radList => radList.RealizedItems.Cast<object>().ToList(),
            _ => null,
        };
        if (rows is null)
            return $"! no list named '{name}'";
        if (number < 1 || number > rows.Count)
            return $"! '{name}' has no row {number}";
        if (Find(name) is Telerik.Maui.Controls.Compatibility.DataControls.RadListView swipedList)
        {
            swipedList.SendItemSwipe(((Element)rows[number - 1]).BindingContext);
            var target = swipedList.SwipeContent is null ? null : Walk(swipedList.SwipeContent)
                .FirstOrDefault(e => string.Equals(TextOf(e), itemText, StringComparison.OrdinalIgnoreCase) || (e as Element)?.StyleId == itemText);
            return target is null ? $"! row {number} has no swipe item '{itemText}'" : TapElement(target, itemText);
        }
        var swipeItem = Walk(rows[number - 1]).OfType<SwipeView>()
            .SelectMany(s => s.LeftItems.Concat(s.RightItems)).OfType<MenuItem>()
            .FirstOrDefault(i => string.Equals(i.Text, itemText, StringComparison.OrdinalIgnoreCase));
        if (swipeItem is null)
            return $"! row {number} has no swipe item '{itemText}'";
        // A single command both reveals and invokes the item. On a device the user first swipes
        // the row open and then taps the item.
        swipeItem.SendClicked();
        return null;
    }

    private string Back()
    {
        var popups = MopupService.Instance.PopupStack;
        if (popups.Count > 0)
        {
            var popup = popups[popups.Count - 1];
            if (!popup.SendBackButtonPressed())
                MopupService.Instance.RemovePageAsync(popup);
            return null;
        }
        var page = CurrentPage;
        if (page is not null && page.SendBackButtonPressed())
            return null;
        var navigation = page?.Parent as NavigationPage;
        if (navigation is not null && navigation.Navigation.NavigationStack.Count > 1)
        {
            navigation.PopAsync();
            return null;
        }
        return "! nothing to go back to (the app would close)";
    }

    // ==============================================================================
    private static (string First, string Remainder) SplitFirst(string text)
    {
        var parts = text.Split(' ', 2);
        return (parts[0], parts.Length > 1 ? parts[1] : "");
    }

    private static (string Name, int Number) SplitLast(string text)
    {
        var index = text.LastIndexOf(' ');
        if (index < 0 || !int.TryParse(text[(index + 1)..], out var number))
            return (text, 0);
        return (text[..index], number);
    }

    // "<list name> <number> <swipe item text>" -> ("<list name> <number>", "<swipe item text>")
    private static (string ListAndRow, string ItemText) SplitAfterNumber(string text)
    {
        var words = text.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        for (var i = 1; i < words.Length; i++)
            if (int.TryParse(words[i], out _))
                return (string.Join(' ', words[..(i + 1)]), string.Join(' ', words[(i + 1)..]));
        return (text, "");
    }
}
