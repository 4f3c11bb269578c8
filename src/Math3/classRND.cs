using System;
using System.Drawing;

namespace Math3
{
    public static class classRND
    {
        static Random rnd = new Random();

        /// <summary>
        /// random integer from intMin up to (not including) intMax; intMin when intMax is not above intMin
        /// </summary>
        public static int Get_Int(int intMin, int intMax)
        {
            if (intMax <= intMin) return intMin;
            return rnd.Next(intMin, intMax);
        }

        /// <summary>
        /// random opaque colour
        /// </summary>
        public static Color Get_Color()
        {
            return Color.FromArgb(255, rnd.Next(256), rnd.Next(256), rnd.Next(256));
        }
    }
}
