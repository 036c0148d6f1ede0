// Stand-in for Microsoft.Maui.Controls.INavigation / NavigationPage (.NET MAUI): a page stack that pushes and pops and raises OnAppearing/OnDisappearing and the navigation events.
using Microsoft.Maui.Graphics;

namespace Microsoft.Maui.Controls;

public interface INavigation
{
    IReadOnlyList<Page> NavigationStack { get; }
    IReadOnlyList<Page> ModalStack { get; }
    void InsertPageBefore(Page page, Page before);
    Task<Page> PopAsync();
    Task<Page> PopAsync(bool animated);
    Task<Page> PopModalAsync();
    Task<Page> PopModalAsync(bool animated);
    Task PopToRootAsync();
    Task PopToRootAsync(bool animated);
    Task PushAsync(Page page);
    Task PushAsync(Page page, bool animated);
    Task PushModalAsync(Page page);
    Task PushModalAsync(Page page, bool animated);
    void RemovePage(Page page);
}

/// <summary>Navigation for an element: its NavigationPage's stack if it is in one, otherwise only modal navigation.</summary>
internal class NavigationProxy : INavigation
{
    readonly Page _page;
    public NavigationProxy(Page page) { _page = page; }

    Window Window => _page?.Window;
    public virtual IReadOnlyList<Page> NavigationStack => _page == null ? Array.Empty<Page>() : new[] { _page };
    public IReadOnlyList<Page> ModalStack => Window?.ModalStack ?? Array.Empty<Page>();
    public virtual void InsertPageBefore(Page page, Page before) => throw new InvalidOperationException("InsertPageBefore is not supported globally on Android, please use a NavigationPage.");
    public Task<Page> PopAsync() => PopAsync(true);
    public virtual Task<Page> PopAsync(bool animated) => throw new InvalidOperationException("PopAsync is not supported globally on Android, please use a NavigationPage.");
    public Task<Page> PopModalAsync() => PopModalAsync(true);
    public Task<Page> PopModalAsync(bool animated) => Window?.PopModal() ?? Task.FromResult<Page>(null);
    public Task PopToRootAsync() => PopToRootAsync(true);
    public virtual Task PopToRootAsync(bool animated) => throw new InvalidOperationException("PopToRootAsync is not supported globally on Android, please use a NavigationPage.");
    public Task PushAsync(Page page) => PushAsync(page, true);
    public virtual Task PushAsync(Page page, bool animated) => throw new InvalidOperationException("PushAsync is not supported globally on Android, please use a NavigationPage.");
    public Task PushModalAsync(Page page) => PushModalAsync(page, true);
    public Task PushModalAsync(Page page, bool animated) =>
        (Window ?? throw new InvalidOperationException("The page has no window to show a modal page in.")).PushModal(page);
    public virtual void RemovePage(Page page) => throw new InvalidOperationException("RemovePage is not supported globally on Android, please use a NavigationPage.");
}

public class NavigationPage : Page
{
    public static readonly BindableProperty BarBackgroundColorProperty = BindableProperty.Create(nameof(BarBackgroundColor), typeof(Color), typeof(NavigationPage));
    public static readonly BindableProperty BarBackgroundProperty = BindableProperty.Create(nameof(BarBackground), typeof(Brush), typeof(NavigationPage));
    public static readonly BindableProperty BarTextColorProperty = BindableProperty.Create(nameof(BarTextColor), typeof(Color), typeof(NavigationPage));
    public static readonly BindableProperty TitleViewProperty = BindableProperty.CreateAttached("TitleView", typeof(View), typeof(NavigationPage), null,
        propertyChanged: (b, o, n) => { if (b is Element e) Compatibility.Layout.SwapNonVisualChild(e, o, n); });
    public static readonly BindableProperty HasNavigationBarProperty = BindableProperty.CreateAttached("HasNavigationBar", typeof(bool), typeof(NavigationPage), true);
    public static readonly BindableProperty HasBackButtonProperty = BindableProperty.CreateAttached("HasBackButton", typeof(bool), typeof(NavigationPage), true);
    public static readonly BindableProperty BackButtonTitleProperty = BindableProperty.CreateAttached("BackButtonTitle", typeof(string), typeof(NavigationPage), null);
    public static readonly BindableProperty TitleIconImageSourceProperty = BindableProperty.CreateAttached("TitleIconImageSource", typeof(ImageSource), typeof(NavigationPage), null);
    public static readonly BindableProperty IconColorProperty = BindableProperty.CreateAttached("IconColor", typeof(Color), typeof(NavigationPage), null);

    readonly List<Page> _stack = new();
    readonly StackNavigation _navigation;

    public NavigationPage() { _navigation = new StackNavigation(this); }
    public NavigationPage(Page root) : this() { PushCore(root, raise: false); }

    public Color BarBackgroundColor { get => (Color)GetValue(BarBackgroundColorProperty); set => SetValue(BarBackgroundColorProperty, value); }
    public Brush BarBackground { get => (Brush)GetValue(BarBackgroundProperty); set => SetValue(BarBackgroundProperty, value); }
    public Color BarTextColor { get => (Color)GetValue(BarTextColorProperty); set => SetValue(BarTextColorProperty, value); }
    public Page CurrentPage => _stack.Count > 0 ? _stack[^1] : null;
    public Page RootPage => _stack.Count > 0 ? _stack[0] : null;

    public event EventHandler<NavigationEventArgs> Pushed;
    public event EventHandler<NavigationEventArgs> Popped;
    public event EventHandler<NavigationEventArgs> PoppedToRoot;

    internal override IEnumerable<Page> ShownChildren => CurrentPage == null ? Enumerable.Empty<Page>() : new[] { CurrentPage };
    internal override IEnumerable<Element> VisualChildren => ShownChildren;

    public static View GetTitleView(BindableObject bindable) => (View)bindable.GetValue(TitleViewProperty);
    public static void SetTitleView(BindableObject bindable, View value) => bindable.SetValue(TitleViewProperty, value);
    public static bool GetHasNavigationBar(BindableObject page) => (bool)page.GetValue(HasNavigationBarProperty);
    public static void SetHasNavigationBar(BindableObject page, bool value) => page.SetValue(HasNavigationBarProperty, value);
    public static bool GetHasBackButton(Page page) => (bool)page.GetValue(HasBackButtonProperty);
    public static void SetHasBackButton(Page page, bool value) => page.SetValue(HasBackButtonProperty, value);
    public static string GetBackButtonTitle(BindableObject page) => (string)page.GetValue(BackButtonTitleProperty);
    public static void SetBackButtonTitle(BindableObject page, string value) => page.SetValue(BackButtonTitleProperty, value);
    public static ImageSource GetTitleIconImageSource(BindableObject bindable) => (ImageSource)bindable.GetValue(TitleIconImageSourceProperty);
    public static void SetTitleIconImageSource(BindableObject bindable, ImageSource value) => bindable.SetValue(TitleIconImageSourceProperty, value);
    public static Color GetIconColor(BindableObject bindable) => (Color)bindable.GetValue(IconColorProperty);
    public static void SetIconColor(BindableObject bindable, Color value) => bindable.SetValue(IconColorProperty, value);

    public Task PushAsync(Page page) => PushAsync(page, true);
    /// <summary>
    /// The animated argument is ignored and the push is finished before the task is returned, so
    /// every navigation and lifecycle event has already fired; MAUI animates the transition when
    /// animated is true and completes the task after it ends.
    /// </summary>
    public Task PushAsync(Page page, bool animated) { PushCore(page, raise: true); return Task.CompletedTask; }
    public Task<Page> PopAsync() => PopAsync(true);
    /// <summary>
    /// animated is ignored here too: the pop and its events run synchronously, with no transition
    /// as in MAUI.
    /// </summary>
    public Task<Page> PopAsync(bool animated) => Task.FromResult(PopCore());
    public Task PopToRootAsync() => PopToRootAsync(true);

    /// <summary>
    /// animated is ignored here as well, and the pages are removed at once, without the transition
    /// MAUI shows.
    /// </summary>
    public Task PopToRootAsync(bool animated)
    {
        if (_stack.Count <= 1) return Task.CompletedTask;
        var top = CurrentPage;
        var root = RootPage;
        top.SendNavigatingFrom(root);
        if (HasAppeared) top.SendDisappearing();
        for (int i = _stack.Count - 1; i >= 1; i--) { var p = _stack[i]; _stack.RemoveAt(i); RemoveLogicalChild(p); }
        top.SendNavigatedFrom(root);
        if (HasAppeared) root.SendAppearing();
        root.SendNavigatedTo(top);
        OnPropertyChanged(nameof(CurrentPage));
        PoppedToRoot?.Invoke(this, new NavigationEventArgs(top));
        return Task.CompletedTask;
    }

    void PushCore(Page page, bool raise)
    {
        if (page == null) throw new ArgumentNullException(nameof(page));
        if (_stack.Contains(page)) throw new InvalidOperationException("Page must not already be contained in the navigation stack.");
        if (page.Parent is NavigationPage other && other != this) throw new InvalidOperationException("Page must not already have a parent.");
        var previous = CurrentPage;
        previous?.SendNavigatingFrom(page);
        if (HasAppeared) previous?.SendDisappearing();
        _stack.Add(page);
        AddLogicalChild(page);
        previous?.SendNavigatedFrom(page);
        if (HasAppeared) page.SendAppearing();
        page.SendNavigatedTo(previous);
        OnPropertyChanged(nameof(CurrentPage));
        if (raise) Pushed?.Invoke(this, new NavigationEventArgs(page));
    }

    Page PopCore()
    {
        if (_stack.Count <= 1) return null;
        var top = CurrentPage;
        var below = _stack[^2];
        top.SendNavigatingFrom(below);
        if (HasAppeared) top.SendDisappearing();
        _stack.RemoveAt(_stack.Count - 1);
        RemoveLogicalChild(top);
        top.SendNavigatedFrom(below);
        if (HasAppeared) below.SendAppearing();
        below.SendNavigatedTo(top);
        OnPropertyChanged(nameof(CurrentPage));
        Popped?.Invoke(this, new NavigationEventArgs(top));
        return top;
    }

    void RemoveCore(Page page)
    {
        if (page == CurrentPage)
        {
            if (_stack.Count == 1) throw new InvalidOperationException("Cannot remove root page when it is also the currently displayed page.");
            PopCore();
            return;
        }
        if (!_stack.Remove(page)) throw new ArgumentException("Page to remove must be contained on this Navigation Page");
        RemoveLogicalChild(page);
    }

    void InsertCore(Page page, Page before)
    {
        int index = _stack.IndexOf(before);
        if (index < 0) throw new ArgumentException("before must be in the navigation stack");
        if (_stack.Contains(page)) throw new ArgumentException("Cannot insert page which is already in the navigation stack");
        _stack.Insert(index, page);
        AddLogicalChild(page);
    }

    protected override bool OnBackButtonPressed()
    {
        if (CurrentPage?.SendBackButtonPressed() == true) return true;
        if (_stack.Count > 1) { PopCore(); return true; }
        return false;
    }

    internal static INavigation NavigationFor(Element element)
    {
        for (Element e = element; e != null; e = e.Parent)
        {
            if (e is NavigationPage np) return np._navigation;
            if (e is Page p && p.Parent is NavigationPage parentNav) return parentNav._navigation;
            if (e is Page pg && (pg.Parent is not Page && pg.Parent is not View)) return new NavigationProxy(pg);
        }
        return new NavigationProxy(null);
    }

    sealed class StackNavigation : NavigationProxy
    {
        readonly NavigationPage _owner;
        public StackNavigation(NavigationPage owner) : base(owner) { _owner = owner; }
        public override IReadOnlyList<Page> NavigationStack => _owner._stack.ToArray();
        public override void InsertPageBefore(Page page, Page before) => _owner.InsertCore(page, before);
        public override Task<Page> PopAsync(bool animated) => _owner.PopAsync(animated);
        public override Task PopToRootAsync(bool animated) => _owner.PopToRootAsync(animated);
        public override Task PushAsync(Page page, bool animated) => _owner.PushAsync(page, animated);
        public override void RemovePage(Page page) => _owner.RemoveCore(page);
    }
}
