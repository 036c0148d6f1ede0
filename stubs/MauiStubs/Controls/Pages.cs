// Stand-in for Microsoft.Maui.Controls.Page / TemplatedPage / ContentPage / FlyoutPage and the navigation event args (.NET MAUI): lifecycle (appearing, back button, navigation events) and dialogs, no rendering.
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Graphics;

namespace Microsoft.Maui.Controls;

public class Page : VisualElement
{
    /// <summary>The size a page gets when it first appears (1080x2340 px at density 2.75, as DeviceDisplay reports).</summary>
    public static Size DefaultPageSize { get; set; } = new(1080 / 2.75, 2340 / 2.75);

    public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(Page));
    public static readonly BindableProperty IconImageSourceProperty = BindableProperty.Create(nameof(IconImageSource), typeof(ImageSource), typeof(Page));
    public static readonly BindableProperty BackgroundImageSourceProperty = BindableProperty.Create(nameof(BackgroundImageSource), typeof(ImageSource), typeof(Page));
    public static readonly BindableProperty IsBusyProperty = BindableProperty.Create(nameof(IsBusy), typeof(bool), typeof(Page), false);
    public static readonly BindableProperty PaddingProperty = BindableProperty.Create(nameof(Padding), typeof(Thickness), typeof(Page), default(Thickness));

    readonly ElementCollection<ToolbarItem> _toolbarItems;
    bool _hasAppeared;
    bool _everAppeared;

    public Page() { _toolbarItems = new ElementCollection<ToolbarItem>(this, visual: false); }

    public string Title { get => (string)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }
    public ImageSource IconImageSource { get => (ImageSource)GetValue(IconImageSourceProperty); set => SetValue(IconImageSourceProperty, value); }
    public ImageSource BackgroundImageSource { get => (ImageSource)GetValue(BackgroundImageSourceProperty); set => SetValue(BackgroundImageSourceProperty, value); }
    public bool IsBusy { get => (bool)GetValue(IsBusyProperty); set => SetValue(IsBusyProperty, value); }
    public Thickness Padding { get => (Thickness)GetValue(PaddingProperty); set => SetValue(PaddingProperty, value); }
    public IList<ToolbarItem> ToolbarItems => _toolbarItems;
    public IList<MenuItem> MenuBarItems { get; } = new List<MenuItem>();

    // stand-in: whether the page is currently on screen (between SendAppearing and SendDisappearing)
    public bool HasAppeared => _hasAppeared;
    internal Window OwnerWindow { get; set; }

    public event EventHandler Appearing;
    public event EventHandler Disappearing;
    public event EventHandler<NavigatedToEventArgs> NavigatedTo;
    public event EventHandler<NavigatingFromEventArgs> NavigatingFrom;
    public event EventHandler<NavigatedFromEventArgs> NavigatedFrom;

    protected virtual void OnAppearing() { }
    protected virtual void OnDisappearing() { }
    protected virtual bool OnBackButtonPressed() => false;
    protected virtual void OnNavigatedTo(NavigatedToEventArgs args) { }
    protected virtual void OnNavigatingFrom(NavigatingFromEventArgs args) { }
    protected virtual void OnNavigatedFrom(NavigatedFromEventArgs args) { }

    /// <summary>The pages shown inside this one (NavigationPage: the current page; FlyoutPage: flyout and detail).</summary>
    internal virtual IEnumerable<Page> ShownChildren => Enumerable.Empty<Page>();

    // Raises OnAppearing/Appearing once until the next SendDisappearing, then passes it on to the shown child pages.
    public void SendAppearing()
    {
        if (_hasAppeared) return;
        _hasAppeared = true;
        OnAppearing();
        Appearing?.Invoke(this, EventArgs.Empty);
        foreach (var child in ShownChildren.ToArray()) child?.SendAppearing();
        if (!_everAppeared)
        {
            _everAppeared = true;
            foreach (var e in OwnTree().OfType<VisualElement>().ToArray()) e.SendLoaded();
            if (Width < 0) SendSizeAllocated(DefaultPageSize.Width, DefaultPageSize.Height);
        }
    }

    public void SendDisappearing()
    {
        if (!_hasAppeared) return;
        foreach (var child in ShownChildren.ToArray()) child?.SendDisappearing();
        _hasAppeared = false;
        OnDisappearing();
        Disappearing?.Invoke(this, EventArgs.Empty);
    }

    public bool SendBackButtonPressed() => OnBackButtonPressed();

    internal void SendNavigatedTo(Page previous)
    {
        var args = new NavigatedToEventArgs(previous);
        OnNavigatedTo(args);
        NavigatedTo?.Invoke(this, args);
    }

    internal void SendNavigatingFrom(Page destination)
    {
        var args = new NavigatingFromEventArgs(destination);
        OnNavigatingFrom(args);
        NavigatingFrom?.Invoke(this, args);
    }

    internal void SendNavigatedFrom(Page destination)
    {
        var args = new NavigatedFromEventArgs(destination);
        OnNavigatedFrom(args);
        NavigatedFrom?.Invoke(this, args);
    }

    IEnumerable<Element> OwnTree()
    {
        var stack = new Stack<Element>();
        stack.Push(this);
        while (stack.Count > 0)
        {
            var e = stack.Pop();
            yield return e;
            foreach (var c in e.LogicalChildren.Reverse()) if (c is not Page) stack.Push(c);
        }
    }

    // Dialogs: shown through DeviceDialogs, answered by the host.
    public Task DisplayAlert(string title, string message, string cancel) =>
        DeviceDialogs.Show(new DialogRequest("alert", title, message, null, cancel, null, null));

    public async Task<bool> DisplayAlert(string title, string message, string accept, string cancel)
    {
        var answer = await DeviceDialogs.Show(new DialogRequest("alert", title, message, accept, cancel, null, null));
        return accept != null && answer == accept;
    }

    public Task<string> DisplayActionSheet(string title, string cancel, string destruction, params string[] buttons) =>
        DeviceDialogs.Show(new DialogRequest("actionsheet", title, null, null, cancel, destruction, buttons));

    public Task DisplayAlertAsync(string title, string message, string cancel) => DisplayAlert(title, message, cancel);
    public Task<bool> DisplayAlertAsync(string title, string message, string accept, string cancel) => DisplayAlert(title, message, accept, cancel);
    public Task<string> DisplayActionSheetAsync(string title, string cancel, string destruction, params string[] buttons) => DisplayActionSheet(title, cancel, destruction, buttons);

    public async Task<string> DisplayPromptAsync(string title, string message, string accept = "OK", string cancel = "Cancel", string placeholder = null,
        int maxLength = -1, Keyboard keyboard = default, string initialValue = "")
    {
        // placeholder, maxLength, keyboard and initialValue never reach the dialog request, so the
        // host sees none of them; MAUI's prompt shows the placeholder, limits input to maxLength,
        // uses the given keyboard and starts with initialValue.
        var answer = await DeviceDialogs.Show(new DialogRequest("prompt", title, message, accept, cancel, null, null));
        return answer == cancel ? null : answer;
    }
}

public class TemplatedPage : Page { }

[ContentProperty(nameof(Content))]
public class ContentPage : TemplatedPage
{
    public static readonly BindableProperty ContentProperty = BindableProperty.Create(nameof(Content), typeof(View), typeof(ContentPage), null,
        propertyChanged: (b, o, n) => Compatibility.Layout.SwapChild((Element)b, o, n));
    public static readonly BindableProperty HideSoftInputOnTappedProperty = BindableProperty.Create(nameof(HideSoftInputOnTapped), typeof(bool), typeof(ContentPage), false);

    public View Content { get => (View)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
    /// <summary>
    /// Only stored here: nothing reacts to taps, whereas MAUI hides the soft keyboard when the page
    /// is tapped outside an input.
    /// </summary>
    public bool HideSoftInputOnTapped { get => (bool)GetValue(HideSoftInputOnTappedProperty); set => SetValue(HideSoftInputOnTappedProperty, value); }
}

public enum FlyoutLayoutBehavior { Default, SplitOnLandscape, Split, Popover, SplitOnPortrait }

public class FlyoutPage : Page
{
    public static readonly BindableProperty IsPresentedProperty = BindableProperty.Create(nameof(IsPresented), typeof(bool), typeof(FlyoutPage), false, BindingMode.TwoWay,
        propertyChanged: (b, _, _) => ((FlyoutPage)b).IsPresentedChanged?.Invoke(b, EventArgs.Empty));
    public static readonly BindableProperty IsGestureEnabledProperty = BindableProperty.Create(nameof(IsGestureEnabled), typeof(bool), typeof(FlyoutPage), true);
    public static readonly BindableProperty FlyoutLayoutBehaviorProperty = BindableProperty.Create(nameof(FlyoutLayoutBehavior), typeof(FlyoutLayoutBehavior), typeof(FlyoutPage), FlyoutLayoutBehavior.Default);

    Page _flyout, _detail;

    public bool IsPresented { get => (bool)GetValue(IsPresentedProperty); set => SetValue(IsPresentedProperty, value); }
    public bool IsGestureEnabled { get => (bool)GetValue(IsGestureEnabledProperty); set => SetValue(IsGestureEnabledProperty, value); }
    public FlyoutLayoutBehavior FlyoutLayoutBehavior { get => (FlyoutLayoutBehavior)GetValue(FlyoutLayoutBehaviorProperty); set => SetValue(FlyoutLayoutBehaviorProperty, value); }

    public Page Flyout { get => _flyout; set => SwapPage(ref _flyout, value, nameof(Flyout)); }
    public Page Detail { get => _detail; set => SwapPage(ref _detail, value, nameof(Detail)); }

    public event EventHandler IsPresentedChanged;
    public event EventHandler BackButtonPressed;

    internal override IEnumerable<Page> ShownChildren => new[] { _flyout, _detail }.Where(p => p != null);
    internal override IEnumerable<Element> VisualChildren => ShownChildren;

    void SwapPage(ref Page field, Page value, string name)
    {
        if (field == value) return;
        OnPropertyChanging(name);
        var old = field;
        if (old != null) { if (HasAppeared) old.SendDisappearing(); RemoveLogicalChild(old); }
        field = value;
        if (value != null) { AddLogicalChild(value); if (HasAppeared) value.SendAppearing(); }
        OnPropertyChanged(name);
    }

    protected override bool OnBackButtonPressed()
    {
        if (IsPresented && _flyout != null && _flyout.SendBackButtonPressed()) return true;
        BackButtonPressed?.Invoke(this, EventArgs.Empty);
        if (_detail != null && _detail.SendBackButtonPressed()) return true;
        if (IsPresented) { IsPresented = false; return true; }
        return false;
    }

    public virtual bool ShouldShowToolbarButton() => true;
}

public sealed class NavigatedToEventArgs : EventArgs
{
    internal NavigatedToEventArgs(Page previousPage) { PreviousPage = previousPage; }
    public Page PreviousPage { get; }
    public NavigationType NavigationType { get; internal set; }
}

public sealed class NavigatingFromEventArgs : EventArgs
{
    internal NavigatingFromEventArgs(Page destinationPage) { DestinationPage = destinationPage; }
    public Page DestinationPage { get; }
    public NavigationType NavigationType { get; internal set; }
}

public sealed class NavigatedFromEventArgs : EventArgs
{
    internal NavigatedFromEventArgs(Page destinationPage) { DestinationPage = destinationPage; }
    public Page DestinationPage { get; }
    public NavigationType NavigationType { get; internal set; }
}

public enum NavigationType { Push, Pop, PopToRoot, Insert, Remove, PageSwap }

public class NavigationEventArgs : EventArgs
{
    public NavigationEventArgs(Page page) { Page = page; }
    public Page Page { get; }
}

public class ModalPushedEventArgs : EventArgs
{
    public ModalPushedEventArgs(Page modal) { Modal = modal; }
    public Page Modal { get; }
}

public class ModalPoppedEventArgs : EventArgs
{
    public ModalPoppedEventArgs(Page modal) { Modal = modal; }
    public Page Modal { get; }
}
