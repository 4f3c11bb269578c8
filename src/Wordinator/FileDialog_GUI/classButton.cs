using System.Drawing;
using System.Windows.Forms;

namespace FileDialog_GUI
{
    /// <summary>
    /// A button drawn inside a FileDialog GUI region: a directory or file of the content region, a directory or expand/collapse box
    /// of the DirTree region, or the Confirm/Cancel button of a user input region.
    /// Its bitmaps are drawn when first asked for, so they can be disposed and set to null while the button is off screen.
    /// </summary>
    public class classButton
    {
        public enum enuButtonType { Directory, File, ExpandCollapse, UserInput, _num }

        #region fields
        /// <summary>
        /// what the button stands for (the tree item of directory/file buttons)
        /// </summary>
        public object obj = null;
        /// <summary>
        /// region the button belongs to
        /// </summary>
        public classRegion cParentRegion = null;
        /// <summary>
        /// tree item of directory, file and expand/collapse buttons
        /// </summary>
        public classTreeItem cTI = null;
        public enuButtonType eButtonType = enuButtonType.File;
        /// <summary>
        /// position and size of the button within the region's whole drawing area
        /// </summary>
        public Rectangle recArea = new Rectangle();
        /// <summary>
        /// position and size of the text inside the button (the icon takes the space left of it or above it)
        /// </summary>
        public Rectangle recText = new Rectangle();
        /// <summary>
        /// where the button was last drawn on the region's bitmap
        /// </summary>
        public Point ptDraw = new Point();
        /// <summary>
        /// false while the button's look changed and it has not been drawn again onto its region
        /// </summary>
        public bool Refreshed = false;
        #endregion

        #region properties
        private string strText = "";
        public string Text
        {
            get { return strText; }
            set
            {
                if (strText != value)
                {
                    strText = value;
                    Bitmaps_Clear();
                }
            }
        }

        private bool bolToggled = false;
        /// <summary>
        /// selected
        /// </summary>
        public bool Toggled
        {
            get { return bolToggled; }
            set
            {
                if (bolToggled != value)
                {
                    bolToggled = value;
                    Bitmaps_Clear();
                    Refreshed = false;
                }
            }
        }

        private bool bolHighLight = false;
        /// <summary>
        /// the mouse is over the button
        /// </summary>
        public bool HighLight
        {
            get { return bolHighLight; }
            set
            {
                if (bolHighLight != value)
                {
                    bolHighLight = value;
                    Refreshed = false;
                }
            }
        }

        private Bitmap _bmp = null;
        public Bitmap bmp
        {
            get
            {
                if (_bmp == null) Render();
                return _bmp;
            }
            set { _bmp = value; }
        }

        private Bitmap _bmpHighlight = null;
        public Bitmap bmpHighlight
        {
            get
            {
                if (_bmpHighlight == null) Render();
                return _bmpHighlight;
            }
            set { _bmpHighlight = value; }
        }
        #endregion

        #region draw
        void Bitmaps_Clear()
        {
            if (_bmp != null) _bmp.Dispose();
            if (_bmpHighlight != null) _bmpHighlight.Dispose();
            _bmp = _bmpHighlight = null;
        }

        /// <summary>
        /// draws both bitmaps of the button
        /// </summary>
        void Render()
        {
            if (eButtonType == enuButtonType.UserInput)
            {
                classButton cMe = this;
                cParentRegion.fd_Parent.cUserInputButtonDrawer.Draw(ref cMe);
                return;
            }

            Size sz = new Size(recArea.Width > 0 ? recArea.Width : 1, recArea.Height > 0 ? recArea.Height : 1);
            Color clrFore = cParentRegion.ColorForeground;
            Color clrBack = cParentRegion.ColorBackground;
            Color clrToggled = Color.FromArgb((clrFore.R + 3 * clrBack.R) / 4, (clrFore.G + 3 * clrBack.G) / 4, (clrFore.B + 3 * clrBack.B) / 4);

            _bmp = Render(sz, Toggled ? clrToggled : clrBack, clrFore);
            _bmpHighlight = Render(sz, clrFore, clrBack);
        }

        Bitmap Render(Size sz, Color clrBack, Color clrText)
        {
            Bitmap bmpRetVal = new Bitmap(sz.Width, sz.Height);
            using (Graphics gfx = Graphics.FromImage(bmpRetVal))
            using (SolidBrush brBack = new SolidBrush(clrBack))
            using (Pen pText = new Pen(clrText))
            {
                gfx.FillRectangle(brBack, 0, 0, sz.Width, sz.Height);
                if (eButtonType == enuButtonType.ExpandCollapse)
                {
                    int intBox = (sz.Width < sz.Height ? sz.Width : sz.Height) - 5;
                    if (intBox < 4) intBox = 4;
                    Rectangle recBox = new Rectangle((sz.Width - intBox) / 2, (sz.Height - intBox) / 2, intBox, intBox);
                    gfx.DrawRectangle(pText, recBox);
                    int intMidY = recBox.Top + intBox / 2;
                    int intMidX = recBox.Left + intBox / 2;
                    gfx.DrawLine(pText, recBox.Left + 2, intMidY, recBox.Right - 2, intMidY);
                    bool bolExpanded = cTI != null && cTI.Expanded;
                    if (!bolExpanded)
                        gfx.DrawLine(pText, intMidX, recBox.Top + 2, intMidX, recBox.Bottom - 2);
                    return bmpRetVal;
                }

                // icon left of the text (list styles, DirTree) or above it (icon styles)
                Rectangle recIcon;
                if (recText.Top > 0)
                {
                    int intSide = recText.Top < sz.Width ? recText.Top : sz.Width;
                    int intLeft = recText.Left + (recText.Width - intSide) / 2;
                    if (intLeft < 0) intLeft = 0;
                    recIcon = new Rectangle(intLeft, 0, intSide, intSide);
                }
                else
                {
                    int intSide = recText.Left < sz.Height ? recText.Left : sz.Height;
                    recIcon = new Rectangle(0, (sz.Height - intSide) / 2, intSide, intSide);
                }
                recIcon.Inflate(-1, -1);
                if (recIcon.Width > 2 && recIcon.Height > 2)
                {
                    if (eButtonType == enuButtonType.Directory)
                        Icon_Directory(gfx, recIcon, pText);
                    else if (eButtonType == enuButtonType.File)
                        Icon_File(gfx, recIcon, pText);
                }
                TextRenderer.DrawText(gfx, Text, cParentRegion.font, recText.Location, clrText, clrBack);
            }
            return bmpRetVal;
        }

        static void Icon_Directory(Graphics gfx, Rectangle rec, Pen pOutline)
        {
            int intTab = rec.Height / 4;
            Rectangle recTab = new Rectangle(rec.Left, rec.Top + intTab / 2, rec.Width / 2, intTab);
            Rectangle recBody = new Rectangle(rec.Left, rec.Top + intTab, rec.Width - 1, rec.Height - intTab - 1);
            gfx.FillRectangle(Brushes.Goldenrod, recTab);
            gfx.FillRectangle(Brushes.Gold, recBody);
            gfx.DrawRectangle(pOutline, recBody);
        }

        static void Icon_File(Graphics gfx, Rectangle rec, Pen pOutline)
        {
            int intWidth = rec.Height * 3 / 4 < rec.Width ? rec.Height * 3 / 4 : rec.Width;
            Rectangle recPage = new Rectangle(rec.Left + (rec.Width - intWidth) / 2, rec.Top, intWidth - 1, rec.Height - 1);
            int intFold = recPage.Width / 3;
            Point[] arrPage = new Point[]
            {
                new Point(recPage.Left, recPage.Top),
                new Point(recPage.Right - intFold, recPage.Top),
                new Point(recPage.Right, recPage.Top + intFold),
                new Point(recPage.Right, recPage.Bottom),
                new Point(recPage.Left, recPage.Bottom)
            };
            gfx.FillPolygon(Brushes.White, arrPage);
            gfx.DrawPolygon(pOutline, arrPage);
            gfx.DrawLine(pOutline, recPage.Right - intFold, recPage.Top, recPage.Right - intFold, recPage.Top + intFold);
            gfx.DrawLine(pOutline, recPage.Right - intFold, recPage.Top + intFold, recPage.Right, recPage.Top + intFold);
        }
        #endregion
    }
}
