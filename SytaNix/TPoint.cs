/*
 * Plain pair of single-precision X and Y coordinates.
 */
namespace SytaNix
{
    internal struct TPoint
    {
        public TPoint(float X, float Y)
        {
            this.X = X;
            this.Y = Y;
        }
        public float X;
        public float Y;
    }
}
