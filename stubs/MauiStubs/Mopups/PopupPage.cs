// Stand-in for Mopups.Pages.PopupPage: a ContentPage shown above the window by MopupService, with the animation hooks Mopups calls.
using System.Windows.Input;
using Microsoft.Maui.Controls;
using Mopups.Interfaces;
using Mopups.Services;

namespace Mopups.Pages;

public class PopupPage : ContentPage
{
    public static readonly BindableProperty IsAnimationEnabledProperty =
        BindableProperty.Create(nameof(IsAnimationEnabled), typeof(bool), typeof(PopupPage), true);
    public static readonly BindableProperty HasSystemPaddingProperty =
        BindableProperty.Create(nameof(HasSystemPadding), typeof(bool), typeof(PopupPage), true);
    /// <summary>
    /// No default animation is set here, so an animated push or remove with IsAnimationEnabled true
    /// runs only the hooks, whereas Mopups gives this property a ScaleAnimation by default.
    /// </summary>
    public static readonly BindableProperty AnimationProperty =
        BindableProperty.Create(nameof(Animation), typeof(IPopupAnimation), typeof(PopupPage));
    public static readonly BindableProperty CloseWhenBackgroundIsClickedProperty =
        BindableProperty.Create(nameof(CloseWhenBackgroundIsClicked), typeof(bool), typeof(PopupPage), true);
    public static readonly BindableProperty BackgroundClickedCommandProperty =
        BindableProperty.Create(nameof(BackgroundClickedCommand), typeof(ICommand), typeof(PopupPage));
    public static readonly BindableProperty BackgroundClickedCommandParameterProperty =
        BindableProperty.Create(nameof(BackgroundClickedCommandParameter), typeof(object), typeof(PopupPage));

    public event EventHandler BackgroundClicked;

    public bool IsAnimationEnabled { get => (bool)GetValue(IsAnimationEnabledProperty); set => SetValue(IsAnimationEnabledProperty, value); }
    public bool HasSystemPadding { get => (bool)GetValue(HasSystemPaddingProperty); set => SetValue(HasSystemPaddingProperty, value); }
    public IPopupAnimation Animation { get => (IPopupAnimation)GetValue(AnimationProperty); set => SetValue(AnimationProperty, value); }
    public bool CloseWhenBackgroundIsClicked { get => (bool)GetValue(CloseWhenBackgroundIsClickedProperty); set => SetValue(CloseWhenBackgroundIsClickedProperty, value); }
    public ICommand BackgroundClickedCommand { get => (ICommand)GetValue(BackgroundClickedCommandProperty); set => SetValue(BackgroundClickedCommandProperty, value); }
    public object BackgroundClickedCommandParameter { get => GetValue(BackgroundClickedCommandParameterProperty); set => SetValue(BackgroundClickedCommandParameterProperty, value); }

    internal Task AppearingTransactionTask { get; set; }
    internal bool ParentSetByPopupStack { get; set; }

    // ==== animation hooks (called by MopupService on an animated push / remove)
    protected virtual void OnAppearingAnimationBegin() { }
    protected virtual void OnAppearingAnimationEnd() { }
    protected virtual void OnDisappearingAnimationBegin() { }
    protected virtual void OnDisappearingAnimationEnd() { }
    protected virtual Task OnAppearingAnimationBeginAsync() => Task.CompletedTask;
    protected virtual Task OnAppearingAnimationEndAsync() => Task.CompletedTask;
    protected virtual Task OnDisappearingAnimationBeginAsync() => Task.CompletedTask;
    protected virtual Task OnDisappearingAnimationEndAsync() => Task.CompletedTask;

    // Return true to close the popup (default: CloseWhenBackgroundIsClicked).
    protected virtual bool OnBackgroundClicked() => CloseWhenBackgroundIsClicked;

    internal async Task AppearingAnimation()
    {
        OnAppearingAnimationBegin();
        await OnAppearingAnimationBeginAsync();
        if (IsAnimationEnabled && Animation is { } animation)
            await animation.Appearing(Content, this);
        OnAppearingAnimationEnd();
        await OnAppearingAnimationEndAsync();
    }

    internal async Task DisappearingAnimation()
    {
        OnDisappearingAnimationBegin();
        await OnDisappearingAnimationBeginAsync();
        if (IsAnimationEnabled && Animation is { } animation)
            await animation.Disappearing(Content, this);
        OnDisappearingAnimationEnd();
        await OnDisappearingAnimationEndAsync();
    }

    // stand-in: lets the host act as the user (a tap on the dimmed background around the popup)
    public async void SendBackgroundClick()
    {
        BackgroundClicked?.Invoke(this, EventArgs.Empty);
        if (BackgroundClickedCommand is { } command && command.CanExecute(BackgroundClickedCommandParameter))
            command.Execute(BackgroundClickedCommandParameter);
        if (OnBackgroundClicked() && MopupService.Instance.PopupStack.Contains(this))
            await MopupService.Instance.RemovePageAsync(this);
    }
}
