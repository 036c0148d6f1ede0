// Stand-in for the phone: reads one command a line from stdin and prints the screen after each.
using PhoneHost;

var phone = new Phone();
Console.WriteLine(phone.Start());
string line;
while ((line = Console.ReadLine()) != null)
{
    if (line.Trim() == "quit")
        break;
    Console.WriteLine(phone.Execute(line));
}
phone.Stop();
