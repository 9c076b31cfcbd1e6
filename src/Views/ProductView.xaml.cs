/*
 * Builds the order form for one product: a picker, checkbox group, date entry or text entry per
 * product attribute, and buttons that either start an order or offer call and email contact when
 * the price is on request. Choosing a duration changes which visit-count picker is shown and how
 * many counts it offers. The chosen count caps how many weekdays may be ticked, and a popup
 * calendar then accepts only those weekdays. On ordering, ParseAttributes reads `_controls` by
 * attribute position into key/value pairs, which go either to a map page or straight to the
 * client's PlaceOrder call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Syncfusion.XForms.PopupLayout;
using System.Globalization;
using Welvitia.Models;
using Welvitia.Services;
using Welvitia.Pages;
using Welvitia.Helpers;
using Syncfusion.SfCalendar.XForms;
using Welvitia.Data;

namespace Welvitia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProductView : ContentView
    {
        /// <summary>
        /// Set once in the constructor; its attributes line up by index with `_controls`, and its
        /// base price feeds `total`.
        /// </summary>
        Product _product;
        readonly Client _client;
        /// <summary>
        /// One list per attribute, in attribute order. Other code reaches in by fixed position: 1
        /// is duration, 2 to 4 are visit counts, 5 is the weekday checkboxes, 6 is the date entry.
        /// RadioList attributes add an empty entry, so every position stays that of its attribute.
        /// </summary>
        List<List<View>> _controls;
        /// <summary>
        /// Base price plus the adjustment of the chosen visit count, set in VisitCount_Changed and
        /// handed to MapPage.
        /// </summary>
        double total;
        /// <summary>
        /// Attribute index (2, 3 or 4) of the visit-count picker now on screen; starts at 2, the
        /// only one left visible at build time.
        /// </summary>
        int visibleVisitCountId = 2;
        /// <summary>
        /// The most weekday boxes that may be ticked, and the number Date_Focused requires before
        /// the calendar opens; stays 0 until a visit count is picked.
        /// </summary>
        int visitCount;
        /// <summary>
        /// Weekdays of the ticked boxes, rebuilt on each box change and used by ValidDate to limit
        /// calendar dates.
        /// </summary>
        List<DayOfWeek> selectedDays;
        SfPopupLayout pop;
        DataTemplate popTemplate;
        SfCalendar cal;
        /// <summary>
        /// Last accepted visit date; the calendar falls back to it when an invalid day is tapped.
        /// </summary>
        DateTime visitDate = DateTime.Now;
        Grid popGrid;
        BusyView sfBusy;
        /// <summary>
        /// `_controls` must be created before the attribute loop, since each AddAttributeView call
        /// appends to it.
        /// </summary>
        public ProductView(Product product, Client client)
        {
            _controls = new List<List<View>>();
            _product = product;
            _client = client;
            selectedDays = new List<DayOfWeek>();
            BindingContext = product;
            InitializeComponent();

            // Price-on-request products get call and email buttons instead of the order button,
            // with right-to-left labels when Settings.RTL is set.
            if (product.ProductPrice.CallForPrice)
            {
                var call = new Button { Text = Helpers.Settings.RTL ? "اتصل بنا" : "Call Us"};
                call.Clicked += CallBtn_Clicked;
                OrderButtons.Children.Add(call);
                var email = new Button { Text = Helpers.Settings.RTL ? "رسالة" : "Email Us"};
                email.Clicked += EmailBtn_Clicked;
                OrderButtons.Children.Add(email);
            }
            else
            {
                var btn = new Button{ Text = Helpers.Settings.RTL ? "احجز" : "Hire"};
                btn.Clicked += OrderBtn_Clicked;
                OrderButtons.Children.Add(btn);
            }
            // The loop index is passed along so dropdowns at fixed positions get the duration and
            // visit-count handlers.
            for (int i = 0; i < product.ProductAttributes.Length; i++)
            {
                AddAttributeView(product.ProductAttributes[i], i);
            }
     
        }
        /// <summary>
        /// Adds this attribute's views to the `attributes` layout and appends exactly one list to
        /// `_controls`, even when it is empty, so list positions match attribute positions.
        /// </summary>
        private void AddAttributeView (Models.ProductAttribute a, int attributeIndex)
        {
            switch (a.AttributeControlType)
            {
                case AttributeControlType.DropdownList:
                    var options = new List<string>();
                    foreach (var v in a.Values)
                    {
                        options.Add(v.Name);
                    }
                    var p = new Picker
                    {
                        ItemsSource = options,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                    };
                    p.Title = a.Name;
                    // Wires dropdowns by position: index 1 drives duration, indexes 2 to 4 are the
                    // alternative visit-count pickers.
                    switch (attributeIndex)
                    {
                        case 1: // Visit Duration
                            p.SelectedIndexChanged += VisitDuration_Changed;
                            break;
                        case 2:
                        case 3:
                        case 4:
                            p.SelectedIndexChanged += VisitCount_Changed;
                            // Only the first count picker starts visible; VisitDuration_Changed
                            // later switches among the three.
                            p.IsVisible = attributeIndex == 2;
                            break;
                    }
                    attributes.Children.Add(p);
                    _controls.Add(new List<View> { p });
                    break;
                case AttributeControlType.Checkboxes:
                    // Disabled entry used only to show the attribute name above the weekday boxes.
                    var selectedDaysEntry = new Entry
                    {
                        Placeholder = a.Name,
                        IsEnabled = false
                    };
                    attributes.Children.Add(selectedDaysEntry);
                    var hs = new StackLayout { Orientation = StackOrientation.Horizontal };
                    var vsP = new StackLayout { };
                    var vs = new StackLayout { };
                    hs.Children.Add(vsP);
                    hs.Children.Add(vs);
                    // Alternates boxes between two columns: even counters go to the left stack,
                    // odd to the right, so values 0, 2, 4 sit left and 1, 3, 5 sit right.
                    var id = 0;
                    var checks = new List<View>();
                    foreach (var v in a.Values)
                    {
                        var h = new StackLayout { Orientation = StackOrientation.Horizontal, };
                        var check = new Syncfusion.XForms.Buttons.SfCheckBox { };
                        var l = new Label { Text = v.Name, VerticalOptions = LayoutOptions.Center };
                        h.Children.Add(check);
                        h.Children.Add(l);
                        check.StateChanged += Checkbox_StateChanged;
                        if (id%2 == 0)
                        {
                            vsP.Children.Add(h);
                        } else
                        {
                            vs.Children.Add(h);
                        }
                        // Box order here follows `a.Values` order, which GetDayOfWeek and
                        // ParseAttributes both rely on when they map a box index to a day or
                        // value.
                        checks.Add(check);
                        id += 1;
                    }
                    attributes.Children.Add(hs);
                    _controls.Add(checks);
                    break;
                case AttributeControlType.Datepicker:
                    var visitDateEntry = new Entry
                    {
                        HorizontalOptions = LayoutOptions.FillAndExpand
                    };
                    visitDateEntry.Placeholder = a.Name;
                    visitDateEntry.Focused += Date_Focused;
                    attributes.Children.Add(visitDateEntry);
                    _controls.Add(new List<View> { visitDateEntry });

                    // The popup is created here and shown later by Date_Focused; its content comes
                    // from the template built in InitPopTemplate.
                    pop = new SfPopupLayout();
                    InitPopTemplate();
                    pop.PopupView.WidthRequest = 300;
                    pop.PopupView.HeightRequest = 350;
                    pop.PopupView.ShowHeader = false;
                    pop.PopupView.ShowFooter = false;
                    pop.PopupView.ShowCloseButton = false;
                    pop.Opened += Pop_Opened;
                    pop.Closed += Pop_Closed;
                    break;
                case AttributeControlType.RadioList:
                    // Keeps a placeholder list so later attributes keep their index;
                    // ParseAttributes adds nothing for it.
                    _controls.Add(new List<View>());
                    break;
                case AttributeControlType.TextBox:
                    var notes = new Entry
                    {
                        HorizontalOptions = LayoutOptions.FillAndExpand
                    };

                    _controls.Add(new List<View> { notes });
                    break;
            }
        }
        /// <summary>
        /// Rebuilds the popup content as a grid whose child 0 is the busy indicator and child 1 a
        /// placeholder, the layout Pop_Opened expects when it removes child 1.
        /// </summary>
        private void InitPopTemplate()
        {
            sfBusy = new BusyView();
            popGrid = new Grid();
            popGrid.Children.Add(sfBusy);
            popGrid.Children.Add(new StackLayout());
            // The template returns the same grid instance each time, so changes made in Pop_Opened
            // show in the open popup.
            popTemplate = new DataTemplate(() =>
            {
                return popGrid;
            });
            pop.PopupView.ContentTemplate = popTemplate;
        }
       
        /// <summary>
        /// Creates a fresh calendar on each popup open; MinDate two days ahead matches the lower
        /// bound in ValidDate, and both event handlers are attached to the new instance.
        /// </summary>
        private async Task InitCalendar()
        {
            await Task.Factory.StartNew(() => { 
                cal = new SfCalendar
                {
                    MinDate = DateTime.Now.AddDays(2),
                    FirstDayofWeek = 6,
                    Locale = Helpers.Settings.RTL ? new CultureInfo("ar-EG") : new CultureInfo("en-US")
                    
                };
                cal.OnMonthCellLoaded += Cal_OnMonthCellLoaded;
                cal.OnCalendarTapped += Cal_OnCalendarTapped;
            });
        }
        /// <summary>
        /// Maps duration index to count picker index: 0 gives 2, 1 gives 3, 2 gives 4, and hides
        /// the other two pickers.
        /// </summary>
        void VisitDuration_Changed(object sender, EventArgs e)
        {
            var p = (Picker)sender;
            visibleVisitCountId = p.SelectedIndex + 2;
            for (int i = 2; i < 5; i++)
            {
                _controls[i][0].IsVisible = i == visibleVisitCountId;
            }
            var visitCounts = new List<string>();
            var visitCountFilter = 0;
            // Drops options from the end of the list: none for index 0, two for index 1, four
            // otherwise; with 10 values and index 1, only the first 8 names remain.
            if (p.SelectedIndex > 0)
            {
                visitCountFilter = p.SelectedIndex == 1 ? -2 : -4;
            }
            // Names are taken from the second-to-last attribute and assigned to the second-to-last
            // control's picker.
            for (int i = 0; i < (_product.ProductAttributes[_product.ProductAttributes.Length - 2].Values.Length + visitCountFilter); i++)
            {
                var v = _product.ProductAttributes[_product.ProductAttributes.Length - 2].Values[i];
                visitCounts.Add(v.Name);
            }
            (_controls[_controls.Count - 2][0] as Picker).ItemsSource = visitCounts;
        }
        /// <summary>
        /// Sets the weekday limit and price from the picked count; a cleared picker gives index -1,
        /// which fails the Values lookup.
        /// </summary>
        void VisitCount_Changed(object sender, EventArgs e)
        {
            var p = (Picker)sender;
            // Index 0 and index 1 both give 1; any higher index gives itself, so index 3 gives 3.
            visitCount = p.SelectedIndex == 0 ? p.SelectedIndex + 1 : p.SelectedIndex;
            // The price adjustment comes from the attribute of the visible picker, not necessarily
            // the sender's own index.
            var v = _product.ProductAttributes[visibleVisitCountId].Values[p.SelectedIndex];
            total = _product.ProductPrice.PriceValue + v.PriceAdjustmentValue;
        }
        void Checkbox_StateChanged(object sender, Syncfusion.XForms.Buttons.StateChangedEventArgs e)
        {
            // Limits ticked weekdays to `visitCount`, then rebuilds `selectedDays` from the boxes.
            var s = (Syncfusion.XForms.Buttons.SfCheckBox)sender;
            var cnt = 0;
            var days = _controls[5];
            // An indeterminate box is ignored entirely.
            if (s.IsChecked == null)
                return;
            if (s.IsChecked.Value)
            {
                foreach (Syncfusion.XForms.Buttons.SfCheckBox d in days)
                {
                    if (d.IsChecked == null)
                        continue;
                    if (d.IsChecked.Value)
                    {
                        cnt += 1;
                    }
                }
                // The count includes the box just ticked: with visitCount 2, ticking a third gives
                // 3, which is above 2, so that box is unticked again.
                if (cnt > visitCount)
                {
                    // Unticking raises this handler again, in its uncheck path.
                    s.IsChecked = false;
                    Application.Current.MainPage.DisplayAlert("Error", "Only " + visitCount + " Days can be selected!", "Ok");
                    cnt -= 1;
                }
            }
            // selectedDays is rebuilt from the boxes still checked on every change, an uncheck too;
            // it starts afresh here, after the reset above, so the nested call's days are not added
            // twice.
            selectedDays = new List<DayOfWeek>();
            for (int i = 0; i < days.Count; i++)
            {
                var d = (Syncfusion.XForms.Buttons.SfCheckBox)days[i];
                if (d.IsChecked == null)
                    continue;
                if (d.IsChecked.Value)
                {
                    // Box position decides the weekday through GetDayOfWeek, not the label text.
                    selectedDays.Add(GetDayOfWeek(i));
                }

            }
        }
        /// <summary>
        /// Opens the calendar only when exactly `visitCount` weekdays are ticked; otherwise it
        /// shows how many are ticked.
        /// </summary>
        async void Date_Focused(object sender, FocusEventArgs e)
        {
            var entry = (Entry)sender;
            // Unfocusing keeps the entry from taking text input; the date is only set from the
            // calendar.
            entry.Unfocus();
            //if right number of days are selected
            if (selectedDays.Count == visitCount)
            {
                pop.Show();
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert("", "Please select " + visitCount + " visit days " + selectedDays.Count, "Ok");
            }

        }
        /// <summary>
        /// Shows the busy view while a new calendar replaces the placeholder at grid position 1.
        /// </summary>
        private async void Pop_Opened(object sender, EventArgs e)
        {
            sfBusy.IsVisible = true;
            popGrid.Children.RemoveAt(1);
            await InitCalendar();
            popGrid.Children.Add(cal);
            sfBusy.IsVisible = false;
        }
        /// <summary>
        /// Greys days ValidDate rejects, and only while the popup is open.
        /// </summary>
        private void Cal_OnMonthCellLoaded(object sender, MonthCellLoadedEventArgs e)
        {
            if (pop == null || !pop.IsOpen)
                return;
            if (e == null)
                return;
            if (!ValidDate(e.Date))
            {
                e.BackgroundColor = Color.LightGray;
                e.TextColor = Color.Gray;
            }
        }
        /// <summary>
        /// Tapping the current visit date again does nothing; a valid new date is stored, written
        /// into the date entry and closes the popup, and an invalid one restores the previous
        /// selection.
        /// </summary>
        private void Cal_OnCalendarTapped(object sender, CalendarTappedEventArgs e)
        {
            if (e == null)
                return;
            if (cal.SelectedDate == visitDate)
                return;
            if (ValidDate(cal.SelectedDate))
            {
                // The entry text uses the format ParseAttributes later parses with the invariant
                // culture.
                visitDate = cal.SelectedDate;
                (_controls[6][0] as Entry).Text = visitDate.ToString("M/d/yyyy");
                pop.Dismiss();
            }
            else
            {
                cal.SelectedDate = visitDate;
            }
        }
        /// <summary>
        /// Restores the grid to busy view plus placeholder so the next open can again remove child
        /// 1 and add a new calendar.
        /// </summary>
        private void Pop_Closed(object sender, EventArgs e)
        {
            InitPopTemplate();
        }
        bool ValidDate(DateTime d)
        {
            // A valid date is one of the chosen weekdays and no earlier than the day two days from
            // now, the first day the calendar's MinDate lets the user tap.
            var dStart = DateTime.Now.AddDays(2).Date;
            return selectedDays.Contains(d.DayOfWeek) && d >= dStart;
        }
        /// <summary>
        /// Box position 0 is Saturday and 5 is Thursday; every other position, Friday included,
        /// also gives Saturday.
        /// </summary>
        DayOfWeek GetDayOfWeek(int i)
        {
            switch (i)
            {
                case 0:
                    return DayOfWeek.Saturday;
                case 1:
                    return DayOfWeek.Sunday;
                case 2:
                    return DayOfWeek.Monday;
                case 3:
                    return DayOfWeek.Tuesday;
                case 4:
                    return DayOfWeek.Wednesday;
                case 5:
                    return DayOfWeek.Thursday;
                default:
                    return DayOfWeek.Saturday;
            }
        }
        private async void EmailBtn_Clicked(object sender, EventArgs e)
        {
            await Application.Current.MainPage.Navigation.PushAsync(new ContactPage());
        }
        /// <summary>
        /// Opens the device dialer with a fixed tel: URI.
        /// </summary>
        private void CallBtn_Clicked(object sender, EventArgs e)
        {
            Device.OpenUri(new Uri("tel:5550100"));
        }
        /// <summary>
        /// Signed-out users go to the sign-in page; otherwise the form must yield at least nine
        /// values before ordering.
        /// </summary>
        private async void OrderBtn_Clicked(object sender, EventArgs e)
        {
            if (!Settings.LoggedIN)
                await Application.Current.MainPage.Navigation.PushAsync(new SignInPage(_client));
            else
            {
                var formValues = ParseAttributes();
                // Unselected pickers, an empty weekday set and an empty date add nothing, so any
                // of these lowers the count below nine.
                if (formValues.Count < 9)
                {
                    await Application.Current.MainPage.DisplayAlert("Visit Parameter","Please select all visit parameters", "Ok");
                }
                else
                {
                    var btn = sender as Button;
                    // The button stays disabled while the order is sent and is enabled again on
                    // the map path or on an error.
                    btn.IsEnabled = false;
                    // A "pos" value, added for any TextBox attribute, sends the values and `total`
                    // to MapPage instead of ordering here.
                    if(formValues.Any(f => f.Value == "pos"))
                    {
                        btn.IsEnabled = true;
                        var pos = new MapPage(_client, _product, formValues, total);
                        await Application.Current.MainPage.Navigation.PushAsync(pos);
                        return;
                    }
                    var orderRes = await _client.PlaceOrder(_product.Id, formValues);
                    // PlaceOrder returns messages; a non-empty list counts as failure and only the
                    // first is shown.
                    if (orderRes.Count > 0)
                    {
                        await Application.Current.MainPage.DisplayAlert("error", orderRes[0], "ok");
                        btn.IsEnabled = true;
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert("success", "Order is Submitted, Please confirm payment in orders page", "ok");
                        // On success the app returns to the main page on the orders view.
                        await NavigationService.PopToMainPage(ViewType.Orders);
                    }
                }
            }
        }
        /// <summary>
        /// Walks `_controls` by index alongside `_product.ProductAttributes`, producing zero, one
        /// or three values per attribute.
        /// </summary>
        private List<FormValue> ParseAttributes()
        {
            var formValues = new List<FormValue>();
            for (int i = 0; i < _controls.Count; i++)
            {
                var productAttribute = _product.ProductAttributes[i];
                // Keys combine the attribute's product id, attribute id and own id, so one
                // attribute with ids 7, 3 and 12 gives "product_attribute_7_3_12".
                var formValue = new FormValue { Key = string.Format("product_attribute_{0}_{1}_{2}",productAttribute.ProductId,productAttribute.ProductAttributeId,productAttribute.Id) };

                switch (_product.ProductAttributes[i].AttributeControlType)
                {
                    case AttributeControlType.RadioList:
                        break;
                    case AttributeControlType.DropdownList:
                        var picker = _controls[i][0] as Picker;
                        // An unselected picker (index -1) is left out rather than sent empty.
                        if (picker.SelectedIndex < 0)
                            break;
                        formValue.Value = productAttribute.Values[picker.SelectedIndex].Id.ToString();
                        formValues.Add(formValue);
                        break;
                    case AttributeControlType.Checkboxes:
                        var checks = _controls[i];
                        // Ticked boxes map by position to value ids joined with commas, so ticking
                        // boxes 0 and 2 gives "id0,id2".
                        for (int j = 0; j < checks.Count; j++)
                        {
                            if ((checks[j] as Syncfusion.XForms.Buttons.SfCheckBox).IsChecked.Value)
                            {
                                if (string.IsNullOrEmpty(formValue.Value))
                                {
                                    formValue.Value = productAttribute.Values[j].Id.ToString();
                                }
                                else
                                {
                                    formValue.Value += "," + productAttribute.Values[j].Id.ToString();
                                }
                            }
                        }
                        if (string.IsNullOrEmpty(formValue.Value))
                        {
                            break;
                        }
                        formValues.Add(formValue);
                        break;
                    case AttributeControlType.Datepicker:
                        // An entry never given a date keeps null text and adds nothing.
                        var entry = _controls[i][0] as Entry;
                        if (entry.Text == null) break;
                        var date = DateTime.ParseExact(entry.Text, "M/d/yyyy", CultureInfo.InvariantCulture);

                        // One date becomes three values sharing the base key with _day, _month and
                        // _year suffixes.
                        var formValueDay = new FormValue { Key = formValue.Key + "_day", Value = date.Day.ToString() };
                        formValues.Add(formValueDay);
                        var formValueMonth = new FormValue { Key = formValue.Key + "_month", Value = date.Month.ToString() };
                        formValues.Add(formValueMonth);
                        var formValueYear = new FormValue { Key = formValue.Key + "_year", Value = date.Year.ToString() };
                        formValues.Add(formValueYear);
                        break;
                    case AttributeControlType.TextBox:
                        // TextBox attributes send the fixed "pos" marker, which OrderBtn_Clicked
                        // uses to choose the map path.
                        formValue.Value = "pos";
                        formValues.Add(formValue);
                        break;
                }
            }
            return formValues;
        }
    }
}
