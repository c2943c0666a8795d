// Stand-in for the Plugin.Toast library (not served here): a phone shows the toast over the app;
// this writes its message on a line of its own to standard output, the phone stand-in's screen.
using System;
using Plugin.Toast.Abstractions;

namespace Plugin.Toast.Abstractions
{
    public enum ToastLength { Short, Long }
}

namespace Plugin.Toast
{
    public class CrossToastPopUp
    {
        public static CrossToastPopUp Current { get; } = new CrossToastPopUp();

        public void ShowToastMessage(string message, ToastLength length)
        {
            Console.WriteLine(message);
        }
    }
}
