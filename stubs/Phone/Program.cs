// The phone stand-in: the program's start. Starts the real RenvaNo app on the stand-in phone and
// reads one command a line from standard input, printing the screen after each. Commands:
//   tap TEXT | tap N    press the button, toolbar item, tab, tappable label or box, list row or
//                       map pin whose text is (else contains) TEXT, or the one numbered [N]
//   row N               tap the N-th list row (as ListView: select it and raise ItemTapped)
//   type FIELD TEXT     set an entry's/editor's/search bar's text; FIELD is its placeholder
//                       ("quoted" when it has spaces) or x:Name
//   enter FIELD         the keyboard's return key on the entry FIELD (named as for type)
//   pick FIELD ITEM     choose the picker item containing ITEM
//   back                the back key: closes the scanner or menu, else goes back as the system does
//   go URI              navigate from the current page (Prism URI)
//   scan TEXT           show TEXT to the QR camera (now open, or the next one opened)
//   offline / online    cut or restore the network
//   pull                pull to refresh the current page
//   answer TEXT         answer the next confirm or action sheet with TEXT (a button's text)
//   menu                open or close the side menu
//   wait [MS]           let time pass (1000 ms by default), then settle
//   quit                close the app
// Lines starting with # are skipped. Settings: RENVANO_DATA, RENVANO_HOSTS, RENVANO_VERSION.
using System;
using Xamarin.Forms;

namespace PhoneStandIn
{
    public sealed partial class Phone
    {
        /// <summary>Starts the real RenvaNo app (see StartWith).</summary>
        public static Phone Start(string dataFolder = null, string hosts = null) =>
            StartWith(() => new RenvaNo.App(), dataFolder, hosts);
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
