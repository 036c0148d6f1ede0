/*
 * Backs the inquiry detail page. It edits EditItem, a working copy of an inquiry, while SavedItem
 * keeps the last loaded or saved state; both are inherited. LoadLists fetches the full inquiry,
 * fills in tag names, rebuilds the tag, status and activity lists from EditItem, and then loads
 * categories and marks those the inquiry holds. Status, category and tag changes touch only
 * EditItem until SaveData. SaveData creates any new tags, then updates or creates the inquiry.
 * Activities are posted on their own, after which the activity history is reloaded from the
 * server.
 */
using System.Collections.ObjectModel;

using Autofac;

using Jetty_Mobile.Helpers.Constants;
using Jetty_Mobile.Helpers.ErrorLog;
using Jetty_Mobile.Helpers.Utility;
using Jetty_Mobile.Models.Common;
using Jetty_Mobile.Models.Inquiry;
using Jetty_Mobile.Models.Tags;
using Jetty_Mobile.Models.Users;
using Jetty_Mobile.Resources.Localization;
using Jetty_Mobile.Services.Inquiry;
using Jetty_Mobile.Services.Tags;

namespace Jetty_Mobile.ViewModels.Inquiry
{
    public class InquiryDetailPageViewModel : BaseDetailPageViewModel<InquiryModel>
    {
        #region Private Properties
        private IInquiryService _inquiryService;
        private ITagService _tagService;

        /// <summary>
        /// Set true only at the end of LoadLists, after every list has been filled.
        /// </summary>
        private bool _listsLoaded = false;
        private string _tagEntryText = string.Empty;

        private ObservableCollection<TagModel> _tagList = new ObservableCollection<TagModel>();
        private ObservableCollection<CategoryModel> _categoryList = new ObservableCollection<CategoryModel>();
        private ObservableCollection<inquiryActivity> _activityList = new ObservableCollection<inquiryActivity>();

        private ValueLabelPair _selectedStatus = null;
        private ValueLabelPair _selectedActivityType = null;
        private string _activityEntryText = string.Empty;
        private bool _isActivityEntryVisible = false;
        /// <summary>
        /// Starts false, so the activity history first shows the newest entries at the top.
        /// </summary>
        private bool _sortAscending = false;
        #endregion

        #region Public Properties
        public bool ListsLoaded
        {
            get => _listsLoaded;
            set => SetValue(ref _listsLoaded, value);
        }

        /// <summary>
        /// SelectedStatus is matched against these entries by value, ignoring case.
        /// </summary>
        public List<ValueLabelPair> StatusList { get; } = new List<ValueLabelPair>
        {
            new ValueLabelPair(AppStrings.InquiryStatusValue_Open, AppStrings.InquiryStatusLabel_Open),
            new ValueLabelPair(AppStrings.InquiryStatusValue_Responded, AppStrings.InquiryStatusLabel_Responded),
            new ValueLabelPair(AppStrings.InquiryStatusValue_Hold, AppStrings.InquiryStatusLabel_Hold),
            new ValueLabelPair(AppStrings.InquiryStatusValue_Closed, AppStrings.InquiryStatusLabel_Closed)
        };

        public ValueLabelPair SelectedStatus
        {
            get => _selectedStatus;
            set
            {
                SetValue(ref _selectedStatus, value);

                // Only a real change of status goes into the inquiry (the server may send the value in another case)
                if (value != null && !string.Equals(EditItem.inquiry_status?.value, value.value, StringComparison.OrdinalIgnoreCase))
                {
                    // A new pair is stored rather than the list entry, so EditItem does not hold a
                    // StatusList instance.
                    EditItem.inquiry_status = new ValueLabelPair(value.value, value.label);
                }
            }
        }

        public List<ValueLabelPair> ActivityTypeList { get; } = new List<ValueLabelPair>
        {
            new ValueLabelPair(AppStrings.ActivityTypeValue_Comment, AppStrings.ActivityTypeLabel_Comment),
            new ValueLabelPair(AppStrings.ActivityTypeValue_LogResponse, AppStrings.ActivityTypeLabel_LogResponse),
            new ValueLabelPair(AppStrings.ActivityTypeValue_SendResponse, AppStrings.ActivityTypeLabel_SendResponse),
            new ValueLabelPair(AppStrings.ActivityTypeValue_SendResponseAndClose, AppStrings.ActivityTypeLabel_SendResponseAndClose)
        };

        public ValueLabelPair SelectedActivityType
        {
            get => _selectedActivityType;
            set
            {
                SetValue(ref _selectedActivityType, value);
                // SaveActivityButtonIsEnabled depends on this value, so its change is raised too.
                OnPropertyChanged(nameof(SaveActivityButtonIsEnabled));
            }
        }

        public string ActivityEntryText
        {
            get => _activityEntryText;
            set
            {
                SetValue(ref _activityEntryText, value);
                OnPropertyChanged(nameof(SaveActivityButtonIsEnabled));
            }
        }

        public bool IsActivityEntryVisible
        {
            get => _isActivityEntryVisible;
            set
            {
                SetValue(ref _isActivityEntryVisible, value);
                // AddActivityButtonIsVisible is the inverse of this flag and needs its own
                // notification.
                OnPropertyChanged(nameof(AddActivityButtonIsVisible));
            }
        }

        public bool AddActivityButtonIsVisible
        {
            get => !IsActivityEntryVisible;
        }

        public bool SaveActivityButtonIsEnabled
        {
            // Whitespace-only text or no selected type disables saving, e.g. "  " with Comment
            // selected gives false.
            get => !string.IsNullOrWhiteSpace(ActivityEntryText) && SelectedActivityType != null;
        }

        public ObservableCollection<inquiryActivity> ActivityList
        {
            get => _activityList;
            set => SetValue(ref _activityList, value);
        }

        public ImageSource SortIcon
        {
            // Raised by SortActivityList after each re-sort, so the icon follows the current
            // order.
            get => _sortAscending ? AppImages.SortAscending : AppImages.SortDescending;
        }

        public bool AddTagButtonIsVisible
        {
            // Any non-empty text shows the button, including whitespace only.
            get => !string.IsNullOrEmpty(TagEntryText);
        }

        public string TagEntryText
        {
            get => _tagEntryText;
            set
            {
                SetValue(ref _tagEntryText, value);
                OnPropertyChanged(nameof(AddTagButtonIsVisible));
            }
        }

        public ObservableCollection<TagModel> TagList
        {
            get => _tagList;
            set => SetValue(ref _tagList, value);
        }

        public ObservableCollection<CategoryModel> CategoryList
        {
            get => _categoryList;
            set => SetValue(ref _categoryList, value);
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Resolves the services only: no activity type is chosen and no lists are built.
        /// </summary>
        public InquiryDetailPageViewModel() : base()
        {
            _inquiryService = App.Container.Resolve<IInquiryService>();
            _tagService = App.Container.Resolve<ITagService>();
        }
        public InquiryDetailPageViewModel(InquiryModel inquiry) : base(inquiry)
        {
            _inquiryService = App.Container.Resolve<IInquiryService>();
            _tagService = App.Container.Resolve<ITagService>();

            // The first activity type (Comment) is the default. RefreshLists then fills the lists
            // from the passed inquiry before LoadLists runs.
            SelectedActivityType = ActivityTypeList[0];
            RefreshLists();
        }
        #endregion

        #region Public methods

        public async Task LoadLists()
        {
            // The detail replaces SavedItem and EditItem, so the list rebuilds must come after it.
            await LoadInquiryDetail();

            RefreshLists();

            // Runs after the detail load because the check marks read the reloaded
            // EditItem.categories.
            await LoadCategoryList();

            ListsLoaded = true;
        }

        public override void UndoChanges()
        {
            base.UndoChanges();

            // Rebuilds lists and category check marks after the base undo, so the page matches
            // EditItem again.
            RefreshLists();
            foreach (CategoryModel cat in CategoryList)
            {
                cat.IsSelected = EditItem.categories != null && EditItem.categories.Contains(cat.id);
            }
        }

        public void SetSelectedOwner(UserModel owner)
        {
            EditItem.owner = owner;

            // NOTE: the page binds EditItem.OwnerName, so push the item again
            OnPropertyChanged(nameof(EditItem));
        }

        private async Task LoadInquiryDetail()
        {
            try
            {
                // Only an existing inquiry is fetched; a new one keeps the item it was opened
                // with.
                if (IsEdit)
                {
                    InquiryModel detail = await _inquiryService.GetInquiryDetail(EditItem.id);

                    // A null result or one for another id is ignored, and the current items stay.
                    if (detail != null && detail.id == EditItem.id)
                    {
                        // The detail has no tag names: take them from the site's tag list, as the inquiry list does
                        IEnumerable<TagModel> allTags = await _tagService.GetTagList("", 0, int.MaxValue);
                        // Example: detail.tags [3, 7] against site tags 3, 5 and 7 gives
                        // tagDisplay with tags 3 and 7. Null tags give an empty list.
                        detail.tagDisplay = allTags.Where(t => detail.tags != null && detail.tags.Contains(t.id)).ToList();

                        SavedItem = detail;
                        // EditItem is made from the new SavedItem through JsonUtil.Clone, and the
                        // page edits it.
                        EditItem = JsonUtil.Clone(SavedItem);
                    }
                }
            }
            catch (Exception ex)
            {
                // On failure the error is logged and the previous items remain.
                ErrLog.Log(ex);
            }
        }

        private void RefreshLists()
        {
            TagList = new ObservableCollection<TagModel>(EditItem.tagDisplay ?? new List<TagModel>());

            // Writes the field directly, skipping the setter, so loading never writes back into
            // EditItem. No match, or a null status, leaves no selection.
            _selectedStatus = StatusList.Where(x => string.Equals(x.value, EditItem.inquiry_status?.value, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
            OnPropertyChanged(nameof(SelectedStatus));

            // Also rebuilds the activity list from EditItem.
            SortActivityList();
        }
        #endregion

        #region SaveData implmentation

        public override bool IsDataValid()
        {
            // No field is checked, so the data always counts as valid.
            DataIsValid = true;

            return DataIsValid;
        }

        public override string GetInvalidDataMessage()
        {
            return AppStrings.SaveData_DefaultEntryErrorsMessage;
        }

        /// <summary>
        /// Returns SaveData_Ok on success and the default error message otherwise. AddActivityEntry
        /// tests the result against SaveData_Ok.
        /// </summary>
        public async override Task<string> SaveData()
        {
            string msg = AppStrings.SaveData_Ok;

            try
            {
                List<int> tagids = new List<int>();

                foreach (TagModel tag in EditItem.tagDisplay ?? new List<TagModel>())
                {
                    // An id of zero or below marks a tag added on this page, which has a negative
                    // id from AddEnteredTag.
                    if (tag.id <= 0)
                    {
                        // New Tag: create it (an existing Tag of that name comes back instead)
                        TagModel? newtag = await _tagService.CreateTag(tag.name);

                        if (newtag != null && newtag.id > 0)
                        {
                            // The real id replaces the negative one in the tagDisplay entry, so a
                            // later save does not create it again.
                            tag.id = newtag.id;
                        }
                    }

                    // Only positive ids are sent. A tag whose creation returned no id stays in
                    // tagDisplay but is left out of tags.
                    if (tag.id > 0)
                    {
                        tagids.Add(tag.id);
                    }
                }

                // tags is rebuilt from tagDisplay, so the negative ids AddEnteredTag put in tags
                // are dropped before sending.
                EditItem.tags = tagids;

                // IsEdit chooses between update and create. Both take an InquiryPostModel built
                // from EditItem.
                bool success = IsEdit ? await _inquiryService.UpdateInquiry(new InquiryPostModel(EditItem))
                                      : await _inquiryService.CreateInquiry(new InquiryPostModel(EditItem));

                if (success)
                {
                    ApplyDataChanges();
                }
                else
                {
                    msg = AppStrings.SaveData_DefaultEntryErrorsMessage;
                }

                // Rebuilt whether or not the save worked, so the list shows any ids the new tags
                // received.
                TagList = new ObservableCollection<TagModel>(EditItem.tagDisplay ?? new List<TagModel>());
            }
            catch (Exception ex)
            {
                msg = AppStrings.SaveData_DefaultEntryErrorsMessage;

                ErrLog.Log(ex);
            }

            return msg;
        }

        #endregion

        #region Activity implementation
        public void ShowActivityEntry()
        {
            IsActivityEntryVisible = true;
        }

        /// <summary>
        /// Clears the text so the entry starts empty when shown again. The setters raise the
        /// dependent properties.
        /// </summary>
        public void HideActivityEntry()
        {
            ActivityEntryText = string.Empty;
            IsActivityEntryVisible = false;
        }

        public void ActivityEntryChanged()
        {
            OnPropertyChanged(nameof(SaveActivityButtonIsEnabled));
        }

        /// <summary>
        /// Posts an activity of the selected type and text for EditItem.id. Returns true only when
        /// the post, and any follow-up save, succeed.
        /// </summary>
        public async Task<bool> AddActivityEntry()
        {
            bool success = false;

            try
            {
                // An empty entry is not sent
                if (!SaveActivityButtonIsEnabled)
                {
                    // This matches the disabled save button, so a direct call with no text or no
                    // type also sends nothing.
                    return false;
                }

                success = await _inquiryService.CreateInquiryActivity(EditItem.id, SelectedActivityType.value, ActivityEntryText);

                if (success && SelectedActivityType.value == AppStrings.ActivityTypeValue_SendResponseAndClose)
                {
                    // Send Response & Close: the inquiry is closed and saved
                    SelectedStatus = StatusList.Where(x => x.value == AppStrings.InquiryStatusValue_Closed).First();
                    // The SelectedStatus setter has already written Closed into EditItem, so
                    // SaveData sends the closed status.
                    success = await SaveData() == AppStrings.SaveData_Ok;
                }
                else if (success)
                {
                    // Show the new entry in the activity history
                    InquiryModel detail = await _inquiryService.GetInquiryDetail(EditItem.id);

                    // With no detail or no activities, nothing is refreshed, but the posted entry
                    // still counts as success.
                    if (detail != null && detail.activities != null)
                    {
                        // a response may have changed the status on the server
                        EditItem.activities = detail.activities;
                        EditItem.inquiry_status = detail.inquiry_status;
                        // SavedItem takes the same activities and status as EditItem, so both
                        // match the server after the reload.
                        SavedItem.activities = JsonUtil.Clone(EditItem).activities;
                        SavedItem.inquiry_status = JsonUtil.Clone(EditItem).inquiry_status;
                        // Re-sorts the new activities and reselects the status that came back.
                        RefreshLists();
                    }
                }
            }
            catch (Exception ex)
            {
                success = false;

                ErrLog.Log(ex);
            }

            return success;
        }

        public void ToggleSortDirection()
        {
            // Flips the order and re-sorts at once; SortActivityList also raises SortIcon.
            _sortAscending = !_sortAscending;

            SortActivityList();
        }

        private void SortActivityList()
        {
            // Entries without an item are skipped because the sort key is item.date. Null
            // activities give an empty list.
            IEnumerable<inquiryActivity> activities = (EditItem.activities ?? new List<inquiryActivity>()).Where(x => x.item != null);

            // LINQ ordering is stable, so entries with the same date keep their stored order in
            // either direction.
            activities = _sortAscending ? activities.OrderBy(x => x.item.date) : activities.OrderByDescending(x => x.item.date);

            ActivityList = new ObservableCollection<inquiryActivity>(activities);
            OnPropertyChanged(nameof(SortIcon));
        }
        #endregion

        #region Categories implementation
        /// <summary>
        /// Called after cat.IsSelected has changed. It keeps categories free of duplicates, e.g.
        /// selecting 4 twice leaves [4] once.
        /// </summary>
        public void HandleCategorySelectionChanged(CategoryModel cat)
        {
            try
            {
                if (EditItem.categories == null)
                {
                    EditItem.categories = new List<int>();
                }

                if (cat.IsSelected)
                {
                    if (!EditItem.categories.Contains(cat.id))
                    {
                        EditItem.categories.Add(cat.id);
                    }
                }
                else
                {
                    if (EditItem.categories.Contains(cat.id))
                    {
                        EditItem.categories.Remove(cat.id);
                    }
                }
            }
            catch (Exception ex)
            {
                ErrLog.Log(ex);
            }
        }

        private async Task LoadCategoryList()
        {
            try
            {
                IEnumerable<CategoryModel> clist = await _inquiryService.GetInquiryCategoryList();

                // NOTE:  We MUST have an IN-Memory List, otherwise we hang on the Enumerator
                IList<CategoryModel> alist = new List<CategoryModel>(clist);

                //  Initialize which Categories we have already selected in the lists
                foreach (CategoryModel cat in alist)
                {
                    // The same check marks are rebuilt in UndoChanges.
                    cat.IsSelected = EditItem.categories != null && EditItem.categories.Contains(cat.id);
                }

                CategoryList = new ObservableCollection<CategoryModel>(alist);
            }
            catch (Exception ex)
            {
                // On failure the page gets an empty category list rather than a stale one.
                CategoryList = new ObservableCollection<CategoryModel>();

                ErrLog.Log(ex);
            }
        }

        #endregion

        #region Tags implementation
        public void TagEntryTextChanged()
        {
            OnPropertyChanged(nameof(AddTagButtonIsVisible));
        }

        /// <summary>
        /// Compares trimmed names ignoring case against the current tags, e.g. " Oil " matches
        /// "oil". A null tag list gives false.
        /// </summary>
        public bool EnteredTagExists()
        {
            bool exists = false;

            // Make sure there is a Tag list to check
            if (EditItem.tagDisplay != null)
            {
                TagModel tag = EditItem.tagDisplay.Where(x => string.Equals(x.name.Trim(), TagEntryText.Trim(), StringComparison.OrdinalIgnoreCase)).FirstOrDefault();

                exists = tag != null;
            }

            return exists;
        }

        /// <summary>
        /// Adds the typed tag to EditItem only; new tags are created on the server in SaveData.
        /// Returns false if an error was logged.
        /// </summary>
        public bool AddEnteredTag()
        {
            bool success = true;

            try
            {
                if (EditItem.tags == null)
                {
                    EditItem.tags = new List<int>();
                }

                if (EditItem.tagDisplay == null)
                {
                    EditItem.tagDisplay = new List<TagModel>();
                }

                // Find the Tag among the ones the inquiry had when opened
                TagModel? tag = (SavedItem.tagDisplay ?? new List<TagModel>()).Where(x => string.Equals(x.name.Trim(), TagEntryText.Trim(), StringComparison.OrdinalIgnoreCase)).FirstOrDefault();

                // A tag the inquiry had when opened is reused with its real id, so re-adding a
                // removed tag needs no creation on save.
                if (tag == null)
                {
                    // False ID until the save is done and a real ID is created
                    int fakeId = Math.Min(0, EditItem.tags.DefaultIfEmpty(0).Min()) - 1;

                    // Example: tags [12, 40] give min 12, Math.Min(0, 12) = 0 and id -1. The next
                    // add sees -1 and gives -2, so fake ids stay unique and below every real id.
                    tag = new TagModel
                    {
                        id = fakeId,
                        name = TagEntryText.Trim()
                    };
                }

                EditItem.tags.Add(tag.id);
                EditItem.tagDisplay.Add(tag);

                // Clearing the text also raises AddTagButtonIsVisible, which hides the add button.
                TagEntryText = string.Empty;

                // A new collection is assigned so the bound list sees the added tag.
                TagList = new ObservableCollection<TagModel>(EditItem.tagDisplay);
            }
            catch (Exception ex)
            {
                success = false;

                ErrLog.Log(ex);
            }

            return success;
        }

        public bool DeleteTag(TagModel tag)
        {
            bool success = true;

            try
            {
                // TagModel defines no Equals, so tag must be the same instance held in tagDisplay,
                // as the TagList items are.
                if (EditItem.tagDisplay != null && EditItem.tagDisplay.Contains(tag))
                {
                    EditItem.tagDisplay.Remove(tag);
                    // Removes the first matching id only; a missing tags list is skipped.
                    EditItem.tags?.Remove(tag.id);

                    // NOTE: Need to push a new list to update the Tag addition and removal
                    TagList = new ObservableCollection<TagModel>(EditItem.tagDisplay);
                }
            }
            catch (Exception ex)
            {
                success = false;

                ErrLog.Log(ex);
            }

            return success;
        }

        #endregion
    }
}
