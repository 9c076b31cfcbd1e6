/*
 * Shows terms of service and an acceptance checkbox, in Arabic or English per Settings.RTL, for an
 * order whose product and form values the caller supplies. Pressing the button stops only if the
 * box is explicitly unchecked, then disables the button and asks the client to place the order.
 * The first returned error is shown and the button re-enabled; with no errors it confirms the
 * order and navigates to the main page's orders view.
 */
using Welvitia.Data;
using Welvitia.Helpers;
using Welvitia.Models;
using Welvitia.Services;
using Welvitia.Views;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Welvitia.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TOSPage : ContentPage
    {
        /// <summary>
        /// Client, product and form values are kept from the constructor until the button is
        /// pressed.
        /// </summary>
        Client client;
        Product product;
        List<FormValue> attributes;
        public TOSPage(Client client,Product product,List<FormValue> attributes)
        {
            // Runs first because checkBoxTxt, TOS and the other named views are created here.
            InitializeComponent();
            this.client = client;
            this.product = product;
            this.attributes = attributes;

            checkBoxTxt.Text = Settings.RTL ? "أوافق على الشروط والأحكام" :
                "I accept terms of service unconditionally";
            TOS.Text = Settings.RTL ? "الشروط والاحكام" + Environment.NewLine + Environment.NewLine +
                "- لا یحق للطرف الثاني تغییر المواعید او تأجیل اي من الزیارات وفي حال حدوث ذلك سوف تخصم من زیاراته دون اي تعویض" + Environment.NewLine +
                "-في حال ثبوت تعرض الخادمة للأذى الجسدي سوف یلغى العقد تلقائیا ولا یمكن استرداد اي مبالغ مدفوعة" + Environment.NewLine +
                "-یتعهد الطرف الأول بتوصیل الخادمة الى مقر سكن الطرف الثاني واستلامها من نفس الموقع بعد انقضاء عدد الساعات المتفق علیه" + Environment.NewLine +
                "- في حال تأخر وصول الخادمة لاى سبب تبدأ الساعات الخاصة بالخدمة من لحظة وصولها" + Environment.NewLine +
                "- لا توفر شركة المثال اي ادوات او مواد نظافة للخادمات" + Environment.NewLine +
                "- في حال عدم وجود عائلة في المنزل سوف تلغى الزيارة تلقائيا ولا يحق للعميل المطالبة بالمبالغ المدفوعة" 
                : "Terms and Conditions" + Environment.NewLine + Environment.NewLine +
                "- The Second Party shall not be entitled to change the dates or postpone any of the visits. In the event of such occurrence, there shall be deducted from his visits without compensation" + Environment.NewLine +
                "- In the event that the employee is exposed to physical harm, the contract will be automatically canceled and no refunds can be made" + Environment.NewLine +
                "- The first party undertakes to send the maid to the residence of the second party and to receive it from the same location after the number of hours agreed upon" + Environment.NewLine +
                "- In case of delayed arrival of the maid for any reason start hours of service from the moment of arrival" + Environment.NewLine +
                "- The company does not provide any tools or cleaner materials for maids" + Environment.NewLine +
                "- In the absence of a family at home, the visit will be canceled automatically and the customer is not entitled to claim the amounts paid";
        }

        private async void Button_Clicked(object sender, EventArgs e)
        {
            // IsChecked is nullable: only an explicit false shows the alert, while null skips the
            // check and the order proceeds.
            if (checkBox.IsChecked.HasValue)
            {
                if (!checkBox.IsChecked.Value)
                {
                    await DisplayAlert("",
                        Settings.RTL ? "من فضلك وافق على الشروط و الأحكام قبل اتمام الطلب" : "Please, accept terms of service", "OK");
                    return;
                }
            }

            // Disabled before the await so a second tap cannot send another order while the
            // request is running.
            btn.IsEnabled = false;
            // Product id and the caller's form values are passed unchanged; an empty error list
            // means success.
            List<string> errors = await client.PlaceOrder(product.Id, attributes);
            if (errors.Count > 0)
            {
                // Only the first error is displayed; the button is enabled again so the user can
                // retry.
                await Application.Current.MainPage.DisplayAlert("error", errors[0], "ok");
                btn.IsEnabled = true;
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert("success", 
                   Settings.RTL? 
                   " تم تسجيل طلبك بنجاح من فضلك ارسل صورة من ايصال التحويل فى صفحة المشتريات" 
                   : "Order is Submitted, Please confirm payment in orders page" , "ok");
                // The button stays disabled on success since the page is left.
                await NavigationService.PopToMainPage(ViewType.Orders);
            }
        }
    }
}
