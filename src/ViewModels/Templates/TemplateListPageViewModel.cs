/*
 * Lists top-level templates (children of parent id 0) page by page, passing the skip count, take
 * count and search text to the service. The helpers fetch or count the children of a template,
 * using SelectedItem unless another parent is passed in. Deletion goes through the service.
 */
using System.ComponentModel;

using Jetty_Mobile.Models.Templates;
using Jetty_Mobile.Services.Templates;
using Jetty_Mobile.Helpers.ErrorLog;
using Autofac;

namespace Jetty_Mobile.ViewModels.Templates
{
    public class TemplateListPageViewModel : BaseListPageViewModel<TemplateModel>
    {
        private ITemplateService _templateService;

        /// <summary>
        /// Reads SelectedItem directly, so an item must be selected first.
        /// </summary>
        public override string SelectedItemName { get { return SelectedItem.titleText; } }

        public TemplateListPageViewModel()
        {
            _templateService = App.Container.Resolve<ITemplateService>();
        }
       
        protected async override Task<IEnumerable<TemplateModel>> GetListItems(int skipCount, int takeCount)
        {
            return await _templateService.GetChildTemplateList(0, skipCount, takeCount, SearchBarText);
        }

        protected async Task<IEnumerable<TemplateModel>> GetSubListItems(int skipCount, int takeCount)
        {
            // Value throws when the selected item has no id.
            int parentItem = SelectedItem.id.Value;
            return await _templateService.GetChildTemplateList(parentItem, skipCount, takeCount, SearchBarText);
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
