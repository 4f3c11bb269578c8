using System;
using System.Drawing;

namespace IxnoBex
{
    /// a point given by its angle (radians) and its distance from the origin
    public class classRadialCoordinate
    {
        public double dblAngle = 0;
        public int intRadius = 0;

        public classRadialCoordinate(double dblAngle, int intRadius)
        {
            this.dblAngle = dblAngle;
            this.intRadius = intRadius;
        }

        public Point toPoint()
        {
            return new Point((int)Math.Round(intRadius * Math.Cos(dblAngle)), (int)Math.Round(intRadius * Math.Sin(dblAngle)));
        }
    }
}
