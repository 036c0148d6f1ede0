/*
 * Drives the notes list page, which has a notes tab and a status board tab, and also holds the
 * user's own note for editing in place. The list side pages notes from the note service, filtered
 * by the search bar text, and deletes through the same service. The edit side loads the user's
 * note into SavedItem and keeps a JSON clone in EditItem, comparing the two by JSON to detect
 * changes. SaveData pushes EditItem and, on success, re-clones it into SavedItem. LoadEditItem
 * must run before HasDataChanged, SaveData or UndoChanges have anything to work with.
 */
using System.ComponentModel;

using Jetty_Mobile.Models.Notes;
using Jetty_Mobile.Services.Notes;

using Jetty_Mobile.Resources.Localization;
using Autofac;
using Newtonsoft.Json;
using Jetty_Mobile.Helpers.Utility;


namespace Jetty_Mobile.ViewModels.Notes
{
    public class NoteListPageViewModel : BaseListPageViewModel<NoteModel>
    {
        #region Private Properties

        private INoteService _noteService;

        /// <summary>
        /// Records changes that the JSON comparison cannot see: HasDataChanged ORs it in and
        /// ApplyDataChanges clears it.
        /// </summary>
        private bool _isDirty;
        private bool _dataHasChanged;

        NoteModel? _savedItem = null;
        NoteModel? _editItem = null;

        private bool _myNoteLoaded = false;
        private bool _dataIsValid = true;

        private int _selectedTab = 0;

        private bool _isNotesTabVisible = true;
        private bool _isStatusBoardTabVisible = false;

        #endregion

        #region Public Properties

        public bool IsDirty
        {
            get => _isDirty;
            set
            {
                SetValue(ref _isDirty, value);
            }
        }

        public NoteModel? SavedItem
        {
            get => _savedItem;
            set => SetValue(ref _savedItem, value);
        }

        public NoteModel? EditItem
        {
            get => _editItem;
            set => SetValue(ref _editItem, value);
        }

        public bool MyNoteLoaded
        {
            get => _myNoteLoaded;
            set => SetValue(ref _myNoteLoaded, value);
        }

        public bool DataIsValid
        {
            get => _dataIsValid;
            set => SetValue(ref _dataIsValid, value);
        }

        public bool DataHasChanged
        {
            get => _dataHasChanged;
            set => SetValue(ref _dataHasChanged, value);
        }

        public int SelectedTab
        {
            get => _selectedTab;
            set => SetValue(ref _selectedTab, value);
        }

        public bool IsNotesTabVisible
        {
            get => _isNotesTabVisible;
            set => SetValue(ref _isNotesTabVisible, value);
        }

        public bool IsStatusBoardTabVisible
        {
            get => _isStatusBoardTabVisible;
            set => SetValue(ref _isStatusBoardTabVisible, value);
        }

        #endregion

        #region Public Commands

        #endregion

        #region Constructors
        public NoteListPageViewModel() : base()
        {
            _noteService = App.Container.Resolve<INoteService>();
        }

        #endregion

        #region UI Methods

        /// <summary>
        /// Both flags are cleared first, so exactly one tab is visible afterwards. Any index other
        /// than 1 shows the notes tab: for example, 5 and -1 both fall to the default case. Both
        /// flags are announced again at the end, whichever case ran.
        /// </summary>
        public void ChangeSelectedTab(int tabIndex)
        {
            IsNotesTabVisible = false;
            IsStatusBoardTabVisible = false;

            switch (tabIndex)
            {
                case 0:
                    IsNotesTabVisible = true;
                    break;
                case 1:
                    IsStatusBoardTabVisible = true;
                    break;

                default:
                    IsNotesTabVisible = true;
                    break;
            }

            OnPropertyChanged(nameof(IsNotesTabVisible));
            OnPropertyChanged(nameof(IsStatusBoardTabVisible));
        }

        #endregion

        #region Protected Methods

        // NOTE: Do NOT Remove
        protected async override Task<IEnumerable<NoteModel>> GetListItems(int skipCount, int takeCount)
        {
            // Passes the search bar text and the paging window through, together with the
            // PublishedAndDraftExcludeUser list attribute.
            return await _noteService.GetNoteList(SearchBarText, skipCount, takeCount, NoteService.NoteListAttributes.PublishedAndDraftExcludeUser);
        }
        #endregion

        #region Public Overrides

        // NOTE: Do NOT Remove
        public override async Task<bool> DeleteItem(NoteModel deletedItem)
        {
            return await _noteService.DeleteNote(SelectedItem);
        }


        public virtual async Task LoadEditItem()
        {
            // The true argument goes to GetMyNoteDetail. EditItem is then built from SavedItem by
            // JsonUtil.Clone, so HasDataChanged has two objects to compare.
            SavedItem = await _noteService.GetMyNoteDetail(true);

            EditItem = JsonUtil.Clone(SavedItem, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// Always reports valid, because no field is checked here.
        /// </summary>
        public bool IsDataValid()
        {
            DataIsValid = true;

            return DataIsValid;
        }

        public virtual bool HasDataChanged()
        {
            // Reports a change when the JSON comparison finds a difference or IsDirty is set. For
            // example, identical objects with IsDirty true still count as changed.
            DataHasChanged = !JsonUtil.IsEqual(SavedItem, EditItem) || IsDirty;

            return DataHasChanged;
        }

        public virtual void ApplyDataChanges()
        {
            // The field is nulled first, so SetValue compares the new clone against null rather
            // than against the old saved item.
            _savedItem = null;

            IsDirty = false;

            SetValue(ref _savedItem, JsonUtil.Clone(EditItem, Newtonsoft.Json.Formatting.Indented));
        }

        public string GetInvalidDataMessage()
        {
            return AppStrings.SaveData_DefaultEntryErrorsMessage;
        }

        /// <summary>
        /// No validation or UI refresh happens here. On success, ApplyDataChanges re-baselines
        /// SavedItem and clears IsDirty.
        /// </summary>
        public async Task<string> SaveData()
        {
            bool result = await _noteService.UpdateNote(EditItem);

            if (result)
            {
                ApplyDataChanges();
                return AppStrings.SaveData_Ok;
            }

            return AppStrings.SaveData_DefaultEntryErrorsMessage;
        }

        public void UndoChanges()
        {
            // Discards edits by re-cloning the last saved state. IsDirty is not cleared here, so
            // HasDataChanged can still report a change afterwards.
            EditItem = JsonUtil.Clone(SavedItem, Newtonsoft.Json.Formatting.Indented);
        }

        #endregion
    }
}
