// Stand-in for Telerik UI for .NET MAUI Compatibility list view types (Telerik.Maui.Controls.Compatibility.Common / .DataControls.ListView):
// event args, cells, filter descriptors and the load-on-demand collection.
using System.Collections;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;

namespace Telerik.Maui.Controls.Compatibility.Common
{
    public enum LoadOnDemandMode { Automatic, Manual }
}

namespace Telerik.Maui.Controls.Compatibility.DataControls.ListView
{
    public enum SelectionMode { None, Single, Multiple }

    public class ItemTapEventArgs : EventArgs
    {
        public ItemTapEventArgs(object item) => Item = item;
        public object Item { get; }
    }

    public class ItemHoldEventArgs : EventArgs
    {
        public ItemHoldEventArgs(object item) => Item = item;
        public object Item { get; }
    }

    public class ItemSwipeStartingEventArgs : EventArgs
    {
        public ItemSwipeStartingEventArgs(object item) => Item = item;
        public object Item { get; }
        public bool Cancel { get; set; }
    }

    public class ItemSwipeCompletedEventArgs : EventArgs
    {
        public ItemSwipeCompletedEventArgs(object item, double offset)
        {
            Item = item;
            Offset = offset;
        }

        public object Item { get; }
        public double Offset { get; }
    }

    public class PullToRefreshRequestedEventArgs : EventArgs { }

    public abstract class DataDescriptorBase : BindableObject { }

    public abstract class FilterDescriptorBase : DataDescriptorBase
    {
        internal abstract bool PassesFilter(object item);
    }

    public class ListViewDelegateFilterDescriptor : FilterDescriptorBase
    {
        public Func<object, bool> Filter { get; set; }

        internal override bool PassesFilter(object item) => Filter?.Invoke(item) ?? true;
    }

    // A cell of RadListView: its view (if any) is its visual child and inherits its BindingContext (the item).
    public abstract class ListViewCell : Cell { }

    [ContentProperty(nameof(View))]
    public class ListViewTemplateCell : ListViewCell
    {
        public static readonly BindableProperty ViewProperty = BindableProperty.Create(nameof(View), typeof(View), typeof(ListViewTemplateCell),
            propertyChanged: (b, o, n) => ((ListViewTemplateCell)b).OnViewChanged((View)o, (View)n));

        public View View { get => (View)GetValue(ViewProperty); set => SetValue(ViewProperty, value); }

        internal override IEnumerable<Element> VisualChildren => View is { } view ? new[] { view } : Array.Empty<Element>();

        private void OnViewChanged(View oldView, View newView)
        {
            RemoveLogicalChild(oldView);
            AddLogicalChild(newView);
        }
    }

    public class ListViewTextCell : ListViewCell
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(ListViewTextCell));
        public static readonly BindableProperty DetailProperty = BindableProperty.Create(nameof(Detail), typeof(string), typeof(ListViewTextCell));

        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public string Detail { get => (string)GetValue(DetailProperty); set => SetValue(DetailProperty, value); }

        internal override IEnumerable<Element> VisualChildren => Array.Empty<Element>();
    }

    // Items loaded by a callback on a worker thread; the items are added on the main thread.
    public class ListViewLoadOnDemandCollection : ObservableCollection<object>
    {
        private readonly Func<CancellationToken, IEnumerable> _action;
        private bool _isLoading;

        public ListViewLoadOnDemandCollection(Func<CancellationToken, IEnumerable> action) => _action = action ?? throw new ArgumentNullException(nameof(action));

        public event EventHandler LoadingOnDemandStarted;
        public event EventHandler LoadingOnDemandFinished;

        public bool IsLoading
        {
            get => _isLoading;
            private set
            {
                if (_isLoading == value)
                    return;
                _isLoading = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsLoading)));
            }
        }

        public async void LoadItemsOnDemand()
        {
            if (IsLoading)
                return;
            IsLoading = true;
            var token = CancellationToken.None;
            LoadingOnDemandStarted?.Invoke(this, EventArgs.Empty);
            IEnumerable loaded = null;
            try
            {
                loaded = await Task.Run(() => _action(token)?.Cast<object>().ToList(), token).ConfigureAwait(false);
            }
            catch (OperationCanceledException) { }
            MainThread.BeginInvokeOnMainThread(() =>
            {
                if (loaded != null)
                    foreach (var item in loaded)
                        Add(item);
                IsLoading = false;
                LoadingOnDemandFinished?.Invoke(this, EventArgs.Empty);
            });
        }
    }
}
