// Stand-in for Syncfusion's list view (Syncfusion.SfListView.XForms), which no registry serves.
// It makes one view per item from ItemTemplate and lays them out in a grid of SpanCount columns.
using System;
using System.Collections;
using Syncfusion.Licensing;
using Xamarin.Forms;

namespace Syncfusion.ListView.XForms
{
    public enum AutoFitMode
    {
        None,
        Height,
    }

    public abstract class LayoutBase
    {
    }

    public class GridLayout : LayoutBase
    {
        public int SpanCount { get; set; } = 1;
    }

    public class ItemTappedEventArgs : EventArgs
    {
        public ItemTappedEventArgs(object itemData)
        {
            ItemData = itemData;
        }

        public object ItemData { get; }
    }

    public class SfListView : ContentView
    {
        IEnumerable itemsSource;
        DataTemplate itemTemplate;
        LayoutBase layoutManager;

        public SfListView()
        {
            SyncfusionLicenseProvider.ControlCreated();
        }

        public event EventHandler<ItemTappedEventArgs> ItemTapped;

        public IEnumerable ItemsSource { get => itemsSource; set { itemsSource = value; Build(); } }

        public DataTemplate ItemTemplate { get => itemTemplate; set { itemTemplate = value; Build(); } }

        public LayoutBase LayoutManager { get => layoutManager; set { layoutManager = value; Build(); } }

        /// <summary>
        /// ItemSize, AutoFitMode and SelectionBackgroundColor are only stored and never read in
        /// this stub, unlike Syncfusion's list view, which sizes its rows and colours the selected
        /// one with them.
        /// </summary>
        public double ItemSize { get; set; }

        public AutoFitMode AutoFitMode { get; set; }

        public Color SelectionBackgroundColor { get; set; }

        public int SpanCount => (layoutManager as GridLayout)?.SpanCount ?? 1;

        /// <summary>
        /// A tap on the row showing item, as the device reports it.
        /// </summary>
        public void SendItemTapped(object item)
        {
            ItemTapped?.Invoke(this, new ItemTappedEventArgs(item));
        }

        void Build()
        {
            var grid = new Grid();
            var index = 0;
            if (itemsSource != null && itemTemplate != null)
            {
                foreach (var item in itemsSource)
                {
                    var content = itemTemplate.CreateContent();
                    var view = content is ViewCell cell ? cell.View : (View)content;
                    view.BindingContext = item;
                    Grid.SetRow(view, index / SpanCount);
                    Grid.SetColumn(view, index % SpanCount);
                    grid.Children.Add(view);
                    index++;
                }
            }
            Content = grid;
        }
    }
}
