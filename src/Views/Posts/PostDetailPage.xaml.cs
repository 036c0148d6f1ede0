/*
 * Edits a post in the shared rich-text page, with tabs for content, approval and taxonomy. The
 * view model must exist before InitializeComponent. The lists load once, on first appearance.
 * Every change handler calls the view model first and then UpdateToolbar, so the toolbar reflects
 * the change just made.
 */
using Jetty_Mobile.Helpers.ErrorLog;
using Jetty_Mobile.Models.Common;
using Jetty_Mobile.Models.Posts;
using Jetty_Mobile.Models.Tags;
using Jetty_Mobile.Resources.Controls;
using Jetty_Mobile.Resources.Localization;
using Jetty_Mobile.ViewModels.Posts;

namespace Jetty_Mobile.Views.Posts;

public partial class PostDetailPage : JettyRichTextPage<PostModel, PostDetailPageViewModel>
{
    public PostDetailPage(PostModel post)
    {
        // before the page is built: the tab view reports its first tab while it is built
        _viewModel = new PostDetailPageViewModel(post);

        // By this point _viewModel is set, so the tab view's first-tab event during construction
        // finds a view model in OnTabChanged.
        InitializeComponent();

        BindingContext = _viewModel;

        // Editor adjusts on its own
        AdjustsHeightForKeyboard = false;

        WireupEditor(QuillEditor);
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();

        // Returning to the page does not reload the lists. Until ListsLoaded is true, the approver
        // handler ignores check-box events.
        if (!_viewModel.ListsLoaded)
        {
            await ShowPleaseWait("PostDetailPage OnAppearing");

            await _viewModel.LoadLists();

            // Runs after loading, so the toolbar reflects the loaded lists.
            UpdateToolbar();

            await HidePleaseWait("PostDetailPage LoadLists");
        }
    }

    // ==== Tabs

    private void OnTabChanged(object sender, EventArgs e)
    {
        var tabView = (JettyTabView)sender;
        // The index is both stored and passed to ChangeSelectedTab, which acts on the new tab.
        _viewModel.SelectedTab = tabView.SelectedIndex;
        _viewModel.ChangeSelectedTab(tabView.SelectedIndex);
    }

    // ==== Approval tab

    private void OnExternalApproverIsSelectedChanged(object sender, EventArgs args)
    {
        // the check boxes also report the saved values while the list is built
        if (!_viewModel.ListsLoaded) return;

        if (sender is View senderView && senderView.BindingContext is PostExternalApproval approval)
        {
            _viewModel.HandleExternalApproverSelectionChanged(approval);
            UpdateToolbar();
        }
    }

    // ==== Taxonomy tab

    private void OnTagEntryTextChanged(object sender, TextChangedEventArgs e)
    {
        _viewModel.TagEntryTextChanged();
    }

    private async void OnTagAddClicked(object sender, EventArgs e)
    {
        try
        {
            // A duplicate only raises an alert and is not added. The toolbar is updated either
            // way.
            if (_viewModel.EnteredTagExists())
            {
                await App.DisplayAlert(AppStrings.Title_SaveError, AppStrings.Message_TagExists, AppStrings.Button_OK);
            }
            else
            {
                _viewModel.AddEnteredTag();
            }

            UpdateToolbar();
        }
        catch (Exception ex)
        {
            ErrLog.Log(ex);
        }
    }

    private async void OnTagDeleteClicked(object sender, EventArgs e)
    {
        if (sender is View senderView && senderView.BindingContext is TagModel tag)
        {
            // ConfirmDelete takes the tag's name as its first format argument.
            string confirmDelete = string.Format(AppStrings.ConfirmDelete, tag.name);
            bool okToDelete = await DisplayMessagePopup(AppStrings.PleaseConfirm, confirmDelete, AppStrings.Button_Yes, AppStrings.Button_No);
            if (okToDelete)
            {
                // Reached only when the user answers Yes. No, or closing the popup, returns false
                // and keeps the tag.
                _viewModel.DeleteTag(tag);
                UpdateToolbar();
            }
        }
    }

    private void OnCategoryIsSelectedChanged(object sender, EventArgs args)
    {
        if (sender is View senderView && senderView.BindingContext is CategoryModel category)
        {
            _viewModel.HandleCategorySelectionChanged(category);
            UpdateToolbar();
        }
    }
}
