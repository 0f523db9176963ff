/*
 * Plain data holders with public fields and no behaviour: a container holding transect records and
 * a combined file name, a per-transect record of source file, item, type, start and end points and
 * bottom level, and a point record with three coordinates plus a value.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using DHI.PFS;

namespace UASXYZConverter
{
    public class UASDataClass
    {
        public string pfsfileName;
        public string className;

        public int number_of_transects;
        /// <summary>
        /// Not initialized here, so it stays null until a caller assigns a list.
        /// </summary>
        public List<UASTransectClass> transectList;
        public string file_name_combined;
   }


   public class UASTransectClass
    {
        public int transectNumber;
        public string file_name_dfs;
        public int item_number;
        public int type;
        public double start_point_x;
        public double start_point_y;
        public double end_point_x;
        public double end_point_y;
        public float bottom_level;
        public string file_name_xyz;
    }

    public class XYZClass
    {
        public double x;
        public double y;
        public double z;
        public double value;
    }
}
