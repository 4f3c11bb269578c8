using System.Drawing;

namespace FileDialog_GUI
{
    public class classAnchor
    {
        /// <summary>
        /// Enumeration of anchor points a FileDialog GUI region can have.  The anchors value is set relative to some point on the form.
        /// </summary>
        public enum enuAnchorPoints {TopLeft, Top, TopRight, Right, BottomRight, Bottom, BottomLeft, Left, _num};
        /// <summary>
        /// TopLeft leaves the anchor at (0,0), so ptRelToAnchorPoint is then the absolute position.
        /// </summary>
        public enuAnchorPoints eAnchorPoint = enuAnchorPoints.TopLeft;
        public Point ptRelToAnchorPoint = new Point(0, 0);
    }
}
