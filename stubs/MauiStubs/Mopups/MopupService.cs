// Stand-in for Mopups.Services.MopupService / Mopups.Interfaces.IPopupNavigation: a popup stack above the window's page.
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Mopups.Events;
using Mopups.Pages;

namespace Mopups.Events
{
    public class PopupNavigationEventArgs : System.EventArgs
    {
        public PopupNavigationEventArgs(PopupPage page, bool isAnimated)
        {
            Page = page;
            IsAnimated = isAnimated;
        }

        public PopupPage Page { get; }
        public bool IsAnimated { get; }
    }
}

namespace Mopups.Interfaces
{
    public interface IPopupNavigation
    {
        event EventHandler<PopupNavigationEventArgs> Pushing;
        event EventHandler<PopupNavigationEventArgs> Pushed;
        event EventHandler<PopupNavigationEventArgs> Popping;
        event EventHandler<PopupNavigationEventArgs> Popped;

        IReadOnlyList<PopupPage> PopupStack { get; }

        Task PushAsync(PopupPage page, bool animate = true);
        Task PopAsync(bool animate = true);
        Task PopAllAsync(bool animate = true);
        Task RemovePageAsync(PopupPage page, bool animate = true);
    }
}

namespace Mopups.Services
{
    using Mopups.Interfaces;

    public static class MopupService
    {
        private static IPopupNavigation _instance;

        public static IPopupNavigation Instance
        {
            get => _instance ??= new PopupNavigation();
            set => _instance = value;
        }
    }

    // Push: Pushing, on the stack, the page appears (OnAppearing), then (animated) the appearing-animation hooks, Pushed.
    // Remove: Popping, (animated) the disappearing-animation hooks, the page disappears (OnDisappearing), off the stack, Popped.
    public class PopupNavigation : IPopupNavigation
    {
        private readonly object _locker = new();
        private readonly List<PopupPage> _popupStack = new();

        public event EventHandler<PopupNavigationEventArgs> Pushing;
        public event EventHandler<PopupNavigationEventArgs> Pushed;
        public event EventHandler<PopupNavigationEventArgs> Popping;
        public event EventHandler<PopupNavigationEventArgs> Popped;

        public IReadOnlyList<PopupPage> PopupStack { get { lock (_locker) return _popupStack.ToList(); } }

        public Task PushAsync(PopupPage page, bool animate = true)
        {
            ArgumentNullException.ThrowIfNull(page);
            lock (_locker)
            {
                if (_popupStack.Contains(page))
                    throw new InvalidOperationException("The page has been pushed already. Pop or remove the page before to push it again");
            }
            Pushing?.Invoke(this, new PopupNavigationEventArgs(page, animate));
            lock (_locker)
                _popupStack.Add(page);
            var task = MainThread.IsMainThread ? PushPage() : MainThread.InvokeOnMainThreadAsync(PushPage);
            page.AppearingTransactionTask = task;
            return task;

            // Nothing is drawn here: a push only sets the parent, calls the appearing hooks and
            // raises Pushed, while Mopups also adds the page to the platform window.
            async Task PushPage()
            {
                if (page.Parent is null && Application.Current is { } application)
                {
                    page.Parent = application;
                    page.ParentSetByPopupStack = true;
                }
                page.SendAppearing();
                if (animate)
                    await page.AppearingAnimation();
                page.AppearingTransactionTask = null;
                Pushed?.Invoke(this, new PopupNavigationEventArgs(page, animate));
            }
        }

        public Task PopAsync(bool animate = true)
        {
            PopupPage top;
            lock (_locker)
            {
                if (_popupStack.Count == 0)
                    throw new IndexOutOfRangeException("No Page in PopupStack");
                top = _popupStack[^1];
            }
            return RemovePageAsync(top, animate);
        }

        public async Task PopAllAsync(bool animate = true)
        {
            List<PopupPage> pages;
            lock (_locker)
            {
                if (_popupStack.Count == 0)
                    throw new IndexOutOfRangeException("No Page in PopupStack");
                pages = _popupStack.ToList();
            }
            for (var i = pages.Count - 1; i >= 0; i--)
                await RemovePageAsync(pages[i], animate);
        }

        public Task RemovePageAsync(PopupPage page, bool animate = true)
        {
            if (page is null)
                throw new InvalidOperationException("Page can not be null");
            lock (_locker)
            {
                if (!_popupStack.Contains(page))
                    throw new InvalidOperationException("The page has not been pushed yet or has been removed already");
            }
            return MainThread.IsMainThread ? RemovePage() : MainThread.InvokeOnMainThreadAsync(RemovePage);

            // Removal likewise touches no screen; only the disappearing hooks, the stack and the
            // events are involved.
            async Task RemovePage()
            {
                if (page.AppearingTransactionTask is { } appearing)
                    await appearing;
                lock (_locker)
                {
                    if (!_popupStack.Contains(page))
                        return;
                }
                Popping?.Invoke(this, new PopupNavigationEventArgs(page, animate));
                if (animate)
                    await page.DisappearingAnimation();
                page.SendDisappearing();
                lock (_locker)
                    _popupStack.Remove(page);
                if (page.ParentSetByPopupStack)
                {
                    page.ParentSetByPopupStack = false;
                    page.Parent = null;
                }
                Popped?.Invoke(this, new PopupNavigationEventArgs(page, animate));
            }
        }
    }
}
