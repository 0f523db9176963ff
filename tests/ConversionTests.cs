/*
 * Each test writes dfs text files whose single item holds 1, 2, 3, ... in x-fastest order with
 * origin (1000, 2000), DX 10 and DY 2, builds a setup from transects, runs it through
 * TestFolder.Run and compares the xyz rows that the run writes. The expected rows show which cell
 * and layer each value must come from. In a dfs2 the values 1..nx of the first row form layer 0
 * and the next nx form layer 1.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace UASXYZConverter.Tests
{
    /// <summary>Each transect kind on a grid whose data is 1, 2, 3, ..., run as the program runs a setup.</summary>
    public class ConversionTests
    {
        /// <summary>
        /// Compares row counts, then column counts, then each value to six decimal places. The
        /// rounded expected values of the diagonal cases therefore pass.
        /// </summary>
        private static void AssertRows(double[][] expected, double[][] actual)
        {
            Assert.Equal(expected.Length, actual.Length);
            for (int i = 0; i < expected.Length; i++)
            {
                Assert.Equal(expected[i].Length, actual[i].Length);
                for (int j = 0; j < expected[i].Length; j++)
                {
                    Assert.Equal(expected[i][j], actual[i][j], 6);
                }
            }
        }

        [Fact]
        public void Type0Dfs1FollowsTheStartToEndLine()
        {
            var folder = new TestFolder();
            folder.Dfs("t.dfs1", 90, 3, 1);
            folder.Run(folder.Setup(folder.Transect("t.dfs1", 0, "start_point = 0, 0\nend_point = 3, 4")));

            // The unit step along (0,0)→(3,4) is (0.6, 0.8), so the cells 10 apart land at (0,0),
            // (6,8) and (12,16).
            AssertRows(new[] { new double[] { 0, 0, 1 }, new double[] { 6, 8, 2 }, new double[] { 12, 16, 3 } }, folder.Rows("t.xyz"));
        }

        [Theory]
        [InlineData("|{0}|")]
        [InlineData("'|{0}|'")] // the name read keeps its bars
        public void Type0Dfs2CountsLayersUpFromTheBottom(string dfsName)
        {
            var folder = new TestFolder();
            folder.Dfs("t.dfs2", 90, 2, 2);
            string setup = folder.Setup(folder.Transect("t.dfs2", 0, "start_point = 0, 0\nend_point = 3, 4\nbottom_level = -10"));
            File.WriteAllText(setup, File.ReadAllText(setup).Replace("|" + folder.File("t.dfs2") + "|", string.Format(dfsName, folder.File("t.dfs2"))));
            folder.Run(setup);

            // With bottom_level -10 and DY 2, layer j sits at -10 + (j + 1) * 2: layer 0 (values
            // 1, 2) at -8 and layer 1 (values 3, 4) at -6. Each point lists its upper layer first.
            AssertRows(new[] { new double[] { 0, 0, -6, 3 }, new double[] { 0, 0, -8, 1 }, new double[] { 6, 8, -6, 4 }, new double[] { 6, 8, -8, 2 } },
                folder.Rows("t.xyz"));
        }

        [Theory]
        [InlineData(90, 1010, 2000)]
        [InlineData(0, 1000, 2010)]
        [InlineData(-90, 990, 2000)]
        [InlineData(135, 1007.0710678, 1992.9289322)]
        [InlineData(-225, 1007.0710678, 1992.9289322)]
        [InlineData(45, 1007.0710678, 2007.0710678)]
        [InlineData(-315, 1007.0710678, 2007.0710678)]
        public void Type1Dfs1FollowsTheGridOrientation(int orientation, double x, double y)
        {
            var folder = new TestFolder();
            folder.Dfs("t.dfs1", orientation, 2, 1);
            folder.Run(folder.Setup(folder.Transect("t.dfs1", 1)));

            // The step from the origin is (10 sin θ, 10 cos θ) for orientation θ, so 90 gives
            // (1010, 2000). 135 and its equal -225 both give (1007.07, 1992.93).
            AssertRows(new[] { new double[] { 1000, 2000, 1 }, new[] { x, y, 2 } }, folder.Rows("t.xyz"));
        }

        [Fact]
        public void Type1Dfs2CountsLayersDownFromZero()
        {
            var folder = new TestFolder();
            folder.Dfs("t.dfs2", -225, 2, 2);
            folder.Run(folder.Setup(folder.Transect("t.dfs2", 1)));

            // Here layer j sits at -j * 2, so value 3 (layer 1) is at -2 and value 1 (layer 0) is
            // at 0.
            AssertRows(new[] { new double[] { 1000, 2000, -2, 3 }, new double[] { 1000, 2000, 0, 1 }, new[] { 1007.0710678, 1992.9289322, -2, 4 }, new[] { 1007.0710678, 1992.9289322, 0, 2 } },
                folder.Rows("t.xyz"));
        }

        [Fact]
        public void CombinedFileHoldsAllPointsInOrderWithZOnceADfs2IsSeen()
        {
            var folder = new TestFolder();
            folder.Dfs("a.dfs1", 90, 2, 1);
            folder.Dfs("b.dfs2", 90, 1, 2);
            folder.Run(folder.Setup(folder.Transect("a.dfs1", 1), folder.Transect("b.dfs2", 1)));

            AssertRows(new[] { new double[] { 1000, 2000, 1 }, new double[] { 1010, 2000, 2 } }, folder.Rows("a.xyz"));
            // The dfs1 rows, written before the dfs2 is read, still appear in the combined file
            // with z 0. They are followed by the dfs2 rows, deeper layer first.
            AssertRows(new[] { new double[] { 1000, 2000, 0, 1 }, new double[] { 1010, 2000, 0, 2 }, new double[] { 1000, 2000, -2, 2 }, new double[] { 1000, 2000, 0, 1 } },
                folder.Rows("combined.xyz"));
        }

        [Fact]
        public void LogAndProgressFilesFollowTheRun()
        {
            var folder = new TestFolder();
            folder.Dfs("t.dfs1", 90, 2, 1);
            folder.Run(folder.Setup(folder.Transect("t.dfs1", 1)));

            string log = File.ReadAllText(folder.File("setup.log"));
            foreach (string step in new[] { "Target: UASXYZConversion", "number_of_transects : 1", "Processing Transect: 1", "Reading dynamic data: 2 points in total", "Normal run completion" })
            {
                Assert.Contains(step, log);
            }
            // The progress file sits next to the setup and is named after it. It is expected to
            // hold exactly these lines, with PROGRE running from 0 to 1000 per transect and 1000
            // repeated at completion.
            Assert.Equal(new[] { "MESSAG Loading setup", "SIGNAL UASXYZConversion", "MESSAG Initializing setup", "MESSAG Preparing setup", "MESSAG Conversion running",
                    "MESLBL Transect number", "PROGRE 0", "MESSAG 1 / 1", "PROGRE 1000", "MESSAG Finalizing", "MESSAG Simulation Completed", "PROGRE 1000", "SIGNAL APVFinish" },
                File.ReadAllLines(folder.File("setup._spi_")));
        }
    }
}
