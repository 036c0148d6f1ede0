/*
 * Lists the child templates of ParentTemplate page by page, passing the skip count, take count and
 * search text to the service. Load errors are logged and produce an empty list. DisplayBreadCrumb
 * holds display text that callers set. Child counts and deletion go through the same service.
 */
using System.ComponentModel;

using Jetty_Mobile.Models.Templates;
using Jetty_Mobile.Services.Templates;
using Jetty_Mobile.Helpers.ErrorLog;
using Autofac;
using CommunityToolkit.Mvvm.ComponentModel;

namespace Jetty_Mobile.ViewModels.Templates
{
    public class TemplateSubListPageViewModel : BaseListPageViewModel<TemplateModel>
    {
        private ITemplateService _templateService;

        private string _displayBreadCrumb;
        /// <summary>
        /// Must be set, with an id, before the list loads, because GetListItems reads its id.
        /// </summary>
        public TemplateModel ParentTemplate { get; set; }

        public override string SelectedItemName { get { return SelectedItem.titleText; } }

        public string DisplayBreadCrumb { get => _displayBreadCrumb; set => SetValue(ref _displayBreadCrumb, value); }

        public TemplateSubListPageViewModel() : base()
        {
            _templateService = App.Container.Resolve<ITemplateService>();

        }

        protected async override Task<IEnumerable<TemplateModel>> GetListItems(int skipCount, int takeCount)
        {
            // This empty default is what gets returned when the service call throws.
            IEnumerable<TemplateModel> results = new List<TemplateModel>();

            int? parentItem = this.ParentTemplate.id;

            try
            {
                // Value throws when ParentTemplate has no id; that exception happens inside the
                // try block and is logged.
                results = await _templateService.GetChildTemplateList(parentItem.Value, skipCount, takeCount, SearchBarText);
            }
            catch (Exception ex)
            {
                string thisFile = "ViewModels\\Templates\\TemplateSubListPageViewModel.cs";
                ErrLog.Log(ex, thisFile, "GetListItems", false);
            }

            return results;
        }

        public async Task<int> GetSubListItemsCount(TemplateModel useParent = null)
        {
            // For example, GetSubListItemsCount() counts the children of SelectedItem, while
            // GetSubListItemsCount(t) counts the children of t.
            int? parentItem = useParent == null ? SelectedItem.id : useParent.id;
            return await _templateService.GetChildTemplateCount(parentItem.Value);
        }

        public async override Task<bool> DeleteItem(TemplateModel deletedItem)
        {
            return await _templateService.DeleteTemplate(SelectedItem);
        }
    }
}
