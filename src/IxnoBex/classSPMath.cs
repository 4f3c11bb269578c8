using System.Drawing;

namespace IxnoBex
{
    public static class classSPMath
    {
        public static bool PointIsInsideARectangle(Point pt, Rectangle rec)
        {
            return pt.X >= rec.Left && pt.X <= rec.Right && pt.Y >= rec.Top && pt.Y <= rec.Bottom;
        }

        public static Point AddTwoPoints(Point ptA, Point ptB)
        {
            return new Point(ptA.X + ptB.X, ptA.Y + ptB.Y);
        }
    }
}
