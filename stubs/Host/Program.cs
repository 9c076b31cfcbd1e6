// The host that plays the phone: starts the app, prints each screen as text and reads taps as
// typed commands (see shared/jobs.md). No phone platform runs here, so this stands in for one.
using System;
using System.Globalization;
using Welvitia.Host;
using Xamarin.Essentials;

var options = new PhoneOptions();
for (var i = 0; i < args.Length; i++)
{
    string Value() => i + 1 < args.Length ? args[++i] : throw new ArgumentException(args[i] + " wants a value");
    switch (args[i])
    {
        case "--store": options.StoreUrl = Value(); break;
        case "--mail": options.Mail = Value(); break;
        case "--data": options.DataDir = Value(); break;
        case "--trust": options.Trust = Value(); break;
        case "--offline": options.Offline = true; break;
        case "--location":
            var parts = Value().Split(',');
            options.Location = parts[0] == "none" ? null
                : new Location(double.Parse(parts[0], CultureInfo.InvariantCulture), double.Parse(parts[1], CultureInfo.InvariantCulture));
            break;
        default:
            Console.Error.WriteLine("unknown option " + args[i]);
            return 2;
    }
}

using var phone = new Phone(options);
Console.Write(phone.Start());
string line;
while (!phone.Crashed && !phone.Quit && (line = Console.ReadLine()) != null)
{
    Console.Write(phone.Run(line));
}
return phone.Crashed ? 1 : 0;
