/*
 * Edits one template and tracks which template parent it sits under. Both constructors load the
 * parent list from the service and subscribe to the login-token-expired event, casting the service
 * to the concrete TemplateService. The constructor that takes a template selects the parent whose
 * id matches the saved item's parent. SaveData creates or updates the template through the service
 * and, on success, refreshes SavedItem from EditItem and clears IsDirty. Rich text is read from
 * and written to EditItem.content.raw.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using Newtonsoft.Json;
using Autofac;

using Jetty_Mobile.Models.Templates;
using Jetty_Mobile.Services.Templates;
using Jetty_Mobile.Helpers.ErrorLog;
using Jetty_Mobile.Resources.Localization;
using Jetty_Mobile.Helpers.Utility;

namespace Jetty_Mobile.ViewModels.Templates
{
    public class TemplateDetailPageViewModel : BaseDetailPageViewModel<TemplateModel>
    {
        private ITemplateService _templateService;

        private TemplateParentModel _selectedParent = null;

        /// <summary>
        /// Empty when no parent is selected. The SelectedParent setter raises a change notice for
        /// this derived name.
        /// </summary>
        public string SelectedParentName { get { return (SelectedParent == null ? string.Empty : this.SelectedParent.Title); } }
        public TemplateParentModel SelectedParent
        {
            get => _selectedParent;
            set
            {
                SetValue(ref _selectedParent, value);
                OnPropertyChanged("SelectedParentName");
            }
        }

        private ObservableCollection<TemplateParentModel> _parentList = new ObservableCollection<TemplateParentModel>();
        public ObservableCollection<TemplateParentModel> ParentList { get => _parentList; set => SetValue(ref _parentList, value); }

        /// <summary>
        /// Holds -1 until GetParents runs, then the number of parents loaded.
        /// </summary>
        private int _numberOfParents = -1;
        public int NumberOfParents { get => _numberOfParents; set => SetValue(ref _numberOfParents, value); }

        public TemplateDetailPageViewModel() : base()
        {
            _templateService = App.Container.Resolve<ITemplateService>();

            this.GetParents();
            this.SelectedParent = null;

            ((TemplateService)_templateService).OnLoginTokenExpired += Service_LoginTokenExpired;
        }

        public TemplateDetailPageViewModel(TemplateModel template) : base(template)
        {
            _templateService = App.Container.Resolve<ITemplateService>();

            this.GetParents();
            // FirstOrDefault yields null when no parent id matches, which leaves
            // SelectedParentName empty.
            this.SelectedParent = this.ParentList.Where(x => x.id == this.SavedItem.parent).FirstOrDefault();

            ((TemplateService)_templateService).OnLoginTokenExpired += Service_LoginTokenExpired;
        }

        public override string GetRichTextContent()
        {
            return this.EditItem.content.raw;
        }

        public override void SetRichTextContent(string html)
        {
            // Creates the content object on demand so that raw can be set on an item that has none
            // yet.
            if (this.EditItem.content == null) this.EditItem.content = new Models.Common.ItemContent();
            this.EditItem.content.raw = html;
        }

        private void GetParents()
        {
            var items = _templateService.GetTemplateParentList();

            this.NumberOfParents = items.Count();
            this.ParentList = new ObservableCollection<TemplateParentModel>(items);
        }


        public override bool IsDataValid()
        {
            // Every template counts as valid; the flag is set to true and returned.
            this.DataIsValid = true;
            return this.DataIsValid;
        }

        /// <summary>
        /// Updates both the displayed parent and EditItem.parent. The argument must not be null,
        /// because its id is read.
        /// </summary>
        public void SetSelectedParent(TemplateParentModel parent)
        {
            this.SelectedParent = parent;
            this.EditItem.parent = this.SelectedParent.id;
        }

        public override string GetInvalidDataMessage()
        {
            return AppStrings.SaveData_DefaultEntryErrorsMessage;
        }

        public override async Task<string> SaveData()
        {
            string response = AppStrings.SaveData_Ok;
            try
            {
                // The item is treated as new either when it is flagged new or when its id is still
                // 0.
                if (this.IsNew || this.EditItem.id == 0)
                {
                    var newid = await _templateService.CreateTemplate(this.EditItem);
                    // An id of 0 from the service means the create failed.
                    if (newid == 0)
                    {
                        response = AppStrings.Templates_CreateError;
                    }
                    else
                    {
                        this.EditItem.id = newid;
                    }
                }
                else
                {
                    var success = await _templateService.UpdateTemplate(this.EditItem);
                    if (!success)
                    {
                        response = AppStrings.Templates_UpdateError;
                    }
                }

                // Comparing against the OK string shows that neither error branch ran.
                if (response == AppStrings.SaveData_Ok)
                {
                    // SavedItem is set from a JsonUtil clone of EditItem, and the item is marked
                    // as no longer dirty.
                    this.SavedItem = JsonUtil.Clone<TemplateModel>(this.EditItem, Newtonsoft.Json.Formatting.Indented, null);
                    this.IsDirty = false;
                }
            }
            catch (Exception ex)
            {
                // The exception message becomes the returned response.
                response = ex.Message;
                string thisFile = new System.Diagnostics.StackTrace(true).GetFrame(0).GetFileName();
                string thisMethod = new System.Diagnostics.StackTrace(true).GetFrame(0).GetMethod().Name;
                ErrLog.Log(thisFile, thisMethod, ex);
            }
            return response;
        }
    }
}
