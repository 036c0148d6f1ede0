using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Jetty_Mobile.ViewModels;

/// <summary>
/// Base of the view models: raises PropertyChanged for the bindings.
/// </summary>
public class PropertyChangedViewModel : INotifyPropertyChanged
{
	public event PropertyChangedEventHandler PropertyChanged;

	protected void SetValue<T>(ref T backingField, T value, [CallerMemberName] string propertyName = null)
	{
		backingField = value;
		OnPropertyChanged(propertyName);
	}

	protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
	{
		PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
	}
}
