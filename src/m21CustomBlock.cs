/*
 * Declares a value type grouping seven float fields, the first named ori.
 */
namespace UASXYZConverter
{
    public struct m21CustomBlock
    {
        public float ori;
        public float f1;
        public float f2;
        public float f3;
        public float f4;
        public float f5;
        public float f6;
    }
}
