/*
 * Command-line entry point: a single argument is taken as the PFS setup path and run through
 * PFSUtil without writing a PFS copy, and any exception is printed to the console. Other argument
 * counts print usage.
 */
using System;
using System.Windows.Forms;

namespace UASXYZConverter
{
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {

            if (args == null | args.Length == 0)
            {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                Console.WriteLine("To run UASXYZConverter, type UASXYZConverter yourpfsfile.pfs");
                return;
            }

            if (args.Length == 1)
            {
                try
                {
                    string inputPFSFilename = args[0];
                    // Constructor and RunAll both sit in the try, so log setup, parse and
                    // conversion failures end as a console message.
                    var pfs = new PFSUtil(inputPFSFilename);
                    pfs.RunAll(inputPFSFilename, false);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Error running UASXYZConverter: " + ex.Message);
                }
            }
            else
            {
                Console.WriteLine("To run UASXYZConverter, type UASXYZConverter yourpfsfile.pfs");
            }
        }
    }
}
