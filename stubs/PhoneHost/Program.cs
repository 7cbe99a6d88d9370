// Stand-in of the phone's shell: launches the app on the stand-in Phone and prints its screen; then reads
// "tap <list> <index>" and "back" lines, and prints the screen after each; at the end of input it goes back
// until the app closes.
using System;
using Microsoft.Phone;

var phone = new Phone(Console.Out);
phone.Launch(() => new lookbookdotnu.App());
Console.Write(phone.Screen());
string line;
while (phone.Running && (line = Console.ReadLine()) != null)
{
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    Console.WriteLine("> " + line);
    if (words.Length == 3 && words[0] == "tap") phone.Tap(words[1], int.Parse(words[2]));
    else if (words.Length == 1 && words[0] == "back") phone.Back();
    else continue;
    if (phone.Running) Console.Write(phone.Screen());
}
while (phone.Running) phone.Back();
Console.WriteLine("closed");
