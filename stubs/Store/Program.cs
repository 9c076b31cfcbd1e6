// The store web service stand-in: `dotnet run --project stubs/Store -- PORT [DATAFILE [STATEFILE]]`.
using System;
using Welvitia.Store;

var port = args.Length > 0 ? args[0] : "5080";
var dataFile = args.Length > 1 ? args[1] : System.IO.Path.Combine(AppContext.BaseDirectory, "store-data.json");
var stateFile = args.Length > 2 ? args[2] : null;
var app = StoreServer.Create(dataFile, stateFile, "http://127.0.0.1:" + port);
Console.WriteLine("store: listening on http://127.0.0.1:" + port);
app.Run();
