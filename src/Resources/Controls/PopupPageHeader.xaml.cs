/*
 * A Grid-based header control with a bindable title and an add-button visibility flag, which
 * relays back-icon and add-icon taps to subscribers. The protected On… methods pass their sender
 * and args to whichever delegates are attached. Subscription goes through explicit event accessors
 * that lock a shared object.
 */
using System.Diagnostics.CodeAnalysis;

namespace Jetty_Mobile.Resources.Controls;

public partial class PopupPageHeader : Grid
{
	public delegate void TappedHandler(object sender, EventArgs args);
	
	/// <summary>
	/// Both bindable properties default to two-way binding, so control-side changes flow back to
	/// the bound source.
	/// </summary>
	public static readonly BindableProperty TitleTextProperty =
		BindableProperty.Create(nameof(TitleText), typeof(string), typeof(PopupPageHeader), String.Empty, BindingMode.TwoWay);
    
	public static readonly BindableProperty DisplayAddButtonProperty =
		BindableProperty.Create(nameof(DisplayAddButton), typeof(bool), typeof(PopupPageHeader), false, BindingMode.TwoWay);

	private TappedHandler _backIconTapped;
	private TappedHandler _addIconTapped;
	/// <summary>
	/// One lock guards both events' add and remove, so all subscription changes on this instance
	/// run one at a time.
	/// </summary>
	private object lockThis = new();
	
	public PopupPageHeader()
	{
		InitializeComponent();
	}

	public string TitleText
	{
		get { return (string)GetValue(TitleTextProperty); }
		set { SetValue(TitleTextProperty, value); }
	}

	public bool DisplayAddButton
	{
		get { return (bool)GetValue(DisplayAddButtonProperty); }
		set { SetValue(DisplayAddButtonProperty, value); }
	}

	public event TappedHandler BackIconTapped
	{
		add
		{
			lock (lockThis)
			{
				_backIconTapped += value;
			}
		}

		remove
		{
			lock (lockThis)
			{
				_backIconTapped -= value;
			}
		}
	}
	
	public event TappedHandler AddIconTapped
	{
		add
		{
			lock (lockThis)
			{
				_addIconTapped += value;
			}
		}

		remove
		{
			lock (lockThis)
			{
				_addIconTapped -= value;
			}
		}
	}

	protected void OnBackIconTapped(object sender, EventArgs args)
	{
		// With no subscribers the null-conditional call makes a tap a no-op.
		_backIconTapped?.Invoke(sender, args);
	}

	protected void OnAddIconTapped(object sender, EventArgs args)
	{
		_addIconTapped?.Invoke(sender, args);
	}
}
