/*
 * Walks the browsing flows a visitor sees, with and without the drawer. These are start-up and its
 * guest token, language switching, the Individuals and Corporates sections, category and product
 * pages, About Us, and the external targets for password recovery and calling. Each test starts a
 * fresh Session, taps or runs commands, and checks the rendered Screen text. session.Store and the
 * session's data directory show what was fetched and saved. The Images helper reduces the screen
 * to image file names in display order, so list contents and their order can be compared directly.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace Welvitia.Tests
{
    public class BrowsingTests
    {
        [Fact]
        public void J1_start_fetches_and_keeps_a_guest_token()
        {
            using var session = new Session();
            Assert.Contains("page: LandingPage", session.Screen);
            Assert.Contains("label: Individuals", session.Screen);
            Assert.Contains("label: Corporates", session.Screen);
            Assert.Contains("button: ع", session.Screen);
            // Start-up requests exactly one token, for the guest account, and writes its key into
            // preferences.json in the session's data directory.
            var token = Assert.Single(session.Store.Tokens);
            Assert.Equal("guest@store.example", token.Value.Email);
            Assert.Contains(token.Key, File.ReadAllText(Path.Combine(session.DataDir, "preferences.json")));
        }

        [Fact]
        public void J1_second_start_reuses_the_stored_token()
        {
            using var first = new Session();
            // The first session's phone is disposed before the second session is built from it, so
            // the second start is the one under test.
            first.Phone.Dispose();
            using var second = new Session(restartOf: first);
            Assert.Contains("label: Individuals", second.Screen);
            // The store still holds one token, so the saved token was reused instead of a new
            // guest token being fetched.
            Assert.Single(second.Store.Tokens);
        }

        [Fact]
        public void J1_start_offline_alerts_and_shows_no_sections()
        {
            // Offline, start-up alerts, shows no sections and fetches no token.
            using var session = new Session(offline: true);
            Assert.Contains("alert: Connection Error | You Should connect to Internet | Ok", session.Screen);
            Assert.DoesNotContain("Individuals", session.Screen);
            Assert.Empty(session.Store.Tokens);
        }

        [Fact]
        public void J2_landing_language_rebuilds_the_root()
        {
            using var session = new Session();
            // The ع button switches to Arabic and rebuilds the page right to left, replacing
            // itself with an EN button that switches back.
            session.Tap("button: ع");
            Assert.Contains("rtl", session.Screen);
            Assert.Contains("label: الأفراد", session.Screen);
            Assert.Contains("button: EN", session.Screen);
            session.Tap("button: EN");
            Assert.DoesNotContain("rtl", session.Screen);
            Assert.Contains("label: Individuals", session.Screen);
        }

        [Fact]
        public void J3_individuals_lists_home_categories_then_products()
        {
            using var session = new Session();
            session.Tap("Individuals");
            Assert.Contains("label: Home", session.Screen);
            var images = Images(session.Screen);
            // Home categories come before products in the list.
            Assert.Equal(new[] { "c1.jpg", "c2.jpg", "1.jpg", "3.jpg" }, images);
        }

        [Fact]
        public void J4_category_lists_subcategories_then_products_and_opens_the_next_level()
        {
            using var session = new Session();
            session.Tap("Individuals");
            session.Tap("images/c1.jpg");
            Assert.Contains("page: CategoryPage", session.Screen);
            // Category c1 shows its subcategory c3 before its product, and opening c3 lists only
            // c3's own product.
            Assert.Equal(new[] { "c3.jpg", "1.jpg" }, Images(session.Screen));
            session.Tap("images/c3.jpg");
            Assert.Equal(new[] { "3.jpg" }, Images(session.Screen));
        }

        [Fact]
        public void J5_product_shows_its_attributes_and_hire_or_call_buttons()
        {
            using var session = new Session();
            session.Tap("Individuals");
            session.Tap("images/1.jpg");
            Assert.Contains("page: ProductPage", session.Screen);
            Assert.Contains("image: https://www.store.example/images/1.jpg", session.Screen);
            Assert.Contains("label: A maid visits your home", session.Screen);
            // The nationality picker starts with no selection and lists each value with its index.
            Assert.Contains("picker Nationality = (none): 0 Filipino | 1 Indonesian | 2 Sri Lankan", session.Screen);
            Assert.Contains("picker Visits (one month)", session.Screen);
            // Only the one-month count picker is shown until a longer duration is picked.
            Assert.DoesNotContain("picker Visits (three months)", session.Screen);
            // Six unchecked day boxes are present before any day is chosen.
            Assert.Equal(6, session.Screen.Split('\n').Count(l => l.Contains("check box: [ ]")));
            Assert.Contains("entry (Start Date)", session.Screen);
            Assert.Contains("button: Hire", session.Screen);
            // Product 3 gets Call Us and Email Us in place of the Hire button.
            session.Run("back");
            session.Tap("images/3.jpg");
            Assert.Contains("button: Call Us", session.Screen);
            Assert.Contains("button: Email Us", session.Screen);
            Assert.DoesNotContain("Hire", session.Screen);
        }

        [Fact]
        public void J6_corporates_shows_product_5_in_the_main_page()
        {
            using var session = new Session();
            session.Tap("Corporates");
            Assert.Contains("page: MainPage", session.Screen);
            Assert.Contains("label: Cleaning and maid services for companies", session.Screen);
            Assert.Contains("button: Call Us", session.Screen);
        }

        [Fact]
        public void J7_about_us_shows_product_6_in_the_main_page()
        {
            using var session = new Session();
            session.OpenFromDrawer("label: About Us");
            Assert.Contains("label: We bring trained home-service staff", session.Screen);
            // Choosing About Us from the drawer also closes the drawer.
            Assert.DoesNotContain("drawer", session.Screen);
        }

        [Fact]
        public void J8_drawer_lists_the_sections_and_switches_the_view()
        {
            using var session = new Session();
            session.Tap("Individuals");
            session.Tap("menu.png");
            var drawer = session.Screen;
            // In English the drawer opens from the left, and a guest sees Sign In but not Sign
            // Out.
            Assert.Contains("drawer (Left):", drawer);
            foreach (var item in new[] { "Home", "Individuals", "Corporates", "My Orders", "About Us" })
            {
                Assert.Contains("label: " + item, drawer);
            }
            Assert.Contains("segment: English (selected)", drawer);
            Assert.Contains("segment: عربي", drawer);
            Assert.Contains("button: Sign In", drawer);
            Assert.DoesNotContain("Sign Out", drawer);
            // Drawer entries switch the view in place, and Home goes back to the landing page.
            session.Tap("label: Corporates");
            Assert.Contains("label: Cleaning and maid services for companies", session.Screen);
            session.Tap("menu.png");
            session.Tap("label: Home");
            Assert.Contains("page: LandingPage", session.Screen);
        }

        [Fact]
        public void J11_forgot_password_opens_the_recovery_page()
        {
            using var session = new Session();
            session.OpenFromDrawer("Sign In");
            session.Tap("button: Forget password?");
            // Password recovery and calling open external targets, which the screen reports as
            // open lines.
            Assert.Contains("open: https://www.store.example/passwordrecovery", session.Screen);
        }

        [Fact]
        public void J20_call_us_dials_the_company()
        {
            using var session = new Session();
            session.Tap("Corporates");
            session.Tap("button: Call Us");
            Assert.Contains("open: tel:5550100", session.Screen);
        }

        /// <summary>
        /// Keeps only the lines showing store images and takes the text after the last '/', in
        /// screen order. A line ending in images/c1.jpg yields c1.jpg.
        /// </summary>
        static string[] Images(string screen) => screen.Split('\n')
            .Where(l => l.Contains("image: https://www.store.example/images/"))
            .Select(l => l.Substring(l.LastIndexOf('/') + 1).Trim()).ToArray();
    }
}
