// Stand-in for the dfs file library, which no registry serves for this machine. It reads a plain
// text layout of a .dfs1/.dfs2 file instead of the binary one; every number comes from the file:
//   origin = easting, northing
//   custom_block = seven floats, orientation first
//   axis = nx, ny, dx, dy          (ny 1 for a dfs1)
//   items = number of items
//   time = t                       (then one line per item: values = nx * ny floats, x fastest)
// Only what the converter's DfsUtilities calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace DHI.DFS
{
    public class DfsFile
    {
        public double X0;
        public double Y0;
        public float[] CustomBlock;
        public int NX;
        public int NY;
        public float DX;
        public float DY;
        public int ItemCount;
        private readonly List<double> _times = new List<double>();
        private readonly List<float[][]> _steps = new List<float[][]>();

        public static DfsFile Open(string path)
        {
            var file = new DfsFile();
            var values = new List<float[]>();
            int lineNumber = 0;
            foreach (string line in File.ReadAllLines(path))
            {
                lineNumber++;
                if (line.Trim().Length == 0)
                {
                    continue;
                }
                int equals = line.IndexOf('=');
                if (equals < 0)
                {
                    throw new FormatException(path + " line " + lineNumber + ": no '='");
                }
                string key = line.Substring(0, equals).Trim();
                double[] numbers = line.Substring(equals + 1)
                    .Split(new[] { ',', ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(n => double.Parse(n, NumberStyles.Float, CultureInfo.InvariantCulture)).ToArray();
                switch (key)
                {
                    case "origin":
                        file.X0 = numbers[0];
                        file.Y0 = numbers[1];
                        break;
                    case "custom_block":
                        file.CustomBlock = numbers.Take(7).Select(n => (float)n).ToArray();
                        break;
                    case "axis":
                        file.NX = (int)numbers[0];
                        file.NY = (int)numbers[1];
                        file.DX = (float)numbers[2];
                        file.DY = (float)numbers[3];
                        break;
                    case "items":
                        file.ItemCount = (int)numbers[0];
                        break;
                    case "time":
                        file.EndStep(path, values);
                        file._times.Add(numbers[0]);
                        break;
                    case "values":
                        if (numbers.Length != file.NX * file.NY)
                        {
                            throw new FormatException(path + " line " + lineNumber + ": " + numbers.Length + " values, not nx * ny = " + file.NX * file.NY);
                        }
                        values.Add(numbers.Select(n => (float)n).ToArray());
                        break;
                    default:
                        throw new FormatException(path + " line " + lineNumber + ": unknown key " + key);
                }
            }
            file.EndStep(path, values);
            if (file.CustomBlock == null || file.CustomBlock.Length != 7)
            {
                throw new FormatException(path + ": custom_block needs seven floats");
            }
            return file;
        }

        /// <summary>The values of item (counted from 0) at time step timeStep (counted from 0).</summary>
        public float[] ReadItemTimeStep(int timeStep, int item, out double time)
        {
            time = _times[timeStep];
            return _steps[timeStep][item];
        }

        private void EndStep(string path, List<float[]> values)
        {
            if (_times.Count == _steps.Count)
            {
                return;
            }
            if (values.Count != ItemCount)
            {
                throw new FormatException(path + ": time " + _times[_times.Count - 1] + " has " + values.Count + " items, not " + ItemCount);
            }
            _steps.Add(values.ToArray());
            values.Clear();
        }
    }
}
