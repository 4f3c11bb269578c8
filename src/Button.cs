/*
 * Defines a clickable text button that lives inside a sweep-and-prune container and renders itself
 * into a bitmap. Property setters change state and raise cEle.NeedsToBeRedrawn, and Draw later
 * turns that flag into a new MyImage. The look depends on whether the button is highlighted,
 * either because Highlight is set or because it is toggleable and toggled on. Flash starts a short
 * timed border blink through an event ticket from the form's shared event controller. With
 * AutoSize on, every size change is replaced by the measured text size plus padding.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Wordinator;

namespace IxnoBex
{
    public class Button : SweepPrune_Object
    {
        /// <summary>
        /// Static slot for one button instance; nothing in this class assigns it.
        /// </summary>
        public static Button btnDebug;

        bool bolCanBeToggled = false;
        /// <summary>
        /// Toggled is drawn with the highlight colours only while this is true; Toggled itself can
        /// still change when this is false.
        /// </summary>
        public bool CanBeToggled
        {
            get
            {
                return bolCanBeToggled;
            }
            set
            {
                bolCanBeToggled = value;
            }
        }

        bool bolToggled = false;
        /// <summary>
        /// The setter fires ToggleChanged and requests a redraw only on a real change, so setting
        /// the same value twice raises one event.
        /// </summary>
        public bool Toggled
        {
            get
            {
                return bolToggled;
            }
            set
            {
                if (bolToggled != value)
                {
                    bolToggled = value;
                    cEle.NeedsToBeRedrawn = true;

                    if (eventHandler_ToggleChanged != null)
                        eventHandler_ToggleChanged(this, new EventArgs());
                }
            }
        }

        EventHandler _eventHandler_ToggleChanged = null;
        public EventHandler eventHandler_ToggleChanged
        {
            get
            {
                return _eventHandler_ToggleChanged;
            }
            set
            {
                _eventHandler_ToggleChanged = value;
            }
        }


        bool bolFlashingToggle = false;
        classEventController.classEventTicket cEventTicket_Flash = null;
        int intFlash_Ticks = 0;
        /// <summary>
        /// Each flash tick redraws and re-arms the ticket for ticks 1 through 5. Tick 6 turns
        /// DrawFlash off and does not reschedule, which ends the blink. Because Draw picks the
        /// colour from tick parity, the frame switches between the two flash colours on each tick.
        /// </summary>
        void tmrFlash_Tick(object sender, EventArgs e)
        {
            intFlash_Ticks++;
            if (intFlash_Ticks > 5)
            {
                DrawFlash = false;
            }
            else
            {
                cEle.NeedsToBeRedrawn = true;
                cEventTicket_Flash.Reschedule();
            }
        }

        /// <summary>
        /// Restarts the blink from tick 0 even if one is already running. Draw at tick 0 uses
        /// FlashColor_Off, because 0 is even.
        /// </summary>
        public void Flash()
        {
            bolFlashingToggle = true;
            intFlash_Ticks = 0;
            DrawFlash = true;
            cEle.NeedsToBeRedrawn = true;

            cEventTicket_Flash.Reschedule();
        }

        bool bolDrawFlash = false;
        public bool DrawFlash
        {
            get
            {
                return bolDrawFlash;
            }
            set
            {
                if (bolDrawFlash != value)
                {
                    bolDrawFlash = value;
                    cEle.NeedsToBeRedrawn = true;
                }
            }
        }

        Color _clrFlashColor_On = Color.Red;
        public Color FlashColor_On
        {
            get
            {
                return _clrFlashColor_On;
            }
            set
            {
                _clrFlashColor_On = value;
            }
        }

        Color _clrFlashColor_Off = Color.Yellow;
        public Color FlashColor_Off
        {
            get
            {
                return _clrFlashColor_Off;
            }
            set
            {
                _clrFlashColor_Off = value;
            }
        }

        bool bolDrawBorder = false;
        public bool DrawBorder
        {
            get
            {
                return bolDrawBorder;
            }
            set
            {
                if (bolDrawBorder != value)
                {
                    bolDrawBorder = value;
                    cEle.NeedsToBeRedrawn = true;
                }
            }
        }

        public void Toggle_On()
        {
            Toggled = true;
        }

        public void Toggle_Off()
        {
            Toggled = false;
        }
        public void Toggle()
        {
            Toggled = !Toggled;
        }

        Color _clrBorderColor = Color.Black;
        /// <summary>
        /// Changing the border colour does not request a redraw by itself, so it shows on the next
        /// redraw caused by something else.
        /// </summary>
        public Color BorderColor
        {
            get
            {
                return _clrBorderColor;
            }
            set
            {
                _clrBorderColor = value;
            }
        }

        bool bolAutoSize = false;
        /// <summary>
        /// Turning AutoSize on resizes the button to its text at once. Turning it off keeps the
        /// current size.
        /// </summary>
        public bool AutoSize
        {
            get
            {
                return bolAutoSize;
            }
            set
            {
                if (bolAutoSize != value)
                {
                    bolAutoSize = value;
                    Autosize_SetSize();
                    cEle.NeedsToBeRedrawn = true;
                }
            }
        }

        /// <summary>
        /// Width, Height and Size follow one pattern. With AutoSize on, the given value is ignored
        /// and the measured text size is applied instead. Sizechanged, the redraw flag and the
        /// container Reset happen only when the final size differs from the old one.
        /// </summary>
        public override int Width
        {
            get
            {
                bool bolAbnormal = false;
                if (bolAbnormal)
                    return -1;
                else
                    return cEle.rec.Width;
            }

            set
            {
                Size sizOld = Size;

                if (AutoSize)
                    Autosize_SetSize();
                else
                    cEle.rec = new Rectangle(cEle.rec.Location, new Size(value, cEle.rec.Height));

                if (sizOld.Width != Size.Width || sizOld.Height != Size.Height)
                {
                    if (Sizechanged != null)
                        Sizechanged(this, new EventArgs());

                    cEle.NeedsToBeRedrawn = true;

                    cEle.SPContainer.Reset();
                }
            }
        }


        public override int Height
        {
            get
            {
                return cEle.rec.Height;
            }
            set
            {
                Size sizOld = Size;

                if (AutoSize)
                    Autosize_SetSize();
                else
                    cEle.rec = new Rectangle(cEle.rec.Location, new Size(cEle.rec.Width, value));

                if (sizOld.Width != Size.Width || sizOld.Height != Size.Height)
                {
                    if (Sizechanged != null)
                        Sizechanged(this, new EventArgs());

                    cEle.NeedsToBeRedrawn = true;
                    cEle.SPContainer.Reset();
                }
            }
        }

        ContentAlignment _textAlignment = ContentAlignment.TopLeft;
        public ContentAlignment TextAlignment
        {
            get
            {
                return _textAlignment;
            }

            set
            {
                if (_textAlignment != value)
                {
                    _textAlignment = value;
                    cEle.NeedsToBeRedrawn = true;
                }
            }
        }

        public override Size Size
        {
            get
            {
                return cEle.rec.Size;
            }

            set
            {
                Size sizOld = Size;

                if (AutoSize)
                    Autosize_SetSize();
                else
                    cEle.rec = new Rectangle(cEle.rec.Location, value);

                if (sizOld.Width != Size.Width || sizOld.Height != Size.Height)
                {
                    if (Sizechanged != null)
                        Sizechanged(this, new EventArgs());

                    cEle.NeedsToBeRedrawn = true;

                    cEle.SPContainer.Reset();
                }
            }
        }

        /// <summary>
        /// Does nothing while AutoSize is off, so it can be called after any text or font change
        /// without checking first.
        /// </summary>
        void Autosize_SetSize()
        {
            if (AutoSize)
                cEle.rec = new Rectangle(cEle.rec.Location, Autosize_GetSize());
        }

        /// <summary>
        /// Adds padding to the measured text: 5 px in width and 2 px in height. If MeasureText
        /// returns 35x13, the result is 40x15.
        /// </summary>
        Size Autosize_GetSize()
        {
            Size size = TextRenderer.MeasureText(Text, Font);

            return new Size( size.Width + 5, size.Height + 2);
        }

        EventHandler _TextChanged = null;
        public EventHandler TextChanged
        {
            get
            {
                return _TextChanged;
            }
            set
            {
                _TextChanged = value;
            }
        }

        /// <summary>
        /// TextChanged fires only when the string really differs. The autosize pass and the redraw
        /// request run on every set, including a set to the same text.
        /// </summary>
        public override string Text
        {
            get
            {
                return strText;
            }

            set
            {
                if (strText != value)
                {
                    strText = value;

                    if (_TextChanged != null)
                        _TextChanged(this, new EventArgs());
                }
                Autosize_SetSize();

                cEle.NeedsToBeRedrawn = true;
            }
        }

        public override Font Font
        {
            get
            {
                return _Font;
            }
            set
            {
                _Font = value;
                Autosize_SetSize();
                cEle.NeedsToBeRedrawn = true;
            }
        }


        /// <summary>
        /// Returns the top-left point for DrawString, using the padded text size. Example with
        /// Width 100, Height 30 and text 40x15: MiddleCenter gives ((100-40)/2, (30-15)/2) = (30,
        /// 7), BottomRight gives (100-40-1, 30-15-1) = (59, 14), and any Left or Top alignment uses
        /// 1. Text larger than the button gives negative offsets.
        /// </summary>
        Point AlignText()
        {
            Size sizText = Autosize_GetSize();
            int intX = 0;

            switch (TextAlignment)
            {
                case ContentAlignment.TopLeft:
                case ContentAlignment.MiddleLeft:
                case ContentAlignment.BottomLeft:
                    intX = 1;
                    break;

                case ContentAlignment.TopCenter:
                case ContentAlignment.MiddleCenter:
                case ContentAlignment.BottomCenter:
                    intX = (Width - sizText.Width) / 2;
                    break;

                case ContentAlignment.TopRight:
                case ContentAlignment.MiddleRight:
                case ContentAlignment.BottomRight:
                    intX = Width - sizText.Width - 1;
                    break;
            }

            int intY = 0;
            switch (TextAlignment)
            {
                case ContentAlignment.MiddleLeft:
                case ContentAlignment.MiddleCenter:
                case ContentAlignment.MiddleRight:
                    intY = (Height - sizText.Height) / 2;
                    break;

                case ContentAlignment.TopLeft:
                case ContentAlignment.TopCenter:
                case ContentAlignment.TopRight:
                    intY = 1;
                    break;

                case ContentAlignment.BottomLeft:
                case ContentAlignment.BottomCenter:
                case ContentAlignment.BottomRight:
                    intY = Height - sizText.Height - 1;
                    break;
            }

            return new Point(intX, intY);
        }

        int _intBorderWidth = 1;
        /// <summary>
        /// The stored width is kept between 0 and half the smaller side, with a cap of at least 1.
        /// Negative values become 1. For example, a 40x9 button caps at 9/2 = 4, so setting 10
        /// stores 4. The clamp uses the current size, so a later resize does not re-clamp.
        /// </summary>
        public int BorderWidth
        {
            get
            {
                return _intBorderWidth;
            }
            set
            {
                if (value < 0)
                    value = 1;

                int intLessDim = Width < Height ? Width : Height;
                int intMaxWidth = intLessDim / 2;
                if (intMaxWidth < 1)
                    intMaxWidth = 1;

                if (value > intMaxWidth)
                    value = intMaxWidth;

                if (_intBorderWidth != value)
                {
                    _intBorderWidth = value;
                    cEle.NeedsToBeRedrawn = true;
                }
            }
        }

        /// <summary>
        /// Registers the button with its container before the flash ticket is built. The ticket
        /// calls tmrFlash_Tick and has a condition-test delay setting of 400.
        /// </summary>
        public Button(ref SPContainer SPContainer)
              : base(ref SPContainer)
        {
            this.SPContainer = SPContainer;
            Button spo = this;
            SPContainer.Add(ref spo);

            classEventController eventController = formWordinator.cEventController;
            cEventTicket_Flash = new classEventController.classEventTicket(ref eventController, "SP_Object-Button_Flash");
            cEventTicket_Flash.eventHandler = new EventHandler(tmrFlash_Tick);
            cEventTicket_Flash.Milliseconds_ConditionTestDelay = 400;
            BackColor = Color.White;
            ForeColor = Color.Black;
        }

        public override void Draw()
        {
            Draw(false);
        }

        /// <summary>
        /// Unless forced, drawing is skipped when nothing changed or the container is still being
        /// built. A button narrower than 10 px or with zero height produces no new bitmap, so
        /// MyImage keeps its previous picture.
        /// </summary>
        public void Draw( bool bolForceDraw)
        {
            if (!bolForceDraw)
            {
                if (!cEle.NeedsToBeRedrawn || SPContainer.BuildingInProgress)
                    return;
            }

            if (bolAutoSize)
            {
                Autosize_SetSize();
            }

            if (cEle.rec.Width < 10 || cEle.rec.Height < 1)
                return;

            Rectangle rectLocal = new Rectangle(0, 0, cEle.rec.Size.Width, cEle.rec.Size.Height);
            Bitmap bmpNew = new Bitmap(rectLocal.Width, rectLocal.Height);

            using (Graphics g = Graphics.FromImage(bmpNew))
            {
                // Highlighted look. Background choice runs in order: blending paints nothing and
                // leaves the new bitmap transparent, then bmpHighlight, then BackgroundImage, then
                // a fill with BackColor_Highlight.
                if ((CanBeToggled && Toggled) || Highlight)
                {
                    if (BlendIntoSPContainer)
                    {

                    }
                    else if (bmpHighlight != null && !BlendIntoSPContainer)
                    {
                        g.DrawImage(bmpHighlight, rectLocal, new Rectangle(0, 0, bmpHighlight.Width, bmpHighlight.Height), GraphicsUnit.Pixel);
                    }
                    else if (BackgroundImage != null)
                    {
                        g.DrawImage(BackgroundImage, rectLocal, new Rectangle(0, 0, BackgroundImage.Width, BackgroundImage.Height), GraphicsUnit.Pixel);
                    }
                    else
                    {
                        if (!BlendIntoSPContainer)
                    
                            g.FillRectangle(new SolidBrush(BackColor_Highlight), rectLocal);
                    }

                    g.DrawString(Text, Font, new SolidBrush(ForeColor_Highlight), AlignText());
                    
                    if(DrawBorder)
                    {
                        Pen pToDo = new Pen(BorderColor, BorderWidth);
                
                        g.DrawRectangle(pToDo, new Rectangle(0, 0, Width - 1, Height - 1));
                    }
                }

                else
                {
                    // Normal look. Same background order, using bmpDull and BackColor_Dull.
                    if (BlendIntoSPContainer)
                    {

                    }
                    else if (bmpDull != null)
                    {
                        g.DrawImage(bmpDull, rectLocal, new Rectangle(0, 0, bmpDull.Width, bmpDull.Height), GraphicsUnit.Pixel);
                    }
                    else if (BackgroundImage != null)
                    {
                        g.DrawImage(BackgroundImage, rectLocal, new Rectangle(0, 0, BackgroundImage.Width, BackgroundImage.Height), GraphicsUnit.Pixel);
                    }
                    else
                    {
                        if (!BlendIntoSPContainer)
                            g.FillRectangle(new SolidBrush(BackColor_Dull), rectLocal);
                    }

                    g.DrawString(Text, Font, new SolidBrush(ForeColor_Dull), AlignText());

                    if (DrawBorder)
                    {
                        Pen pToDo = new Pen(BorderColor, BorderWidth);

                        g.DrawRectangle(pToDo, new Rectangle(0, 0, Width - 1, Height - 1));
                    }
                }

                // The flash frame is drawn last with BorderWidth, so it covers the plain border
                // while the blink runs.
                if (DrawFlash)
                {
                    Color clrToUse = intFlash_Ticks%2 == 0 ? _clrFlashColor_Off : _clrFlashColor_On;
                    Pen pToDo = new Pen(clrToUse, BorderWidth);

                    g.DrawRectangle(pToDo, new Rectangle(0, 0, Width - 1, Height - 1));
                }
            }

            MyImage = bmpNew;
        }
    }
}
