// Starts the CRM web service stand-in: `dotnet run --project stubs/CrmService [port] [data file]`
// (port also from CRM_SERVICE_PORT; default 5080). Point the app at it with
// CRM_SERVICE_URL=http://127.0.0.1:<port>.
using System;
using System.Threading;
using CrmService;

int port = args.Length > 0 ? int.Parse(args[0])
    : int.TryParse(Environment.GetEnvironmentVariable("CRM_SERVICE_PORT"), out var p) ? p : 5080;
var dataFile = args.Length > 1 ? args[1] : CrmServer.DefaultDataFile;
using var server = new CrmServer(dataFile, port);
Console.WriteLine("CRM service stand-in listening on " + server.BaseUrl);
Thread.Sleep(Timeout.Infinite);
