/*
 * Backs a popup that lists template parents from the service, narrowed by a case-insensitive match
 * on Title. Each refresh replaces ParentList with a new collection. DownloadList awaits the
 * service download and then rebinds the list.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using Autofac;

using Jetty_Mobile.Models.Templates;
using Jetty_Mobile.Services.Templates;

namespace Jetty_Mobile.ViewModels.Templates
{
    public class TemplateParentSelectionPopupViewModel : BaseViewModel
    {
        private ITemplateService _templateService;

        private string _searchBarText = null;
        public string SearchBarText { get => _searchBarText; set => SetValue(ref _searchBarText, value); }

        private ObservableCollection<TemplateParentModel> _parentList = new ObservableCollection<TemplateParentModel>();
        public ObservableCollection<TemplateParentModel> ParentList { get => _parentList; set => SetValue(ref _parentList, value); }

        /// <summary>
        /// True both when the list is null and when it has no entries.
        /// </summary>
        public bool ListIsEmpty { get => ParentList == null || ParentList.Count == 0; }

        private bool _isListRefreshing = false;
        public bool IsListRefreshing { get => _isListRefreshing; set => SetValue(ref _isListRefreshing, value); }

        private bool _loadOnDemandIsEnabled = false;
        public bool LoadOnDemandIsEnabled { get => _loadOnDemandIsEnabled; set => SetValue(ref _loadOnDemandIsEnabled, value); }


        public TemplateParentSelectionPopupViewModel()
        {
            _templateService = App.Container.Resolve<ITemplateService>();
            // Loading in the constructor means the popup opens already filled.
            this.GetParents();
        }

        public async Task DownloadList()
        {
            await _templateService.DownloadTemplateParentList();

            this.GetParents();
        }

        private void GetParents()
        {
            // Unfiltered, kept in the order the service returns.
            this.ParentList = new ObservableCollection<TemplateParentModel>(_templateService.GetTemplateParentList());
        }

        public void FilterParents()
        {
            if (String.IsNullOrEmpty(SearchBarText))
            {
                this.GetParents();
            }
            else
            {
                // Both sides are lower-cased, so the text "SALES" matches the title "Sales notes".
                // The query is only evaluated when the collection below is built.
                var items = _templateService.GetTemplateParentList().Where(x => x.Title.ToLower().Contains(SearchBarText.ToLower()));
                this.ParentList = new ObservableCollection<TemplateParentModel>(items);
            }
        }

    }
}
