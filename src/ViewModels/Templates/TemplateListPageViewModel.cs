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

        public override string SelectedItemName { get { return SelectedItem.titleText; } }

        public TemplateListPageViewModel()
        {
            _templateService = App.Container.Resolve<ITemplateService>();
        }
       
        protected async override Task<IEnumerable<TemplateModel>> GetListItems(int skipCount, int takeCount)
        {
            IEnumerable<TemplateModel> results = new List<TemplateModel>();
            results = await _templateService.GetChildTemplateList(0, skipCount, takeCount, SearchBarText);

            return results;
        }

        protected async Task<IEnumerable<TemplateModel>> GetSubListItems(int skipCount, int takeCount)
        {
            IEnumerable<TemplateModel> results = new List<TemplateModel>();

            int parentItem = SelectedItem.id.Value;
            results = await _templateService.GetChildTemplateList(parentItem, skipCount, takeCount, SearchBarText);

            return results;
        }

        public async Task<int> GetSubListItemsCount(TemplateModel useParent = null)
        {
            int? parentItem = useParent == null ? SelectedItem.id : useParent.id;
            int results = await _templateService.GetChildTemplateCount(parentItem.Value);

            return results;
        }

        public async override Task<bool> DeleteItem(TemplateModel deletedItem)
        {
            var success = await _templateService.DeleteTemplate(SelectedItem);

            return success;
        }

    }
}
