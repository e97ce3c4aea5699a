/*
 * A mutable 2D point of x and y; neither constructor sets valid, so it starts false.
 */
namespace TALTALOR.Common.Base
{
    public class PointVector
    {
        public bool valid;
        public double x;
        public double y;
        public PointVector()
        {
            this.x = 0.0;
            this.y = 0.0;
        }

        public PointVector(double x,double y)
        {
            this.x = x;
            this.y = y;
        }
    }
}
