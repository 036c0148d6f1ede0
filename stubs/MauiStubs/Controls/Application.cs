// Stand-in for Microsoft.Maui.Controls.Application / Window / IActivationState / platform configuration (.NET MAUI): app lifecycle, main page swap, modal stack; SendStart etc. let the host play the platform.
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls.PlatformConfiguration;

namespace Microsoft.Maui
{
    public interface IActivationState { }
}

namespace Microsoft.Maui.Controls
{
    public class Application : Element, IApplication, IElementConfiguration<Application>
    {
        static Application _current;
        readonly List<Window> _windows = new();
        readonly Dictionary<Type, object> _platformConfigs = new();
        Page _pendingMainPage;
        ResourceDictionary _resources;
        AppTheme _userAppTheme = AppTheme.Unspecified;

        public Application() { _current = this; }

        public static Application Current { get => _current; set => _current = value; }

        public IReadOnlyList<Window> Windows => _windows;

        public Page MainPage
        {
            get => _windows.Count > 0 ? _windows[0].Page : _pendingMainPage;
            set
            {
                if (_windows.Count > 0) _windows[0].Page = value;
                else { _pendingMainPage = value; OnPropertyChanged(); }
            }
        }

        public ResourceDictionary Resources { get => _resources ??= new ResourceDictionary(); set => _resources = value; }

        public AppTheme UserAppTheme
        {
            get => _userAppTheme;
            set
            {
                var before = RequestedTheme;
                _userAppTheme = value;
                OnPropertyChanged();
                if (before != RequestedTheme) RequestedThemeChanged?.Invoke(this, new AppThemeChangedEventArgs(RequestedTheme));
            }
        }

        // stand-in: the theme the "device" uses when UserAppTheme is Unspecified
        public static AppTheme PlatformAppTheme { get; set; } = AppTheme.Light;
        public AppTheme RequestedTheme => _userAppTheme != AppTheme.Unspecified ? _userAppTheme : PlatformAppTheme;
        public event EventHandler<AppThemeChangedEventArgs> RequestedThemeChanged;

        public event EventHandler<ModalPushedEventArgs> ModalPushed;
        public event EventHandler<ModalPoppedEventArgs> ModalPopped;
        internal void RaiseModalPushed(Page page) => ModalPushed?.Invoke(this, new ModalPushedEventArgs(page));
        internal void RaiseModalPopped(Page page) => ModalPopped?.Invoke(this, new ModalPoppedEventArgs(page));

        protected virtual void OnStart() { }
        protected virtual void OnSleep() { }
        protected virtual void OnResume() { }

        protected virtual Window CreateWindow(IActivationState activationState)
        {
            if (_pendingMainPage == null) throw new NotImplementedException("Either set MainPage or override CreateWindow.");
            return new Window(_pendingMainPage);
        }

        internal override IEnumerable<Element> VisualChildren => _windows;

        // stand-in: lets the host play the platform: creates the window (CreateWindow), shows its page (OnAppearing), then OnStart
        public Window SendStart(IActivationState activationState = null)
        {
            if (_windows.Count == 0)
            {
                var window = CreateWindow(activationState);
                if (window.Page == null && _pendingMainPage != null) window.Page = _pendingMainPage;
                _pendingMainPage = null;
                _windows.Add(window);
                AddLogicalChild(window);
                window.SendActivated();
            }
            OnStart();
            return _windows[0];
        }

        // stand-in: what MauiAppCompatActivity.OnCreate calls (same as SendStart)
        public Window OpenActivityWindow() => SendStart();

        // stand-in: the app goes to the background (pages disappear, OnSleep)
        public void SendSleep()
        {
            foreach (var w in _windows) w.SendStopped();
            OnSleep();
        }

        // stand-in: the app comes back (OnResume, pages appear)
        public void SendResume()
        {
            OnResume();
            foreach (var w in _windows) w.SendActivated();
        }

        public IPlatformElementConfiguration<T, Application> On<T>() where T : IConfigPlatform
        {
            if (!_platformConfigs.TryGetValue(typeof(T), out var config))
                _platformConfigs[typeof(T)] = config = new PlatformConfigurationRegistry<T, Application>(this);
            return (IPlatformElementConfiguration<T, Application>)config;
        }
    }

    public class AppThemeChangedEventArgs : EventArgs
    {
        public AppThemeChangedEventArgs(AppTheme appTheme) { RequestedTheme = appTheme; }
        public AppTheme RequestedTheme { get; }
    }

    public class Window : NavigableElement, IWindow
    {
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(Window));
        public static readonly BindableProperty PageProperty = BindableProperty.Create(nameof(Page), typeof(Page), typeof(Window), null,
            propertyChanged: (b, o, n) => ((Window)b).OnPageChanged((Page)o, (Page)n));

        readonly List<Page> _modal = new();
        bool _active;

        public Window() { }
        public Window(Page page) { Page = page; }

        public string Title { get => (string)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }
        public Page Page { get => (Page)GetValue(PageProperty); set => SetValue(PageProperty, value); }
        /// <summary>
        /// Width and Height are fixed at Page.DefaultPageSize, and X and Y are always 0, unlike
        /// MAUI, where these report the real window's size and position.
        /// </summary>
        public double Width => Controls.Page.DefaultPageSize.Width;
        public double Height => Controls.Page.DefaultPageSize.Height;
        public double X => 0;
        public double Y => 0;
        public IReadOnlyList<Page> ModalStack => _modal.ToArray();

        public event EventHandler Created;
        public event EventHandler Activated;
        public event EventHandler Deactivated;
        public event EventHandler Stopped;
        public event EventHandler Resumed;
        public event EventHandler Destroying;
        public event EventHandler<ModalPushedEventArgs> ModalPushed;
        public event EventHandler<ModalPoppedEventArgs> ModalPopped;

        Page TopPage => _modal.Count > 0 ? _modal[^1] : Page;

        internal override IEnumerable<Element> VisualChildren => new Element[] { Page }.Concat(_modal).Where(p => p != null);

        void OnPageChanged(Page oldPage, Page newPage)
        {
            if (oldPage != null)
            {
                if (_active && _modal.Count == 0) oldPage.SendDisappearing();
                oldPage.OwnerWindow = null;
                RemoveLogicalChild(oldPage);
            }
            if (newPage != null)
            {
                AddLogicalChild(newPage);
                newPage.OwnerWindow = this;
                if (_active && _modal.Count == 0) newPage.SendAppearing();
            }
        }

        internal void SendActivated()
        {
            if (_active) return;
            _active = true;
            // Created fires on every activation, so it fires again after each SendSleep and
            // SendResume pair, unlike MAUI, which raises it once per window; Resumed is never
            // raised here.
            Created?.Invoke(this, EventArgs.Empty);
            Activated?.Invoke(this, EventArgs.Empty);
            TopPage?.SendAppearing();
        }

        internal void SendStopped()
        {
            if (!_active) return;
            _active = false;
            TopPage?.SendDisappearing();
            Deactivated?.Invoke(this, EventArgs.Empty);
            Stopped?.Invoke(this, EventArgs.Empty);
        }

        internal Task PushModal(Page page)
        {
            var previous = TopPage;
            if (_active) previous?.SendDisappearing();
            _modal.Add(page);
            AddLogicalChild(page);
            page.OwnerWindow = this;
            if (_active) page.SendAppearing();
            ModalPushed?.Invoke(this, new ModalPushedEventArgs(page));
            (Parent as Application)?.RaiseModalPushed(page);
            return Task.CompletedTask;
        }

        internal Task<Page> PopModal()
        {
            if (_modal.Count == 0) return Task.FromResult<Page>(null);
            var page = _modal[^1];
            if (_active) page.SendDisappearing();
            _modal.RemoveAt(_modal.Count - 1);
            RemoveLogicalChild(page);
            page.OwnerWindow = null;
            if (_active) TopPage?.SendAppearing();
            ModalPopped?.Invoke(this, new ModalPoppedEventArgs(page));
            (Parent as Application)?.RaiseModalPopped(page);
            return Task.FromResult(page);
        }
    }
}

namespace Microsoft.Maui.Controls
{
    public interface IConfigPlatform { }
    public interface IPlatformElementConfiguration<out TPlatform, out TElement> : IConfigElement<TElement>
        where TPlatform : IConfigPlatform where TElement : Element { }
    public interface IConfigElement<out T> where T : Element { T Element { get; } }
    public interface IElementConfiguration<out TElement> where TElement : Element
    {
        IPlatformElementConfiguration<T, TElement> On<T>() where T : IConfigPlatform;
    }

    internal sealed class PlatformConfigurationRegistry<TPlatform, TElement> : IPlatformElementConfiguration<TPlatform, TElement>
        where TPlatform : IConfigPlatform where TElement : Element
    {
        public PlatformConfigurationRegistry(TElement element) { Element = element; }
        public TElement Element { get; }
    }
}

namespace Microsoft.Maui.Controls.PlatformConfiguration
{
    public sealed class Android : IConfigPlatform { }
    public sealed class iOS : IConfigPlatform { }
    public sealed class Windows : IConfigPlatform { }
    public sealed class macOS : IConfigPlatform { }
    public sealed class Tizen : IConfigPlatform { }
}

namespace Microsoft.Maui.Controls.PlatformConfiguration.AndroidSpecific
{
    using FormsElement = Microsoft.Maui.Controls.Application;

    public enum WindowSoftInputModeAdjust { Pan, Resize, Unspecified }

    public static class Application
    {
        public static readonly BindableProperty WindowSoftInputModeAdjustProperty = BindableProperty.Create("WindowSoftInputModeAdjust",
            typeof(WindowSoftInputModeAdjust), typeof(FormsElement), WindowSoftInputModeAdjust.Pan);

        public static WindowSoftInputModeAdjust GetWindowSoftInputModeAdjust(BindableObject element) => (WindowSoftInputModeAdjust)element.GetValue(WindowSoftInputModeAdjustProperty);
        public static void SetWindowSoftInputModeAdjust(BindableObject element, WindowSoftInputModeAdjust value) => element.SetValue(WindowSoftInputModeAdjustProperty, value);

        public static WindowSoftInputModeAdjust GetWindowSoftInputModeAdjust(this IPlatformElementConfiguration<PlatformConfiguration.Android, FormsElement> config) =>
            GetWindowSoftInputModeAdjust(config.Element);

        public static IPlatformElementConfiguration<PlatformConfiguration.Android, FormsElement> UseWindowSoftInputModeAdjust(
            this IPlatformElementConfiguration<PlatformConfiguration.Android, FormsElement> config, WindowSoftInputModeAdjust value)
        {
            // Only stores the value on the application, unlike MAUI on Android, where it also
            // changes how the activity's window adjusts for the soft keyboard.
            SetWindowSoftInputModeAdjust(config.Element, value);
            return config;
        }
    }
}

namespace Microsoft.Maui.Controls.PlatformConfiguration.iOSSpecific
{
    internal static class iOSSpecificMarker { }
}

namespace Microsoft.Maui.Controls.StyleSheets
{
    internal static class StyleSheetsMarker { }
}
