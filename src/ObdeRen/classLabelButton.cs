/*
 * Turns a Label into a clickable button that highlights on hover, can stay toggled, can cycle its
 * text and can flash. Two flags, Highlight and Toggled, pick one of four colour pairs through
 * setColors. When both images are set, Highlight instead picks between the two images through
 * Redraw. Mouse enter and leave drive Highlight, and a left click toggles the state when
 * CanBeToggled is set and then moves on through lstText. Flashing uses two tickets from
 * Wordinator.formWordinator.cEventController: one flips Highlight on each tick and the other stops
 * the flashing, so that controller must exist before any instance is built.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;

namespace ObdeRen
{
    public class classLabelButton : Label
    {
        /// <summary>
        /// Holds the handler now attached to Click, so the setter can detach it before it attaches
        /// a replacement.
        /// </summary>
        private EventHandler _eventHandler_Click;


        // This class turns a simple label into a button... a label button
        private Wordinator.classEventController.classEventTicket cEventTicket_Flash = null;
        /// <summary>
        /// Ends the flashing when it fires, and it is rescheduled each time flashing is turned on.
        /// </summary>
        private Wordinator.classEventController.classEventTicket cEventTicket_Flash_AutoShutOff = null;
        /// <summary>
        /// Index in lstText of the text now shown, which each left click moves forward.
        /// </summary>
        private int intTextCounter = 0;
        private List<string> _lstText = new List<string>();
        private Color clrForecolor_Idle = Color.Black;
        private Color clrForecolor_Highlight = Color.White;
        private Color clrBackcolor_Idle = Color.White;
        /// <summary>
        /// Public field, which the Backcolor_Highlight property also exposes.
        /// </summary>
        public Color clrBackcolor_Highlight = Color.Black;
        private Color clrForecolor_Toggled_Idle = Color.Black;
        private Color clrForecolor_Toggled_Highlight = Color.White;
        private Color clrBackcolor_Toggled_Idle = Color.White;
        private Color clrBackcolor_Toggled_Highlight = Color.Black;
        /// <summary>
        /// While false, clicks leave Toggled unchanged.
        /// </summary>
        private bool bolCanBeToggled = false;
        private EventHandler _Toggle_Changed = null;
        private bool bolToggled = false;
        /// <summary>
        /// Hover or flash state, which only this class sets, through mouse events and flash ticks.
        /// </summary>
        private bool _bolHighlight = false;
        private Image _img_Idle = null;
        private bool bolFitToImage = true;
        private Image _img_Highlight = null;

        public classLabelButton()
        {
            this.MouseEnter += new System.EventHandler(this.ClassLabelButton_MouseEnter);
            this.MouseLeave += new System.EventHandler(this.ClassLabelButton_MouseLeave);
            this.MouseClick += new System.Windows.Forms.MouseEventHandler(this.ClassLabelButton_MouseClick);
            // Both tickets are created and then quit at once, so neither runs until Flash or
            // Flash_Toggle turns flashing on.
            cEventTicket_Flash = Wordinator.formWordinator.cEventController.Ticket("classLabelButton_Flash", 1000, tmrFlash_Tick);
            cEventTicket_Flash.quit();
            cEventTicket_Flash_AutoShutOff = Wordinator.formWordinator.cEventController.Ticket("classLabelButton_FlashAutoShutOff", 5000, tmrFlash_AutoShutOff_Tick);
            cEventTicket_Flash_AutoShutOff.quit();
            this.VisibleChanged += new System.EventHandler(this.ClassLabelButton_VisibleChanged);
            this.Show();
        }
        public void Flash()
        {
            Flash_Toggle = true;
        }
        /// <summary>
        /// Flashing is on exactly while the flash ticket auto-repeats. Turning it off clears
        /// Highlight so the button does not stay lit mid-flash. Turning it on, even when it is
        /// already on, reschedules the auto-shutoff ticket.
        /// </summary>
        public bool Flash_Toggle
        {
            get
            {
                return cEventTicket_Flash.AutoRepeat;
            }
            set
            {
                cEventTicket_Flash.AutoRepeat = value;
                if (!cEventTicket_Flash.AutoRepeat)
                {
                    Highlight = false;
                }
                else
                {
                    cEventTicket_Flash_AutoShutOff.Reschedule();
                }
            }
        }
        private void tmrFlash_AutoShutOff_Tick(object sender, EventArgs e)
        {
            cEventTicket_Flash.quit();
            Highlight = false;
        }

        private void tmrFlash_Tick(object sender, EventArgs e)
        {
            // Each tick inverts Highlight, and its setter redraws.
            Highlight = !Highlight;
        }
        private void ClassLabelButton_VisibleChanged(object sender, EventArgs e)
        {
            Redraw();
        }
        /// <summary>
        /// The setter needs a non-null list and shows the first entry at once, but it does not
        /// reset intTextCounter. For example, with a counter of 2 and a new list of 3, the next
        /// click shows index 0 again.
        /// </summary>
        public List<string> lstText
        {
            get
            {
                return _lstText;
            }
            set
            {
                _lstText = value;
                if (_lstText.Count > 0)
                    this.Text = _lstText[0];
            }
        }
        public Color Forecolor_Idle
        {
            get
            {
                return clrForecolor_Idle;
            }
            set
            {
                clrForecolor_Idle = value;
            }
        }
        public Color Forecolor_Highlight
        {
            get
            {
                return clrForecolor_Highlight;
            }
            set
            {
                clrForecolor_Highlight = value;
            }
        }
        public Color Backcolor_Idle
        {
            get
            {
                return clrBackcolor_Idle;
            }
            set
            {
                clrBackcolor_Idle = value;
            }
        }
        public Color Backcolor_Highlight
        {
            get
            {
                return clrBackcolor_Highlight;
            }
            set
            {
                clrBackcolor_Highlight = value;
            }
        }
        public Color Forecolor_Toggled_Idle
        {
            get
            {
                return clrForecolor_Toggled_Idle;
            }
            set
            {
                clrForecolor_Toggled_Idle = value;
            }
        }
        public Color Forecolor_Toggled_Highlight
        {
            get
            {
                return clrForecolor_Toggled_Highlight;
            }
            set
            {
                clrForecolor_Toggled_Highlight = value;
            }
        }
        public Color Backcolor_Toggled_Idle
        {
            get
            {
                return clrBackcolor_Toggled_Idle;
            }
            set
            {
                clrBackcolor_Toggled_Idle = value;
            }
        }
        public Color Backcolor_Toggled_Highlight
        {
            get
            {
                return clrBackcolor_Toggled_Highlight;
            }
            set
            {
                clrBackcolor_Toggled_Highlight = value;
            }
        }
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

        public EventHandler Toggle_Changed
        {
            get
            {
                return _Toggle_Changed;
            }
            set
            {
                _Toggle_Changed = value;
            }
        }
        /// <summary>
        /// The setter always redraws and raises Toggle_Changed, even when the value is unchanged.
        /// </summary>
        public bool Toggled
        {
            get
            {
                return bolToggled;
            }
            set
            {
                bolToggled = value;
                Redraw();
                if (Toggle_Changed != null) Toggle_Changed(this, new EventArgs());
            }
        }
        /// <summary>
        /// Images are used only when both are set, and then Highlight alone picks between them, so
        /// Toggled has no effect. With FitToImage set, the control is resized to the image.
        /// Otherwise the colours come from setColors.
        /// </summary>
        public void Redraw()
        {
            if (img_Highlight != null && img_Idle != null)
            {
                this.Image = Highlight ? img_Highlight : img_Idle;
                if (FitToImage)
                    this.Size = this.Image.Size;
            }
            else
                setColors();
        }
        public void Toggle()
        {
            Toggled = !Toggled;
        }
        private bool Highlight
        {
            get
            {
                return _bolHighlight;
            }
            set
            {
                // Redraws only on a real change, so repeated flash or mouse assignments of the
                // same value do nothing.
                if (_bolHighlight != value)
                {
                    _bolHighlight = value;
                    Redraw();
                }
            }
        }
        public Image img_Idle
        {
            get
            {
                return _img_Idle;
            }
            set
            {
                // With FitToImage set, AutoSize stays off while an image is present so the size
                // Redraw takes from the image is kept. Without FitToImage, AutoSize is always off.
                // Changing the image does not redraw by itself.
                if (_img_Idle != value)
                {
                    _img_Idle = value;
                    if (FitToImage)
                        this.AutoSize = (_img_Idle == null);
                    else
                        this.AutoSize = false;
                }
            }
        }
        public bool FitToImage
        {
            get
            {
                return bolFitToImage;
            }
            set
            {
                bolFitToImage = value;
            }
        }
        public Image img_Highlight
        {
            get
            {
                return _img_Highlight;
            }
            set
            {
                if (_img_Highlight != value)
                {
                    _img_Highlight = value;
                    if (FitToImage)
                        this.AutoSize = (_img_Highlight == null);
                    else
                        this.AutoSize = false;
                }
            }
        }
        public EventHandler eventHandler_Click
        {
            get
            {
                return _eventHandler_Click;
            }
            set
            {
                // The equality check stops the same delegate from being added twice. Removing the
                // old handler first means only one handler from this property is attached at a
                // time.
                if (_eventHandler_Click != value)
                {
                    this.Click -= _eventHandler_Click;
                    _eventHandler_Click = value;
                    this.Click += _eventHandler_Click;
                }
            }
        }
        private void ClassLabelButton_MouseLeave(object sender, System.EventArgs e)
        {
            // Setting Highlight redraws only when it changes, so the extra Redraw also covers a
            // leave while Highlight was already false.
            Highlight = false;
            Redraw();
        }
        public void setColors()
        {
            // picks foreColor and backColor by the toggled and highlight state
            if (this.Toggled)
            {
                // Toggled chooses the colour set and Highlight chooses between the highlight and
                // idle colours in it.
                this.ForeColor = (this.Highlight) ? this.Forecolor_Toggled_Highlight : this.Forecolor_Toggled_Idle;
                this.BackColor = (this.Highlight) ? this.Backcolor_Toggled_Highlight : this.Backcolor_Toggled_Idle;
            }
            else
            {
                this.ForeColor = (this.Highlight) ? this.Forecolor_Highlight : this.Forecolor_Idle;
                this.BackColor = (this.Highlight) ? this.Backcolor_Highlight : this.Backcolor_Idle;
            }
        }
        private void ClassLabelButton_MouseEnter(object sender, System.EventArgs e)
        {
            // The Highlight setter already redraws, and the lines below apply the same image or
            // colour choice directly.
            this.Highlight = true;
            if (this.img_Highlight != null && this.img_Idle != null)
            {
                this.Image = this.img_Highlight;
                if (FitToImage)
                    this.Size = this.img_Highlight.Size;
            }
            else
                this.setColors();
        }
        private void ClassLabelButton_MouseClick(object sender, MouseEventArgs e)
        {
            // Only the left button toggles or advances the text.
            if (e.Button == MouseButtons.Left)
            {
                if (CanBeToggled) Toggle();
                if (lstText.Count > 0)
                {
                    // Prefix increment then modulo wraps around, for example with 3 entries a
                    // counter of 2 becomes 3 % 3 = 0 and shows the first entry. This happens on
                    // every left click, whether or not the button can be toggled.
                    intTextCounter = ++intTextCounter % lstText.Count;
                    this.Text = lstText[intTextCounter];
                }
            }
        }
    }
}
