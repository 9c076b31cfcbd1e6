/*
 * Drives the app's account flows end to end through a Session, which each test opens in a using
 * block so it is disposed afterwards. Actions go in as taps, typed text, picker choices or raw
 * commands, and each step is checked against the text the session renders as Screen.
 * Helpers.Settings shows what the app saved, and session.Store shows what the store recorded. The
 * tests cover sign-in, return-key navigation, sign-up, sign-out and the switch to Arabic, plus one
 * direct Client call that fetches the customer attributes.
 */
using System.Linq;
using System.Threading.Tasks;
using Welvitia.Data;
using Welvitia.Services;
using Xunit;

namespace Welvitia.Tests
{
    public class AccountTests
    {
        [Fact]
        public void J10_sign_in_checks_the_fields_and_returns_signed_in()
        {
            using var session = new Session();
            session.OpenFromDrawer("Sign In");
            // Empty fields are reported one at a time: with nothing typed the email message
            // appears, and only once the email is filled does the password message appear.
            session.Tap("button: Sign In");
            Assert.Contains("label: You Should Enter Valid Email", session.Screen);
            session.Type("entry (Email)", Session.Email);
            session.Tap("button: Sign In");
            Assert.Contains("label: You Should Enter Valid Password", session.Screen);
            // A wrong password passes the field checks and is refused by the store, which gives a
            // different message from the empty-field one.
            session.Type("entry (Password)", "wrong");
            session.Tap("button: Sign In");
            Assert.Contains("label: User Name and/or Passord is invalid", session.Screen);
            session.Type("entry (Password)", Session.Password);
            session.Tap("button: Sign In");
            Assert.Contains("page: MainPage", session.Screen);
            // The drawer shows Sign Out only to a signed-in user, so seeing it confirms the
            // signed-in state on screen. Settings holds the name and email saved by the sign-in.
            session.Tap("menu.png");
            Assert.Contains("button: Sign Out", session.Screen);
            Assert.Equal("Sara Ahmed", Helpers.Settings.Name);
            Assert.Equal(Session.Email, Helpers.Settings.Email);
        }

        [Fact]
        public void J10_return_keys_move_to_the_password_then_sign_in()
        {
            using var session = new Session();
            session.OpenFromDrawer("Sign In");
            session.Type("entry (Email)", Session.Email);
            // The return key on the email entry moves focus to the password entry rather than
            // submitting. The one on the password entry submits, which is why the second press
            // lands on MainPage.
            session.Run($"enter {session.N("entry (Email)")}");
            Assert.Contains("entry (Password):  (focused)", session.Screen);
            session.Type("entry (Password)", Session.Password);
            session.Run($"enter {session.N("entry (Password)")}");
            Assert.Contains("page: MainPage", session.Screen);
            Assert.True(Helpers.Settings.LoggedIN);
        }

        [Fact]
        public void J12_sign_up_checks_emails_shows_store_refusals_and_registers()
        {
            using var session = new Session();
            session.OpenFromDrawer("Sign In");
            session.Tap("button: New User");
            Assert.Contains("page: SignUpPage", session.Screen);
            // Submitting an empty form reports only the email rule first. The mismatched
            // confirmation is a separate check that runs once an email is present.
            session.Tap("button: Submit");
            Assert.Contains("label: You should enter valid Email", session.Screen);
            session.Type("entry (Email)", "omar@customer.example");
            session.Type("entry (Confirm Email)", "omar@other.example");
            session.Tap("button: Submit");
            Assert.Contains("label: Email doesn't match", session.Screen);
            session.Type("entry (Confirm Email)", "omar@customer.example");
            session.Type("entry (First Name)", "Omar");
            session.Type("entry (Password)", "secret-1");
            session.Type("entry (Confirm Password)", "secret-2");
            // With the emails matching, one submit reports several problems at once, here both the
            // password mismatch and the missing last name.
            session.Tap("button: Submit");
            Assert.Contains("label: The password and confirmation password do not match.", session.Screen);
            Assert.Contains("label: Last name is required.", session.Screen);
            session.Type("entry (Last Name)", "Saleh");
            session.Type("entry (Confirm Password)", "secret-1");
            // Index 1 of this picker ends up as "2" in customer_attribute_1 below. The three typed
            // entries are stored exactly as typed in attributes 2 to 4.
            session.Pick("picker Marital Status", 1);
            session.Type("entry (Family members)", "3");
            session.Type("entry (Id number)", "1234567890");
            session.Type("entry (Profission)", "Engineer");
            session.Tap("button: Submit");
            Assert.Contains("alert: Success | Your registration is Complete | ok", session.Screen);
            Assert.Contains("page: MainPage", session.Screen);
            Assert.True(Helpers.Settings.LoggedIN);
            // Registration also signs the new customer in, saving the first and last name joined
            // by a space as the display name.
            Assert.Equal("Omar Saleh", Helpers.Settings.Name);
            var customer = session.Store.Data.Customers.Single(c => c.Email == "omar@customer.example");
            Assert.Equal("2", customer.Attributes["customer_attribute_1"]);
            Assert.Equal("3", customer.Attributes["customer_attribute_2"]);
            Assert.Equal("1234567890", customer.Attributes["customer_attribute_3"]);
            Assert.Equal("Engineer", customer.Attributes["customer_attribute_4"]);
        }

        [Fact]
        public void J13_sign_out_takes_the_guest_token_again()
        {
            using var session = new Session();
            session.SignIn();
            session.Tap("menu.png");
            session.Tap("button: Sign Out");
            Assert.Contains("button: Sign In", session.Screen);
            Assert.DoesNotContain("Sign Out", session.Screen);
            Assert.False(Helpers.Settings.LoggedIN);
            // Signing out does not leave the app without a token: the token now in Settings maps,
            // in the store, to the guest account again.
            Assert.Equal("guest@store.example", session.Store.Tokens[Helpers.Settings.Token].Email);
        }

        [Fact]
        public void J9_drawer_language_rebuilds_in_arabic_and_tells_the_store()
        {
            using var session = new Session();
            session.SignIn();
            session.Tap("menu.png");
            // Choosing the Arabic segment rebuilds the app right to left, so the drawer now opens
            // from the right and its labels and selection state are in Arabic.
            session.Tap("segment: عربي");
            Assert.Contains("rtl", session.Screen);
            session.Tap("menu.png");
            Assert.Contains("drawer (Right):", session.Screen);
            Assert.Contains("label: الرئيسية", session.Screen);
            Assert.Contains("segment: عربي (selected)", session.Screen);
            Assert.Contains("button: تسجيل الخروج", session.Screen);
            // The choice is also sent to the store, which records language id 2 for the signed-in
            // customer.
            Assert.Equal(2, session.Store.Data.Customers.Single(c => c.Email == Session.Email).LanguageId);
            // Product text fetched after the switch also comes back in Arabic, including the hire
            // button caption.
            session.Tap("label: الأفراد");
            session.Tap("images/1.jpg");
            Assert.Contains("label: عاملة تزور منزلك للتنظيف", session.Screen);
            Assert.Contains("button: احجز", session.Screen);
        }

        [Fact]
        public async Task J22_customer_attributes_come_with_their_values()
        {
            using var session = new Session();
            // Client is called directly, using the session's settings. The four attributes arrive
            // in order, and the first carries its selectable values and the dropdown control type.
            var attributes = await new Client().GetCustomerAttributes();
            Assert.Equal(new[] { "Marital status", "Family members", "Id number", "Profession" }, attributes.Select(a => a.Name));
            Assert.Equal(new[] { "Married", "Single" }, attributes[0].Values.Select(v => v.Name));
            Assert.Equal(Models.AttributeControlType.DropdownList, attributes[0].AttributeControlType);
        }
    }
}
