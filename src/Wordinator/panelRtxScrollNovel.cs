/*
 * Hosts two stacked RichTextBoxes and a vertical scroll bar in one panel. IndexRtx_Current picks
 * which box is shown by bringing it to the front, and IndexRtx_Next always names the other box. On
 * every resize placeObjects pins the scroll bar to the right edge and sets the stacking order.
 * Assigning a new cNovelParent starts loading its first child note.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Wordinator
{
    public class panelRtxScrollNovel : Panel
    {

        /// <summary>
        /// Acts only when the value changes. A new non-null parent with at least one child note
        /// triggers rtxNoteLoader_Load on lstChildNotes[0]. A parent with no children, or null, is
        /// stored without loading anything.
        /// </summary>
        public classNotesInfo cNovelParent
        {
            get
            {
                return _cNovelParent;
            }
            set
            {
                if (_cNovelParent != value)
                {
                    _cNovelParent = value;

                    if (_cNovelParent != null)
                    {
                        if (
                            _cNovelParent != null &&
                            _cNovelParent.lstChildNotes.Count > 0
                            )
                        {
                             _cNovelParent.lstChildNotes[0].rtxNoteLoader_Load();
                        }
                    }
                }
            }
        }

        public void LoadNovel()
        {
        }

        public RichTextBox rtx { get { return rtxArray[IndexRtx_Current]; } }
        public RichTextBox rtx_Next { get { return rtxArray[IndexRtx_Next]; } }
        /// <summary>
        /// The value indexes rtxArray directly, so it must be 0 or 1. Assigning the current index
        /// again skips BringToFront.
        /// </summary>
        public int IndexRtx_Current
        {
            get
            {
                return _intIndexRtx_Current;
            }
            set
            {
                if (_intIndexRtx_Current != value)
                {
                    _intIndexRtx_Current = value;
                    rtxArray[_intIndexRtx_Current].BringToFront();
                }
            }
        }
        /// <summary>
        /// Flips between the two boxes: current 0 gives 1, and current 1 gives (1 + 1) % 2 = 0.
        /// </summary>
        public int IndexRtx_Next { get { return (IndexRtx_Current + 1) % 2; } }


        public panelEditor pnlEditor { get { return _pnlEditor; } }

        RichTextBox[] rtxArray = new RichTextBox[2];

        VScrollBar vsb = new VScrollBar();

        classNotesInfo _cNovelParent = null;

        private int _intIndexRtx_Current = 0;
        private panelEditor _pnlEditor = null;

        /// <summary>
        /// The scroll bar is added first, then both boxes. Both boxes are docked Fill, so they
        /// overlap exactly and only z-order decides which one is seen.
        /// </summary>
        public panelRtxScrollNovel(ref panelEditor pnlEditor)
        {
            _pnlEditor = pnlEditor;
            this.Controls.Add(vsb);
            for (int i = 0; i < 2; i++)
            {
                RichTextBox rtx = new RichTextBox();
                this.Controls.Add(rtx);

                rtx.Dock = DockStyle.Fill;

                rtxArray[i] = rtx;
            }

            this.SizeChanged += PanelRtxScrollNovel_SizeChanged;
        }

        /// <summary>
        /// Sends the hidden box back, then raises the scroll bar. The resulting order is scroll bar
        /// on top, current box below it, next box at the bottom.
        /// </summary>
        private void placeObjects()
        {
            vsb.Location = new Point(this.Width - vsb.Width, 0);
            vsb.Height = this.Height;

            rtx_Next.SendToBack();
            vsb.BringToFront();
        }


        private void PanelRtxScrollNovel_SizeChanged(object sender, EventArgs e)
        {
            placeObjects();
        }
    }
}
