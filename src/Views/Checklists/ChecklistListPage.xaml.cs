/*
 * Wires the page to its inherited view model and reacts to its events. When items load, the first
 * checklist becomes the selected one. When more items load, the task list scrolls to its last
 * entry. A change of checklist index reloads the task list, task selection changes go to the view
 * model, and a chosen item opens its detail page.
 */
using System.Collections.ObjectModel;

using Jetty_Mobile.Models.Checklists;
using Jetty_Mobile.ViewModels.Checklists;

namespace Jetty_Mobile.Views.Checklists;

public partial class ChecklistListPage : BaseListPage<ChecklistModel, ChecklistListPageViewModel>
{
    #region Constructors

    public ChecklistListPage()
    {
        this.InitializeComponent();
        this.BindingContext = this._viewModel;

        this._viewModel.OnListItemsLoaded += this.OnListItemsLoaded;

        this._viewModel.OnLoadedMoreItems += (s,e) =>
        {
            // The scroll touches the list control, so it runs on the main thread.
            MainThread.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    ObservableCollection<ChecklistModel> tasks = this.TaskList.ItemsSource as ObservableCollection<ChecklistModel>;
                    // An empty collection gives index -1 and a null source gives a null reference;
                    // either exception is caught and ignored.
                    int index = tasks.Count - 1;
                    ChecklistModel lastItem = tasks[index];
                    this.TaskList.ScrollItemIntoView(lastItem);
                }
                catch(Exception ex) { }
            });
        };
    }

    #endregion

    #region Private Methods

    private void OnListItemsLoaded(object sender, EventArgs e)
    {
        // A null or empty list leaves the current selection unchanged.
        if(this._viewModel.ItemList != null)
        {
            if(this._viewModel.ItemList.Count > 0)
            {
                this._viewModel.SelectedChecklist = this._viewModel.ItemList[0];
            }
        }
    }

    protected override async void ShowDetailPage(ChecklistModel selectedItem)
    {
        await this.Navigation.PushAsync(new ChecklistDetailPage(selectedItem));
    }

    private void OnChecklistIndexChanged(object sender, EventArgs e)
    {
        this._viewModel.LoadTaskList();
    }

    private async void OnChecklistTaskIsSelectedChanged(object sender, EventArgs args)
    {
        // Only views bound to a ChecklistTaskModel are passed on.
        if (sender is View view && view.BindingContext is ChecklistTaskModel task)
        {
            await this._viewModel.HandleTaskSelectionChanged(task);
        }
    }
    #endregion
}
