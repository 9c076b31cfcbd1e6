// Stand-in for Syncfusion's calendar (Syncfusion.SfCalendar.XForms), which no registry serves.
// It shows one month as day cells, raising OnMonthCellLoaded for each as the month loads; a tapped
// day becomes SelectedDate and raises OnCalendarTapped, and a day before MinDate cannot be tapped.
using System;
using System.Collections.Generic;
using System.Globalization;
using Syncfusion.Licensing;
using Xamarin.Forms;

namespace Syncfusion.SfCalendar.XForms
{
    public class MonthCellLoadedEventArgs : EventArgs
    {
        public MonthCellLoadedEventArgs(DateTime date)
        {
            Date = date;
        }

        public DateTime Date { get; }

        public Color BackgroundColor { get; set; } = Color.Default;

        public Color TextColor { get; set; } = Color.Default;
    }

    public class CalendarTappedEventArgs : EventArgs
    {
        public CalendarTappedEventArgs(DateTime date)
        {
            Date = date;
        }

        public DateTime Date { get; }
    }

    public class SfCalendar : View
    {
        List<MonthCellLoadedEventArgs> cells;

        public SfCalendar()
        {
            SyncfusionLicenseProvider.ControlCreated();
        }

        public event EventHandler<MonthCellLoadedEventArgs> OnMonthCellLoaded;

        public event EventHandler<CalendarTappedEventArgs> OnCalendarTapped;

        public DateTime MinDate { get; set; }

        public int FirstDayofWeek { get; set; }

        public CultureInfo Locale { get; set; }

        public DateTime SelectedDate { get; set; }

        /// <summary>
        /// The cells of the month on show, loaded when first asked for: the month of MinDate, or of
        /// the last tapped day.
        /// </summary>
        public IReadOnlyList<MonthCellLoadedEventArgs> MonthCells => cells ?? LoadMonth(MinDate);

        /// <summary>
        /// A tap on a day, as the device reports it; false when the day cannot be tapped.
        /// </summary>
        public bool SendTapped(DateTime date)
        {
            if (date.Date < MinDate.Date)
            {
                return false;
            }
            if (cells == null || cells[0].Date.Month != date.Month || cells[0].Date.Year != date.Year)
            {
                LoadMonth(date);
            }
            SelectedDate = date.Date;
            OnCalendarTapped?.Invoke(this, new CalendarTappedEventArgs(date.Date));
            return true;
        }

        List<MonthCellLoadedEventArgs> LoadMonth(DateTime inMonth)
        {
            cells = new List<MonthCellLoadedEventArgs>();
            var first = new DateTime(inMonth.Year, inMonth.Month, 1);
            for (var day = first; day.Month == first.Month; day = day.AddDays(1))
            {
                var cell = new MonthCellLoadedEventArgs(day);
                OnMonthCellLoaded?.Invoke(this, cell);
                cells.Add(cell);
            }
            return cells;
        }
    }
}
