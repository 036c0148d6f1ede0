/*
 * Creates the checklist view model from the optional checklist and makes it the page's binding
 * context.
 */
using Jetty_Mobile.Models.Checklists;
using Jetty_Mobile.ViewModels.Checklists;

namespace Jetty_Mobile.Views.Checklists;

public partial class ChecklistDetailPage : BaseDetailPage<ChecklistModel, ChecklistDetailPageViewModel>
{
    #region Constructors

    public ChecklistDetailPage(ChecklistModel checklist = null)
    {
        InitializeComponent();
        // A null checklist is passed to the view model unchanged.
        _viewModel = new ChecklistDetailPageViewModel(checklist);
        BindingContext = _viewModel;
    }

    #endregion
}
