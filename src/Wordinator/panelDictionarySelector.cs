/*
 * Panel for one selector letter, showing the letter in large type at its top-left. Beside the
 * letter is one row per dictionary, each row being a classButtonArray of search-type buttons
 * followed by the dictionary heading. Clicking a button sets that row's eSearchType, and the
 * setter recolours the row so only the chosen button is lit. Each added row triggers a full
 * re-layout. Place returns each row's bottom, and the panel's height grows to fit the rows.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Wordinator
{
    /// <summary>
    /// The dictionaries searched by one key (Ctrl+Shift+FastKey in the editor): one row per dictionary,
    /// each with a button per search type (- not searched, H heading, C content, B both); the chosen one is lit.
    /// </summary>
    public class panelDictionarySelector : Panel
    {
        /// <summary>
        /// the letter (upper case) that searches this selector's dictionaries
        /// </summary>
        public char FastKey = ' ';
        /// <summary>
        /// Rows in the order they were added, which is also their top-to-bottom order.
        /// </summary>
        public List<classButtonArray> lstToggles = new List<classButtonArray>();
        Label lblFastKey = new Label();

        public panelDictionarySelector(char chrFastKey)
        {
            // Stored upper-cased, whatever case is passed in.
            FastKey = char.ToUpper(chrFastKey);
            BorderStyle = BorderStyle.FixedSingle;
            lblFastKey.Text = FastKey.ToString();
            lblFastKey.Font = new Font("Arial", 14, FontStyle.Bold);
            lblFastKey.AutoSize = true;
            lblFastKey.Location = new Point(2, 2);
            Controls.Add(lblFastKey);
        }

        /// <summary>
        /// adds a row for the dictionary, searched as eSearchType
        /// </summary>
        public void Toggle_Add(classDictionary cDictionary, enuSearchType eSearchType)
        {
            lstToggles.Add(new classButtonArray(this, cDictionary, eSearchType));
            placeObjects();
        }

        void placeObjects()
        {
            int intTop = 2;
            // Rows start 6 pixels right of the letter label, which is auto-sized, so its width
            // follows the font.
            int intLeft = lblFastKey.Right + 6;
            for (int i = 0; i < lstToggles.Count; i++)
            {
                // Each row begins 2 pixels below the previous one. With 20-pixel buttons the rows
                // start at 2, 24, 46 and so on.
                intTop = lstToggles[i].Place(intLeft, intTop) + 2;
            }
            // The panel is tall enough for both the rows and the letter label. Two rows give
            // max(46, label bottom + 2).
            Height = Math.Max(intTop, lblFastKey.Bottom + 2);
        }

        /// <summary>
        /// one dictionary of the selector and how it is searched
        /// </summary>
        public class classButtonArray
        {
            public classDictionary cDictionary = null;
            /// <summary>
            /// Every set, even of the value already chosen, recolours the buttons.
            /// </summary>
            enuSearchType _eSearchType = enuSearchType.Heading;
            public enuSearchType eSearchType
            {
                get { return _eSearchType; }
                set
                {
                    _eSearchType = value;
                    Buttons_Color();
                }
            }

            Label lblDictionary = new Label();
            /// <summary>
            /// One button per search type: button i stands for (enuSearchType)i. strSearchTypes
            /// needs at least _num entries, or the constructor's loop throws.
            /// </summary>
            Button[] btnSearchTypes = new Button[(int)enuSearchType._num];
            static readonly string[] strSearchTypes = { "-", "H", "C", "B" };

            public classButtonArray(panelDictionarySelector pnlOwner, classDictionary cDictionary, enuSearchType eSearchType)
            {
                this.cDictionary = cDictionary;
                // A null dictionary gives an empty heading, but the row still gets its buttons.
                lblDictionary.Text = cDictionary != null ? cDictionary.Heading.Trim() : "";
                lblDictionary.AutoSize = true;
                // The row has no container of its own; its controls belong to the owning panel, so
                // Place works in the panel's coordinates.
                pnlOwner.Controls.Add(lblDictionary);
                for (int i = 0; i < btnSearchTypes.Length; i++)
                {
                    Button btn = new Button();
                    btn.Text = strSearchTypes[i];
                    // The Tag carries the button's search type back to the click handler.
                    btn.Tag = (enuSearchType)i;
                    btn.Size = new Size(24, 20);
                    btn.FlatStyle = FlatStyle.Flat;
                    btn.Click += btnSearchType_Click;
                    btnSearchTypes[i] = btn;
                    pnlOwner.Controls.Add(btn);
                }
                // Set through the property so the initial colours are applied.
                this.eSearchType = eSearchType;
            }

            /// <summary>
            /// places the row at (intLeft, intTop); returns its bottom
            /// </summary>
            public int Place(int intLeft, int intTop)
            {
                for (int i = 0; i < btnSearchTypes.Length; i++)
                {
                    btnSearchTypes[i].Location = new Point(intLeft, intTop);
                    // Buttons sit 1 pixel apart: at x, x+25, x+50 and x+75. The loop leaves
                    // intLeft at x+100, so the label goes to x+104.
                    intLeft = btnSearchTypes[i].Right + 1;
                }
                lblDictionary.Location = new Point(intLeft + 4, intTop + 2);
                // All buttons share one top and height, so the row's bottom is the first button's
                // bottom; the label's height is not counted.
                return btnSearchTypes[0].Bottom;
            }

            void btnSearchType_Click(object sender, EventArgs e)
            {
                eSearchType = (enuSearchType)((Button)sender).Tag;
            }

            void Buttons_Color()
            {
                for (int i = 0; i < btnSearchTypes.Length; i++)
                {
                    // The chosen button is drawn white on blue, and the others black on white.
                    bool bolChosen = (int)eSearchType == i;
                    btnSearchTypes[i].BackColor = bolChosen ? Color.Blue : Color.White;
                    btnSearchTypes[i].ForeColor = bolChosen ? Color.White : Color.Black;
                }
            }
        }
    }
}
