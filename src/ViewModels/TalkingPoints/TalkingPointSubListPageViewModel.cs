/*
 * Pages through the child talking points of one parent item. ParentTalkingPoint must be set, with
 * an id, before the base list requests items, because GetListItems reads its id through Value.
 * GetSubListItemsCount asks the service for the child count of the selected item or of a given
 * parent.
 */
using Autofac;
using Jetty_Mobile.Helpers;
using Jetty_Mobile.Helpers.ErrorLog;
using Jetty_Mobile.Models.TalkingPoints;
using Jetty_Mobile.Services.TalkingPoints;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Jetty_Mobile.ViewModels.TalkingPoints
{
    public class TalkingPointSubListPageViewModel : BaseListPageViewModel<TalkingPointModel>
    {
        #region Service

        private ITalkingPointService _talkingPointService;

        #endregion

        #region Bindable Data

        private string _displayBreadCrumb;

        #endregion

        #region Public Injection fields

        /// <summary>
        /// Reads SelectedItem directly, so an item must be selected before this is read.
        /// </summary>
        public override string SelectedItemName => SelectedItem.titleText;

        public string DisplayBreadCrumb { get => _displayBreadCrumb; set => SetValue(ref _displayBreadCrumb, value); }

        // USed for sub-lists
        public TalkingPointModel ParentTalkingPoint { get; set; }

        #endregion

        #region Standard List Item Types

        #endregion

        #region Constructor

        public TalkingPointSubListPageViewModel()
        {
            _talkingPointService = App.Container.Resolve<ITalkingPointService>();
        }

        #endregion

        #region List Processing Methods

        /// <summary>
        /// Unlike the top-level list, skip, take and search text are passed to the service, so
        /// paging happens there and not in memory.
        /// </summary>
        protected override async Task<IEnumerable<TalkingPointModel>> GetListItems(int skipCount, int takeCount)
        {
            int parentItem = ParentTalkingPoint.id.Value;

            return await _talkingPointService.GetChildTalkingPointList(parentItem, skipCount, takeCount, this.SearchBarText);
        }

        /// <summary>
        /// With no argument, the selected item is used as the parent, so either SelectedItem or
        /// useParent must be non-null and have an id.
        /// </summary>
        public async Task<int> GetSubListItemsCount(TalkingPointModel useParent = null)
        {
            int parentItem = (useParent == null) ? SelectedItem.id.Value : useParent.id.Value;

            return await _talkingPointService.GetChildTalkingPointCount(parentItem);
        }

        #endregion

        #region Delete Methods

        /// <summary>
        /// Deletes an item from the data service
        /// </summary>
        /// <param name="deletedItem">
        /// The item which should be deleted.
        /// </param>
        /// <returns>
        /// A bool value:
        /// True - If the item was deleted successfully.
        /// False - If the item could not be deleted.
        /// </returns>
        public override async Task<bool> DeleteItem(TalkingPointModel deletedItem)
        {
            return await _talkingPointService.DeleteTalkingPoint(deletedItem);
        }

        #endregion
    }
}
