using DHI.DFS;

namespace UASXYZConverter
{
    /// <summary>
    /// The spatial axis of one dfs item: nPointsX cells DX apart, and nPointsY layers DY apart
    /// (1 for a dfs1 file).
    /// </summary>
    public class DfsItemInfo
    {
        public int nPointsX;
        public int nPointsY;
        public float DX;
        public float DY;
    }

    /// <summary>
    /// Reads a dfs1/dfs2 file: its origin, its orientation from the custom block, its items and
    /// their values at a time step.
    /// </summary>
    public class DfsUtilities
    {
        private DfsFile _dfsFile;
        private m21CustomBlock _customBlock;

        public double Easting;
        public double Northing;
        public DfsItemInfo[] Items;

        /// <summary>
        /// The grid's orientation in degrees, the ori of the custom block.
        /// </summary>
        public double GridOrientation
        {
            get { return _customBlock.ori; }
        }

        public void ReadDfsFile(string fileName)
        {
            _dfsFile = DfsFile.Open(fileName);
            Easting = _dfsFile.X0;
            Northing = _dfsFile.Y0;
            float[] block = _dfsFile.CustomBlock;
            _customBlock = new m21CustomBlock { ori = block[0], f1 = block[1], f2 = block[2], f3 = block[3], f4 = block[4], f5 = block[5], f6 = block[6] };
            Items = new DfsItemInfo[_dfsFile.ItemCount];
            for (int i = 0; i < Items.Length; i++)
            {
                Items[i] = new DfsItemInfo { nPointsX = _dfsFile.NX, nPointsY = _dfsFile.NY, DX = _dfsFile.DX, DY = _dfsFile.DY };
            }
        }

        /// <summary>
        /// The values of item itemNumber (the same index as Items) at timeStep, nPointsX *
        /// nPointsY of them with x varying fastest.
        /// </summary>
        public void ReadDynData(int timeStep, int itemNumber, out float[] data, out double time)
        {
            data = _dfsFile.ReadItemTimeStep(timeStep, itemNumber, out time);
        }
    }
}
