using Autofac;
using Jetty_Mobile.Helpers;
using Jetty_Mobile.Helpers.ErrorLog;
using Jetty_Mobile.Helpers.Utility;
using Jetty_Mobile.Models.Common;
using Jetty_Mobile.Models.TalkingPoints;
using Jetty_Mobile.Resources.Localization;
using Jetty_Mobile.Services.TalkingPoints;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;


namespace Jetty_Mobile.ViewModels.TalkingPoints
{
    /// <summary>
    /// Creates or edits one talking point. Categories live in two parallel lists on the model: ids
    /// in talking_points_category and models in categoryDisplay. Both must change together.
    /// </summary>
    public class TalkingPointDetailPageViewModel : BaseDetailPageViewModel<TalkingPointModel>
    {
        #region Service

        private ITalkingPointService _talkingPointService;

        #endregion

        #region Public Injection fields

        public ObservableCollection<CategoryModel> FullCategoryList
        {
            get => _fullCategoryList; set => SetValue(ref _fullCategoryList, value);
        }

        public ObservableCollection<CategoryModel> SelectedCategoryList
        {
            get => _selectedCategoryList; set => SetValue(ref _selectedCategoryList, value);
        }

        public int NumberOfCategories
        {
            get => _numberOfCategories; set => SetValue(ref _numberOfCategories, value);
        }

        #endregion

        #region Bindable Data

        private ObservableCollection<CategoryModel> _fullCategoryList = new ObservableCollection<CategoryModel>();
        private ObservableCollection<CategoryModel> _selectedCategoryList = new ObservableCollection<CategoryModel>();
        /// <summary>
        /// -1 means the categories have not been counted yet. Both constructors call GetCategories,
        /// which sets it.
        /// </summary>
        private int _numberOfCategories = -1;

        #endregion

        #region Standard List Item Types

        #endregion

        #region Constructors

        public TalkingPointDetailPageViewModel()
        {
            _talkingPointService = App.Container.Resolve<ITalkingPointService>();

            GetCategories();

            // Provide a handler for LoginTokenExpired events for Service Events
            ((TalkingPointService)_talkingPointService).OnLoginTokenExpired += Service_LoginTokenExpired;
        }

        public TalkingPointDetailPageViewModel(TalkingPointModel entryItem) : base(entryItem)
        {
            _talkingPointService = App.Container.Resolve<ITalkingPointService>();

            GetCategories();

            // Setup the Category List for the selected item (bound to the view).
            SelectedCategoryList = new ObservableCollection<CategoryModel>(SavedItem.categoryDisplay);

            // Provide a handler for LoginTokenExpired events for Service Events
            ((TalkingPointService)_talkingPointService).OnLoginTokenExpired += Service_LoginTokenExpired;
        }

        #endregion

        #region Rich Text Editor Methods

        /// <summary>
        /// Get the current contents of the rich text editor
        /// </summary>
        /// <returns>
        /// string value containing the editor content in HTML format. Ready to be saved into a data item.
        /// </returns>
        public override string GetRichTextContent()
        {
            // Assumes content is present. SetRichTextContent creates it when it is missing.
            return EditItem.content.raw;
        }

        /// <summary>
        /// Set the contents of the rich text editor
        /// </summary>
        /// <param name="html">
        /// string value containing the content of the current data item in HTML format.
        /// </param>
        public override void SetRichTextContent(string html)
        {
            if (EditItem.content == null)
            {
                EditItem.content = new ItemContent();
            }

            EditItem.content.raw = html;
        }

        #endregion

        #region Category Processing Methods

        private void GetCategories()
        {
            IEnumerable<CategoryModel> categoryList = _talkingPointService.GetTalkingPointCategoryList();
            // Counts the result of one call. FullCategoryList is built from a second call to the
            // same method.
            NumberOfCategories = categoryList.Count();

            FullCategoryList = new ObservableCollection<CategoryModel>(_talkingPointService.GetTalkingPointCategoryList());
        }

        #endregion

        #region Base Class Override Methods

        /// <summary>
        /// Test to see if the current data item is valid for saving.
        /// </summary>
        /// <returns>
        /// A bool value:
        /// True - If the item currently being edited is valid for saving.
        /// False - If field validation errors are detected.
        /// </returns>
        public override bool IsDataValid()
        {
            // Stops at the first failure. GetInvalidDataMessage repeats all three checks
            // independently to list each one. Both methods read title.raw and content.raw, so
            // title and content must be non-null.
            DataIsValid = true;

            if (EditItem.CategoryID < 1)
            {
                DataIsValid = false;
            }
            else if (string.IsNullOrEmpty(EditItem.title.raw))
            {
                DataIsValid = false;
            }
            else if (string.IsNullOrEmpty(EditItem.content.raw))
            {
                DataIsValid = false;
            }

            return DataIsValid;
        }

        public override string GetInvalidDataMessage()
        {
            // Each message ends with a newline. For example, two failures give "A\nB\n".
            string message = string.Empty;

            if (EditItem.CategoryID < 1)
            {
                message += AppStrings.TalkingPoints_CategoryIsRequired + "\n";
            }

            if (string.IsNullOrEmpty(EditItem.title.raw))
            {
                message += AppStrings.TalkingPoints_TitleIsRequired + "\n";
            }

            if (string.IsNullOrEmpty(EditItem.content.raw))
            {
                message += AppStrings.TalkingPoints_DescriptionIsRequired + "\n";
            }

            return message;
        }

        public override async Task<string> SaveData()
        {
            string response = AppStrings.SaveData_Ok;

            try
            {
                // An item counts as new when IsNew is set or its id is 0. A returned id above 0
                // means success. It is written back so the next save goes through the update path.
                if (IsNew || EditItem.id == 0)
                {
                    int newid = await _talkingPointService.CreateTalkingPoint(EditItem);
                    if (newid > 0)
                    {
                        EditItem.id = newid;
                        response = AppStrings.SaveData_Ok;
                    }
                    else
                    {
                        response = AppStrings.TalkingPoints_CreateError;
                    }
                }
                else
                {
                    bool success = await _talkingPointService.UpdateTalkingPoint(EditItem);
                    if (success)
                    {
                        response = AppStrings.SaveData_Ok;
                    }
                    else
                    {
                        response = AppStrings.TalkingPoints_UpdateError;
                    }
                }

                if (response == AppStrings.SaveData_Ok)
                {
                    // The baseline is replaced and IsDirty cleared only when the create or update
                    // succeeded.
                    SavedItem = JsonUtil.Clone<TalkingPointModel>(EditItem);
                    IsDirty = false;
                }
            }
            catch (Exception ex)
            {
                response = ex.Message;

                string thisFile = new StackTrace(true).GetFrame(0).GetFileName();
                string thisMethod = new StackTrace(true).GetFrame(0).GetMethod().Name;
                ErrLog.Log(thisFile, thisMethod, ex);
            }

            return response;
        }

        #endregion

        #region Methods - Modify local Category List and keep API up-to-date

        /// <summary>
        /// Adds the category to both model lists. Nothing here checks for an id that is already
        /// present, so adding it twice lists it twice.
        /// </summary>
        public async Task<CategoryModel> AddCategory(int categoryID)
        {
            // Find the category being added
            CategoryModel retVal = _talkingPointService.FindCategory(categoryID);

            // Update the Model item to reflect the new category
            EditItem.talking_points_category.Add(retVal.id);
            EditItem.categoryDisplay.Add(retVal);

            // Update the list of selected categories for the view (This makes the binding fire).
            SelectedCategoryList = new ObservableCollection<CategoryModel>(EditItem.categoryDisplay);

            return retVal;
        }

        /// <summary>
        /// Returns false only when an exception is thrown. An id that is not present leaves both
        /// lists unchanged and still returns true.
        /// </summary>
        public async Task<bool> DeleteCategory(int categoryID)
        {
            bool success = false;

            try
            {
                // Update the Model item to reflect the delete category.
                EditItem.categoryDisplay.RemoveAll(c => c.id == categoryID);
                EditItem.talking_points_category.Remove(categoryID);

                // Update the list of selected categories for the view (This makes the binding fire).
                SelectedCategoryList = new ObservableCollection<CategoryModel>(EditItem.categoryDisplay);

                success = true;
            }
            catch (Exception)
            {
                success = false;
            }

            return success;
        }

        #endregion
    }
}
