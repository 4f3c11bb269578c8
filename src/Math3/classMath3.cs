using System.Drawing;

namespace Math3
{
    public static class classMath3
    {
        #region PointIsInsideARectangle
        /// <summary>
        /// true when the point lies in the rectangle (left/top edges included, right/bottom edges excluded)
        /// </summary>
        public static bool PointIsInsideARectangle(Point pt, Rectangle rec)
        {
            return rec.Contains(pt);
        }

        public static bool PointIsInsideARectangle(Point pt, RectangleF rec)
        {
            return rec.Contains(pt);
        }
        #endregion
    }
}
