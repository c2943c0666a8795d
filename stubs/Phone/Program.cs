// Starts the app on the phone stand-in, prints its screen, then does one command a line of standard input.
using System;

var phone = new Phone.Handset();
phone.PrintScreen();
string command;
while ((command = Console.ReadLine()) != null && phone.Do(command))
{
}
