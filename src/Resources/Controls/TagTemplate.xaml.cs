/*
 * A data template that raises a DeleteClicked event, passing the original sender and args through,
 * when its delete handler runs.
 */
using System.Diagnostics.CodeAnalysis;

namespace Jetty_Mobile.Resources.Controls;

public partial class TagTemplate : DataTemplate
{
	public delegate void DeleteHandler(object sender, EventArgs args);
	
	/// <summary>
	/// Serializes additions and removals on the delete delegate.
	/// </summary>
	private object lockThis = new();
	private DeleteHandler _deleteHandler = null;
	
	public TagTemplate()
	{
		InitializeComponent();
	}
	
	public event DeleteHandler DeleteClicked 
	{
		add
		{
			lock (lockThis)
			{
				_deleteHandler += value;
			}
		}

		remove
		{
			lock (lockThis)
			{
				_deleteHandler -= value;
			}
		}
	}
	private void OnDeleteClicked(object sender, EventArgs e)
	{
		// Does nothing when nothing has subscribed.
		_deleteHandler?.Invoke(sender, e);
	}
}
