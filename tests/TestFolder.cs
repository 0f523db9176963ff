using System;
using System.IO;
using System.Linq;

namespace UASXYZConverter.Tests
{
    /// <summary>
    /// A fresh temporary folder for one test, with writers for a setup and for dfs files in the
    /// text layout that the dfs stand-in reads.
    /// </summary>
    public class TestFolder
    {
        public readonly string Root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

        public TestFolder()
        {
            Directory.CreateDirectory(Root);
        }

        public string File(string name)
        {
            return Path.Combine(Root, name);
        }

        /// <summary>One item whose values are 1, 2, 3, ..., origin (1000, 2000).</summary>
        public string Dfs(string name, int orientation, int nx, int ny, int dx = 10, int dy = 2)
        {
            string values = string.Join(", ", Enumerable.Range(1, nx * ny));
            System.IO.File.WriteAllText(File(name), "origin = 1000, 2000\ncustom_block = " + orientation + ", 0, 0, 0, 0, 0, 0\naxis = "
                + nx + ", " + ny + ", " + dx + ", " + dy + "\nitems = 1\ntime = 0\nvalues = " + values + "\n");
            return File(name);
        }

        /// <summary>The keywords of one transect; file_name_xyz is left to its default.</summary>
        public string Transect(string dfsName, int type, string more = "")
        {
            return "file_name_dfs = |" + File(dfsName) + "|\nitem_number = 0\ntype = " + type + "\n" + more;
        }

        public string Setup(params string[] transects)
        {
            string text = "[UAS_XYZ_Converter]\nnumber_of_transects = " + transects.Length + "\n[TRANSECTS]\n";
            for (int i = 0; i < transects.Length; i++)
            {
                text += "[TRANSECT_" + (i + 1) + "]\n" + transects[i] + "\nEndSect // TRANSECT_" + (i + 1) + "\n";
            }
            text += "EndSect\nfile_name_combined = |" + File("combined.xyz") + "|\nEndSect\n";
            System.IO.File.WriteAllText(File("setup.pfs"), text);
            return File("setup.pfs");
        }

        /// <summary>Runs the setup as the program does.</summary>
        public void Run(string setup)
        {
            new PFSUtil(setup).RunAll(setup, false);
        }

        /// <summary>The rows of an xyz file, in the culture it was written in.</summary>
        public double[][] Rows(string name)
        {
            return System.IO.File.ReadAllLines(File(name)).Select(line => line.Split(' ').Select(double.Parse).ToArray()).ToArray();
        }
    }
}
