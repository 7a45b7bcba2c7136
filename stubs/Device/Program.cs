// The phone stand-in's start: `dotnet run --project stubs/Device`, then one command per line
// (see README). CRM_DATA_DIR chooses the app's data folder; CRM_SERVICE_URL the server.
using System;
using Phone;

var phone = new PhoneDevice();
Console.WriteLine(phone.Start());
string line;
while ((line = Console.ReadLine()) != null)
{
    if (line.Trim() == "quit")
        break;
    Console.WriteLine("> " + line.Trim());
    Console.WriteLine(phone.Send(line));
}
