/*
 * Tests reading a setup into UASDataClass: each keyword's value, the defaults and their log lines,
 * the fatal error for a missing or malformed keyword, and that a setup written by a run reads back
 * with the same values.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace UASXYZConverter.Tests
{
    public class SetupTests
    {
        [Fact]
        public void ReadsAndLogsEveryValueWithDefaults()
        {
            var folder = new TestFolder();
            // The trailing // metres checks that a comment after values does not reach the
            // numbers.
            string setup = folder.Setup(
                folder.Transect("a.dfs2", 0, "start_point = 1.5, -2 // metres\nend_point = 3, 4\nbottom_level = -10\nfile_name_xyz = |" + folder.File("out.xyz") + "|"),
                folder.Transect("b.dfs1", 1));
            // "||" makes ToFileNamePath return null. The combined name is then expected to fall
            // back to .\combined.xyz, logged between bars with "(default)".
            File.WriteAllText(setup, File.ReadAllText(setup).Replace("|" + folder.File("combined.xyz") + "|", "||"));

            UASDataClass data = new PFSUtil(setup).ReadPFS(setup);

            Assert.Equal(2, data.number_of_transects);
            UASTransectClass first = data.transectList[0];
            Assert.Equal(new object[] { folder.File("a.dfs2"), 0, 0, 1.5, -2.0, 3.0, 4.0, -10f, folder.File("out.xyz") },
                new object[] { first.file_name_dfs, first.item_number, first.type, first.start_point_x, first.start_point_y, first.end_point_x, first.end_point_y, first.bottom_level, first.file_name_xyz });
            Assert.Equal(1, data.transectList[1].type);
            // The second transect gives no file_name_xyz, so its name is expected to be the dfs
            // name with the xyz extension.
            Assert.Equal(folder.File("b.xyz"), data.transectList[1].file_name_xyz);
            Assert.Equal(".\\combined.xyz", data.file_name_combined);
            string log = File.ReadAllText(folder.File("setup.log"));
            Assert.Contains("bottom_level: -10", log);
            Assert.Contains("file_name_xyz: " + folder.File("b.xyz") + " (default)", log);
            Assert.Contains("file_name_combined: |.\\combined.xyz| (default)", log);
        }

        /// <summary>
        /// Each case either deletes a required keyword line or, for type, replaces 0 with 0.5,
        /// which is not an integer.
        /// </summary>
        [Theory]
        [InlineData("item_number = 0\n", "", "reading Section: TRANSECT 1, item_number")]
        [InlineData("type = 0", "type = 0.5", "reading Section: TRANSECT 1, type")]
        [InlineData("start_point = 0, 0\n", "", "reading Section: TRANSECT 1, start_point")]
        [InlineData("bottom_level = -10\n", "", "reading Section: TRANSECT 1, bottom_level")]
        public void BadSetupEndsTheRun(string line, string replacement, string message)
        {
            var folder = new TestFolder();
            string setup = folder.Setup(folder.Transect("a.dfs2", 0, "start_point = 0, 0\nend_point = 3, 4\nbottom_level = -10\n"));
            File.WriteAllText(setup, File.ReadAllText(setup).Replace(line, replacement));

            // Assert.Throws needs the exact type Exception, not a subclass. The same message must
            // also reach the log, and the progress file must end with the error lines.
            var error = Assert.Throws<Exception>(() => folder.Run(setup));

            Assert.Equal("FATAL ERROR: " + message, error.Message);
            Assert.Contains(error.Message, File.ReadAllText(folder.File("setup.log")));
            string[] progress = File.ReadAllLines(folder.File("setup._spi_"));
            Assert.Equal(new[] { "MESSAG Error in conversion", "PROGRE 1000", "SIGNAL APVFinish" }, progress.Skip(progress.Length - 3));
        }

        [Fact]
        public void WrittenSetupReadsBack()
        {
            var folder = new TestFolder();
            folder.Dfs("a.dfs2", 0, 2, 2);
            folder.Dfs("b.dfs1", 90, 2, 1);
            // Values such as 0.25 and 1e6 check that numbers survive being written and parsed
            // again.
            string setup = folder.Setup(
                folder.Transect("a.dfs2", 0, "start_point = 0.25, 1e6\nend_point = -3, 4\nbottom_level = -7"),
                folder.Transect("b.dfs1", 1));

            // The run with true is expected to write a.pfs into the folder, and that file must
            // read back with every transect value equal to the original setup's.
            new PFSUtil(setup).RunAll(setup, true);

            var pfs = new PFSUtil(setup);
            UASDataClass original = pfs.ReadPFS(setup);
            UASDataClass written = pfs.ReadPFS(folder.File("a.pfs"));
            Assert.Equal(original.number_of_transects, written.number_of_transects);
            Assert.Equal(original.file_name_combined, written.file_name_combined);
            Assert.Equal(original.transectList.Count, written.transectList.Count);
            for (int i = 0; i < original.transectList.Count; i++)
            {
                UASTransectClass a = original.transectList[i], b = written.transectList[i];
                Assert.Equal(new object[] { a.transectNumber, a.file_name_dfs, a.item_number, a.type, a.start_point_x, a.start_point_y, a.end_point_x, a.end_point_y, a.bottom_level, a.file_name_xyz },
                    new object[] { b.transectNumber, b.file_name_dfs, b.item_number, b.type, b.start_point_x, b.start_point_y, b.end_point_x, b.end_point_y, b.bottom_level, b.file_name_xyz });
            }
        }
    }
}
