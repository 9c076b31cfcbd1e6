// The mail server stand-in: `dotnet run --project stubs/Mail -- PORT [FOLDER]`.
using System;
using System.IO;
using Welvitia.Mail;

var port = args.Length > 0 ? int.Parse(args[0]) : 2525;
var folder = args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "inbox");
var mail = MailServer.Start(port, folder);
Console.WriteLine($"mail: listening on 127.0.0.1:{port}, writing to {folder}");
await mail.Running;
