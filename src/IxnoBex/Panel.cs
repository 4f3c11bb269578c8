/*
 * A Panel that composites its visible children's images into one bitmap and stores it as MyImage.
 * The first paint draws the background and every visible child that has an image. Later paints
 * start from a copy of the previous image and draw only the children that are flagged or report
 * ImageRefreshed. Each child drawn has its redraw flag cleared.
 */
using System.Drawing;
using System.Windows.Forms;

namespace IxnoBex
{
    /// A container class used to hold other sweep-and-prune elements
    /// Panels draw only if there has been a change
    public class Panel : SweepPrune_Object
    {
        /// <summary>
        /// The panel registers itself with the container on construction.
        /// </summary>
        public Panel(ref SPContainer SPContainer) : base(ref SPContainer)
        {
            this.SPContainer = SPContainer;
            Panel cPanel = this;
            SPContainer.Add(ref cPanel);
        }

        public override void Draw()
        {
            // With nothing flagged, or while the container is being built, the panel calls
            // DoNotDrawChildElements on cEle and keeps its previous image.
            if (!cEle.NeedsToBeRedrawn || this.SPContainer.BuildingInProgress) { cEle.DoNotDrawChildElements(); return; }

            bool EmptyImage = _MyImage == null;
            // Copying the cached bitmap keeps earlier child drawings, so unchanged children are
            // not painted again.
            Bitmap B = EmptyImage ? new Bitmap(recSP.Width, recSP.Height) : new Bitmap(_MyImage);

            using (Graphics G = Graphics.FromImage(B))
            {
                if (EmptyImage)
                {
                    // Clear with Back Color
                    if (BackgroundImage != null) { G.DrawImage(BackgroundImage, new Point(0, 0)); }
                    else { G.FillRectangle(sbrBackColor, new RectangleF(0, 0, B.Width, B.Height)); }

                    for (int i = 0; i < cEle.lstEle.Count; i++)
                    {
                        classSweepAndPrune_Element cEleChild = cEle.lstEle.lst[i];
                        // Is the element visible
                        if (cEleChild.Visible)
                        {
                            // Does the element have an image
                            Bitmap CHB = cEleChild.MyImage;
                            if (CHB != null)
                            {
                                G.DrawImage(CHB, cEleChild.rec);
                                cEleChild.NeedsToBeRedrawn = false;
                            }
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < cEle.lstEle.Count; i++)
                    {
                        classSweepAndPrune_Element cEleChild = cEle.lstEle.lst[i];
                        // Is the element visible
                        if (cEleChild.Visible && (cEleChild.NeedsToBeRedrawn || cEleChild.ImageRefreshed))
                        {
                            // Does the element have an image
                            Bitmap CHB = cEleChild.MyImage;
                            if (CHB != null)
                            {
                                G.DrawImage(CHB, cEleChild.rec);
                                cEleChild.NeedsToBeRedrawn = false;
                            }
                        }
                    }
                }
            }

            // With BackTransSPContainer set, every pixel equal to BackColor becomes transparent
            // before the bitmap is stored.
            if (BackTransSPContainer) { B.MakeTransparent(BackColor); }
            cEle.NeedsToBeRedrawn = false;
            MyImage = B;
        }
    }
}
