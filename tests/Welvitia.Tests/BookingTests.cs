/*
 * Exercises the booking form on a product page and the order it places. The path runs from the
 * visit pickers and day check boxes, through the start-date calendar and the optional map and
 * terms pages, to the order the store records. Helpers open a signed-in session on a product, fill
 * the form the same way each time, and tap day check boxes by the label beside them, so each test
 * adds only the step it checks. Orders placed here get id 1004, after the three the signed-in
 * customer already has. They are read back from session.Store to compare the total, the pickup
 * flag and the attribute text.
 */
using System;
using System.Globalization;
using System.Linq;
using Xunit;

namespace Welvitia.Tests
{
    public class BookingTests
    {
        /// <summary>
        /// Both dates are computed once from today, so they fall three to nine days ahead. With
        /// today a Wednesday, Saturday is today plus three and Sunday is today plus four.
        /// </summary>
        static readonly DateTime Saturday = Next(DayOfWeek.Saturday), Sunday = Next(DayOfWeek.Sunday);

        /// <summary>The first such weekday at least three days ahead, past the calendar's two-day bound.</summary>
        static DateTime Next(DayOfWeek day)
        {
            // Starting three days out and stepping one day at a time, the loop takes at most six
            // steps before the weekday matches.
            var date = DateTime.Today.AddDays(3);
            while (date.DayOfWeek != day)
            {
                date = date.AddDays(1);
            }
            return date;
        }

        /// <summary>
        /// Taps the check box of a visit day by finding the line whose trimmed text is the day's
        /// label and using the line just above it.
        /// </summary>
        static void TapDay(Session session, string day)
        {
            var lines = session.Screen.Split('\n');
            var label = Array.FindIndex(lines, l => l.Trim() == "label: " + day);
            // The tap target is the text between the first character and the first ']' of that
            // line, so a line beginning "[7]" gives "7". If the label is missing, FindIndex
            // returns -1 and the array lookup throws, failing the test here.
            session.Run("tap " + lines[label - 1].Trim().Substring(1, lines[label - 1].Trim().IndexOf(']') - 1));
        }

        /// <summary>
        /// Returns a signed-in session already on the product page. The caller owns it and disposes
        /// it with using. A null category opens the product straight from the page shown after
        /// sign-in.
        /// </summary>
        static Session OnProduct(string category, string product, bool withLocation = true)
        {
            var session = new Session(withLocation: withLocation);
            session.SignIn();
            if (category != null)
            {
                session.Tap("images/" + category);
            }
            session.Tap("images/" + product);
            return session;
        }

        /// <summary>Two visits a week on Saturday and Monday from the next Saturday, for a month.</summary>
        static void FillBooking(Session session)
        {
            // Index 0 of Visit Duration keeps the one-month count picker on screen. Index 2 of
            // that picker allows exactly two visit days, which is why two days are tapped next.
            session.Pick("picker Nationality", 0);
            session.Pick("picker Visit Duration", 0);
            session.Pick("picker Visits (one month)", 2);
            TapDay(session, "Saturday");
            TapDay(session, "Monday");
            // The date command takes the invariant yyyy-MM-dd form, while the entry then shows the
            // chosen day as M/d/yyyy.
            session.Tap("entry (Start Date)");
            session.Run("date " + Saturday.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
            session.Pick("picker Hours per visit", 0);
        }

        [Fact]
        public void J17_booking_without_location_places_the_order()
        {
            using var session = OnProduct("c2.jpg", "2.jpg");
            FillBooking(session);
            Assert.Contains("entry (Start Date): " + Saturday.ToString("M/d/yyyy", CultureInfo.InvariantCulture), session.Screen);
            // Picking an area here, instead of going through the map, makes the order a
            // pick-up-in-store one, as the PickUpInStore assert confirms.
            session.Pick("picker Area", 1);
            session.Tap("button: Hire");
            Assert.Contains("alert: success | Order is Submitted, Please confirm payment in orders page | ok", session.Screen);
            Assert.Contains("page: MainPage", session.Screen);
            Assert.Contains("label: 1004", session.Screen);
            // Id 1004 follows the customer's three existing orders.
            var order = session.Store.Data.Customers.Single(c => c.Email == Session.Email).Orders.Single(o => o.Id == 1004);
            Assert.Equal("750.00 SAR", order.OrderTotal);
            Assert.True(order.PickUpInStore);
            // The item's attribute text lists the chosen days in tap order and the start date in
            // M/d/yyyy, with entries joined by <br /> tags.
            Assert.Contains("Visit Days: Saturday, Monday<br />Start Date: " + Saturday.ToString("M/d/yyyy", CultureInfo.InvariantCulture), order.Items[0].AttributeInfo);
        }

        [Fact]
        public void J17_a_radio_list_attribute_keeps_the_later_choices_in_line()
        {
            using var session = new Session();
            session.SignIn();
            // A radio list before Hours per visit and Area, applying to a value never chosen, so the store does not ask for it.
            session.Store.Data.Products.Single(p => p.Id == 2).ProductAttributes.Insert(7, new Store.ProductAttribute
                { Id = 30, ProductId = 2, ProductAttributeId = 10, Name = "Gift", AttributeControlType = 2, ShownWhenValueId = 999 });
            session.Tap("images/c2.jpg");
            session.Tap("images/2.jpg");
            FillBooking(session);
            session.Pick("picker Area", 1);
            session.Tap("button: Hire");
            Assert.Contains("alert: success | Order is Submitted, Please confirm payment in orders page | ok", session.Screen);
            var order = session.Store.Data.Customers.Single(c => c.Email == Session.Email).Orders.Single(o => o.Id == 1004);
            // The text must still end with the hours and area that were picked, showing the
            // inserted attribute did not shift the values sent for the later controls.
            Assert.EndsWith("Hours per visit: 4 hours<br />Area: South", order.Items[0].AttributeInfo);
        }

        [Fact]
        public void J17_booking_controls_follow_duration_count_and_days()
        {
            using var session = OnProduct("c2.jpg", "2.jpg");
            // Tapping Hire with nothing chosen is refused before any navigation.
            session.Tap("button: Hire");
            Assert.Contains("alert: Visit Parameter | Please select all visit parameters | Ok", session.Screen);
            // Duration index 1 swaps the one-month count picker for the three-month one and fills
            // Hours per visit with three options, none of them selected.
            session.Pick("picker Visit Duration", 1);
            Assert.Contains("picker Visits (three months)", session.Screen);
            Assert.DoesNotContain("picker Visits (one month)", session.Screen);
            Assert.Contains("picker Hours per visit = (none): 0 4 hours | 1 5 hours | 2 6 hours\n", session.Screen);
            session.Pick("picker Visits (three months)", 1);
            // Count index 1 allows one day, so the second tap is refused with an alert and only
            // Sunday stays checked.
            TapDay(session, "Sunday");
            TapDay(session, "Tuesday");
            Assert.Contains("alert: Error | Only 1 Days can be selected! | Ok", session.Screen);
            Assert.Single(session.Screen.Split('\n'), l => l.Contains("check box: [x]"));
            session.Pick("picker Visits (three months)", 2);
            // Raising the count to two without checking a second day blocks the calendar: tapping
            // the start-date entry asks for the missing day instead of opening.
            session.Tap("entry (Start Date)");
            Assert.Contains("alert:  | Please select 2 visit days 1 | Ok", session.Screen);
            // Going to three lets Saturday and Monday join Sunday. Dropping back to two and
            // tapping Monday again leaves two checked days, so the calendar then opens.
            session.Pick("picker Visits (three months)", 3);
            TapDay(session, "Saturday");
            TapDay(session, "Monday");
            session.Pick("picker Visits (three months)", 2);
            TapDay(session, "Monday");
            session.Tap("entry (Start Date)");
            Assert.Contains("popup:", session.Screen);
            // Grey cells mark dates that cannot be picked. Today is one of them, and a Monday is
            // not taken either, leaving the popup open and the entry empty.
            Assert.Contains("background #FFD3D3D3, text #FF808080: ", session.Screen);
            session.Run("date " + DateTime.Today.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
            Assert.Contains("cannot be tapped", session.Screen);
            session.Run("date " + Sunday.AddDays(1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
            Assert.Contains("popup:", session.Screen);
            Assert.Contains("entry (Start Date): \n", session.Screen);
            // A Saturday is one of the checked visit days, so it is accepted, closes the popup and
            // fills the entry.
            session.Run("date " + Saturday.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
            Assert.DoesNotContain("popup:", session.Screen);
            Assert.Contains("entry (Start Date): " + Saturday.ToString("M/d/yyyy", CultureInfo.InvariantCulture), session.Screen);
        }

        [Fact]
        public void J18_J19_booking_with_location_goes_through_map_and_terms()
        {
            using var session = OnProduct(null, "1.jpg");
            FillBooking(session);
            // For a product that needs a location, Hire leads to the map page instead of placing
            // the order. The page shows the product name and the price for the chosen visits.
            session.Tap("button: Hire");
            Assert.Contains("page: MapPage", session.Screen);
            Assert.Contains("label: Hourly Cleaning", session.Screen);
            Assert.Contains("label: 700\n", session.Screen);
            Assert.Contains("map: centre 24.7136, 46.6753\n", session.Screen);
            // Holding on the map drops the selected pin, and a second hold moves it, so only the
            // last position is shown.
            session.Run($"hold {session.N("map:")} 24.8 46.7");
            session.Run($"hold {session.N("map:")} 24.81 46.71");
            Assert.Contains("map: centre 24.7136, 46.6753; pin Selected Location at 24.81, 46.71\n", session.Screen);
            session.Tap("button: Continue");
            Assert.Contains("page: TOSPage", session.Screen);
            // Going back from the terms page must not add a second map to the page.
            session.Run("back");
            Assert.Single(session.Screen.Split('\n'), l => l.Contains("map:"));
            session.Tap("button: Continue");
            // The order is refused until the terms check box is ticked.
            session.Tap("button: Confirm Order");
            Assert.Contains("alert:  | Please, accept terms of service | OK", session.Screen);
            session.Tap("check box: [ ]");
            session.Tap("button: Confirm Order");
            Assert.Contains("alert: success | Order is Submitted, Please confirm payment in orders page | ok", session.Screen);
            Assert.Contains("page: MainPage", session.Screen);
            session.Tap("label: 1004");
            // The order details carry the pinned coordinates.
            Assert.Contains("Location: 24.81 46.71", session.Screen);
        }

        [Fact]
        public void J18_a_visit_count_picked_before_the_duration_prices_the_booking()
        {
            using var session = OnProduct(null, "1.jpg");
            session.Pick("picker Nationality", 0);
            // Three visit days cost 1000 against 700 for two, and picking the count before the
            // duration must still price the booking that way.
            session.Pick("picker Visits (one month)", 3);
            TapDay(session, "Saturday");
            TapDay(session, "Monday");
            TapDay(session, "Wednesday");
            session.Tap("entry (Start Date)");
            session.Run("date " + Saturday.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
            session.Pick("picker Visit Duration", 0);
            session.Pick("picker Hours per visit", 0);
            session.Tap("button: Hire");
            Assert.Contains("label: 1000\n", session.Screen);
        }

        [Fact]
        public void J19_a_store_refusal_shows_its_first_error_and_enables_the_button()
        {
            using var session = OnProduct(null, "1.jpg");
            FillBooking(session);
            session.Tap("button: Hire");
            session.Tap("button: Continue");
            session.Tap("check box: [ ]");
            // Marking the product call-for-price after the form is filled makes the store refuse
            // the order at confirmation.
            session.Store.Data.Products.Single(p => p.Id == 1).CallForPrice = true;
            session.Tap("button: Confirm Order");
            Assert.Contains("alert: error | This product can not be ordered | ok", session.Screen);
            // The line ends right after the caption, so once the refusal is handled the button is
            // shown with no extra state after it.
            Assert.Contains("button: Confirm Order\n", session.Screen);
        }

        [Fact]
        public void J18_without_a_device_position_alerts_and_shows_my_orders()
        {
            // With withLocation false, the session starts without a device position.
            using var session = OnProduct(null, "1.jpg", withLocation: false);
            FillBooking(session);
            session.Tap("button: Hire");
            // Without a position the app alerts and goes to the main page. The newest order listed
            // is still 1003, so nothing was placed.
            Assert.Contains("alert: Location | We can not proceed device with gps is required! | ok", session.Screen);
            Assert.Contains("page: MainPage", session.Screen);
            Assert.Contains("label: 1003", session.Screen);
        }
    }
}
