/*
 * Gives models property-change notification. SetValue stores a value and raises PropertyChanged
 * only when it differs from the old one.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Jetty_Mobile.Models
{
	public class PropertyChangedModel : INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;

		protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		protected void SetValue<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
		{
			// Under default equality, setting "a" over "a" raises no event.
			if (EqualityComparer<T>.Default.Equals(field, value))
				return;

			field = value;
			OnPropertyChanged(propertyName);
		}
	}
}
