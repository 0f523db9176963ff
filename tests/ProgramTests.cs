/*
 * Runs the program's entry point with given arguments and checks what it prints: the usage line
 * for any count but one, and the message of a setup error.
 */
using System;
using System.IO;
using Xunit;

namespace UASXYZConverter.Tests
{
    public class ProgramTests
    {
        /// <summary>
        /// Console.Out is restored in finally, so a Main that throws does not leave later tests
        /// writing into this StringWriter.
        /// </summary>
        private static string Start(params string[] args)
        {
            var output = new StringWriter();
            TextWriter console = Console.Out;
            Console.SetOut(output);
            try
            {
                typeof(PFSUtil).Assembly.EntryPoint.Invoke(null, new object[] { args });
            }
            finally
            {
                Console.SetOut(console);
            }
            return output.ToString();
        }

        [Fact]
        public void NoArgumentOrTwoPrintsUsage()
        {
            const string usage = "To run UASXYZConverter, type UASXYZConverter yourpfsfile.pfs";
            Assert.Equal(usage, Start().Trim());
            Assert.Equal(usage, Start("a.pfs", "b.pfs").Trim());
        }

        [Fact]
        public void BadSetupIsReportedOnTheConsole()
        {
            var folder = new TestFolder();
            string setup = folder.Setup(folder.Transect("t.dfs1", 1).Replace("type = 1", "type = one"));

            // Int parsing of "one" fails, and the expected output names the section and keyword
            // being read.
            Assert.Equal("Error running UASXYZConverter: FATAL ERROR: reading Section: TRANSECT 1, type", Start(setup).Trim());
        }
    }
}
