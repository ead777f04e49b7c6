// The start: a stand-in for the host program. It loads IxdaVan.NET.dll, creates the application with a map
// document and opens its window; ProgIds on the command line are clicked in turn, and --exit closes it after.
//   mono IxdaVan.Host.exe [--exit] [ProgId ...]
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace IxdaVan.Host
{
    public static class Program
    {
        [STAThread]
        public static int Main(string[] args)
        {
            Application.EnableVisualStyles();
            var suite = Assembly.Load("IxdaVan.NET");
            var window = new HostWindow(new Registry(suite), new HostApplication());
            var clicked = true;
            window.Shown += (s, e) =>
            {
                foreach (var progId in args.Where(a => !a.StartsWith("--")))
                    clicked &= window.Click(progId);
                if (args.Contains("--exit")) window.Close();
            };
            Application.Run(window);
            return clicked ? 0 : 1;
        }
    }
}
