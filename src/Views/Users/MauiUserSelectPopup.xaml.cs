/*
 * Shows a popup that lists users and reports the chosen one to other code through the messenger.
 * The list loads once the appearing animation ends, while a please-wait indicator is shown. A
 * list-loaded notification received while the popup is visible also hides that indicator. On
 * disappearing, the popup stops listening and sends an empty selection notification.
 */
using Jetty_Mobile.Helpers.AppMessaging.Messages.Common;
using Jetty_Mobile.ViewModels.Users;
using Jetty_Mobile.Models.Users;

namespace Jetty_Mobile.Views.Users;

public partial class MauiUserSelectPopup : JettyPopupPage
{
    UserSelectPopupViewModel _viewModel { get; set; }

    public MauiUserSelectPopup(string popupTitle)
    {
        _viewModel = new UserSelectPopupViewModel(popupTitle);
        InitializeComponent();

        BindingContext = _viewModel;
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();

        // This registration is paired with the unregister in OnDisappearing, so showing the popup
        // again does not stack duplicate handlers.
        _messenger.Register<ListItemsLoadedNotification<UserModel>>(this, async (r, n) =>
        {
            await HidePleaseWait("MauiUserSelectPopup OnAppearing");
        });
    }

    protected override void OnAppearingAnimationBegin()
    {
        base.OnAppearingAnimationBegin();
    }

    protected override async Task OnAppearingAnimationBeginAsync()
    {
        await base.OnAppearingAnimationBeginAsync();
    }

    protected override void OnAppearingAnimationEnd()
    {
        base.OnAppearingAnimationEnd();
    }

    protected override async Task OnAppearingAnimationEndAsync()
    {
        await base.OnAppearingAnimationEndAsync();

        // Loading waits until the animation ends. Passing true here, and in the search and refresh
        // handlers, differs from load-more, which passes false.
        await ShowPleaseWait("MauiUserSelectPopup OnAppearingAnimationEndAsync", null);
        await _viewModel.LoadListItems(true);
        await HidePleaseWait("MauiUserSelectPopup OnAppearingAnimationEndAsync");
    }

    protected override void OnDisappearing()
    {
        _messenger.Unregister<ListItemsLoadedNotification<UserModel>>(this);

        // This is sent on every disappearance. A receiver may get it even after a real selection,
        // so it must tell an empty notification apart from one carrying a user.
        _messenger.Send(new ItemSelectedNotification<UserModel>(), this);

        base.OnDisappearing();
    }

    #region event handlers
    protected virtual async void OnAutoSearch(object sender, EventArgs args)
    {
        await _viewModel.LoadListItems(true);
    }

    private async void OnRefreshList(object sender, EventArgs e)
    {
        await _viewModel.LoadListItems(true);
        // Clears the refresh flag only after loading completes.
        _viewModel.IsListRefreshing = false;
    }

    protected virtual async void OnLoadMoreItem(object sender, EventArgs e)
    {
        await _viewModel.LoadListItems(false);
    }

    private void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
    {
        // The as cast yields null for a non-UserModel item, so the notification may carry null.
        var selectedItem = e.SelectedItem as UserModel;

        _messenger.Send(new ItemSelectedNotification<UserModel>(selectedItem), this);

        CloseMe();
    }

    private void OnTouched(object sender, CommunityToolkit.Maui.Core.TouchGestureCompletedEventArgs e)
    {

    }

    private void OnBackButtonTapped(object sender, EventArgs args)
    {
        CloseMe();
    }

    private void OnAddTapped(object sender, EventArgs args)
    {

    }
    #endregion
}
