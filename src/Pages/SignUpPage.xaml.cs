/*
 * Builds a sign-up form from a fixed, ordered list of thirteen field descriptions, turning each
 * into an Entry or Picker kept in _controls in the same order. On submit the page reads the
 * controls back by position, so the list order in InitializeForm, the index mapping in
 * Button_Clicked and the loop range in ParseAttributes must all agree. Only the email fields are
 * checked locally; the rest is sent to the client's register call. On status 200 it logs in with
 * the same credentials, saves the customer's token, email and name in Settings and pops
 * navigation; otherwise it lists the returned errors.
 */
using Welvitia.Data;
using Welvitia.Helpers;
using Welvitia.Models;
using Welvitia.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Welvitia.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SignUpPage : ContentPage
    {
        /// <summary>
        /// Field descriptions in display order; a field's position here is the index later used to
        /// read its value.
        /// </summary>
        private List<AttributeControl> _attributes;
        /// <summary>
        /// Views in the same order as _attributes: 0-1 emails, 2-3 names, 4 the marital-status
        /// Picker, 5-7 extra entries, 8-12 city, street, phone and passwords.
        /// </summary>
        private List<View> _controls;
        private Client _client;
        public SignUpPage(Client client)
        {
            // Must exist before InitializeForm adds to it.
            _controls = new List<View>();
            _client = client;
            // Runs before InitializeForm because the Attributes layout it fills is created here.
            InitializeComponent();
            InitializeForm();

            submitBtn.Text = Settings.RTL ? "تسجيل" : "Submit";
        }



        private void InitializeForm()
        {

            // Inserting, removing or reordering entries shifts the indices Button_Clicked and
            // ParseAttributes cast and read, causing wrong values or invalid casts.
            _attributes = new List<AttributeControl>
            {
                new AttributeControl{Title=Settings.RTL? "البريد الالكتروني" : "Email",Type=AttributeControlType.TextBox,Keyboard = Keyboard.Email},
new AttributeControl{Title=Settings.RTL? "تأكيد البريد الالكتروني" : "Confirm Email",Type=AttributeControlType.TextBox,Keyboard=Keyboard.Email},
                new AttributeControl{Title=Settings.RTL? "الاسم" : "First Name",Type=AttributeControlType.TextBox,Keyboard=Keyboard.Default},
                new AttributeControl{Title=Settings.RTL? "اللقب" : "Last Name",Type=AttributeControlType.TextBox,Keyboard=Keyboard.Default},
                new AttributeControl(){Title=Settings.RTL? "الحالة الاجتماعية" : "Marital Status",Type=AttributeControlType.DropdownList,Values=new string[]{Settings.RTL? "متزوج" : "Married" ,Settings.RTL? "أعزب" : "Single"},Main=false},
                new AttributeControl{Title=Settings.RTL? "عدد أفراد الأسرة" : "Family members",Type= AttributeControlType.TextBox,Keyboard = Keyboard.Numeric,Main=false},
                new AttributeControl{Title=Settings.RTL? "رقم الهوية" : "Id number",Type= AttributeControlType.TextBox,Keyboard = Keyboard.Numeric,Main=false},
                new AttributeControl{Title=Settings.RTL? "الوظيفة" : "Profission",Type= AttributeControlType.TextBox,Keyboard = Keyboard.Default,Main=false},
                new AttributeControl{Title=Settings.RTL? "المدينة" : "City",Type=AttributeControlType.TextBox,Keyboard = Keyboard.Default},
                new AttributeControl{Title=Settings.RTL? "العنوان" : "Street address",Type=AttributeControlType.TextBox,Keyboard = Keyboard.Default},
                new AttributeControl{Title=Settings.RTL? "الهاتف" : "Phone Number",Type=AttributeControlType.TextBox,Keyboard = Keyboard.Numeric},
                new AttributeControl{Title=Settings.RTL? "كلمة المرور" : "Password",Type=AttributeControlType.TextBox,Keyboard = Keyboard.Default,IsPassword = true},
                new AttributeControl{Title=Settings.RTL? "تأكيد كلمة المرور" : "Confirm Password",Type=AttributeControlType.TextBox,Keyboard = Keyboard.Default,IsPassword = true}
            };


            // Each view goes both to _controls, for reading values later, and to the Attributes
            // layout, for display.
            foreach (var attr in _attributes)
            {
                var control = AttributeToView(attr);
                _controls.Add(control);
                Attributes.Children.Add(control);
            }
        }


        /// <summary>
        /// TextBox becomes an Entry carrying the title as placeholder, the keyboard and password
        /// masking; DropdownList becomes a Picker filled with Values in order and needs Values
        /// non-null; any other type yields null.
        /// </summary>
        private static View AttributeToView(AttributeControl attr)
        {
            switch (attr.Type)
            {
                case AttributeControlType.TextBox:
                    return new Entry { Placeholder = attr.Title, Keyboard = attr.Keyboard, IsPassword = attr.IsPassword };
                case AttributeControlType.DropdownList:
                    var picker = new Picker { Title = attr.Title, HorizontalOptions = LayoutOptions.FillAndExpand };
                    foreach (var a in attr.Values)
                    {
                        picker.Items.Add(a);
                    }
                    return picker;

            }
            return null;
        }

        private async void Button_Clicked(object sender, EventArgs e)
        {
            // These checks only cover the email fields; all other validation comes back from the
            // server in reg.ErrorList. Each submit shows only its own errors.
            Errors.Children.Clear();
            // A null or empty email stops the submit before anything is sent.
            if (string.IsNullOrEmpty((_controls[0] as Entry).Text))
            {
                Errors.Children.Add(new Label { TextColor = Color.Red, Text = "You should enter valid Email" });
                return;
            }
            if ((_controls[0] as Entry).Text != (_controls[1] as Entry).Text)
            {
                Errors.Children.Add(new Label { TextColor = Color.Red, Text = "Email doesn't match" });
                return;
            }

            // Indices 4-7 are skipped here; ParseAttributes sends them as form values.
            RegisterQuery regQuery = new RegisterQuery
            {
                Email = (_controls[0] as Entry).Text,
                FirstName = (_controls[2] as Entry).Text,
                LastName = (_controls[3] as Entry).Text,
                City = (_controls[8] as Entry).Text,
                StreetAddress = (_controls[9] as Entry).Text,
                Phone = (_controls[10] as Entry).Text,
                Password = (_controls[11] as Entry).Text,
                ConfirmPassword = (_controls[12] as Entry).Text
            };

            var att = ParseAttributes();

            regQuery.FormValue = att.ToArray();

            // Awaited so the status code and error list are ready for the branch below.
            RegisterationResponse reg = await _client.RegisterAsync(regQuery);

            // Only exactly 200 counts as success; any other code shows the server's error list.
            if (reg.StatusCode == 200)
            {
                await Application.Current.MainPage.DisplayAlert("Success", "Your registration is Complete", "ok");
                // Logs in with the credentials just registered so the new account is signed in
                // right away.
                Customer customer = await _client.LoginAsync(regQuery.Email, regQuery.Password);
                Settings.LoggedIN = true;
                Settings.Token = customer.Token;
                Settings.Email = customer.Email;
                // First and last name joined by one space; a null part leaves only the space
                // beside the other.
                Settings.Name = customer.FirstName + " " + customer.LastName;

                await NavigationService.PopTwice();
            }
            else
            {
                foreach (string str in reg.ErrorList)
                {
                    Errors.Children.Add(new Label { TextColor = Color.Red, Text = str });
                }
            }
        }
        /// <summary>
        /// Maps controls 4-7 to keys customer_attribute_1 to customer_attribute_4 via index = i -
        /// 3. Example: i = 4 gives index 1, the Picker; choosing "Married" (position 0) sends "1",
        /// "Single" sends "2", and no selection leaves Value unset. For i = 5 to 7 the Entry text
        /// is sent as is, possibly null.
        /// </summary>
        List<FormValue> ParseAttributes()
        {
            List<FormValue> formvalues = new List<FormValue>();
            for (int i = 4; i < 8; i++)
            {
                var index = i - 3;
                FormValue f = new FormValue { Key = "customer_attribute_" + index };

                if (index == 1)
                {//Drop down list
                    var view = (Picker)_controls[i];
                    if (view.SelectedIndex > -1)
                    {
                        // One-based value: picker position plus one.
                        f.Value = (view.SelectedIndex + 1).ToString();
                    }
                }
                else
                {                   
                    var view = (Entry)_controls[i];                    
                    f.Value = view.Text;
                }

                formvalues.Add(f);
            }
            return formvalues;

        }
    }
}
