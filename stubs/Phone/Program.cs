// Stand-in for the phone: runs the app headless. Typed commands come in on standard input, one
// a line, and the screen goes out as text after each (see HeadlessPhone).
// Usage: dotnet run --project stubs/Phone [-- SERVER], SERVER defaulting to http://127.0.0.1:5080/
using System;

namespace Phone
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            using var phone = new HeadlessPhone(args.Length > 0 ? args[0] : "http://127.0.0.1:5080/");
            try
            {
                Console.Write(phone.Start());
                string line;
                while ((line = Console.ReadLine()) != null && line != "quit")
                    Console.Write(phone.Do(line));
                return 0;
            }
            catch (Exception crash)
            {
                Console.WriteLine("The app stopped: " + crash);
                return 1;
            }
        }
    }
}
