// Part of the host that plays the phone: starts the app as a phone would, plays the platform's
// part in navigation and alerts, and takes the commands of shared/jobs.md, one line at a time,
// answering with what was printed and the screen once the app has settled.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using Plugin.Media;
using Syncfusion.ListView.XForms;
using Syncfusion.SfCalendar.XForms;
using Syncfusion.XForms.Buttons;
using Syncfusion.XForms.PopupLayout;
using Welvitia.Helpers;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Xamarin.Forms.Internals;

namespace Welvitia.Host
{
    public sealed class PhoneOptions
    {
        public string StoreUrl { get; set; }
        public string Mail { get; set; }
        public Location Location { get; set; }
        public bool Offline { get; set; }
        public string DataDir { get; set; } = "phone-data";
        /// <summary>A certificate file the phone trusts, as one installed on it.</summary>
        public string Trust { get; set; }
    }

    public sealed class Phone : IDisposable
    {
        static readonly TimeSpan SettleLimit = TimeSpan.FromSeconds(60);
        readonly UiThread ui = new UiThread();
        readonly StringBuilder output = new StringBuilder();
        readonly HashSet<VisualElement> focusHooked = new HashSet<VisualElement>();
        Screen screen;
        Page shown;
        VisualElement focused;

        public Phone(PhoneOptions options)
        {
            Directory.CreateDirectory(options.DataDir);
            Preferences.StorageFile = Path.Combine(options.DataDir, "preferences.json");
            Connectivity.NetworkAccess = options.Offline ? NetworkAccess.None : NetworkAccess.Internet;
            Geolocation.DeviceLocation = options.Location;
            if (options.StoreUrl != null)
            {
                Settings.StoreUrl = options.StoreUrl;
            }
            if (options.Mail != null)
            {
                var colon = options.Mail.LastIndexOf(':');
                Settings.SmtpHost = options.Mail.Substring(0, colon);
                Settings.SmtpPort = int.Parse(options.Mail.Substring(colon + 1), CultureInfo.InvariantCulture);
            }
            var trusted = options.Trust == null ? null : X509CertificateLoader.LoadCertificateFromFile(options.Trust);
            ServicePointManager.ServerCertificateValidationCallback = (sender, certificate, chain, errors) =>
                errors == SslPolicyErrors.None
                || trusted != null && certificate != null && certificate.GetCertHashString() == trusted.GetCertHashString();

            var platform = new PlatformServices(ui, Print, Path.Combine(options.DataDir, "app-store"));
            Device.PlatformServices = platform;
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.RegisterSingleton<ISystemResourcesProvider>(platform);
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, OnAlert);
        }

        public bool Crashed { get; private set; }

        public bool Quit { get; private set; }

        /// <summary>
        /// Creates the app as a phone does and answers with its first screen.
        /// </summary>
        public string Start() => OnUi(() => new App());

        /// <summary>
        /// Runs one command line and answers with what it printed and the settled screen.
        /// </summary>
        public string Run(string line)
        {
            var words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                return "";
            }
            if (words[0] == "quit")
            {
                Quit = true;
                return "";
            }
            try
            {
                var command = Parse(words);
                return OnUi(command);
            }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is InvalidOperationException)
            {
                return "host: " + e.Message + Environment.NewLine;
            }
        }

        public void Dispose()
        {
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
        }

        Action Parse(string[] words)
        {
            string Arg(int i) => words.Length > i ? words[i] : throw new ArgumentException("'" + words[0] + "' wants more words");
            switch (words[0])
            {
                case "tap":
                    var tapped = Find(Arg(1));
                    return () => Tap(tapped);
                case "type":
                    var field = Find<InputView>(Arg(1));
                    var text = words.Length > 2 ? words[2] : "";
                    return () => field.Text = text;
                case "enter":
                    var entry = Find<Entry>(Arg(1));
                    return () => entry.SendCompleted();
                case "pick":
                    var picker = Find<Picker>(Arg(1));
                    var index = int.Parse(Arg(2), CultureInfo.InvariantCulture);
                    return () => picker.SelectedIndex = index;
                case "date":
                    var day = DateTime.ParseExact(Arg(1), "yyyy-MM-dd", CultureInfo.InvariantCulture);
                    var calendar = SfPopupLayout.Current?.PopupView.Content is Layout<View> popup
                        ? popup.Children.OfType<SfCalendar>().FirstOrDefault() : null;
                    if (calendar == null)
                    {
                        throw new InvalidOperationException("no calendar is open");
                    }
                    return () =>
                    {
                        if (!calendar.SendTapped(day))
                        {
                            Print("host: " + Arg(1) + " cannot be tapped");
                        }
                    };
                case "hold":
                    var map = Find<Map>(Arg(1));
                    var rest = Arg(2).Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    var point = new Xamarin.Forms.GoogleMaps.Position(
                        double.Parse(rest[0], CultureInfo.InvariantCulture), double.Parse(rest[1], CultureInfo.InvariantCulture));
                    return () => map.SendMapLongClicked(point);
                case "refresh":
                    var list = Find<Xamarin.Forms.ListView>(Arg(1));
                    return () =>
                    {
                        list.IsRefreshing = true;
                        list.SendRefreshing();
                    };
                case "back":
                    return () => Application.Current.MainPage.SendBackButtonPressed();
                case "photo":
                    if (!CrossMedia.Current.IsPickerOpen)
                    {
                        throw new InvalidOperationException("no photo picker is open");
                    }
                    var path = Arg(1) == "none" ? null : Path.GetFullPath(Arg(1) + (words.Length > 2 ? " " + words[2] : ""));
                    return () => CrossMedia.Current.AnswerPicker(path);
                default:
                    throw new ArgumentException("unknown command " + words[0]);
            }
        }

        Target Find(string number)
        {
            var n = int.Parse(number, CultureInfo.InvariantCulture);
            if (screen == null || n < 1 || n > screen.Targets.Count)
            {
                throw new ArgumentException("no view [" + number + "] on the screen");
            }
            return screen.Targets[n - 1];
        }

        T Find<T>(string number) where T : class =>
            Find(number).View as T ?? throw new ArgumentException("[" + number + "] is not a " + typeof(T).Name);

        void Tap(Target target)
        {
            switch (target.View)
            {
                case Button button:
                    button.SendClicked();
                    break;
                case SfListView list:
                    list.SendItemTapped(target.Item);
                    break;
                case Xamarin.Forms.ListView list when target.Index >= 0:
                    list.NotifyRowTapped(target.Index, (Cell)target.Item);
                    break;
                case SfSegmentedControl segments:
                    segments.SelectedIndex = target.Index;
                    break;
                case SfCheckBox check:
                    // A tap turns a checked box off and any other state, null included, on.
                    check.IsChecked = check.IsChecked != true;
                    break;
                case InputView input:
                    SetFocus(input, true);
                    break;
                case View view:
                    foreach (var recognizer in view.GestureRecognizers.OfType<TapGestureRecognizer>())
                    {
                        recognizer.SendTapped(view);
                    }
                    break;
            }
        }

        /// <summary>
        /// Runs work on the UI thread, then lets the app settle and draws the screen.
        /// </summary>
        string OnUi(Action work)
        {
            var previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(ui);
            ui.ThreadId = Environment.CurrentManagedThreadId;
            try
            {
                Safely(work);
                var deadline = DateTime.UtcNow + SettleLimit;
                // Unlike a phone, which keeps running, the app only runs between commands. Queued
                // work is drained until the queue is idle, a photo picker waits for an answer, or
                // 60 seconds pass, and then the screen is drawn; a crash stops all further work.
                while (!Crashed)
                {
                    var moved = false;
                    Safely(() => moved = ShowCurrentPage());
                    if (moved)
                    {
                        continue;
                    }
                    if (ui.TryTake(out var next, TimeSpan.Zero))
                    {
                        Safely(next);
                        continue;
                    }
                    if (ui.IsIdle || CrossMedia.Current.IsPickerOpen)
                    {
                        break;
                    }
                    var left = deadline - DateTime.UtcNow;
                    if (left <= TimeSpan.Zero || !ui.TryTake(out next, left))
                    {
                        Print("host: the app has not settled");
                        break;
                    }
                    Safely(next);
                }
                if (!Crashed && Application.Current?.MainPage != null)
                {
                    screen = Screen.Draw(shown, HookFocus);
                    output.Append(screen);
                }
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previous);
            }
            var answer = output.ToString();
            output.Clear();
            return answer;
        }

        void Safely(Action work)
        {
            try
            {
                work();
            }
            catch (Exception e)
            {
                Print("crash: " + e);
                Crashed = true;
            }
        }

        void Print(string line) => output.AppendLine(line);

        /// <summary>
        /// As a phone does when the navigation stack or the main page changes: the page that
        /// leaves gets its disappearing, the page that shows gets its appearing.
        /// </summary>
        bool ShowCurrentPage()
        {
            var root = Application.Current.MainPage;
            // A phone's renderer marks a page as platform-enabled when it shows it; with no
            // renderer, the host sets the flag on the root here and on the new top page below.
            root.IsPlatformEnabled = true;
            var top = root is NavigationPage navigation ? navigation.CurrentPage : root;
            if (top == shown)
            {
                return false;
            }
            var left = shown;
            shown = top;
            left?.SendDisappearing();
            top.IsPlatformEnabled = true;
            top.SendAppearing();
            return true;
        }

        void OnAlert(Page sender, AlertArguments alert)
        {
            // A phone shows the alert and waits for a tap. Here it is answered at once with its
            // cancel button, or with accept when there is no cancel, and the result is true only
            // in that second case, so an alert with both buttons always gives false.
            var button = alert.Cancel ?? alert.Accept;
            Print($"alert: {alert.Title} | {alert.Message} | {button}");
            alert.SetResult(button == alert.Accept);
        }

        /// <summary>
        /// Answers an entry's focus requests as a phone's renderer does.
        /// </summary>
        void HookFocus(VisualElement view)
        {
            if (focusHooked.Add(view))
            {
                view.FocusChangeRequested += (sender, request) =>
                {
                    SetFocus((VisualElement)sender, request.Focus);
                    request.Result = true;
                };
            }
        }

        void SetFocus(VisualElement view, bool focus)
        {
            if (focus && focused != null && focused != view)
            {
                SetFocus(focused, false);
            }
            focused = focus ? view : focused == view ? null : focused;
            // Focus is reported as a renderer would report it, with at most one view focused.
            // Focusing another view first unfocuses the old one, and unfocusing a view that is not
            // the focused one leaves the focused one as it is.
            view.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, focus);
        }
    }
}
