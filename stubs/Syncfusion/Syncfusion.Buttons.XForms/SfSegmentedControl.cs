// Stand-in for Syncfusion's segmented control (Syncfusion.Buttons.XForms), which no registry
// serves: one segment per ItemsSource item, and every change of SelectedIndex, by a tap or by code,
// raises SelectionChanged.
using System;
using System.Collections;
using Syncfusion.Licensing;
using Xamarin.Forms;

namespace Syncfusion.XForms.Buttons
{
    public enum SegmentDisplayMode
    {
        Text,
    }

    public class SelectionIndicatorSettings
    {
        public Color Color { get; set; }
    }

    public class SelectionChangedEventArgs : EventArgs
    {
        public SelectionChangedEventArgs(int index)
        {
            Index = index;
        }

        public int Index { get; }
    }

    /// <summary>
    /// Nothing here draws segments or reads the colour, size, count and display settings, which are
    /// only stored, unlike Syncfusion's control, which renders its segments with them.
    /// </summary>
    public class SfSegmentedControl : View
    {
        int selectedIndex = -1;

        public SfSegmentedControl()
        {
            SyncfusionLicenseProvider.ControlCreated();
        }

        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;

        public IEnumerable ItemsSource { get; set; }

        public int SelectedIndex
        {
            get => selectedIndex;
            set
            {
                if (selectedIndex == value)
                {
                    return;
                }
                selectedIndex = value;
                SelectionChanged?.Invoke(this, new SelectionChangedEventArgs(value));
            }
        }

        public Color SelectionTextColor { get; set; }

        public Color Color { get; set; }

        public Color BorderColor { get; set; }

        public Color FontColor { get; set; }

        public int VisibleSegmentsCount { get; set; }

        public double CornerRadius { get; set; }

        public SegmentDisplayMode DisplayMode { get; set; }

        public double SegmentHeight { get; set; }

        public double SegmentWidth { get; set; }

        public SelectionIndicatorSettings SelectionIndicatorSettings { get; set; }
    }
}
