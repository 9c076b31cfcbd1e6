// Part of the host that plays the phone: draws the current page as text, one visible view a line,
// and numbers each view that takes a command.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Plugin.Media;
using Syncfusion.ListView.XForms;
using Syncfusion.SfBusyIndicator.XForms;
using Syncfusion.SfCalendar.XForms;
using Syncfusion.SfNavigationDrawer.XForms;
using Syncfusion.XForms.Buttons;
using Syncfusion.XForms.PopupLayout;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;

namespace Welvitia.Host
{
    /// <summary>
    /// A view that takes commands; Index and Item say which segment, row or list item.
    /// </summary>
    sealed record Target(object View, int Index = -1, object Item = null);

    sealed class Screen
    {
        readonly StringBuilder text = new StringBuilder();
        readonly Action<VisualElement> hookFocus;

        public List<Target> Targets { get; } = new List<Target>();

        Screen(Action<VisualElement> hookFocus)
        {
            this.hookFocus = hookFocus;
        }

        public static Screen Draw(Page page, Action<VisualElement> hookFocus)
        {
            var screen = new Screen(hookFocus);
            screen.Line(0, "page: " + page.GetType().Name);
            if (((IVisualElementController)page).EffectiveFlowDirection.IsRightToLeft())
            {
                screen.Line(0, "rtl");
            }
            screen.Draw(page, 0);
            var popup = SfPopupLayout.Current;
            if (popup != null)
            {
                screen.Line(0, "popup:");
                screen.Draw(popup.PopupView.Content, 1);
            }
            if (CrossMedia.Current.IsPickerOpen)
            {
                screen.Line(0, "photo picker open");
            }
            return screen;
        }

        public override string ToString() => text.ToString();

        int Add(object view, int index = -1, object item = null)
        {
            Targets.Add(new Target(view, index, item));
            // Targets are numbered from 1 in drawing order, and that number is printed in
            // brackets. Phone.Find maps the number back to its target, so a command uses the
            // numbers of the last screen drawn.
            return Targets.Count;
        }

        void Line(int depth, string line)
        {
            var lines = line.Replace("\r\n", "\n").TrimEnd('\n').Split('\n');
            text.Append(' ', depth * 2).AppendLine(lines[0]);
            foreach (var more in lines.Skip(1))
            {
                text.Append(' ', depth * 2 + 4).AppendLine(more);
            }
        }

        void Draw(Element element, int depth)
        {
            // A view that is not visible is left out with all its children, so none of them gets a
            // number.
            if (element == null || element is VisualElement visual && !visual.IsVisible)
            {
                return;
            }
            switch (element)
            {
                case SfNavigationDrawer drawer:
                    if (drawer.IsOpen)
                    {
                        Line(depth, "drawer (" + drawer.Position + "):");
                        Draw(drawer.DrawerHeaderView, depth + 1);
                        Draw(drawer.DrawerContentView, depth + 1);
                        Draw(drawer.DrawerFooterView, depth + 1);
                    }
                    Draw(drawer.ContentView, depth);
                    break;
                case SfListView list:
                    Line(depth, list.SpanCount > 1 ? $"list, {list.SpanCount} columns:" : "list:");
                    foreach (var row in ((Grid)list.Content).Children)
                    {
                        Line(depth + 1, $"[{Add(list, item: row.BindingContext)}] item:");
                        Draw(row, depth + 2);
                    }
                    break;
                case Xamarin.Forms.ListView list:
                    Line(depth, $"[{Add(list)}] list" + (list.IsPullToRefreshEnabled ? " (pull to refresh):" : ":"));
                    var index = 0;
                    foreach (var item in list.ItemsSource ?? new object[0])
                    {
                        // Each drawing makes fresh cells from the item template, so the cell a row
                        // target holds is this new one and not one the list keeps.
                        var cell = (Cell)list.ItemTemplate.CreateContent();
                        cell.BindingContext = item;
                        cell.Parent = list;
                        Line(depth + 1, $"[{Add(list, index++, cell)}] row:");
                        Draw(((ViewCell)cell).View, depth + 2);
                    }
                    break;
                case SfSegmentedControl segments:
                    var position = 0;
                    foreach (var item in segments.ItemsSource ?? new object[0])
                    {
                        var selected = segments.SelectedIndex == position ? " (selected)" : "";
                        Line(depth, $"[{Add(segments, position++)}] segment: {item}{selected}");
                    }
                    break;
                case SfCheckBox check:
                    Line(depth, $"[{Add(check)}] check box: " + (check.IsChecked == true ? "[x]" : "[ ]"));
                    break;
                case SfBusyIndicator _:
                    Line(depth, "busy");
                    break;
                case SfCalendar calendar:
                    DrawCalendar(calendar, depth);
                    break;
                case Map map:
                    var centre = map.Region?.Center;
                    var pins = string.Concat(map.Pins.Select(p => $"; pin {p.Label} at {p.Position.Latitude}, {p.Position.Longitude}"));
                    Line(depth, $"[{Add(map)}] map: centre {centre?.Latitude}, {centre?.Longitude}{pins}");
                    break;
                case Label label:
                    if (!string.IsNullOrEmpty(label.Text))
                    {
                        Line(depth, "label: " + label.Text);
                    }
                    break;
                case Entry entry:
                    hookFocus(entry);
                    // A password shows as stars of its length, e.g. four stars for four
                    // characters, and null text shows nothing.
                    var typed = entry.IsPassword ? new string('*', entry.Text?.Length ?? 0) : entry.Text;
                    Line(depth, $"[{Add(entry)}] entry ({entry.Placeholder}): {typed}{State(entry)}");
                    break;
                case Editor editor:
                    hookFocus(editor);
                    Line(depth, $"[{Add(editor)}] editor ({editor.Placeholder}): {editor.Text}{State(editor)}");
                    break;
                case Button button:
                    var caption = string.IsNullOrEmpty(button.Text) ? Source(button.ImageSource) : button.Text;
                    Line(depth, $"[{Add(button)}] button: {caption}{State(button)}");
                    break;
                case Image image:
                    Line(depth, "image: " + Source(image.Source));
                    break;
                case Picker picker:
                    var items = string.Join(" | ", picker.Items.Select((item, i) => $"{i} {item}"));
                    var chosen = picker.SelectedIndex < 0 ? "(none)" : picker.Items[picker.SelectedIndex];
                    Line(depth, $"[{Add(picker)}] picker {picker.Title} = {chosen}: {items}");
                    break;
                case View view when view.GestureRecognizers.OfType<TapGestureRecognizer>().Any():
                    Line(depth, $"[{Add(view)}] tap:");
                    DrawChildren(view, depth + 1);
                    break;
                default:
                    DrawChildren(element, depth);
                    break;
            }
        }

        void DrawChildren(Element element, int depth)
        {
            foreach (var child in ((IElementController)element).LogicalChildren.ToList())
            {
                Draw(child, depth);
            }
        }

        void DrawCalendar(SfCalendar calendar, int depth)
        {
            var cells = calendar.MonthCells;
            Line(depth, $"calendar {cells[0].Date:yyyy-MM} (from {calendar.MinDate:yyyy-MM-dd}):");
            Line(depth + 1, "days: " + string.Join(" ", cells.Select(c => c.Date.Day)));
            foreach (var colours in cells.GroupBy(c => (c.BackgroundColor, c.TextColor)).Where(g => g.Key != (Color.Default, Color.Default)))
            {
                var days = string.Join(" ", colours.Select(c => c.Date.Day));
                Line(depth + 1, $"background {Hex(colours.Key.BackgroundColor)}, text {Hex(colours.Key.TextColor)}: {days}");
            }
        }

        static string Hex(Color color) => color == Color.Default ? "default" : color.ToHex();

        static string State(VisualElement view) =>
            (view.IsFocused ? " (focused)" : "") + (view.IsEnabled ? "" : " (disabled)");

        static string Source(ImageSource source) => source switch
        {
            FileImageSource file => file.File,
            UriImageSource uri => uri.Uri?.ToString(),
            null => "",
            _ => source.ToString(),
        };
    }
}
