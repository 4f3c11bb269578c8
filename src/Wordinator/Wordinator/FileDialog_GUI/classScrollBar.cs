/*
 * Models a scroll bar that keeps a value clamped to Min..Max and draws itself on demand. Setting
 * Value clears Refreshed and tells the parent region to recompute its visible rectangle. The next
 * read of bmp then redraws the track, border and slider and rebuilds three hit-test rectangles in
 * its own sweep-and-prune list: before the slider, the slider itself and after it. The slider's
 * length is Step_Large as a fraction of the track, and its offset uses Value directly as a
 * fraction of the remaining length, which matches the default range of 0 to 1.
 */
using System.Drawing;
using System.Windows.Forms;
using ObdeRen;

namespace FileDialog_GUI
{
    /// <summary>
    /// Summary description for classScrollBar.
    /// </summary>
    public class classScrollBar
    {
        #region Declarations
        /// <summary>
        /// Smallest slider thickness in pixels, used when Step_Large would give a thinner one.
        /// </summary>
        private const int conSliderMinWidth = 5;
        public enum enuScrollBarType { Horizontal, Vertical, _num }
        /// <summary>
        /// Holds the three regions of the last drawn bitmap; it is cleared and refilled on every
        /// redraw.
        /// </summary>
        public classSweepAndPrune cSweepAndPrune = new classSweepAndPrune();
        public enum enuScrollBar_Regions { BeforeSlider, Slider, AfterSlider, _num }
        public Point ptGrab = new Point(-1, -1);
        private bool bolGrab = false;
        /// <summary>
        /// The default range is 0 to 1.
        /// </summary>
        private double dblMax = 1;
        private double dblMin = 0;
        /// <summary>
        /// False means the cached bitmap and hit regions are out of date.
        /// </summary>
        private bool bolRefreshed = false;
        private double _dblValue = 0;
        private double dblStep_Large = 0.2;
        private double dblStep_Small = 0.2;

        public enuScrollBarType eType = enuScrollBarType.Horizontal;
        public classRegion cParent = null;
        private Bitmap _bmp = null;
        private Rectangle _recArea = new Rectangle();

        public classScrollBar(ref classRegion cRegionParent)
        {
            cParent = cRegionParent;
        }
        #endregion
        #region Properties
        public bool Grab
        {
            get       
            {
                return bolGrab;
            }
            set
            {
                bolGrab = value;
            }
        }
        public double Max
        {
            get               
            {
                return dblMax;
            }
            set
            {
                dblMax = value;
            }
        }
        public double Min
        {
            get               
            {
                return dblMin;
            }
            set
            {
                dblMin = value;
            }
        }
        public bool Refreshed
        {
            get               
            {
                return bolRefreshed;
            }
            set
            {
                bolRefreshed = value;
            }
        }
        public double Value
        {
            get
            {
                return _dblValue;
            }
            set
            {
                // NaN and the current value are ignored, and any other value is clamped before it
                // is stored. For example, with Max 1, assigning 2 stores 1 and still clears
                // Refreshed and updates the parent's visible rectangle.
                if (_dblValue != value && !double.IsNaN(value))
                {
                    _dblValue = value;

                    if (_dblValue < dblMin)
                        _dblValue = dblMin;
                    if (_dblValue > dblMax)
                        _dblValue = dblMax;

                    // The bitmap must be redrawn before it is read again, and the parent's visible
                    // rectangle follows the new value.
                    Refreshed = false; 
                    cParent.recVisible_Set();                   
                }
            }
        }

        public double Step_Large
        {
            get
            {
                return dblStep_Large;
            }
            set
            {
                dblStep_Large = value;
            }
        }
        
        public double Step_Small
        {
            get
            {
                return dblStep_Small;
            }
            set
            {
                dblStep_Small = value;
            }
        }

        /// <summary>
        /// Returns the cached bitmap, redrawing it and its hit regions only when Refreshed is
        /// false. The bitmap takes recArea's size at that moment, and setting recArea alone does
        /// not clear Refreshed.
        /// </summary>
        public Bitmap bmp
        {
            get
            {
                if (!Refreshed)
                {
                    cSweepAndPrune.lstElements.Clear();
                    switch (eType)
                    {
                        case enuScrollBarType.Horizontal:
                            Size sizArea = recArea.Size;
                            // For example, a 200 px track with Step_Large 0.2 gives a 40 px
                            // slider, and at Value 0.5 it starts at (200 - 40) * 0.5 = 80.
                            int intWidth_Slider = (int)(sizArea.Width * dblStep_Large);
                            int intPos_Slider = (int)((sizArea.Width - intWidth_Slider) * Value);

                            _bmp = new Bitmap(sizArea.Width, sizArea.Height);
                            SolidBrush brBackground = cParent.brBackground;
                            Pen pnForeground = cParent.pForeground;
                            using (Graphics gfx = Graphics.FromImage(_bmp))
                            {
                                gfx.FillRectangle(brBackground, 0, 0, _bmp.Width, _bmp.Height);
                                gfx.DrawRectangle(pnForeground, 0, 0, _bmp.Width - 1, _bmp.Height - 1);
                                // The slider is drawn with a new brush in the parent's foreground
                                // color and is at least conSliderMinWidth wide.
                                gfx.FillRectangle(new SolidBrush(cParent.ColorForeground), intPos_Slider, 0,
                                      intWidth_Slider > conSliderMinWidth ?  intWidth_Slider : conSliderMinWidth, sizArea.Height);
                            }
                            // Create for binary search
                            classSweepAndPrune.classElement element = new classSweepAndPrune.classElement();
                            // Hit regions cover the track left of the slider, the slider itself
                            // and the rest to the right, in that order, matching what was just
                            // drawn.
                            element.obj = enuScrollBar_Regions.BeforeSlider;
                            element.rec = new Rectangle(0, 0, intPos_Slider, sizArea.Height);
                            cSweepAndPrune.Add(ref element);

                            classSweepAndPrune.classElement element2 = new classSweepAndPrune.classElement();
                            element2.obj = enuScrollBar_Regions.Slider;
                            element2.rec = new Rectangle(intPos_Slider, 0, intWidth_Slider > conSliderMinWidth ? intWidth_Slider : conSliderMinWidth, sizArea.Height);
                            cSweepAndPrune.Add(ref element2);

                            classSweepAndPrune.classElement element3 = new classSweepAndPrune.classElement();
                            element3.obj = enuScrollBar_Regions.AfterSlider;
                            element3.rec = new Rectangle(intPos_Slider + (intWidth_Slider > conSliderMinWidth ? intWidth_Slider : conSliderMinWidth), 0, sizArea.Width - intPos_Slider - (intWidth_Slider > conSliderMinWidth ? intWidth_Slider : conSliderMinWidth), sizArea.Height);
                            cSweepAndPrune.Add(ref element3);
                            
                            break;
                        case enuScrollBarType.Vertical:
                            Size sizRec = recArea.Size;
                            // Uses the same sizing as the horizontal case along the height: a 300
                            // px track with Step_Large 0.2 gives a 60 px slider starting at 120
                            // when Value is 0.5.
                            int intHeight_Slider = (int)(sizRec.Height * dblStep_Large);
                            int intPos_Slider2 = (int)((sizRec.Height - intHeight_Slider) * Value);

                            _bmp = new Bitmap(sizRec.Width, sizRec.Height);
                            SolidBrush brBackground2 = cParent.brBackground;
                            Pen pnForeground2 = cParent.pForeground;
                            using (Graphics gfx = Graphics.FromImage(_bmp))
                            {
                                gfx.FillRectangle(brBackground2, 0, 0, _bmp.Width, _bmp.Height);
                                gfx.DrawRectangle(pnForeground2, 0, 0, _bmp.Width - 1, _bmp.Height - 1);
                                gfx.FillRectangle(new SolidBrush(cParent.ColorForeground), 0, intPos_Slider2,
                                    sizRec.Width, intHeight_Slider > conSliderMinWidth ? intHeight_Slider : conSliderMinWidth);
                            }
                            // Create for binary search
                            classSweepAndPrune.classElement element4 = new classSweepAndPrune.classElement();
                            // Regions stack down the track: above the slider, the slider itself,
                            // then below it.
                            element4.obj = enuScrollBar_Regions.BeforeSlider;
                            element4.rec = new Rectangle(0, 0, sizRec.Width, intPos_Slider2);
                            cSweepAndPrune.Add(ref element4);

                            classSweepAndPrune.classElement element5 = new classSweepAndPrune.classElement();
                            element5.obj = enuScrollBar_Regions.Slider;
                            element5.rec = new Rectangle(0, intPos_Slider2, sizRec.Width, intHeight_Slider > conSliderMinWidth ? intHeight_Slider : conSliderMinWidth);
                            cSweepAndPrune.Add(ref element5);

                            classSweepAndPrune.classElement element6 = new classSweepAndPrune.classElement();
                            element6.obj = enuScrollBar_Regions.AfterSlider;
                            element6.rec = new Rectangle(0, intPos_Slider2 + (intHeight_Slider > conSliderMinWidth ? intHeight_Slider : conSliderMinWidth), sizRec.Width, sizRec.Height - intPos_Slider2 - (intHeight_Slider > conSliderMinWidth ? intHeight_Slider : conSliderMinWidth));
                            cSweepAndPrune.Add(ref element6);
                           
                            break;
                    }
                    // With background blending, the background color becomes transparent so only
                    // the border and slider cover what lies behind the bar.
                    if (cParent.BlendBackground)
                        _bmp.MakeTransparent(cParent.brBackground.Color);
                    // Marking the bar refreshed makes later reads return the same bitmap until
                    // Value changes or Refreshed is cleared.
                    Refreshed = true;
                }
                return _bmp;
            }
        }

        public Rectangle recArea
        {
            get
            {
                return _recArea;
            }
            set
            {
                _recArea = value;
            }
        }
        #endregion
    }
}
