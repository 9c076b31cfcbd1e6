// Runs the app as the start command does, in-process: the store and mail stand-ins on
// 127.0.0.1, and the host that plays the phone, driven one command at a time.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.Hosting;
using Welvitia.Host;
using Welvitia.Mail;
using Welvitia.Store;
using Xamarin.Essentials;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Welvitia.Tests
{
    public sealed class Session : IDisposable
    {
        public const string Email = "sara@customer.example", Password = "sara-password";
        readonly WebApplication storeApp;

        public Session(bool offline = false, bool withLocation = true, Session restartOf = null)
        {
            Store = restartOf?.Store ?? new StoreServer(Path.Combine(AppContext.BaseDirectory, "store-data.json"));
            if (restartOf == null)
            {
                storeApp = Store.Build("http://127.0.0.1:0");
                storeApp.Start();
            }
            StoreUrl = restartOf?.StoreUrl ?? storeApp.Urls.First() + "/";
            MailDir = Directory.CreateTempSubdirectory("welvitia-mail").FullName;
            var mailPort = FreePort();
            Mail = MailServer.Start(mailPort, MailDir);
            DataDir = restartOf?.DataDir ?? Directory.CreateTempSubdirectory("welvitia-phone").FullName;
            Phone = new Phone(new PhoneOptions
            {
                StoreUrl = StoreUrl,
                Mail = "127.0.0.1:" + mailPort,
                Trust = Mail.CertificateFile,
                Offline = offline,
                Location = withLocation ? new Location(24.7136, 46.6753) : null,
                DataDir = DataDir,
            });
            Screen = Phone.Start();
            Assert.False(Phone.Crashed, Screen);
        }

        public StoreServer Store { get; }
        public string StoreUrl { get; }
        public MailServer Mail { get; }
        public string MailDir { get; }
        public string DataDir { get; }
        public Phone Phone { get; }
        public string Screen { get; private set; }

        public string Run(string command)
        {
            Screen = Phone.Run(command);
            Assert.False(Phone.Crashed, Screen);
            return Screen;
        }

        /// <summary>The number of the view on the line holding text, or of the nearest numbered view holding that line.</summary>
        public int N(string text)
        {
            var lines = Screen.Split('\n');
            var at = Array.FindIndex(lines, l => l.Contains(text));
            Assert.True(at >= 0, $"'{text}' is not on the screen:\n{Screen}");
            var indent = int.MaxValue;
            for (var i = at; i >= 0; i--)
            {
                var depth = lines[i].Length - lines[i].TrimStart().Length;
                var number = Regex.Match(lines[i], @"^\s*\[(\d+)\]");
                if (number.Success && (i == at || depth < indent))
                {
                    return int.Parse(number.Groups[1].Value);
                }
                indent = Math.Min(indent, depth);
            }
            throw new Xunit.Sdk.XunitException($"'{text}' is in no numbered view:\n{Screen}");
        }

        public string Tap(string text) => Run("tap " + N(text));

        public string Type(string text, string typed) => Run($"type {N(text)} {typed}");

        public string Pick(string text, int item) => Run($"pick {N(text)} {item}");

        public MimeKit.MimeMessage[] Mails => Directory.GetFiles(MailDir, "*.eml").Select(f => MimeKit.MimeMessage.Load(f)).ToArray();

        /// <summary>Goes from the landing page to the main page and taps an item of its drawer.</summary>
        public void OpenFromDrawer(string item)
        {
            Tap("Individuals");
            Tap("menu.png");
            Tap(item);
        }

        /// <summary>Signs in as the seeded customer from the landing page, and ends on the main page.</summary>
        public void SignIn()
        {
            OpenFromDrawer("Sign In");
            SubmitSignIn();
            Assert.Contains("page: MainPage", Screen);
        }

        /// <summary>Fills the open sign-in page with the seeded customer's credentials and signs in.</summary>
        public void SubmitSignIn()
        {
            Type("entry (Email)", Email);
            Type("entry (Password)", Password);
            Tap("button: Sign In");
        }

        public void Dispose()
        {
            Phone.Dispose();
            Mail.Stop();
            storeApp?.StopAsync().Wait();
        }

        static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
