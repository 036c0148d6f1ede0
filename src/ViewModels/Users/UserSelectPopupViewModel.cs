/*
 * Backs a popup that lists users from IUserService, resolved from the app's Autofac container,
 * with search text and paging. LoadListItems either replaces ItemList with the first page or
 * appends the next one, and turns load-on-demand off once a page comes back short.
 */
using Autofac;
using Jetty_Mobile.Helpers.ErrorLog;
using Jetty_Mobile.Helpers.Extensions;
using Jetty_Mobile.Models.Users;
using Jetty_Mobile.Services.Users;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace Jetty_Mobile.ViewModels.Users;

public class UserSelectPopupViewModel : BaseViewModel
{
	private IUserService _userService { get; set; }

	private string _popupTitle = string.Empty;

	public string PopupTitle
	{
		get => _popupTitle;
		set => SetValue(ref _popupTitle, value);
	}

	private string _searchBarText = null;

	public string SearchBarText
	{
		get => _searchBarText;
		set => SetValue(ref _searchBarText, value);
	}

	private ObservableCollection<UserModel> _itemList = new ObservableCollection<UserModel>();

	public ObservableCollection<UserModel> ItemList
	{
		get => _itemList;
		set => SetValue(ref _itemList, value);
	}

	public bool ListIsEmpty => ItemList == null || ItemList.Count == 0;

	private bool _isListRefreshing = false;

	public bool IsListRefreshing
	{
		get => _isListRefreshing;
		set => SetValue(ref _isListRefreshing, value);
	}

	private bool _loadOnDemandIsEnabled = false;

	public bool LoadOnDemandIsEnabled
	{
		get => _loadOnDemandIsEnabled;
		set => SetValue(ref _loadOnDemandIsEnabled, value);
	}

	public UserSelectPopupViewModel(string popupTitle = "")
	{
		_userService = App.Container.Resolve<IUserService>();

		PopupTitle = popupTitle;
	}

	public async Task LoadListItems(bool reload)
	{
		List<UserModel> items = new List<UserModel>();

		try
		{
			// Paging uses the current count as the offset: with 200 users shown, the next request
			// skips 200 and takes 100.
			int skipCount = reload ? 0 : ItemList.Count;
			int takeCount = 100;
			// Null search text is sent as an empty string, and surrounding spaces are removed.
			string searchString = (SearchBarText ?? string.Empty).Trim();

			var result = await _userService.GetUserList(searchString, skipCount, takeCount);

			if (result == null)
				LoadOnDemandIsEnabled = false;
			else
			{
				if (result.Count() < takeCount)
					LoadOnDemandIsEnabled = false;
				else
				{
					LoadOnDemandIsEnabled = true;
				}

				items.AddRange(result);
			}
		}
		catch (Exception exc)
		{
			// After a failure, items holds whatever was gathered, normally nothing, so a reload
			// then empties the list.
			LoadOnDemandIsEnabled = false;
			ErrLog.Log(exc);
		}

		if (reload)
			ItemList = new ObservableCollection<UserModel>(items);
		else
		{
			// Appending keeps the same collection instance, so ItemList is announced by hand.
			ItemList.AppendItems(items);
			OnPropertyChanged(nameof(ItemList));
		}
	}
}
