/*
 * Renders a progress bar as a button-based element. Min, Max and Value keep one another in range
 * and set the element's redraw flag whenever they change. Draw builds a bitmap from the
 * background, the text, a bar sized to Value's share of the range, and the child images, then
 * stores it in MyImage.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace IxnoBex
{
    public class ProgressBar : Button
    {
        //Field
        private int intMin = 0;
        private int intMax = 0;
        private int intValue = 0;

        //Constructor
        public ProgressBar(ref SPContainer SPContainer) : base(ref SPContainer)
        {
            this.SPContainer = SPContainer;

            cEle.eSP_ObjectType = eSP_ObjectType = enuSweepPrune_ObjectType.ProgressBar;
            cEle.obj = this;
            cEle.Name = "ProgressBar";
            BackColor = Color.LightGray;
            ForeColor = Color.LimeGreen;
        }


        public int Min
        {
            get { return intMin; }
            set
            {
                if (intMin != value)
                {
                    intMin = value;
                    // Keeps Max above Min: with Min 0 and Max 10, setting Min to 10 raises Max to
                    // 11, then Value is pulled up to 10.
                    if (intMax <= intMin) Max = Min + 1;
                    if (Value < Min) Value = Min;
                    cEle.NeedsToBeRedrawn = true;
                }
            }
        }

        public int Max
        {
            get { return intMax; }
            set
            {
                if (intMax != value)
                {
                    intMax = value;
                    // Mirrors the Min rule: setting Max to 5 while Min is 5 lowers Min to 4.
                    if (Min >= Max) Min = Max - 1;
                    if (Value > Max) Value = Max;
                    cEle.NeedsToBeRedrawn = true;
                }
            }
        }

        public int Value
        {
            get { return intValue; }
            set
            {
                if (intValue != value)
                {
                    intValue = value;
                    // The clamp goes back through this setter, so an out-of-range value settles at
                    // Min or Max.
                    if (intValue < Min) Value = Min;
                    else if (Value > Max) Value = Max;
                    cEle.NeedsToBeRedrawn = true;
                }
            }
        }


        public override void Draw()
        {
            // Returns early when nothing has changed since the last render or while the container
            // is building.
            if (!cEle.NeedsToBeRedrawn || SPContainer.BuildingInProgress) return;


            double dMin = Max - Min;
            double dValue = Value - Min;
            // With Min 0, Max 200 and Value 50 the share is 0.25, so a 100 px control gets a 25 px
            // bar.
            double dPercent = dValue / dMin;
            int i_Width_Bar = (int)(Width * dPercent);

            Size sText = TextRenderer.MeasureText(Text, Font);
            Point pText = new Point(0, (recSP.Height - sText.Height) / 2);

            Color cLime = Color.FromArgb(1, 2, 3);

            Bitmap bFGImage = null;
            // No bar bitmap is made at zero width, since a Bitmap cannot be zero pixels wide.
            if (i_Width_Bar > 0)
            {
                bFGImage = new Bitmap(i_Width_Bar, recSP.Height);

                using (Graphics gFG = Graphics.FromImage(bFGImage))
                {
                    gFG.FillRectangle(new SolidBrush(cLime), new RectangleF(0, 0, bFGImage.Width, bFGImage.Height));

                    gFG.FillRectangle(sbrForeColor, new RectangleF(0, 0, i_Width_Bar, Height));
                    // This bitmap is only as wide as the bar, so text over the filled part shows
                    // black while the rest shows ForeColor from the draw below.
                    gFG.DrawString(Text, Font, Brushes.Black, pText);
                }
                bFGImage.MakeTransparent(cLime);
            }

            Bitmap bmpContol = new Bitmap(recSP.Width, recSP.Height);
            using (Graphics gControl = Graphics.FromImage(bmpContol))
            {
                gControl.FillRectangle(sbrBackColor, new RectangleF(0, 0, bmpContol.Width, bmpContol.Height));

                gControl.DrawString(Text, Font, sbrForeColor, pText);

                if (bFGImage != null) gControl.DrawImage(bFGImage, new Point(0, 0));

                // Child images go on top of the bar, and each child is marked as redrawn.
                for (int i = 0; i < cEle.lstEle.Count; i++)
                {
                    classSweepAndPrune_Element cEleChild = cEle.lstEle.lst[i];
                    Bitmap myImage = cEleChild.MyImage;
                    if (myImage != null)
                    {
                        gControl.DrawImage(myImage, cEleChild.rec);
                        cEleChild.NeedsToBeRedrawn = false;
                    }
                }
            }
            if (bFGImage != null) bFGImage.Dispose();
            if (BackTransSPContainer) bmpContol.MakeTransparent(BackColor);

            cEle.NeedsToBeRedrawn = false;
            // Clearing the flag makes later Draw calls return early until a property changes.
            MyImage = bmpContol;
        }
    }
}
