/*
 * Point helpers: a containment test forwarded to Math3.classMath3 (left/top edges inside,
 * right/bottom outside) and component-wise addition of two points.
 */
using System.Drawing;

namespace IxnoBex
{
    public static class classSPMath
    {
        public static bool PointIsInsideARectangle(Point pt, Rectangle rec)
        {
            return Math3.classMath3.PointIsInsideARectangle(pt, rec);
        }

        public static Point AddTwoPoints(Point ptA, Point ptB)
        {
            return new Point(ptA.X + ptB.X, ptA.Y + ptB.Y);
        }
    }
}
