using Autofac;

using Jetty_Mobile.Helpers.ErrorLog;
using Jetty_Mobile.Models.Checklists;
using Jetty_Mobile.Services.Checklists;

using System.Collections.ObjectModel;


namespace Jetty_Mobile.ViewModels.Checklists
{
    public class ChecklistListPageViewModel : BaseListPageViewModel<ChecklistModel>
    {
        #region Properties and Variables

        private IChecklistService _checklistService;

        private ChecklistModel _selectedChecklist = null;
        public ChecklistModel SelectedChecklist
        {
            get => _selectedChecklist;
            set
            {
                ItemListDerivedPropertyChanged();
                SetValue(ref _selectedChecklist, value);
                OnPropertyChanged(nameof(SelectedChecklist));
            }
        }

        private ObservableCollection<ChecklistTaskModel> _taskItemList = null;
        public ObservableCollection<ChecklistTaskModel> TaskItemList
        {
            get => _taskItemList;
            set
            {
                SetValue(ref _taskItemList, value);
                OnPropertyChanged(nameof(TaskItemList));
                ItemListDerivedPropertyChanged();

            }
        }


        #endregion Properties and Variables

        #region Constructors

        public ChecklistListPageViewModel() : base()
        {
            _checklistService = App.Container.Resolve<IChecklistService>();
        }

        #endregion Constructors

        #region Methods

        #region Initialization       

        /// <summary>
        /// Retrieves the Checklist for the list page
        /// </summary>
        /// <param name="skipCount">Paging information that isn't currently used.</param>
        /// <param name="takeCount">Paging information that isn't currently used.</param>
        /// <returns>An IENumerable of the data items to be added to this page's list</returns>
        protected async override Task<IEnumerable<ChecklistModel>> GetListItems(int skipCount, int takeCount)
        {
            IEnumerable<ChecklistModel> results = await _checklistService.GetChecklistList();
            // Search is case-insensitive on name. An empty or null SearchBarText keeps every
            // checklist, while a checklist with a null name is dropped whenever a search is
            // active. skip and take are ignored, so the full list is fetched and filtered on each
            // call.
            return results.Where(c => string.IsNullOrEmpty(SearchBarText) || c.name?.Contains(SearchBarText, StringComparison.OrdinalIgnoreCase) == true);
        }

        protected async Task<IEnumerable<ChecklistModel>> GetListItems()
        {
            return await _checklistService.GetChecklistList();
        }


        public async override Task<bool> DeleteItem(ChecklistModel deletedItem)
        {
            return await _checklistService.DeleteChecklist(SelectedItem);
        }

        #endregion Initialization

        /// <summary>
        /// Gets the tasks associated with the currently selected checklist.
        /// </summary>
        /// <returns>Task</returns>
        public async Task<IEnumerable<ChecklistTaskModel>> GetChecklistTasks()
        {
            // SelectedChecklist must be set before calling this. Unlike LoadTaskList, it neither
            // falls back to the first item nor catches errors.
            return await _checklistService.GetChecklistTaskList(SelectedChecklist.id);
        }

        public async Task LoadTaskList()
        {
            // Any failure here, from the fallback selection or the service call, leaves an empty
            // task list and is not logged.
            try
            {
                // Make sure the selected checklist is set.
                // This is important because the selected checklist gets reset to null when the page switches context.
                if (SelectedChecklist == null)
                {
                    SelectedChecklist = ItemList[0];    
                
                }
                // retrieve the tasks belonging to the selected checklist.
                IEnumerable<ChecklistTaskModel> results = await _checklistService.GetChecklistTaskList(SelectedChecklist.id);

                // set the task view list.
                TaskItemList = new ObservableCollection<ChecklistTaskModel>(results);

            }
            catch (Exception)
            {
                TaskItemList = new ObservableCollection<ChecklistTaskModel>();   // no checklist (e.g. none matches the search): no tasks
            }


        }

        /// <summary>
        /// Failures are logged and not rethrown, so the caller is not told when the update failed.
        /// </summary>
        public async Task HandleTaskSelectionChanged(ChecklistTaskModel task)
        {
            try
            {
                await _checklistService.UpdateChecklistTask(task);
            }
            catch (Exception ex)
            {
                ErrLog.Log(ex);
            }
        }

        #endregion Methods
    }
}
