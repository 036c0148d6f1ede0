/*
 * Backs an inquiry list page with four tabs. "All" shows the base ItemList. Open, OnHold and
 * Closed are separate collections filled from each fetched page by status flags, and Open also
 * takes urgent and response-sent items. LoadItemList creates empty sub-lists when resetList is
 * true, then runs the base load. GetListItems appends each page onto those existing collections,
 * so they must exist before it runs. After loading, ChangeSelectedTab points CurrentItemList at
 * the list for SelectedTab. UpdateItemInList rebuilds all three sub-lists from ItemList.
 * SelectedListType drives the tab text colours.
 */
using Autofac;
using Jetty_Mobile.Helpers.ErrorLog;
using Jetty_Mobile.Helpers.Utility;
using Jetty_Mobile.Helpers.Enums;
using Jetty_Mobile.Models.Inquiry;
using Jetty_Mobile.Services.Inquiry;
using System.Collections.ObjectModel;
using Jetty_Mobile.Helpers.Extensions;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using static Jetty_Mobile.Helpers.Constants.AppColors;

namespace Jetty_Mobile.ViewModels.Inquiry
{
    public class InquiryListPageViewModel : BaseListPageViewModel<InquiryModel>
    {
        IInquiryService _inquiryService;

		#region ObservableProperties

        /// <summary>
        /// Tab index 0–3 read by LoadItemList. Setting it does not switch the shown list by itself;
        /// ChangeSelectedTab does that.
        /// </summary>
        private int _selectedTab = 0;
		public int SelectedTab
		{
			get { return _selectedTab; }
			set { SetValue(ref _selectedTab, value); }
		}
        
        /// <summary>
        /// These colours are only re-read when the SelectedListType setter raises their change
        /// notifications.
        /// </summary>
        public Color AllTabTextColor => (SelectedListType == InquiryStatus.All) ? TabSelectorTextActive : TabSelectorText;
        public Color OpenTabTextColor => (SelectedListType == InquiryStatus.Open) ? TabSelectorTextActive : TabSelectorText;
        public Color HoldTabTextColor => (SelectedListType == InquiryStatus.OnHold) ? TabSelectorTextActive : TabSelectorText;
        public Color ClosedTabTextColor => (SelectedListType == InquiryStatus.Closed) ? TabSelectorTextActive : TabSelectorText;
        
        
        private InquiryStatus _selectedListType = InquiryStatus.All;
        public InquiryStatus SelectedListType
        {
            get => _selectedListType;
            // The four colour notifications are raised after every set, because the colours are
            // computed and would otherwise keep their old values in the view.
            set 
            {
                SetValue(ref _selectedListType, value);
                OnPropertyChanged(nameof(AllTabTextColor));
                OnPropertyChanged(nameof(OpenTabTextColor));
                OnPropertyChanged(nameof(HoldTabTextColor));
                OnPropertyChanged(nameof(ClosedTabTextColor));
            }
        }

        /// <summary>
        /// Plain properties with no notification of their own; ChangeSelectedTab raises their
        /// changes explicitly.
        /// </summary>
        public bool IsAllVisible { get; set; } = true;

        public bool IsOpenVisible { get; set; } = false;

        public bool IsOnHoldVisible { get; set; } = false;

        public bool IsClosedVisible { get; set; } = false;
        
        public ObservableCollection<InquiryModel> _currentItemList = null;
        public ObservableCollection<InquiryModel> CurrentItemList
        {
            get => _currentItemList;
            set { SetValue(ref _currentItemList, value); }
        }


        #region Open
        /// <summary>
        /// Stays false until a list exists, so the empty message is hidden before the first load.
        /// With null, Loaded is false, so the result is false. With [], both flags are true, so the
        /// result is true.
        /// </summary>
        public bool ShowNoOpenItems => OpenListIsEmpty && OpenListLoaded;
        public bool OpenListLoaded => OpenItemList != null;
        public bool OpenListIsEmpty => (OpenItemList == null || OpenItemList.Count == 0);
		public bool OpenListHasItems => !OpenListIsEmpty;

		private ObservableCollection<InquiryModel> _openItemList = null;
		public ObservableCollection<InquiryModel> OpenItemList
		{
			get => _openItemList;
			// The derived flags are computed from this list, so they are raised here along with
			// it.
			set
			{
				SetValue(ref _openItemList, value);
				OnPropertyChanged(nameof(OpenListIsEmpty));
				OnPropertyChanged(nameof(OpenListHasItems));
				OnPropertyChanged(nameof(OpenListLoaded));
				OnPropertyChanged(nameof(ShowNoOpenItems));
			}
		}
        #endregion Open
        
        #region OnHold
        /// <summary>
        /// Same null-versus-empty rule as the open list, applied to the hold list.
        /// </summary>
        public bool ShowNoHoldItems => HoldListIsEmpty && HoldListLoaded;
        public bool HoldListLoaded => HoldItemList != null;
        public bool HoldListIsEmpty => (HoldItemList == null || HoldItemList.Count == 0);
		public bool HoldListHasItems => !HoldListIsEmpty;

		private ObservableCollection<InquiryModel> _holdItemList = null;
		public ObservableCollection<InquiryModel> HoldItemList
		{
			get => _holdItemList;
			set
			{
				SetValue(ref _holdItemList, value);
				OnPropertyChanged(nameof(HoldListIsEmpty));
				OnPropertyChanged(nameof(HoldListHasItems));
				OnPropertyChanged(nameof(HoldListLoaded));
				OnPropertyChanged(nameof(ShowNoHoldItems));
			}
		}
        #endregion OnHold
        
        #region Closed
        /// <summary>
        /// Same null-versus-empty rule, applied to the closed list.
        /// </summary>
        public bool ShowNoClosedItems => ClosedListIsEmpty && ClosedListLoaded;
        public bool ClosedListLoaded => ClosedItemList != null;
        public bool ClosedListIsEmpty => (ClosedItemList == null || ClosedItemList.Count == 0);
		public bool ClosedListHasItems => !ClosedListIsEmpty;

		private ObservableCollection<InquiryModel> _closedItemList = null;
		public ObservableCollection<InquiryModel> ClosedItemList
		{
			get => _closedItemList;
			set
			{
				SetValue(ref _closedItemList, value);
				OnPropertyChanged(nameof(ClosedListIsEmpty));
				OnPropertyChanged(nameof(ClosedListHasItems));
				OnPropertyChanged(nameof(ClosedListLoaded));
				OnPropertyChanged(nameof(ShowNoClosedItems));
			}
		}
        #endregion Closed



        /// <summary>
        /// These check the whole ItemList by exact lowercase status strings, not by the status
        /// flags used to split the sub-lists. A null ItemList counts as having no items.
        /// </summary>
        public bool NoOpenItems => (ItemList == null || !ItemList.Where(i => i.inquiry_status.value.Equals("open")).Any());
        public bool NoResponseSentItems => (ItemList == null || !ItemList.Where(i => i.inquiry_status.value.Equals("responded")).Any());
        public bool NoOnHoldItems => (ItemList == null || !ItemList.Where(i => i.inquiry_status.value.Equals("hold")).Any());
        public bool NoClosedItems => (ItemList == null || !ItemList.Where(i => i.inquiry_status.value.Equals("closed")).Any());
        public bool NoUrgentItems => (ItemList == null || !ItemList.Where(i => i.inquiry_status.value.Equals("urgent")).Any());

		#endregion ObservableProperties
        #region Constructor(s)

        public InquiryListPageViewModel() : base()
        {
            _inquiryService = App.Container.Resolve<IInquiryService>();
        }

		/// <summary>
		/// All four flags are cleared first so that exactly one ends up true. Any index outside 0–3
		/// falls back to All. CurrentItemList receives the same collection instance, so later
		/// appends to that list show on the current tab.
		/// </summary>
		public void ChangeSelectedTab(int tabIndex)
		{
			IsAllVisible = false;
			IsOpenVisible = false;
			IsOnHoldVisible = false;
			IsClosedVisible = false;

			switch (tabIndex)
			{
				case 0:
                {
					IsAllVisible = true;
					CurrentItemList = ItemList;
                    break;
                }
				case 1:
                {
					IsOpenVisible = true;
					CurrentItemList = OpenItemList;
                    break;
                }
                case 2:
                {
					IsOnHoldVisible = true;
					CurrentItemList = HoldItemList;
                    break;
                }
                case 3:
                {
					IsClosedVisible = true;
					CurrentItemList = ClosedItemList;
                    break;
                }
                default:
                {
					IsAllVisible = true;
					CurrentItemList = ItemList;
                    break;
                }
			}
				
			OnPropertyChanged(nameof(CurrentItemList));
			OnPropertyChanged(nameof(IsAllVisible));
			OnPropertyChanged(nameof(IsOpenVisible));
			OnPropertyChanged(nameof(IsOnHoldVisible));
			OnPropertyChanged(nameof(IsClosedVisible));
		}

		/// <summary>
		/// Sets only the All flag and list; it does not clear the other flags or raise
		/// IsAllVisible.
		/// </summary>
		public void SetInitialList()
		{
			IsAllVisible = true;
			CurrentItemList = ItemList;
			OnPropertyChanged(nameof(CurrentItemList));
		}

		/// <summary>
		/// The setter updates the tab colours first, then ResetListFilter runs.
		/// </summary>
		public void SetSelectedListType(InquiryStatus selectedListType)
		{
			SelectedListType = selectedListType;
            ResetListFilter();
		}
        
        #endregion Constructor(s)
        #region Override Methods

        /// <summary>
        /// Instead of patching one entry, all three sub-lists are rebuilt from the whole ItemList.
        /// An item whose status changed therefore moves to its new tab. On any exception, the error
        /// is logged and the list is reloaded from scratch.
        /// </summary>
        public async override Task UpdateItemInList(InquiryModel updatedItem)
        {
            try
            {
                await base.UpdateItemInList(updatedItem);
                IEnumerable<InquiryModel> openItems = ItemList.Where(x => x.IsOpenStatus || x.IsUrgent || x.IsResponseSent);
                IEnumerable<InquiryModel> holdItems = ItemList.Where(x => x.IsHoldStatus);
                IEnumerable<InquiryModel> closedItems = ItemList.Where(x => x.IsClosedStatus);
                OpenItemList = (openItems == null) ? [] : [.. openItems];
                HoldItemList = (holdItems == null) ? [] : [.. holdItems];
                ClosedItemList = (closedItems == null) ? [] : [.. closedItems];
            }
            catch (Exception ex)
            {
                ErrLog.Log(ex);

                await LoadItemList();
            }
        }

        /// <summary>
        /// The fetched page is returned unchanged; only the tab sub-lists are filled here. For
        /// example, a page with 2 open, 1 urgent and 1 hold item adds 3 to Open, 1 to Hold and 0 to
        /// Closed. An item with none of these flags joins no sub-list but stays in the results.
        /// </summary>
        protected async override Task<IEnumerable<InquiryModel>> GetListItems(int skipCount, int takeCount)
        {
            var results = await _inquiryService.GetInquiryList(SearchBarText, skipCount, takeCount);
            if (results != null && results.Count() > 0)
            {
                IEnumerable<InquiryModel> openItems = results.Where(x => x.IsOpenStatus || x.IsUrgent || x.IsResponseSent);
                IEnumerable<InquiryModel> holdItems = results.Where(x => x.IsHoldStatus);
                IEnumerable<InquiryModel> closedItems = results.Where(x => x.IsClosedStatus);
                if (openItems != null)
                {
                    // Appending bypasses the setter, so the list and its derived flags are raised
                    // by hand. This needs OpenItemList to be non-null, which LoadItemList ensures
                    // on reset.
                    OpenItemList.AppendItems(openItems);
                    OnPropertyChanged(nameof(OpenItemList));
                    OnPropertyChanged(nameof(OpenListIsEmpty));
                    OnPropertyChanged(nameof(OpenListHasItems));
                    OnPropertyChanged(nameof(OpenListLoaded));
                    OnPropertyChanged(nameof(ShowNoOpenItems));
                }
                
                if (holdItems != null)
                {
                    HoldItemList.AppendItems(holdItems);
                    OnPropertyChanged(nameof(HoldItemList));
                    OnPropertyChanged(nameof(HoldListIsEmpty));
                    OnPropertyChanged(nameof(HoldListHasItems));
                    OnPropertyChanged(nameof(HoldListLoaded));
                    OnPropertyChanged(nameof(ShowNoHoldItems));
                }
                
                if (closedItems != null)
                {
                    ClosedItemList.AppendItems(closedItems);
                    OnPropertyChanged(nameof(ClosedItemList));
                    OnPropertyChanged(nameof(ClosedListIsEmpty));
                    OnPropertyChanged(nameof(ClosedListHasItems));
                    OnPropertyChanged(nameof(ClosedListLoaded));
                    OnPropertyChanged(nameof(ShowNoClosedItems));
                }
            }
            return results;
        }
        
        /// <summary>
        /// Returns false instead of throwing if the reset, the base load or the tab switch fails;
        /// the exception is logged.
        /// </summary>
        public async override Task<bool> LoadItemList(bool resetList = true, int initialTakeCount = 100, int loadMoreTakeCount = 50)
        {
            bool success = true;
            try
            {
                if (resetList)
                {
                    // These lists are replaced before the base load so that pages fetched during
                    // it append onto empty lists and not onto the previous contents.
                    OpenItemList = [];
                    HoldItemList = [];
                    ClosedItemList = [];
                }
                
                success = await base.LoadItemList(resetList, initialTakeCount, loadMoreTakeCount);

                // Reusing SelectedTab keeps the user on the same tab across reloads and repoints
                // CurrentItemList at the new collections.
                ChangeSelectedTab(SelectedTab);
            }
            catch(Exception ex)
            {
                success = false;
                ErrLog.Log(ex);
            }
            return success;
        }
        
        /// <summary>
        /// Only calls the service and returns its result; the sub-lists are not changed here.
        /// </summary>
        public async override Task<bool> DeleteItem(InquiryModel deletedItem)
        {
            return await _inquiryService.DeleteInquiry(deletedItem);
        }

        #endregion Override Methods
    }
}
