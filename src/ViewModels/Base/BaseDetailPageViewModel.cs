/*
 * Base view model for a detail page that edits one model. SavedItem is the committed copy and
 * EditItem is a JSON clone the page binds to, so edits can be compared, undone or committed.
 * Subclasses supply saving, validation and an invalid-data message, and may override the rich-text
 * hooks.
 */
using Jetty_Mobile.Helpers.Utility;
using Jetty_Mobile.Models;
using System.Threading.Tasks;

namespace Jetty_Mobile.ViewModels;

public abstract class BaseDetailPageViewModel<TModel> : BaseViewModel where TModel : BaseModel, new()
{
	private bool _saveIconIsVisible = false;
	private bool _undoIconIsVisible;
	private bool _dataIsValid = true;

	private TModel _savedItem = default(TModel);

	public TModel SavedItem
	{
		get => _savedItem;
		set => SetValue(ref _savedItem, value);
	}

	private TModel _editItem = default(TModel);

	public TModel EditItem
	{
		get => _editItem;
		set => SetValue(ref _editItem, value);
	}

	private bool _isEdit;

	public bool IsNew => !IsEdit;

	public bool IsEdit
	{
		get => _isEdit;
		set
		{
			SetValue(ref _isEdit, value);
			OnPropertyChanged(nameof(IsNew));
		}
	}

	public bool SaveIconIsVisible
	{
		get => _saveIconIsVisible;
		set
		{
			SetValue(ref _saveIconIsVisible, value);
			// Setting either icon visible hides the other; setting one hidden leaves the other
			// unchanged.
			if (SaveIconIsVisible)
				UndoIconIsVisible = false;
		}
	}

	public bool UndoIconIsVisible
	{
		get => _undoIconIsVisible;
		set
		{
			SetValue(ref _undoIconIsVisible, value);
			if (UndoIconIsVisible)
				SaveIconIsVisible = false;
		}
	}

	public bool DataIsValid
	{
		get => _dataIsValid;
		set => SetValue(ref _dataIsValid, value);
	}

	private bool _isDirty;
	public bool IsDirty
	{
		get => _isDirty;
		set => SetValue(ref _isDirty, value);
	}

	private bool _dataHasChanged;
	public bool DataHasChanged
	{
		get => _dataHasChanged;
		set => SetValue(ref _dataHasChanged, value);
	}

	public BaseDetailPageViewModel()
	{
	}

	/// <summary>
	/// Only a call that passes an argument, even an explicit null, reaches this constructor; a bare
	/// new or base() picks the parameterless one and leaves both items null. A null entry creates a
	/// blank model in new mode.
	/// </summary>
	public BaseDetailPageViewModel(TModel entryItem = null)
	{
		if (entryItem == null)
		{
			SavedItem = new TModel();
			IsEdit = false;
		}
		else
		{
			IsEdit = true;
			SavedItem = entryItem;
		}

		EditItem = JsonUtil.Clone(SavedItem);
	}

	public virtual void UndoChanges()
	{
		EditItem = JsonUtil.Clone(SavedItem);
	}

	public virtual string GetRichTextContent() => "";

	public virtual void SetRichTextContent(string html)
	{
	}

	public virtual bool HasDataChanged()
	{
		// IsDirty lets a subclass report changes that the JSON comparison cannot see.
		DataHasChanged = !JsonUtil.IsEqual(SavedItem, EditItem) || IsDirty;

		return DataHasChanged;
	}

	public virtual void ApplyDataChanges()
	{
		// Clearing the field first makes SetValue compare the fresh clone against default rather
		// than against the old saved item.
		_savedItem = default(TModel);
		IsDirty = false;
		SetValue(ref _savedItem, JsonUtil.Clone(EditItem));
	}

	public abstract Task<string> SaveData();

	public abstract bool IsDataValid();

	public abstract string GetInvalidDataMessage();
}
