/*
 * Turns the contact form into an email: a button click builds a message from the form fields and
 * sends it over SMTP using the host, port and password from settings, then shows an alert with
 * either a success note or the exception text.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Welvitia.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ContactPage : ContentPage
	{
		public ContactPage()
		{
			InitializeComponent();
		}
        void Button_Clicked(object sender, System.EventArgs e)
        {
            try
            {
                using System.Net.Mail.MailMessage emailMessage =
                    new System.Net.Mail.MailMessage();
                emailMessage.From =
                    new System.Net.Mail.MailAddress("app@contact.example");
                emailMessage.To.Add("inbox@contact.example");
                emailMessage.Subject = subject.Text;
                // The message text comes first, followed by the company, email and phone fields,
                // each on its own line.
                emailMessage.Body = body.Text + System.Environment.NewLine + "Company : " + company.Text + System.Environment.NewLine + "Email : " + email.Text + System.Environment.NewLine + "Phone : " + phone.Text;
                using System.Net.Mail.SmtpClient smtpClient =
                    new System.Net.Mail.SmtpClient(Helpers.Settings.SmtpHost);
                // With EnableSsl the connection starts plain and then switches to TLS.
                smtpClient.Port = Helpers.Settings.SmtpPort;
                smtpClient.Credentials =
                    new System.Net.NetworkCredential("app@contact.example", Helpers.Settings.SmtpPassword("app@contact.example"));
                smtpClient.EnableSsl = true;
                // Send is synchronous, so the handler returns only after the server accepts or
                // rejects the message; any failure goes to the catch.
                smtpClient.Send(emailMessage);
                DisplayAlert("", "mail Send", "Ok");
            }
            catch (Exception ex)
            {
                DisplayAlert("", ex.ToString(), "Ok");
            }
        }

    }
}
