/*
 * Backs the post editor page, which has three tabs: post body, external approvals and taxonomy
 * (categories and tags). Both constructors resolve the post and tag services; the one taking a
 * post seeds default external approvers into EditItem and SavedItem when the post has none.
 * LoadLists fills the tag, approver and category collections the tabs bind to, then sets
 * ListsLoaded. Tag and category edits change EditItem in place, keeping the id list EditItem.tags
 * in step with the model list EditItem.fullTagList. SaveData sends every tag through the tag
 * service, then creates or updates the post and re-baselines via ApplyDataChanges.
 */
using System.ComponentModel;
using System.Collections.ObjectModel;

using Autofac;
using CommunityToolkit.Mvvm.Messaging;

using Jetty_Mobile.Models.Common;
using Jetty_Mobile.Models.Posts;
using Jetty_Mobile.Helpers.ErrorLog;
using Jetty_Mobile.Services.Posts;
using Jetty_Mobile.Services.Tags;
using Jetty_Mobile.Resources.Localization;
using Jetty_Mobile.Models.Tags;

namespace Jetty_Mobile.ViewModels.Posts
{
    public class PostDetailPageViewModel : BaseDetailPageViewModel<PostModel>
    {
        #region Private Properties
        private IPostService _postService;
        private ITagService _tagService;

        private bool _listsLoaded = false;
        private string _tagEntryText = string.Empty;

        // External Approval Members
        private ObservableCollection<ApproverModel> _externalApproverList = new ObservableCollection<ApproverModel>();
        /// <summary>
        /// Kept in step with the approver selections by CalculateAnyApproversSelected.
        /// </summary>
        private bool _anyApproversSelected = false;

        private ObservableCollection<TagModel> _tagList = new ObservableCollection<TagModel>();

        private ObservableCollection<CategoryModel> _saveCategoryList = new ObservableCollection<CategoryModel>();
        private ObservableCollection<CategoryModel> _categoryList = new ObservableCollection<CategoryModel>();

        private int _selectedTab = 0;
        private bool _isPostTabVisible = true;
        private bool _isApprovalTabVisible = false;
        private bool _isTaxonomyTabVisible = false;
        #endregion

        #region Public Properties
        public bool ListsLoaded
        {
            get => _listsLoaded;
            set => SetValue(ref _listsLoaded, value);
        }

        /// <summary>
        /// Looks up the status definition for EditItem.status and yields null when no definition is
        /// found.
        /// </summary>
        public string StatusDisplay
        {
            get => _postService.GetStatusDefinition(EditItem.status)?.name;
        }

        /// <summary>
        /// Any case other than a definition with privateFlag true, including a missing definition,
        /// shows Public.
        /// </summary>
        public string VisibilityDisplay
        {
            get
            {
                StatusDetails details = _postService.GetStatusDefinition(EditItem.status);

                return details?.privateFlag == true ? "Private" : "Public";
            }
        }

        public bool AddTagButtonIsVisible
        {
            get => !string.IsNullOrEmpty(TagEntryText);
        }

        /// <summary>
        /// Setting the text also announces AddTagButtonIsVisible, because that property is derived
        /// from it.
        /// </summary>
        public string TagEntryText
        {
            get => _tagEntryText;
            set
            {
                SetValue(ref _tagEntryText, value);
                OnPropertyChanged(nameof(AddTagButtonIsVisible));
            }
        }

        public ObservableCollection<ApproverModel> ExternalApproverList
        {
            get => _externalApproverList;
            set => SetValue(ref _externalApproverList, value);
        }

        public bool AnyApproversSelected
        {
            get => _anyApproversSelected;
            set => SetValue(ref _anyApproversSelected, value);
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

        /// <summary>
        /// Unlike the other properties, this setter writes the field without raising a change
        /// notification.
        /// </summary>
        public int SelectedTab 
        {
            get => _selectedTab;
            set => _selectedTab = value;
        }

        public bool IsPostTabVisible
        {
            get => _isPostTabVisible;
            set => SetValue(ref _isPostTabVisible, value);
        }

        public bool IsApprovalTabVisible
        {
            get => _isApprovalTabVisible;
            set => SetValue(ref _isApprovalTabVisible, value);
        }

        public bool IsTaxonomyTabVisible
        {
            get => _isTaxonomyTabVisible;
            set => SetValue(ref _isTaxonomyTabVisible, value);
        }

        #endregion

        #region Public Commands
        #endregion

        #region Constructors
        public PostDetailPageViewModel() : base()
        {
            _postService = App.Container.Resolve<IPostService>();
            _tagService = App.Container.Resolve<ITagService>();
        }
        public PostDetailPageViewModel(PostModel post) : base(post)
        {
            _postService = App.Container.Resolve<IPostService>();
            _tagService = App.Container.Resolve<ITagService>();

            // Only a post whose external_approvals is null or empty is seeded. GetDefaultApprovers
            // is called once for each of the two copies.
            if (EditItem.external_approvals == null || EditItem.external_approvals.Count == 0)
            {
                EditItem.SetDefaultExternalApprovers(GetDefaultApprovers());
                SavedItem.SetDefaultExternalApprovers(GetDefaultApprovers());
            }
        }
        #endregion

        #region Public methods

        public override string GetRichTextContent()
        {
            // Expects EditItem.content to exist; SetRichTextContent is the method that creates it
            // when missing.
            return EditItem.content.raw!;
        }

        public override void SetRichTextContent(string html)
        {
            if(EditItem.content == null)
            {
                EditItem.content = new ItemContent();
            }
            EditItem.content.raw = html;
        }


        /// <summary>
        /// Hides all three tabs, then shows one: 0 is the post tab, 1 the approval tab and 2 the
        /// taxonomy tab. Any other index, for example 7, falls back to the post tab. All three
        /// flags are announced again at the end.
        /// </summary>
        public void ChangeSelectedTab(int tabIndex)
        {
            IsPostTabVisible = false;
            IsApprovalTabVisible = false;
            IsTaxonomyTabVisible = false;

            switch (tabIndex)
            {
                case 0:
                    IsPostTabVisible = true;
                    break;
                case 1:
                    IsApprovalTabVisible = true;
                    break;
                case 2:
                    IsTaxonomyTabVisible = true;
                    break;

                default:
                    IsPostTabVisible = true;
                    break;
            }

            OnPropertyChanged(nameof(IsPostTabVisible));
            OnPropertyChanged(nameof(IsApprovalTabVisible));
            OnPropertyChanged(nameof(IsTaxonomyTabVisible));
        }

        /// <summary>
        /// TagList is rebuilt from EditItem.fullTagList, approvers come synchronously from the post
        /// service, and categories are awaited last. Both loaders catch their own errors and fall
        /// back to empty lists, so ListsLoaded is still set when either of them fails.
        /// </summary>
        public async Task LoadLists()
        {
            TagList = new ObservableCollection<TagModel>(EditItem.fullTagList);

            LoadExternalApproverList();

            await LoadCategoryList();

            ListsLoaded = true;
        }
        #endregion

        #region SaveData implmentation

        /// <summary>
        /// Always reports valid, because no field is checked here.
        /// </summary>
        public override bool IsDataValid()
        {
            DataIsValid = true;

            return DataIsValid;
        }

        public override string GetInvalidDataMessage()
        {
            return AppStrings.SaveData_DefaultEntryErrorsMessage;
        }

        /// <summary>
        /// An exception at any step is logged and turns the result into the generic error message.
        /// The OK string comes back only when tag creation and the post create or update all
        /// succeed.
        /// </summary>
        public async override Task<string> SaveData()
        {
            string msg = AppStrings.SaveData_Ok;

            try
            {
                List<int> tagids = new List<int>();

                // Every tag in fullTagList goes to CreateTag by name, both existing tags and new
                // ones carrying negative placeholder ids from AddEnteredTag. A non-null result
                // supplies the real id, which is written back into the model and collected. A tag
                // for which CreateTag returns null is left out of the saved id list but stays in
                // fullTagList.
                foreach (TagModel tag in EditItem.fullTagList)
                {
                    TagModel? newtag = await _tagService.CreateTag(tag.name);

                    if (newtag != null)
                    {
                        tagids.Add(newtag.id);
                        tag.id = newtag.id;
                    }
                }

                // Replaces the id list wholesale, so its order follows fullTagList.
                EditItem.tags = tagids;

                // An id of 0 marks a post not yet created. CreatePost returns the new id, and any
                // value of 0 or below is treated as failure.
                if (EditItem.id == 0)
                {
                    int newID = await _postService.CreatePost(EditItem);

                    if (newID <= 0)
                    {
                        msg = AppStrings.SaveData_DefaultEntryErrorsMessage;
                    }
                    else
                    {
                        EditItem.id = newID;
                        // The new id is stored before ApplyDataChanges, so later saves of this
                        // EditItem take the update path.
                        ApplyDataChanges();
                    }
                }
                else
                {
                    if (await _postService.UpdatePost(EditItem))
                    {
                        ApplyDataChanges();
                    }
                    else
                    {
                        msg = AppStrings.SaveData_DefaultEntryErrorsMessage;
                    }
                }

                // Runs after a successful save and after a create or update that reported failure,
                // but is skipped when an exception is thrown.
                EditItem.ForceUIUpdate();
            }
            catch (Exception ex)
            {
                msg = AppStrings.SaveData_DefaultEntryErrorsMessage;

                ErrLog.Log(ex);
            }

            return msg;
        }

        #endregion


        #region External Approval Implmentation
        /// <summary>
        /// Any change marks the page dirty, then rescans the whole approver list to refresh
        /// AnyApproversSelected.
        /// </summary>
        public void HandleExternalApproverSelectionChanged(PostExternalApproval approval)
        {
            try
            {
                IsDirty = true;
                CalculateAnyApproversSelected();
            }
            catch (Exception ex)
            {
                ErrLog.Log(ex);
            }
        }

        /// <summary>
        /// Stops at the first selected approver. An empty list, or one with nothing selected,
        /// yields false.
        /// </summary>
        private void CalculateAnyApproversSelected()
        {
            foreach (ApproverModel approver in _externalApproverList)
            {
                if (approver.IsSelected)
                {
                    AnyApproversSelected = true;
                    return;
                }
            }

            AnyApproversSelected = false;
        }

        /// <summary>
        /// Also called by the constructor, before any list is loaded, to seed default approvers.
        /// </summary>
        public IEnumerable<ApproverModel> GetDefaultApprovers()
        {
            return _postService.GetExternalApproverList();
        }

        private void LoadExternalApproverList()
        {
            try
            {
                IEnumerable<ApproverModel> results = GetDefaultApprovers();

                // Assigns a new collection instead of clearing the old one, so bindings see a new
                // ExternalApproverList. On failure an empty collection is set instead.
                ExternalApproverList = new ObservableCollection<ApproverModel>(results);
            }
            catch (Exception ex)
            {
                ExternalApproverList = new ObservableCollection<ApproverModel>();

                ErrLog.Log(ex);
            }
        }
        #endregion

        #region Categories implementation
        /// <summary>
        /// Keeps EditItem.categories free of duplicates: a selected category's id is added once,
        /// and a deselected one is removed if present.
        /// </summary>
        public void HandleCategorySelectionChanged(CategoryModel cat)
        {
            try
            {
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
                IEnumerable<CategoryModel> clist = await _postService.GetCategoryList(false);

                // NOTE:  We MUST have an IN-Memory List, otherwise we hang on the Enumerator
                IList<CategoryModel> alist = new List<CategoryModel>(clist);

                //  Initialize which Categories we have already selected in the lists
                foreach (int catid in EditItem.categories)
                {
                    // Marks each category whose id appears in EditItem.categories and skips ids
                    // with no match. For example, categories [3, 99] with only 3 in the fetched
                    // list selects just category 3.
                    CategoryModel cat = alist.Where(x => x.id == catid).FirstOrDefault();

                    if (cat != null)
                    {
                        int idx = alist.IndexOf(cat);

                        if (idx != -1)
                        {
                            alist[idx].IsSelected = true;
                        }
                    }
                }

                // Both collections wrap the same category objects, so IsSelected changes made
                // through one are seen through the other.
                _saveCategoryList = new ObservableCollection<CategoryModel>(alist);

                CategoryList = new ObservableCollection<CategoryModel>(alist);
            }
            catch (Exception ex)
            {
                // On failure only CategoryList is reset; _saveCategoryList keeps its earlier
                // value.
                CategoryList = new ObservableCollection<CategoryModel>();

                ErrLog.Log(ex);
            }
        }

        #endregion

        #region Tags implementation
        /// <summary>
        /// Re-announces AddTagButtonIsVisible without changing TagEntryText.
        /// </summary>
        public void TagEntryTextChanged()
        {
            OnPropertyChanged(nameof(AddTagButtonIsVisible));
        }

        /// <summary>
        /// Compares trimmed names, case-sensitively, against EditItem.fullTagList, and only when
        /// EditItem.tags is non-null. For example, " news " matches "news" but not "News".
        /// </summary>
        public bool EnteredTagExists()
        {
            bool exists = false;

            // Make sure there is a Tag list to check
            if (EditItem.tags != null)
            {
                TagModel tag = EditItem.fullTagList.Where(x => x.name.Trim() == TagEntryText.Trim()).FirstOrDefault();

                exists = tag != null;
            }

            return exists;
        }

        /// <summary>
        /// Looks up the trimmed entry text in SavedItem.fullTagList and reuses that tag if found;
        /// otherwise it appends a new tag with a negative placeholder id. Either way the entry box
        /// is cleared and TagList is rebuilt. Duplicate checks against EditItem are done by
        /// EnteredTagExists, not here.
        /// </summary>
        public bool AddEnteredTag()
        {
            bool success = true;

            try
            {
                TagModel? tag = null;

                if (SavedItem.fullTagList != null)
                {
                    // Find the existing Tag in the underlying taxonomy
                    tag = SavedItem.fullTagList.Where(x => x.name.Trim() == TagEntryText.Trim()).FirstOrDefault();
                }

                if (tag != null)
                {
                    // If Tag was found, move the existing original Tag into the Tag and ID list
                    //      Since the full Tag list should be in the correct order, must match the Tag order after insert
                    int iNew = SavedItem.fullTagList.IndexOf(tag);

                    if(EditItem.tags == null)
                    {
                        EditItem.tags = new List<int>();
                    }

                    if(EditItem.fullTagList == null)
                    {
                        EditItem.fullTagList = new List<TagModel>();
                    }

                    // Inserts at the tag's index in the saved list, clamped to the current length.
                    // For example, a tag at saved index 4 with only 2 tags in EditItem is inserted
                    // at index 2, the end.
                    EditItem.tags.Insert(Math.Min(iNew, EditItem.tags.Count), tag.id);
                    EditItem.fullTagList.Insert(Math.Min(iNew, EditItem.fullTagList.Count), tag);
                }
                else
                {
                    EditItem.tags ??= new List<int>();
                    EditItem.fullTagList ??= new List<TagModel>();

                    // False ID until the save is done and a real ID is created
                    int fakeId = (EditItem.tags.Count + 1) * -1;

                    // If Tag was not found, add a new Tag and ID
                    TagModel newTag = new TagModel
                    {
                        id = fakeId,
                        name = TagEntryText
                    };

                    // For example, with two ids already listed the placeholder is (2 + 1) * -1 =
                    // -3. SaveData later replaces it with the id returned by CreateTag.
                    EditItem.tags.Add(fakeId);
                    EditItem.fullTagList.Add(newTag);
                }

                TagEntryText = string.Empty;

                // A new collection is assigned so bindings pick up the change, because fullTagList
                // is a plain List that raises no notifications.
                TagList = new ObservableCollection<TagModel>(EditItem.fullTagList);
            }
            catch (Exception ex)
            {
                success = false;

                ErrLog.Log(ex);
            }

            return success;
        }

        /// <summary>
        /// Removes the tag only when the object is in fullTagList and its id is in tags, which
        /// keeps the two lists in step. Otherwise nothing changes and true is still returned.
        /// </summary>
        public bool DeleteTag(TagModel tag)
        {
            bool success = true;

            try
            {
                if (EditItem.fullTagList.Contains(tag) && EditItem.tags.Contains(tag.id))
                {
                    EditItem.fullTagList.Remove(tag);
                    EditItem.tags.Remove(tag.id);

                    // NOTE: Need to push a new list to update the Tag addition and removal
                    TagList = new ObservableCollection<TagModel>(EditItem.fullTagList);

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
