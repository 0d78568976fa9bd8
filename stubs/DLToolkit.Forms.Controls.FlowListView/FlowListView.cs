// Stand-in for the FlowListView control, which is not served here: a ListView that lays
// FlowItemsSource out in rows of FlowColumnCount cells, each made from FlowColumnTemplate with
// its item as BindingContext, and raises FlowItemTapped with the item of the cell tapped.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace DLToolkit.Forms.Controls
{
    public class FlowListView : ListView
    {
        int flowColumnCount = 1;
        IEnumerable flowItemsSource;
        List<object> items = new List<object>();

        public FlowListView()
        {
            ItemTemplate = new DataTemplate(() => new FlowRowCell(this));
        }

        public event EventHandler<ItemTappedEventArgs> FlowItemTapped;

        public DataTemplate FlowColumnTemplate { get; set; }

        public int FlowColumnCount
        {
            get => flowColumnCount;
            set { flowColumnCount = value; LayOutRows(); }
        }

        public IEnumerable FlowItemsSource
        {
            get => flowItemsSource;
            // Rows are laid out only when this property or FlowColumnCount is set. Changes made
            // later inside an already assigned collection are not shown in this stub, unlike the
            // library, which follows the collection's change notifications.
            set { flowItemsSource = value; LayOutRows(); }
        }

        void LayOutRows()
        {
            items = flowItemsSource?.Cast<object>().ToList() ?? new List<object>();
            ItemsSource = Enumerable.Range(0, (items.Count + flowColumnCount - 1) / flowColumnCount)
                .Select(row => items.Skip(row * flowColumnCount).Take(flowColumnCount).ToList())
                .ToList();
        }

        class FlowRowCell : ViewCell
        {
            readonly FlowListView list;

            public FlowRowCell(FlowListView list)
            {
                this.list = list;
            }

            protected override void OnBindingContextChanged()
            {
                base.OnBindingContextChanged();
                var row = new Grid();
                for (int column = 0; column < list.flowColumnCount; column++)
                    row.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                int index = 0;
                foreach (var item in (BindingContext as IEnumerable<object>) ?? Enumerable.Empty<object>())
                {
                    var cell = (View)list.FlowColumnTemplate.CreateContent();
                    cell.BindingContext = item;
                    var tap = new TapGestureRecognizer();
                    tap.Tapped += (sender, e) => list.FlowItemTapped?.Invoke(list, new ItemTappedEventArgs(null, item, list.items.IndexOf(item)));
                    cell.GestureRecognizers.Add(tap);
                    row.Children.Add(cell, index++, 0);
                }
                View = row;
            }
        }
    }
}
