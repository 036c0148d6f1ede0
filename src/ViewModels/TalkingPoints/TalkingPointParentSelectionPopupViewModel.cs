/*
 * Backs a popup that lists parent talking points with a search bar. ParentList starts as an empty
 * collection, and the constructor, DownloadList and FilterParents all route loading through
 * GetParents.
 */
using Autofac;
using Jetty_Mobile.Helpers;
using Jetty_Mobile.Helpers.ErrorLog;
using Jetty_Mobile.Models.TalkingPoints;
using Jetty_Mobile.Services.TalkingPoints;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace Jetty_Mobile.ViewModels.TalkingPoints
{
    public class TalkingPointParentSelectionPopupViewModel : BaseViewModel
    {
        #region Service

        private ITalkingPointService _talkingPointService;

        #endregion

        #region Public Injection fields

        public string SearchBarText { get => _searchBarText; set => SetValue(ref _searchBarText, value); }

        public ObservableCollection<TalkingPointParentModel> ParentList
        {
            get => _parentList; set => SetValue(ref _parentList, value);
        }

        /// <summary>
        /// Computed with no change notification of its own; it is true while ParentList is null or
        /// has no items.
        /// </summary>
        public bool ListIsEmpty { get => ParentList == null || ParentList.Count == 0; }

                public bool IsListRefreshing { get => _isListRefreshing; set => SetValue(ref _isListRefreshing, value); }

        public bool LoadOnDemandIsEnabled { get => _loadOnDemandIsEnabled; set => SetValue(ref _loadOnDemandIsEnabled, value); }


        #endregion

        #region Bindable Data

        private string _searchBarText = null;
        private ObservableCollection<TalkingPointParentModel> _parentList = new ObservableCollection<TalkingPointParentModel>();
        private bool _isListRefreshing = false;
        private bool _loadOnDemandIsEnabled = false;

        #endregion

        #region Standard List Item Types


        #endregion

        #region Constructors

        public TalkingPointParentSelectionPopupViewModel()
        {
            _talkingPointService = App.Container.Resolve<ITalkingPointService>();

            GetParents();
        }

        #endregion

        public async Task DownloadList()
        {
            GetParents();
        }

        private void GetParents()
        {
        }

        /// <summary>
        /// Only reloads when the search text is null or empty; with search text present this method
        /// changes nothing.
        /// </summary>
        public void FilterParents()
        {
            if (string.IsNullOrEmpty(SearchBarText))
            {
                // We need to grab the full list - not the filtered list
                GetParents();
            }
        }
    }
}
