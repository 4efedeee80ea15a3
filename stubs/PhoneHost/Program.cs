// Phone stand-in: starts the app and reads the user's commands from standard input, one a line,
// printing the screen after each; it stops at "quit" or at the end of the input.
namespace PhoneHost
{
    using System;

    public static class Program
    {
        public static void Main()
        {
            using (var phone = new Phone())
            {
                Console.Write(phone.Start());
                string line;
                while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
                {
                    if (Console.IsInputRedirected)
                    {
                        Console.WriteLine("> " + line);
                    }

                    Console.Write(phone.Do(line));
                }
            }
        }
    }
}
