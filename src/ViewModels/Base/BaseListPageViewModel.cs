/*
 * Base view model for paged list pages. LoadItemList asks the subclass's GetListItems for a window
 * of items, then either replaces ItemList or appends to it, and uses the page size to decide
 * whether more can be loaded on demand. A delegate filter descriptor wraps the overridable
 * FilterItemList and is re-added whenever the list is rebuilt. Bound flags such as ListIsEmpty
 * derive from ItemList and are re-announced each time it is replaced or extended. Delete and
 * update first call the subclass or edit the list in place, and fall back to a full reload when
 * the edit throws.
 */
using Jetty_Mobile.Helpers.ErrorLog;
using Jetty_Mobile.Helpers.Extensions;
using Jetty_Mobile.Models;
using Jetty_Mobile.Resources.Localization;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Telerik.Maui.Controls.Compatibility.Common;
using Telerik.Maui.Controls.Compatibility.DataControls.ListView;

namespace Jetty_Mobile.ViewModels;

public abstract class BaseListPageViewModel<TModel> : BaseViewModel where TModel : BaseModel, new()
{
	protected bool _listIsLoading = false;
	private bool _loadOnDemandIsActive = false;
	private bool _loadOnDemandIsEnabled = false;
	private bool _pullToRefreshIsEnabled = true;
	private bool _tabContentSwipeIsEnabled = false;
	private bool _userHasFullAccess = true;
	private string _searchBarText = null;
	private TModel _selectedItem = default(TModel);
	private bool _filterListHasItems = false;
	private ObservableCollection<TModel> _itemList = null;
	private ObservableCollection<FilterDescriptorBase> _listFilterDescriptors = new ObservableCollection<FilterDescriptorBase>();
	private ListViewDelegateFilterDescriptor _listFilterDescriptor = new ListViewDelegateFilterDescriptor();
	private bool _isListRefreshing = false;

	public virtual string SelectedItemName => AppStrings.ThisItem;

	public bool LoadOnDemandIsActive
	{
		get => _loadOnDemandIsActive;
		set => SetValue(ref _loadOnDemandIsActive, value);
	}

	/// <summary>
	/// Load-on-demand runs automatically on iOS and in manual mode on other platforms.
	/// </summary>
	public LoadOnDemandMode ItemListLoadOnDemandMode => _isIOS
		? LoadOnDemandMode.Automatic
		: LoadOnDemandMode.Manual;

	public bool LoadOnDemandIsEnabled
	{
		get => _loadOnDemandIsEnabled;
		set => SetValue(ref _loadOnDemandIsEnabled, value);
	}

	public bool PullToRefreshIsEnabled
	{
		get => _pullToRefreshIsEnabled;
		set => SetValue(ref _pullToRefreshIsEnabled, value);
	}

	public bool TabContentSwipeIsEnabled
	{
		get => _tabContentSwipeIsEnabled;
		set => SetValue(ref _tabContentSwipeIsEnabled, value);
	}

	public bool ItemSwipeIsEnabled => UserHasFullAccess;

	public bool UserHasFullAccess
	{
		get => _userHasFullAccess;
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

	public TModel SelectedItem
	{
		get => _selectedItem;
		set => SetValue(ref _selectedItem, value);
	}

	public bool ShowNoItems => ListIsEmpty;
	public bool ListLoaded => ItemList != null;

	public bool ListIsEmpty => ItemList == null || ItemList.Count == 0;

	public bool ListHasItems => !ListIsEmpty;

	public bool FilterListHasItems
	{
		get => _filterListHasItems;
		set
		{
			SetValue(ref _filterListHasItems, value);
			OnPropertyChanged(nameof(FilterListIsEmpty));
		}
	}

	public bool FilterListIsEmpty => !FilterListHasItems;

	/// <summary>
	/// Replacing the list re-announces every flag derived from it and lets subclasses refresh their
	/// own flags through ItemListDerivedPropertyChanged.
	/// </summary>
	public ObservableCollection<TModel> ItemList
	{
		get => _itemList;
		set
		{
			SetValue(ref _itemList, value);
			OnPropertyChanged(nameof(ListIsEmpty));
			OnPropertyChanged(nameof(ListHasItems));
			OnPropertyChanged(nameof(FilterListIsEmpty));
			OnPropertyChanged(nameof(FilterListHasItems));
			OnPropertyChanged(nameof(ListLoaded));
			OnPropertyChanged(nameof(ShowNoItems));
			ItemListDerivedPropertyChanged();
		}
	}

	public ObservableCollection<FilterDescriptorBase> ListFilterDescriptors
	{
		get => _listFilterDescriptors;
		set => SetValue(ref _listFilterDescriptors, value);
	}

	public ListViewDelegateFilterDescriptor ListFilterDescriptor
	{
		get => _listFilterDescriptor;
		set => SetValue(ref _listFilterDescriptor, value);
	}

	public bool IsListRefreshing
	{
		get => _isListRefreshing;
		set => SetValue(ref _isListRefreshing, value);
	}

	public event EventHandler OnListItemsLoaded;
	public event EventHandler OnLoadedMoreItems;

	public BaseListPageViewModel()
	{
		ListFilterDescriptor = new ListViewDelegateFilterDescriptor()
		{
			Filter = FilterItemList,
		};

		ListFilterDescriptors.Add(ListFilterDescriptor);
	}

	protected virtual void ItemListDerivedPropertyChanged()
	{
	}

	public virtual bool FilterItemList(object arg) => true;

	/// <summary>
	/// Rebuilds the descriptor collection so it holds only the shared delegate descriptor, so the
	/// list filters through FilterItemList again after a reload.
	/// </summary>
	public void ResetListFilter()
	{
		FilterListHasItems = false;
		ListFilterDescriptors.Clear();
		ListFilterDescriptors.Add(ListFilterDescriptor);
		OnPropertyChanged(nameof(ListFilterDescriptors));
	}

	public void SetSelectedItem(TModel selectedItem)
	{
		SelectedItem = selectedItem;
	}

	private void RaiseOnListItemsLoaded()
	{
		OnListItemsLoaded?.Invoke(this, EventArgs.Empty);
	}

	private void RaiseOnLoadedMoreItems()
	{
		OnLoadedMoreItems?.Invoke(this, EventArgs.Empty);
	}

	protected abstract Task<IEnumerable<TModel>> GetListItems(int skipCount, int takeCount);

	public virtual async Task<bool> LoadItemList(bool resetList = true, int initialTakeCount = 100, int loadMoreTakeCount = 50)
	{
		var success = true;

		// A call made while a load is running does nothing, raises no event and reports success.
		if (_listIsLoading == false)
		{
			_listIsLoading = true;
			LoadOnDemandIsActive = !resetList;

			try
			{
				// Loading more expects an earlier reset load to have created ItemList. Example:
				// with 100 items shown, skip is 100 and take is the default 50.
				int skipCount = resetList ? 0 : ItemList.Count;
				int takeCount = resetList ? initialTakeCount : loadMoreTakeCount;

				var results = await GetListItems(skipCount, takeCount);

				if (results == null)
					LoadOnDemandIsEnabled = false;
				else
				{
					// A full page means more may follow: asking for 100 and getting 100 keeps
					// load-on-demand on, while getting 37 turns it off.
					LoadOnDemandIsEnabled = results.Count() == takeCount;

					if (resetList)
					{
						ItemList = new ObservableCollection<TModel>(results);
						ResetListFilter();
					}
					else
					{
						// Appending keeps the same collection instance, so the derived flags are
						// raised by hand here instead of through the ItemList setter.
						ItemList.AppendItems(results);
						OnPropertyChanged(nameof(ItemList));
						OnPropertyChanged(nameof(ListHasItems));
						OnPropertyChanged(nameof(ListIsEmpty));
						OnPropertyChanged(nameof(FilterListIsEmpty));
						OnPropertyChanged(nameof(FilterListHasItems));
						RaiseOnLoadedMoreItems();
					}
				}
			}
			catch (Exception exc)
			{
				success = false;
				LoadOnDemandIsEnabled = false;
				ErrLog.Log(exc);
			}

			LoadOnDemandIsActive = false;
			_listIsLoading = false;

			// Raised after every attempted load, whether it succeeded, failed or returned null.
			RaiseOnListItemsLoaded();
		}

		return success;
	}

	public abstract Task<bool> DeleteItem(TModel deletedItem);

	public virtual async Task<bool> DeleteSelectedItem()
	{
		// The item is removed from the list only when the subclass reports that the delete
		// succeeded.
		var success = await DeleteItem(SelectedItem);
		if (success)
			await DeleteSelectedItemFromList();

		return success;
	}

	protected virtual async Task DeleteSelectedItemFromList()
	{
		try
		{
			// Matches by id rather than by reference, so a different instance of the selected item
			// is still found.
			var item = ItemList.Where(x => x.id == SelectedItem.id).FirstOrDefault();
			if (item != null)
				ItemList.Remove(item);
		}
		catch (Exception exc)
		{
			ErrLog.Log(exc);
			// If editing the list throws, the error is logged and the whole list is reloaded from
			// the first page.
			await LoadItemList();
		}
	}

	public virtual async Task UpdateItemInList(TModel updatedItem)
	{
		try
		{
			// An id with no match gives IndexOf(null), which returns -1 and leaves the list
			// untouched.
			int idx = ItemList.IndexOf(ItemList.Where(x => x.id == updatedItem.id).FirstOrDefault());
			if (idx > -1)
			{
				ItemList[idx] = updatedItem;
				OnPropertyChanged(nameof(ItemList));
			}
		}
		catch (Exception exc)
		{
			ErrLog.Log(exc);
			await LoadItemList();
		}
	}
}
