// The phone stand-in: the program's start. Starts the real RenvaNo app on the stand-in phone and
// reads one command a line from standard input, printing the screen after each.
using System;
using Xamarin.Forms;

namespace PhoneStandIn
{
    public sealed partial class Phone
    {
        /// <summary>Starts the real RenvaNo app (see the other overload).</summary>
        public static Phone Start(string dataFolder = null, string hosts = null) =>
            Start(() => new RenvaNo.App(), dataFolder, hosts);
    }

    public static class Program
    {
        public static int Main(string[] args)
        {
            using (var phone = Phone.Start())
            {
                Console.Write(phone.Do("screen"));
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#")) continue;
                    Console.WriteLine("> " + line);
                    Console.Write(phone.Do(line));
                    if (line.Trim() == "quit") break;
                }
            }
            return 0;
        }
    }
}
