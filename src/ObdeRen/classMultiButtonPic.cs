/*
 * Draws owner-drawn buttons on a PictureBox and reports which one is under the mouse. Each
 * classButton keeps its Size and Location in its element's rectangle. Owners register a button
 * with Button_Add and call placeButtons to size auto-sized buttons and, in contiguous formation,
 * flow them into rows. The mouse overrides keep ptMouse_Last current, and OnPaint passes it
 * through ButtonUnderMouse to choose highlight colours.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace ObdeRen
{
    /// <summary>
    /// A PictureBox that draws a list of owner-drawn buttons (a filled rectangle with text and/or image each),
    /// highlighting the button under the mouse.
    /// </summary>
    public class classMultiButtonPic : PictureBox
    {
        public enum enuButtonFormation
        {
            /// <summary>buttons keep the Location and Size they were given</summary>
            manual,
            /// <summary>buttons are laid out left to right in rows, each as wide as its text</summary>
            contiguous
        }

        /// <summary>
        /// List order is the drawing order within each image/non-image group, and the later of two
        /// overlapping text buttons wins the hit test.
        /// </summary>
        List<classButton> lstButtons_All = new List<classButton>();
        /// <summary>
        /// (-1,-1) marks that no mouse is over the control; MouseLeave sets it again.
        /// </summary>
        Point ptMouse_Last = new Point(-1, -1);

        public enuButtonFormation Formation { get; set; } = enuButtonFormation.manual;

        /// <summary>
        /// font of new buttons
        /// </summary>
        public Font fntStandard { get; private set; } = new Font("Arial", 10);

        /// <summary>
        /// size of fntStandard (read from a settings file); the owner places its buttons again
        /// </summary>
        public float LoadInfo_FontSize
        {
            // Existing buttons keep the Font they copied at construction; only buttons created
            // afterwards get the new size.
            set { fntStandard = new Font(fntStandard.FontFamily, value, fntStandard.Style); }
        }

        public classMultiButtonPic()
        {
            BackColor = Color.White;
            // A resize changes the available row width, so contiguous buttons are flowed again.
            SizeChanged += (s, e) =>
            {
                if (Formation == enuButtonFormation.contiguous) placeButtons();
                Invalidate();
            };
        }

        #region buttons
        /// <summary>
        /// Adding neither sizes nor places the button; call placeButtons afterwards. Adding the
        /// same button twice lists it twice, and Button_Sub removes only the first occurrence.
        /// </summary>
        public void Button_Add(ref classButton cButton)
        {
            lstButtons_All.Add(cButton);
            Invalidate();
        }

        public void Button_Sub(ref classButton cButton)
        {
            lstButtons_All.Remove(cButton);
            Invalidate();
        }

        public void ClearButtons()
        {
            lstButtons_All.Clear();
            Invalidate();
        }

        /// <summary>
        /// sizes auto-sized buttons to their text and, in a contiguous formation, lays them out in rows
        /// </summary>
        public void placeButtons()
        {
            int intGap = 2;
            int intX = intGap;
            int intY = intGap;
            int intRowHeight = 0;
            foreach (classButton btn in lstButtons_All)
            {
                if (btn.AutoSize)
                {
                    // Empty text is measured as a space so the button still gets a text-line
                    // height.
                    Size szText = TextRenderer.MeasureText(btn.Text.Length > 0 ? btn.Text : " ", btn.Font);
                    btn.Size = new Size(szText.Width + 6, szText.Height + 4);
                }
                // In manual formation only the auto-sizing above runs; hidden buttons are sized
                // but take no place in a row.
                if (Formation != enuButtonFormation.contiguous || !btn.Visible) continue;

                // A button is never wrapped at the start of a row, so a button wider than the
                // control sits alone on its row. Example: Width 100 and buttons 40 wide, 20 high
                // go to (2,2), (44,2), then 86+40 > 100 wraps the third to (2,24).
                if (intX > intGap && intX + btn.Size.Width > Width)
                {
                    intX = intGap;
                    intY += intRowHeight + intGap;
                    intRowHeight = 0;
                }
                btn.Location = new Point(intX, intY);
                intX += btn.Size.Width + intGap;
                if (btn.Size.Height > intRowHeight) intRowHeight = btn.Size.Height;
            }
            Invalidate();
        }

        /// <summary>
        /// the visible button with text at the last mouse position over this control; null when none
        /// (buttons without text, like an icon laid over other buttons, are not hit)
        /// </summary>
        public classButton ButtonUnderMouse
        {
            get
            {
                // Searched from the end so the last-added of overlapping buttons wins; Contains
                // includes the left and top edges and excludes the right and bottom.
                for (int i = lstButtons_All.Count - 1; i >= 0; i--)
                {
                    classButton btn = lstButtons_All[i];
                    if (btn.Visible && btn.Text.Length > 0 && btn.Area.Contains(ptMouse_Last)) return btn;
                }
                return null;
            }
        }
        #endregion

        #region mouse
        protected override void OnMouseMove(MouseEventArgs e)
        {
            ptMouse_Last = e.Location;
            base.OnMouseMove(e);
            Invalidate();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Recorded before base raises MouseDown, so handlers reading ButtonUnderMouse get the
            // click position.
            ptMouse_Last = e.Location;
            base.OnMouseDown(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            ptMouse_Last = new Point(-1, -1);
            base.OnMouseLeave(e);
            Invalidate();
        }
        #endregion

        #region drawing
        protected override void OnPaint(PaintEventArgs pe)
        {
            base.OnPaint(pe);
            classButton btnUnderMouse = ButtonUnderMouse;
            // FindAll keeps list order inside each group; image buttons come second so they paint
            // over plain ones.
            List<classButton> lstDraw = lstButtons_All.FindAll(b => b.BackgroundImage == null);
            lstDraw.AddRange(lstButtons_All.FindAll(b => b.BackgroundImage != null));   // images (icons) over the others
            foreach (classButton btn in lstDraw)
            {
                if (!btn.Visible) continue;
                // Highlight colours apply to the fill and text; an image button's picture is drawn
                // the same either way.
                bool bolHighlight = btn.Highlight || btn == btnUnderMouse;
                Rectangle rec = btn.Area;
                if (btn.BackgroundImage != null)
                    pe.Graphics.DrawImage(btn.BackgroundImage, rec);
                else
                    using (Brush brBack = new SolidBrush(bolHighlight ? btn.Backcolor_Highlight : btn.Backcolor_Idle))
                        pe.Graphics.FillRectangle(brBack, rec);

                if (btn.Text.Length > 0)
                {
                    TextFormatFlags eFlags = TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis;
                    switch (btn.hAlignment)
                    {
                        case HorizontalAlignment.Right:
                            eFlags |= TextFormatFlags.Right;
                            break;
                        case HorizontalAlignment.Center:
                            eFlags |= TextFormatFlags.HorizontalCenter;
                            break;
                        // Left and any other value align left.
                        default:
                            eFlags |= TextFormatFlags.Left;
                            break;
                    }
                    TextRenderer.DrawText(pe.Graphics, btn.Text, btn.Font, rec, bolHighlight ? btn.Forecolor_Highlight : btn.Forecolor_Idle, eFlags);
                }
            }
        }
        #endregion

        /// <summary>
        /// one button drawn by a classMultiButtonPic
        /// </summary>
        public class classButton
        {
            public enum enuBackgroundStyle { normal }

            /// <summary>
            /// The constructor does not add the button to mbp; Button_Add does. Field initializers
            /// run first, so cEle already exists and the default Font is replaced by the owner's
            /// fntStandard. The width falls back to 100 while the owner is zero wide.
            /// </summary>
            public classButton(ref classMultiButtonPic mbp)
            {
                cEle.obj = this;
                Font = mbp.fntStandard;
                Size = new Size(mbp.Width > 0 ? mbp.Width : 100, Font.Height + 4);
            }

            /// <summary>
            /// the button's area as an element (rec) of the owner's sweep-and-prune space
            /// </summary>
            public classSweepAndPrune.classElement cEle = new classSweepAndPrune.classElement();

            string _strText = "";
            public string Text
            {
                get { return _strText; }
                // Null becomes an empty string, so the Text.Length checks in layout, hit test and
                // paint cannot meet null.
                set { _strText = value ?? ""; }
            }
            public object Tag = null;
            public bool AutoSize = false;
            public bool Visible = true;
            public bool Highlight = false;
            public Font Font = new Font("Arial", 10);
            public Color Backcolor_Idle = Color.White;
            public Color Backcolor_Highlight = Color.LightGray;
            public Color Forecolor_Idle = Color.Black;
            public Color Forecolor_Highlight = Color.Black;
            public HorizontalAlignment hAlignment = HorizontalAlignment.Left;
            public Image BackgroundImage = null;
            public enuBackgroundStyle BackgroundStyle = enuBackgroundStyle.normal;

            /// <summary>
            /// Size and Location write straight into cEle.rec, so Area and the element's rectangle
            /// always match them.
            /// </summary>
            public Size Size
            {
                get { return cEle.rec.Size; }
                set { cEle.rec.Size = value; }
            }
            public Point Location
            {
                get { return cEle.rec.Location; }
                set { cEle.rec.Location = value; }
            }
            public Rectangle Area
            {
                get { return cEle.rec; }
            }
        }
    }
}
