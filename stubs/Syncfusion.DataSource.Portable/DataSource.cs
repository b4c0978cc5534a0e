// Stands in for Syncfusion DataSource (Syncfusion.Xamarin.DataSource): the filter and grouping
// rules that SfListView applies to its items.
using System;
using System.Collections.ObjectModel;

namespace Syncfusion.DataSource
{
    public class DataSource
    {
        public DataSource() => GroupDescriptors.CollectionChanged += (s, e) => Changed?.Invoke(this, EventArgs.Empty);

        // Items for which it returns false are hidden once RefreshFilter() is called.
        public Predicate<object> Filter { get; set; }

        public ObservableCollection<GroupDescriptor> GroupDescriptors { get; } = new ObservableCollection<GroupDescriptor>();

        public void RefreshFilter() => Changed?.Invoke(this, EventArgs.Empty);

        // The list view listens to this to rebuild its rows.
        internal event EventHandler Changed;
    }

    public class GroupDescriptor
    {
        public string PropertyName { get; set; }
    }
}
