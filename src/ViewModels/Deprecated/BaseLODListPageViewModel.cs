/*
 * List page view model built on Telerik's ListViewLoadOnDemandCollection. The collection calls
 * OnItemListLoadOnDemand to fetch items, and its started and finished events drive ListIsLoading
 * and a ListItemsLoadedNotification sent through the app messenger. LoadItemList discards any
 * previous collection and builds a new one before triggering the first fetch. Add, update and
 * delete edit that collection in place after the overridable calls succeed, and reload it when an
 * edit throws.
 */
using Jetty_Mobile.Helpers.AppMessaging.Messages.Common;
using Jetty_Mobile.Helpers.ErrorLog;
using Jetty_Mobile.Models;
using Jetty_Mobile.Resources.Localization;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Telerik.Maui.Controls.Compatibility.Common;
using Telerik.Maui.Controls.Compatibility.DataControls.ListView;

namespace Jetty_Mobile.ViewModels;

public abstract class BaseLODListPageViewModel<TModel> : BaseViewModel where TModel : BaseModel, new()
{
	private ListItemsLoadedNotification<TModel> _listLoadedNotification = new ListItemsLoadedNotification<TModel>();
	private bool _pullToRefreshIsEnabled = true;
	private bool _userHasFullAccess = true;
	private string _searchBarText = null;
	private ObservableCollection<ListViewDelegateFilterDescriptor> _listFilterDescriptors = new ObservableCollection<ListViewDelegateFilterDescriptor>();
	private ListViewDelegateFilterDescriptor _listFilterDescriptor = new ListViewDelegateFilterDescriptor();
	private TModel _selectedItem = default(TModel);
	private bool _loadOnDemandIsEnabled = false;
	private ListViewLoadOnDemandCollection _itemList = null;

	public virtual string SelectedItemName => AppStrings.ThisItem;

	public bool PullToRefreshIsEnabled
	{
		get { return _pullToRefreshIsEnabled; }
		set { SetValue(ref _pullToRefreshIsEnabled, value); }
	}

	public bool ItemSwipeIsEnabled => UserHasFullAccess;

	public bool UserHasFullAccess
	{
		get { return _userHasFullAccess; }
		set
		{
			SetValue(ref _userHasFullAccess, value);
			OnPropertyChanged(nameof(ItemSwipeIsEnabled));
		}
	}

	public string SearchBarText
	{
		get => _searchBarText;
		set => SetValue(ref _searchBarText, value);
	}

	public ObservableCollection<ListViewDelegateFilterDescriptor> ListFilterDescriptors
	{
		get => _listFilterDescriptors;
		set => SetValue(ref _listFilterDescriptors, value);
	}

	public ListViewDelegateFilterDescriptor ListFilterDescriptor
	{
		get => _listFilterDescriptor;
		set => SetValue(ref _listFilterDescriptor, value);
	}

	public TModel SelectedItem
	{
		get => _selectedItem;
		set => SetValue(ref _selectedItem, value);
	}

	public bool ShowNoItems => ListIsEmpty;
	public bool ListLoaded => ItemList != null;

	public bool ListIsEmpty => ItemList == null || ItemList.Count == 0;

	public bool ListHasItems => !ListIsEmpty;

	public bool LoadOnDemandIsEnabled
	{
		get => _loadOnDemandIsEnabled;
		set => SetValue(ref _loadOnDemandIsEnabled, value);
	}

	/// <summary>
	/// ListIsLoading starts true, so the not-found state only shows after a load finishes with no
	/// items.
	/// </summary>
	public bool NotFoundIsVisible => !ListIsLoading && !SomethingFound;
	public bool SomethingFound => ItemList != null && ItemList.Count > 0;

	public ListViewLoadOnDemandCollection ItemList
	{
		get => _itemList;
		set
		{
			SetValue(ref _itemList, value);
			OnPropertyChanged(nameof(ListIsEmpty));
			OnPropertyChanged(nameof(ListHasItems));
			OnPropertyChanged(nameof(ListLoaded));
			OnPropertyChanged(nameof(ShowNoItems));
		}
	}

	private bool _listIsLoading = true;
	public bool ListIsLoading
	{
		get => _listIsLoading;
		set
		{
			SetValue(ref _listIsLoading, value);
			OnPropertyChanged(nameof(NotFoundIsVisible));
		}
	}

	public BaseLODListPageViewModel() : base()
	{
		ListFilterDescriptor = new ListViewDelegateFilterDescriptor()
		{
			Filter = FilterItemList,
		};

		ListFilterDescriptors.Add(ListFilterDescriptor);
	}

	public void SetSelectedItem(TModel selectedItem)
	{
		SelectedItem = selectedItem;
	}

	public void LoadItemList()
	{
		// Clearing the old collection first means the new one starts empty; load-on-demand is
		// switched back on before the fetch.
		DisableLoadOnDemand();
		LoadOnDemandIsEnabled = true;

		CreateItemList();
		ResetListFilter();

		ItemList.LoadItemsOnDemand();
	}

	public void ReloadItemList()
	{
		// Expects ItemList to exist. While a fetch is under way, no second fetch starts and
		// listeners just get the loaded notification.
		if (ItemList.IsLoading)
			_messenger.Send(_listLoadedNotification, this);
		else
			LoadItemList();
	}

	public void LoadMoreListItems()
	{
		if (ItemList.IsLoading == false)
			ItemList.LoadItemsOnDemand();
	}

	public void DisableLoadOnDemand()
	{
		LoadOnDemandIsEnabled = false;
		if (ItemList != null)
		{
			ItemList.Clear();
			ItemList = null;
		}
	}

	public void CreateItemList()
	{
		// Each new collection gets its own handlers, and the delegate is invoked when this
		// collection loads on demand.
		ItemList = new ListViewLoadOnDemandCollection(OnItemListLoadOnDemand);
		ItemList.LoadingOnDemandStarted += OnListLoadOnDemandStarted;
		ItemList.LoadingOnDemandFinished += OnListLoadOnDemandFinished;
	}

	protected abstract Task<List<TModel>> GetListItems();

	private IEnumerable<object> OnItemListLoadOnDemand(System.Threading.CancellationToken cancelToken)
	{
		List<TModel> items = new List<TModel>();

		try
		{
			// Runs on the collection's loading path and blocks until GetListItems completes. A
			// null result yields an empty list, and any exception makes the method return null.
			var result = GetListItems().Result;
			if (result != null)
				items.AddRange(result);
		}
		catch (System.Exception)
		{
			items = null;
		}

		return items;
	}

	private void OnListLoadOnDemandStarted(object s, System.EventArgs e)
	{
		ListIsLoading = true;
	}

	private void OnListLoadOnDemandFinished(object s, System.EventArgs e)
	{
		// Listeners are told after each finished fetch, including one that returned nothing.
		ListIsLoading = false;
		_messenger.Send(_listLoadedNotification, this);
	}

	protected virtual bool FilterItemList(object arg) => true;

	protected virtual void ResetListFilter()
	{
		ListFilterDescriptors.Clear();
		ListFilterDescriptors.Add(ListFilterDescriptor);
		OnPropertyChanged(nameof(ListFilterDescriptors));
	}

	public virtual async Task<bool> AddItem(TModel newItem)
	{
		// The default does nothing and reports failure, so AddNewItem never inserts anything until
		// a subclass overrides this.
		await Task.Delay(1);
		return false;
	}

	public virtual async Task<bool> AddNewItem(TModel newItem)
	{
		var success = await AddItem(newItem);

		if (success)
			AddNewItemToList(newItem);

		return success;
	}

	private void AddNewItemToList(TModel newItem)
	{
		try
		{
			if (ItemList != null)
			{
				// New items go to the top of the list; when there is no list yet, the item is
				// simply not shown.
				ItemList.Insert(0, newItem);
				OnPropertyChanged(nameof(ItemList));
			}
		}
		catch (System.Exception exc)
		{
			ErrLog.Log(exc);
			ReloadItemList();
		}
	}

	public virtual void UpdateItemInList(TModel updatedItem)
	{
		try
		{
			if (ItemList != null)
			{
				for (int i = 0; i < ItemList.Count; i++)
				{
					// Entries that are not TModel are skipped; the first entry with a matching id
					// is replaced and the scan stops.
					if (ItemList[i] is TModel model && model.id == updatedItem.id)
					{
						ItemList[i] = updatedItem;
						break;
					}
				}
			}
		}
		catch (System.Exception exc)
		{
			ErrLog.Log(exc);
			ReloadItemList();
		}
	}

	public virtual async Task<bool> DeleteItem(TModel deletedItem)
	{
		// Like AddItem, the default reports failure, so nothing is removed from the list.
		await Task.Delay(1);
		return false;
	}

	public virtual async Task<bool> DeleteSelectedItem()
	{
		// Removal from the list happens only after DeleteItem returns true.
		var success = await DeleteItem(SelectedItem);
		if (success)
			DeleteSelectedItemFromList();

		return success;
	}

	protected virtual void DeleteSelectedItemFromList()
	{
		try
		{
			if (ItemList != null)
			{
				for (int i = 0; i < ItemList.Count; i++)
				{
					if (ItemList[i] is TModel model && model.id == SelectedItem.id)
					{
						ItemList.Remove(SelectedItem);
						break;
					}
				}
			}
		}
		catch (System.Exception exc)
		{
			ErrLog.Log(exc);
			// A failed edit falls back to ReloadItemList, which fetches again unless a load is
			// already running.
			ReloadItemList();
		}
	}
}
