/*
 * Shows the focused editor's grammar-selected text as one collapsed run of clauses, and exports a
 * parent note's child notes as a novel in RTF or PDF. Load chooses the polish-table editor or the
 * focused editor and copies the span between its grammar Start and End. It then starts a static
 * BackgroundWorker: DoWork runs Clause_Collapse, and the completion handler writes the result into
 * rtx. WriteNovel walks the parent's child notes and calls rtx_AppendNote, which calls
 * rtx_SetNoteInfo to put each chapter's enabled header fields at the top in the per-field fonts
 * from lstFieldFonts. The nested panelSP_FormatDetails grid edits those per-note field flags and
 * fonts. A button panel that appears on hover at the bottom left starts the exports and opens the
 * grid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Threading;
using System.IO;
using System.ComponentModel;
using PdfSharp.Pdf;
using PdfSharp.Drawing;
using ObdeRen;

namespace Wordinator
{
    /// <summary>
    /// GroupBox that adds itself to the novel-formatter tab page; static members reach the live box
    /// through instance, which each constructor overwrites.
    /// </summary>
    public class groupboxNovelFormatter : GroupBox
    {
        #region defines

        /// <summary>
        /// Marker text that BtnParagraphBreak_Insert_Click types into the focused editor;
        /// SetHideFont recolours every occurrence and BtnParagraphBreak_Delete_Click removes one
        /// near the caret.
        /// </summary>
        private const string encode_ParagraphBreak = "_Paragraph_break_";

        /// <summary>
        /// Fills the group box and shows either the collapsed clause text, set as plain Text by the
        /// worker, or formatted RTF passed to delegateFormatting_Completed.
        /// </summary>
        public RichTextBox rtx = new RichTextBox();
        /// <summary>
        /// Hover panel holding the export and formatting buttons; placeObjects shows it only while
        /// bolUICollapsed is false.
        /// </summary>
        private Panel pnlUI = new Panel();

        /// <summary>
        /// Grid of per-note field toggles, hidden until btnFormatting flips its Visible flag, and
        /// centred by placeObjects while shown.
        /// </summary>
        private panelSP_FormatDetails pnlSP_FromatDetails = new panelSP_FormatDetails("Formatting Details");

        #endregion

        #region setget

        /// <summary>
        /// Tab page this box adds itself to in the constructor; Valid checks whether that page has
        /// a parent.
        /// </summary>
        public static classTabPageManager.ck_TabPage tbpg { get { return classTabPageManager.ck_TabPage.tbPg_NovelFormatter; } }

        /// <summary>
        /// These buttons are static, so every instance shares them; the constructor places them in
        /// pnlUI and wires their handlers.
        /// </summary>
        private static classLabelButton btnWrite_Rtf_Novel = new classLabelButton();
        private static classLabelButton btnWrite_Pdf_Novel = new classLabelButton();
        private static classLabelButton btnFormatting = new classLabelButton();
        private static classLabelButton btnUI = new classLabelButton();
        public static classEventController cEventcontroller { get { return formWordinator.cEventController; } }
        public static classNotesInfo cNoteFocused { get { return formWordinator.cNoteFocused; } }

        private static List<Font> _lstFieldFonts = new List<Font>();
        /// <summary>
        /// Returns one font per enuNovelFromatter_Fields member, indexed by the member's integer
        /// value. On the first read of an empty list it adds the same 10 pt font object once per
        /// enum name, so every field shares that font until the grid's font dialog replaces an
        /// entry.
        /// </summary>
        public static List<Font> lstFieldFonts
        {
            get
            {
                if (_lstFieldFonts.Count == 0)
                {
                    Font fnt = new Font("Sans serif", 10);
                    for (int ff = Enum.GetNames(typeof(enuNovelFromatter_Fields)).Length, ss = 0; ss < ff; ss++)
                    {
                        _lstFieldFonts.Add(fnt);
                    }
                }
                return _lstFieldFonts;
            }
        }


        #region delegate
        public delegate void Delegate_NFormattingCompleted(string strRtfFormatted);
        /// <summary>
        /// Shows finished formatted RTF, titles the box with the focused note's heading (or a fixed
        /// caption without one) and lays out again. When a note has focus it stores the RTF in that
        /// note and marks it as needing to be saved. Last, it reschedules the focused editor's
        /// selection-changed ticket so that editor reacts after the new text is in place.
        /// </summary>
        public void delegateFormatting_Completed(string strRtfFormatted)
        {
            this.Text = formWordinator.cNoteFocused == null ? "Novel Formatter" : formWordinator.cNoteFocused.Heading;

            rtx.Rtf = strRtfFormatted;

            placeObjects();

            if (cNoteFocused != null)
            {
                cNoteFocused.Rtf_NovelFormatted = strRtfFormatted;
                cNoteFocused.bolRtfNovelFormatted_NeedsSaving = true;
            }

            if (pnlFocused != null)
                pnlFocused.rtx.cEventTicket_RtxSelectionStart_Changed.Reschedule();
        }

        /// <summary>
        /// Draw ticket of the focused editor's encapsulated-text object, or null when no editor has
        /// focus, so callers must check for null.
        /// </summary>
        public static classEventController.classEventTicket cEncapTicket
        {
            get
            {
                if (formWordinator.pnlEditor_Focused != null)
                {
                    return formWordinator.pnlEditor_Focused.cGrammar.cEncapText.cEventTicket_Draw;
                }
                else return null;
            }
        }


        /// <summary>
        /// Holds one pending formatting request: format records the source RTF and note, then
        /// reschedules cEventTicket_Load so the work runs when that ticket fires rather than inside
        /// the call.
        /// </summary>
        public class classNovelFormatter_RtfWriter
        {

            private RichTextBox rtx = new RichTextBox();
            private Delegate_NFormattingCompleted _Delegate_FormatCompleted = null;
            public Delegate_NFormattingCompleted Delegate_FormatCompleted { get { return _Delegate_FormatCompleted; } }
            /// <summary>
            /// Must be assigned before format is called, because format reschedules it without
            /// checking for null.
            /// </summary>
            public classEventController.classEventTicket cEventTicket_Load = null;
            private string _strRtf_Source = "";
            public string strRtf_Source { get { return _strRtf_Source; } }
            private classNotesInfo _cNote = null;
            public classNotesInfo cNote { get { return _cNote; } }

            /// <summary>
            /// Stores the note and source RTF for the ticket's handler to read through cNote and
            /// strRtf_Source; a second call before the ticket fires replaces both.
            /// </summary>
            public void format(ref classNotesInfo cNote, string strRtf_SOURCE)
            {
                _strRtf_Source = strRtf_SOURCE;
                _cNote = cNote;
                cEventTicket_Load.Reschedule();
            }
            private List<string> lstLoad_Paragraphs = new List<string>();
        }



        /// <summary>
        /// Pairs a sentence's start offset and text in the source with its start offset and text in
        /// the formatted output.
        /// </summary>
        public class classSentenceAddresses
        {
            public int Start_Source = 0;
            public int Start_Formatted = 0;
            public string Text_Source = "";
            public string Text_Formatted = "";
        }
        /// <summary>
        /// Entries must be in ascending Start_Formatted order for SentenceAddress_By_Index to
        /// return the right one.
        /// </summary>
        public static List<classSentenceAddresses> lstSentence_Addresses = new List<classSentenceAddresses>();
        /// <summary>
        /// Finds the entry whose range holds the clicked character index, meaning the entry at or
        /// before the index whose successor starts after it. An empty list yields a new blank entry
        /// and a one-item list yields its only item. Otherwise the step starts at half of Count -
        /// 1, halves each round with a floor of 1, and moves the probe in the direction of the sign
        /// of the gap between the index and the probed entry's start.
        /// </summary>
        public static classSentenceAddresses SentenceAddress_By_Index(int intIndex_Clicked)
        {
            int index = (lstSentence_Addresses.Count - 1);
            int last_index = 0;
            int index_direction = 1;
            classSentenceAddresses addresses_Ideal = null;
            if (lstSentence_Addresses.Count == 0)
            {
                return new classSentenceAddresses();
            }
            else if (lstSentence_Addresses.Count == 1)
            {
                return lstSentence_Addresses[0];
            }

            // Example with starts 0, 10, 20, 30, 40 and index 35: the step 4 halves to 2 and
            // probes entry 2 (start 20), whose successor starts at 30, so the direction stays +1.
            // The step becomes 1 and probes entry 3 (start 30); its successor starts at 40, which
            // is past 35, so entry 3 is returned.
            while (true)
            {
                index /= 2;
                if (index < 1) index = 1;
                last_index += (index * index_direction);
                addresses_Ideal = lstSentence_Addresses[last_index];
                if (intIndex_Clicked >= addresses_Ideal.Start_Formatted)
                {
                    // The last entry has no successor, so any index at or past its start belongs
                    // to it.
                    if (last_index == (lstSentence_Addresses.Count - 1))
                    {
                        return addresses_Ideal;
                    }
                    else
                    {
                        if (last_index < (lstSentence_Addresses.Count - 1))
                        {
                            classSentenceAddresses addresses_Next = lstSentence_Addresses[last_index + 1];
                            if (intIndex_Clicked < addresses_Next.Start_Formatted)
                            {
                                return addresses_Ideal;
                            }
                        }
                        else
                        {
                            return addresses_Ideal;
                        }
                    }
                }            
                // An index before the probed entry's start gives -1 and sends the next probe
                // backward; an index equal to the start was already handled above.
                index_direction = Math.Sign(intIndex_Clicked - addresses_Ideal.Start_Formatted);
            }
        }
        /// <summary>
        /// Editor the user is working in; it may be null, so every use below checks it first.
        /// </summary>
        public static panelEditor pnlFocused { get { return formWordinator.pnlEditor_Focused; } }

        #endregion

        #region bool
        /// <summary>
        /// A change re-runs placeObjects, which shows pnlUI only while this is false; setting the
        /// same value again does nothing.
        /// </summary>
        private bool bolUICollapsed
        {
            get { return _bolUICollapsed; }
            set
            {
                if (_bolUICollapsed != value)
                {
                    _bolUICollapsed = value;
                    placeObjects();
                }
            }
        }
        #endregion

        #region special

        /// <summary>
        /// Font for rtx and for the line break that closes each chapter header in rtx_SetNoteInfo.
        /// </summary>
        private static Font _fntdefault = new Font("Ms Sans-serif", 15);
        public static Font fntDefault { get { return _fntdefault; } set { _fntdefault = value; } }
        /// <summary>
        /// Delay ticket built in the constructor; TextChange_Delay_Reset reschedules it and its
        /// handler calls Load.
        /// </summary>
        private classEventController.classEventTicket cEventTicket_pnlFocused_TextChanged = null;
        /// <summary>
        /// Starts true, so the button panel stays hidden until the pointer enters btnUI.
        /// </summary>
        private bool _bolUICollapsed = true;
        #endregion

        #region probar
        /// <summary>
        /// Progress bar owned by the shared PDF maker; the constructor adds it to this box hidden,
        /// and placeObjects sizes and centres it.
        /// </summary>
        private ProgressBar probarPDFMaker { get { return classPDFMaker.instance.proBar; } }

        #endregion

        #region lists
        /// <summary>
        /// Buttons stacked inside pnlUI in this order; placeObjects does nothing while the list is
        /// empty.
        /// </summary>
        private List<classLabelButton> lstButtons = new List<classLabelButton>();
        #endregion

        #endregion

        /// <summary>
        /// Registers itself as instance and docks into its tab page before building the UI. The
        /// layout pass then sizes pnlUI around the buttons, and the delay ticket, worker handlers
        /// and size and visibility handlers are wired last.
        /// </summary>
        public groupboxNovelFormatter()
        {
            instance = this;
            this.Dock = DockStyle.Fill;
            tbpg.Controls.Add((Control)this);
            this.Text = "Novel formatter";

            this.Controls.Add(rtx);
            rtx.Dock = DockStyle.Fill;

            rtx.Font = fntDefault;
            
            #region ui

            // btnUI is the small bottom-left trigger: hovering over it reveals pnlUI, and clicking
            // it reloads the collapsed text.
            this.Controls.Add(btnUI);
            btnUI.AutoSize = true;
            btnUI.Text = "[]";
            btnUI.MouseEnter += BtnUI_MouseEnter;
            btnUI.MouseLeave += _MouseLeave;
            btnUI.MouseClick += BtnUI_MouseClick;

            this.Controls.Add(pnlUI);
            pnlUI.MouseEnter += PnlUI_MouseEnter;
            pnlUI.MouseLeave += _MouseLeave;

            btnWrite_Rtf_Novel.Text = "Rtf";
            btnWrite_Rtf_Novel.AutoSize = true;
            btnWrite_Rtf_Novel.Click += btnWrite_Rtf_Novel_Click;
            lstButtons.Add(btnWrite_Rtf_Novel);
            
            // the Pdf button shows for the developer user (VisibleChanged) : the login comes after this constructor
            {
                btnWrite_Pdf_Novel.Text = "Pdf";
                btnWrite_Pdf_Novel.AutoSize = true;
                btnWrite_Pdf_Novel.Click += btnWrite_Pdf_Novel_Click;
                lstButtons.Add(btnWrite_Pdf_Novel);
            }

            btnFormatting.Text = "Formatting";
            btnFormatting.AutoSize = true;
            btnFormatting.Click += btnFormatting_Click;
            lstButtons.Add(btnFormatting);

            this.Controls.Add(pnlSP_FromatDetails);
            pnlSP_FromatDetails.Hide();
            #endregion

            #region ui placement
            pnlUI.Width = 3;

            // dist is the margin in pixels around the buttons inside pnlUI.
            int dist = 3;
            pnlUI.Size = new Size(10, 10);
            pnlUI.BackColor = Color.White;
            // First pass: add each button and widen pnlUI until it is dist pixels wider than the
            // right edge of the widest button.
            for (int ii = 0; ii < lstButtons.Count; ii++)
            {
                classLabelButton btn = lstButtons[ii];
                pnlUI.Controls.Add(btn);
                btn.MouseLeave += _MouseLeave;

                btn.Location = new Point(dist, btnUI.Height + dist + ii);
                if (pnlUI.Width < (btn.Right + dist)) pnlUI.Width = (btn.Right + dist);
            }

            this.Controls.Add(probarPDFMaker);
            probarPDFMaker.Hide();

            // Second pass: give every button the auto-sized height of the first one and the
            // panel's inner width, and stack them from the top with no gap. With dist 3 and 20
            // pixel rows the buttons sit at y 3, 23 and 43.
            lstButtons[0].AutoSize = true;
            int itemHeight = lstButtons[0].Height;
            for (int ii = 0; ii < lstButtons.Count; ii++)
            {
                classLabelButton btn = lstButtons[ii];
                btn.AutoSize = false;
                btn.Width = pnlUI.Width - (dist * 2);
                btn.Height = itemHeight;
                btn.Location = new Point(dist, dist + (ii * itemHeight));
            }

            // The height covers every row, a top and bottom margin, and room for btnUI: three 20
            // pixel buttons, dist 3 and a 20 pixel btnUI give 60 + 6 + 20 = 86.
            pnlUI.Height = (lstButtons.Count * lstButtons[0].Height) + (2 * dist) + btnUI.Height;
            #endregion

            // Reschedules from TextChange_Delay_Reset reach tmrPnlFocused_TextChanged through this
            // ticket, with its condition-test delay set to 1000 ms.
            classEventController ctl = cEventcontroller;
            cEventTicket_pnlFocused_TextChanged = new classEventController.classEventTicket(ref ctl, "grbNovelFormatter_TextChanged");
            cEventTicket_pnlFocused_TextChanged.Milliseconds_ConditionTestDelay = 1000;
            cEventTicket_pnlFocused_TextChanged.eventHandler = new EventHandler(tmrPnlFocused_TextChanged);

            // The worker is static but these handlers target this instance, so they are attached
            // once for each box constructed.
            bckClauseCollapse.DoWork += bckClauseCollapse_DoWork;
            bckClauseCollapse.RunWorkerCompleted += bckClauseCollapse_RunWorkerCompleted;

            this.VisibleChanged += GroupboxNovelFormatter_VisibleChanged;
            this.SizeChanged += GroupboxNovelFormatter_SizeChanged;

        }

        /// <summary>
        /// Clicking the trigger reloads at once instead of waiting for the delay ticket.
        /// </summary>
        private void BtnUI_MouseClick(object sender, MouseEventArgs e)
        {
            Load();
        }

        private void BtnUI_MouseEnter(object sender, EventArgs e)
        {
            bolUICollapsed = false;
        }

        /// <summary>
        /// Shared by btnUI, pnlUI and every button. MouseLeave also fires when the pointer moves
        /// from pnlUI onto one of its child buttons, so the panel collapses only when the pointer's
        /// screen position is outside pnlUI's screen rectangle.
        /// </summary>
        private void _MouseLeave(object sender, EventArgs e)
        {
            Point ptScreen = Control.MousePosition;
            Point pLocation = this.pnlUI.PointToScreen(new Point(0, 0));
            Rectangle rec = new Rectangle(pLocation, this.pnlUI.Size);
            if (Math3.classMath3.PointIsInsideARectangle(ptScreen, rec) == false)
            {
                bolUICollapsed = true;
            }
        }

        private void PnlUI_MouseEnter(object sender, EventArgs e)
        {
            bolUICollapsed = false;
        }

        private bool _bolHide = false;
        /// <summary>
        /// A change recolours every paragraph-break marker in the focused editor; setting the same
        /// value again does nothing.
        /// </summary>
        private bool bolHide
        {
            get { return _bolHide; }
            set
            {
                if (_bolHide != value)
                {
                    _bolHide = value;
                    SetHideFont();
                }
            }
        }
        /// <summary>
        /// Walks every occurrence of the marker in the focused editor. When bolHide is set it
        /// colours the marker with the editor's back colour so it blends in; otherwise it uses the
        /// fore colour, and the highlight is set to the back colour in both cases. The user's
        /// selection is saved first and restored at the end, because each recolour moves it. Each
        /// new search starts one character past the previous hit.
        /// </summary>
        private void SetHideFont()
        {
            if (pnlFocused != null)
            {
                int idxStartOriginal = pnlFocused.rtx.SelectionStart;
                int idxLengthOriginal = pnlFocused.rtx.SelectionLength;
                int idxStart = pnlFocused.rtx.Text.IndexOf(encode_ParagraphBreak);
                while (idxStart >= 0)
                {
                    pnlFocused.rtx.Select(idxStart, encode_ParagraphBreak.Length);
                    pnlFocused.rtx.SelectionColor = bolHide ? pnlFocused.rtx.BackColor : pnlFocused.rtx.ForeColor;
                    pnlFocused.rtx.SelectionBackColor = pnlFocused.rtx.BackColor;
                    idxStart = pnlFocused.rtx.Text.IndexOf(encode_ParagraphBreak, idxStart + 1);
                }
                pnlFocused.rtx.Select(idxStartOriginal, idxLengthOriginal);
            }
        }

        private void btnToggleVisibleMarkers_Click(object sender, EventArgs e)
        {
            bolHide = !bolHide;
        }
        /// <summary>
        /// Shows or hides the grid; the grid's VisibleChanged handler rebuilds it when it is shown.
        /// </summary>
        private void btnFormatting_Click(object sender, EventArgs e)
        {
            pnlSP_FromatDetails.Visible = !pnlSP_FromatDetails.Visible;
        }

        #region static
        /// <summary>
        /// Replaces the current selection with strText, reselects exactly the inserted text to set
        /// its font and paragraph alignment, and leaves the caret just after it, so successive
        /// calls write in sequence. The alignment applies to every paragraph the inserted text
        /// touches.
        /// </summary>
        private static void rtx_Insert(ref RichTextBox rtx, Font fnt, string strText, HorizontalAlignment horizontalAlignment)
        {
            int ss = rtx.SelectionStart;
            rtx.SelectedText = strText;
            rtx.Select(ss, strText.Length);
            rtx.SelectionFont = fnt;
            rtx.SelectionAlignment = horizontalAlignment;
            rtx.Select(ss + strText.Length, 0);
        }
        /// <summary>
        /// TextBox version of rtx_Insert: a TextBox has no per-range font or alignment, so fnt and
        /// horizontalAlignment go unused and only the insert and caret move remain.
        /// </summary>
        private static void txt_Insert(ref TextBox rtx, Font fnt, string strText, HorizontalAlignment horizontalAlignment)
        {
            int ss = rtx.SelectionStart;
            rtx.SelectedText = strText;
            rtx.Select(ss, strText.Length);
            rtx.Select(ss + strText.Length, 0);
        }
        /// <summary>
        /// Builds a chapter header at the top of rtx from the note's fields. It first removes the
        /// title if the text begins with it, and the first "(POV)" found anywhere, so an existing
        /// header is not doubled. It then inserts each field whose flag in
        /// cNote.lstNovelFormattingInfo is set, in a fixed order, in that field's font from
        /// Font_ByField.
        /// </summary>
        public static void rtx_SetNoteInfo(ref RichTextBox rtx, ref classNotesInfo cNote)
        {
            int idxTitle = rtx.Text.IndexOf(cNote.Title);
            // Only a title at index 0 counts; the same words later in the chapter stay.
            if (idxTitle == 0)
            {
                rtx.Select(idxTitle, cNote.Title.Length);
                rtx.SelectedRtf = "";
            }

            {
                string strItem = "(" + cNote.POV + ")";
                int idxPOV = rtx.Text.IndexOf(strItem);
                if (idxPOV >= 0)
                {
                    rtx.Select(idxPOV, strItem.Length);
                    rtx.SelectedRtf = "";
                }
            }

            // Moves the caret to the start so the header fields go in ahead of the body.
            rtx.Select(0, 0);
            List<enuNovelFromatter_Fields> lstEnuFields = new List<enuNovelFromatter_Fields>();
            lstEnuFields.Add(enuNovelFromatter_Fields.ChapterNumber);
            lstEnuFields.Add(enuNovelFromatter_Fields.Title);
            lstEnuFields.Add(enuNovelFromatter_Fields.Date);
            lstEnuFields.Add(enuNovelFromatter_Fields.Time);
            lstEnuFields.Add(enuNovelFromatter_Fields.POV);
            // Example with every flag on, chapter 3, title Rain and POV Ann: the lines read
            // Chapter 3, then Rain, then the date followed by " - " and the time, then (Ann)
            // right-aligned, all above the body.
            while (lstEnuFields.Count > 0)
            {
                enuNovelFromatter_Fields eField = lstEnuFields[0];
                lstEnuFields.RemoveAt(0);
                Font fnt = groupboxNovelFormatter.panelSP_FormatDetails.Font_ByField(eField);
                string strPara = rtx.Text.Substring(rtx.SelectionStart);
                // The flag list is indexed by the enum's integer value, the same indexing used by
                // lstFieldFonts and the grid's columns.
                if (cNote.lstNovelFormattingInfo[(int)eField])
                {
                    switch (eField)
                    {
                        case enuNovelFromatter_Fields.ChapterNumber:
                            rtx_Insert(ref rtx, fnt, "Chapter " + cNote.Chapter.ToString(), HorizontalAlignment.Center);
                            break;
                        case enuNovelFromatter_Fields.Title:
                            rtx_Insert(ref rtx, fnt, "\n" + cNote.Title.ToString(), HorizontalAlignment.Center);
                            break;
                        case enuNovelFromatter_Fields.Date:
                            rtx_Insert(ref rtx, fnt, "\n" + cNote.Date, HorizontalAlignment.Center);
                            break;
                        case enuNovelFromatter_Fields.Time:
                            // Time has no leading line break, so it stays on the date's line; with
                            // Date off it follows whichever line came before.
                            rtx_Insert(ref rtx, fnt, " - " + cNote.Time, HorizontalAlignment.Center);
                            break;
                        case enuNovelFromatter_Fields.POV:
                            rtx_Insert(ref rtx, fnt, "\n(" + cNote.POV + ")", HorizontalAlignment.Right);
                            break;
                    }
                }
            }
            // Ends the header with a line break in the default font and left alignment, so the
            // body text starts on its own line after the last field.
            rtx_Insert(ref rtx, groupboxNovelFormatter.fntDefault, "\n", HorizontalAlignment.Left);
        }
        /// <summary>
        /// Appends one chapter. It loads the note's file into a scratch RichTextBox, adds the
        /// header there, and inserts the result's RTF at the end of rtx so the chapter keeps its
        /// own formatting. A note whose file is missing adds nothing, and LoadFile(string) reads
        /// the file as RTF.
        /// </summary>
        public static void rtx_AppendNote(ref RichTextBox rtx, ref classNotesInfo cNote)
        {
            if (File.Exists(cNote.Filename))
            {
                RichTextBox rtxParse = new RichTextBox();
                if (File.Exists(cNote.Filename))
                {
                    rtxParse.LoadFile(cNote.Filename);
                    rtx_SetNoteInfo(ref rtxParse, ref cNote);
                    rtx.Select(rtx.Text.Length, 0);
                    rtx.SelectedRtf = rtxParse.Rtf;
                }
                // The scratch box is disposed after its RTF has been copied out.
                rtxParse.Dispose();
            }
        }
        /// <summary>
        /// Builds the novel file: the parent's title in Arial 24 bold underlined and centred, two
        /// line breaks, then each child note with File_Toggle set, appended in list order through
        /// rtx_AppendNote, saved to strFilename in RTF. A null parent writes nothing.
        /// </summary>
        public static void WriteNovel(ref classNotesInfo cNoteParent, string strFilename)
        {
            if (cNoteParent != null)
            {
                RichTextBox rtx = new RichTextBox();
                RichTextBox rtxParse = new RichTextBox();
                groupboxMessages.Message("Please wait while :" + cNoteParent.Title + " is formatting to " + strFilename);
                rtx.Clear();

                Font fnt = new Font("Arial", 24, FontStyle.Bold | FontStyle.Underline);
                rtx_Insert(ref rtx, fnt, cNoteParent.Title, HorizontalAlignment.Center);
                rtx_Insert(ref rtx, fnt, "\r\n", HorizontalAlignment.Center);
                rtx_Insert(ref rtx, fnt, "\r\n", HorizontalAlignment.Left);

                //1. chapters
                for (int ii = 0; ii < cNoteParent.lstChildNotes.Count; ii++)
                {
                    // Child notes with File_Toggle cleared are left out of the novel.
                    classNotesInfo cNoteChapter = cNoteParent.lstChildNotes[ii];
                    if (cNoteChapter.File_Toggle)
                    {
                        rtx_AppendNote(ref rtx, ref cNoteChapter);
                    }
                }

                rtx.SaveFile(strFilename);
                groupboxMessages.Message("novel \"" + cNoteParent.Heading + "\" save to file:" + strFilename);

                //reopen it inside 
                {
                    // Registers the saved file as a new note titled with the parent's heading and
                    // the current short date and time. It is added under the parent's own parent,
                    // so it sits beside the source note; when the parent has no parent of its own,
                    // the note is created but added nowhere.
                    DateTime dt = DateTime.Now;
                    classNotesInfo cNote = new classNotesInfo(cNoteParent.Heading + " - Novel Format (" + dt.ToShortDateString() + "-" + dt.ToShortTimeString() + ")");
                    classNotesInfo cParent = cNoteParent.cParent;
                    if (cParent != null)
                    {
                        cNote.File_Toggle = true;
                        cNote.Filename = strFilename;
                        cParent.ChildNodes_Add(ref cNote);
                    }
                }

                //free mem
                rtx.Dispose();
                rtxParse.Dispose();
            }

        }


        #endregion

        /// <summary>
        /// Asks for confirmation, a target path and an optional cover image. It then passes the
        /// parent note's child notes to the shared PDF maker, with this box's current size and the
        /// focused editor's zoom factor (1.0 with no editor). Declining the first or ready prompt,
        /// or cancelling the save dialog, ends the click; a null parent stops it after the save
        /// dialog.
        /// </summary>
        private void btnWrite_Pdf_Novel_Click(object sender, EventArgs e)
        {
            bool boolPdfDesired = MessageBox.Show("create pdf?", "pdf?", MessageBoxButtons.YesNo) == DialogResult.Yes;
            if (boolPdfDesired)
            {
                SaveFileDialog sfd = new SaveFileDialog();
                sfd.Title = "Save Pdf";
                sfd.Filter = "pdf|*.pdf;";
                if (sfd.ShowDialog() == DialogResult.OK)
                {
                    classNotesInfo cNote = formWordinator.cParent;
                    if (cNote == null) return;
                    // The box's current size goes to createPDF, matching what the ready prompt
                    // reports to the user.
                    Size szFormWindow = this.Size;
                    float zoomfactorParent = pnlFocused != null ? pnlFocused.rtxZoomFactor : 1.0f;
                    string strZoomfactor_Description = (pnlFocused == null) ? "1.0" : "\"" + pnlFocused.cNoteLoaded.Title + "\" rtx's ZoomFactor of " + pnlFocused.rtxZoomFactor.ToString();
                    string strMessage = "pdf of \"" + cNote.Title + "\" \nsize is equal to the NovelFormatter's size of (" + this.Width.ToString() + ", " + this.Height.ToString() + ") \nand " + strZoomfactor_Description + "" ;
                    if (MessageBox.Show(strMessage, "ready?", MessageBoxButtons.YesNo) == DialogResult.Yes)
                    {
                        Bitmap bmpCover = null;
                        if (MessageBox.Show("Select Cover page image?", "cover page", MessageBoxButtons.YesNo) == DialogResult.Yes)
                        {
                            OpenFileDialog ofd = new OpenFileDialog();
                            ofd.Filter = "images | *.jpg; *.gif; *.png; *.bmp";
                            if (ofd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                            {
                                // Loads the chosen image; if the user declines or cancels,
                                // bmpCover stays null and is passed as null.
                                bmpCover = new Bitmap(ofd.FileName);
                            }
                        }

                        classPDFMaker.instance.createPDF(cNote.lstChildNotes, sfd.FileName, zoomfactorParent, szFormWindow, bmpCover);
                    }
                }
            }
        }
        /// <summary>
        /// Exports the tree's current parent note as an RTF novel through WriteNovel; nothing
        /// happens without a parent or when the save dialog is cancelled.
        /// </summary>
        private void btnWrite_Rtf_Novel_Click(object sender, EventArgs e)
        {
            //load treeViewer info            
            classNotesInfo cParent = formWordinator.cParent;
            if (cParent != null)
            {
                SaveFileDialog sfd = new SaveFileDialog();
                sfd.Filter = "RichTextFile rtf|*.rtf";
                if (sfd.ShowDialog() == DialogResult.OK)
                {
                    string strFilename = sfd.FileName;
                    WriteNovel(ref cParent, strFilename);
                }
            }
        }

        /// <summary>
        /// Brings the first occurrence of strSentence into view and puts the caret at its start. If
        /// the sentence starts above the visible area, the view scrolls straight to it. If its last
        /// character falls within 30 pixels of the bottom, the view scrolls to the end first and
        /// then to the start, so as much as fits is shown. An empty sentence, no match, or a match
        /// at index 0 changes nothing.
        /// </summary>
        public void FindText(string strSentence)
        {
            if (strSentence.Length > 0)
            {
                int idxSentence = rtx.Text.IndexOf(strSentence);
                if (idxSentence > 0)
                {
                    Point ptTopLeft_Of_Sentence = rtx.GetPositionFromCharIndex(idxSentence);
                    // Client coordinates of the last character; a negative Y for the first
                    // character means it is above the view.
                    Point ptBotRight_Of_Sentence = rtx.GetPositionFromCharIndex(idxSentence + strSentence.Length - 1);
                    
                    if( ptTopLeft_Of_Sentence.Y < 0)
                    {                        
                        rtx.Select(idxSentence, 0);
                        rtx.ScrollToCaret();
                    }
                    else if(ptBotRight_Of_Sentence.Y > (rtx.Height-30))
                    {
                        rtx.Select(idxSentence + strSentence.Length - 1, 0);
                        rtx.ScrollToCaret();
                        rtx.Select(idxSentence ,0);
                        rtx.ScrollToCaret();
                    }
                    else
                    {
                        rtx.Select(idxSentence, 0);
                    }
                }
            }
        }

        /// <summary>
        /// Handler of cEventTicket_pnlFocused_TextChanged, reached after a reschedule.
        /// </summary>
        private void tmrPnlFocused_TextChanged(object sender, EventArgs e)
        {
            //only populate source text when it is part of the controls
            if (Valid) Load();
        }

        /// <summary>
        /// True while the formatter's tab page has a parent control; Load and the delay handler do
        /// nothing otherwise.
        /// </summary>
        public static bool Valid { get { return classTabPageManager.ck_TabPage.tbPg_NovelFormatter.Parent != null; } }

        /// <summary>
        /// Grammar wrapper of the focused editor, or null when no editor has focus.
        /// </summary>
        public static classGrammar_Wrapper cGrammar
        {
            get
            {
                if (formWordinator.pnlEditor_Focused != null)
                {
                    return formWordinator.pnlEditor_Focused.cGrammar;
                }
                else return null;
            }
        }

        /// <summary>
        /// Editors call this to report a text change. It reschedules the delay ticket only when an
        /// instance exists and is visible, so a hidden formatter does not reload.
        /// </summary>
        public static void TextChange_Delay_Reset()
        {
            if ((instance != null) && instance.Visible)
                instance.cEventTicket_pnlFocused_TextChanged.Reschedule();
        }              
        /// <summary>
        /// Copies the grammar span from cGram.Start up to cGram.End (Start 10 and End 25 copy 15
        /// characters). The source is the polish-table editor while the polish table keeps focus,
        /// and the focused editor otherwise. The copy goes to the worker for collapsing, which
        /// needs a valid tab page, an editor, a focused note and a valid grammar wrapper. While the
        /// worker is busy the request is dropped, not queued, so that change shows only after the
        /// next trigger.
        /// </summary>
        public void Load()
        {
            if (Valid)
            {
                panelEditor pnlEd =
                    groupboxPolishTable.PolishTable_RetainsFocus ?
                    pnlPolishTableEditor : pnlFocused;

                if (pnlEd != null)
                {
                    if (cNoteFocused != null)
                    {                        
                        classGrammar_Wrapper cGram = pnlEd.cGrammar;
                        if (cGram != null)
                        {
                            if (cGram.Valid)
                            {
                                strPolishTableed = pnlEd.rtx.Text.Substring(cGram.Start, cGram.End - cGram.Start);
                                if(!bckClauseCollapse.IsBusy) bckClauseCollapse.RunWorkerAsync();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Worker input, written on the UI thread by Load before RunWorkerAsync and read by DoWork.
        /// </summary>
        private string strPolishTableed = "";
        /// <summary>
        /// Worker output, read by the completion handler.
        /// </summary>
        private string strClauseCollapsed = "";
        /// <summary>
        /// Static, so every instance shares one worker and one IsBusy check.
        /// </summary>
        private static BackgroundWorker bckClauseCollapse = new BackgroundWorker();
        private static panelEditor pnlPolishTableEditor { get { return groupboxPolishTable.pnlEditor; } }
        /// <summary>
        /// Raised on the thread that started the worker, the UI thread via Load, so it may set
        /// rtx.Text; setting Text rather than Rtf leaves plain text.
        /// </summary>
        private void bckClauseCollapse_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            rtx.Text = strClauseCollapsed;
        }

        /// <summary>
        /// Runs off the UI thread and touches only the two string fields, never a control.
        /// </summary>
        private void bckClauseCollapse_DoWork(object sender, DoWorkEventArgs e)
        {
            strClauseCollapsed = Clause_Collapse(strPolishTableed);
        }

        /// <summary>
        /// Joins line-broken clause text into one flowing run. Lines are split out, cleaned and
        /// concatenated with spaces. The first letter of the opening clause is uppercased and every
        /// later clause's first letter lowercased. A trailing period or comma on a clause becomes a
        /// comma, and the final clause ends with a period. Quotes left on their own lines are
        /// rejoined, and spaces just inside quote pairs are removed.
        /// </summary>
        public string Clause_Collapse(string strClause)
        {
            //remove all breaks
            //sentences seperated with commas,
            //capitals at the beginnings

            if (strClause.Length == 0) return "";

            #region eliminate all leading dashes
            while (strClause.Length > 0 && strClause[0] == '-') strClause = strClause.Substring(1);
            // Leading dashes are stripped one by one, so input made only of dashes returns empty
            // here.
            if (strClause.Length == 0) return "";
            #endregion

            string strClause_Packaged = "";
            // Comma holds a single space and Apostrophe holds the double-quote character; the code
            // below uses them under these names.
            const string Comma = " ";
            const string DoubleSpace = "  ";
            const string Apostrophe = "\"";
            //1. remove breaks
            List<string> lstClauses_In = strClause
            .Split(new char[] { '\r', '\n' })
            .ToList();
            // After the quote loop below, this holds the last line that loop trimmed, which seeds
            // boolInit_For_Quote.
            string strClause_In = "";
            //2. deal with general quotations
            for (int ii = 1; ii < lstClauses_In.Count; ii++)
            {
                // A line that is only a double quote is emptied and its quote appended to the
                // previous line, so a quote split onto its own line rejoins the text it closes.
                // Index 0 is skipped because it has no previous line.
                strClause_In = lstClauses_In[ii].Trim();
                if (string.Compare(strClause_In, Apostrophe) == 0)
                {
                    lstClauses_In[ii] = "";
                    lstClauses_In[ii - 1] += Apostrophe;
                }
            }
            // Drops whitespace-only lines, including the empty ones made by splitting \r\n pairs
            // and by the quote merge, and any exact repeat of an earlier line.
            lstClauses_In = lstClauses_In
                .Where(s => !string.IsNullOrWhiteSpace(s))               
                .Distinct().ToList();

            bool boolIsQuoteAtPrevious = false;
            // True when that last trimmed line began with a quote; while it stays true, the first
            // quoted clause keeps its leading quote.
            bool boolInit_For_Quote = (strClause_In.Length > 0) && (strClause_In[0] == Apostrophe[0]);
            
            // Example, assuming getFirstWords finds words in each line: "the dog barked.\r\nthe
            // cat ran" yields "The dog barked, " and "the cat ran.", giving "The dog barked, the
            // cat ran.".
            while (lstClauses_In.Count > 0)
            {
                // Only the final clause gets a closing period in place of a comma.
                bool boolLastClause = lstClauses_In.Count == 1;
                                
                strClause_In = lstClauses_In[0];
                lstClauses_In.RemoveAt(0);
                if(strClause_In.Length == 0)
                {
                    continue;
                }
                bool boolIsQuote = false;
                if (strClause_In.Length > 0)
                {
                    bool boolIsQuoteNow = strClause_In[0] == Apostrophe[0];
                    try
                    {
                        if (boolIsQuoteNow)
                        {
                            // A clause loses its leading quote only when the previous clause also
                            // started with one and the initial flag is already cleared, so
                            // consecutive quoted lines join into one quotation. The first quoted
                            // clause met clears the flag.
                            if ((boolIsQuoteAtPrevious == true) && (boolInit_For_Quote == false))
                            {
                                boolIsQuote = true;
                            }
                            boolInit_For_Quote = false;
                        }

                        //collapse whitespaces
                        while (strClause_In.Contains(DoubleSpace)) strClause_In = strClause_In.Replace(DoubleSpace, Comma);

                        // The trailing space keeps clauses apart once they are joined, and gives
                        // the end scan below a non-letter to start from.
                        strClause_In =
                            strClause_In.Substring(boolIsQuote ? 1 : 0) + Comma;

                        // Scans to the first letter: strRet1 keeps whatever comes before it, such
                        // as a quote or digit, and strRet2 keeps everything after it, so only that
                        // letter's case changes. If no letter comes before the appended space, the
                        // scan stops on that space and the clause is rebuilt unchanged.
                        int idxStartLetter = 0;
                        char chrTest = strClause_In[idxStartLetter];
                        while ((char.IsLetter(chrTest) == false) && (idxStartLetter < (strClause_In.Length - 1)))
                        {
                            chrTest = strClause_In[++idxStartLetter];
                        }
                        string strRet1 = idxStartLetter > 0 ? strClause_In.Substring(0, idxStartLetter) : "";
                        string strRet2 = idxStartLetter < (strClause_In.Length - 1) ? strClause_In.Substring(idxStartLetter + 1) : "";

                        List<string> first_full_words = panelEditor.getFirstWords(strClause_In);
                        if (first_full_words.Count > 0)
                        {
                            string strCheckFirstLetter = first_full_words[0];
                            bool Is_FIRST_Line = strClause_Packaged.Length == 0;
                            // Only the clause that starts the output is capitalised; every later
                            // clause is lowercased so the joined text reads as one sentence.
                            strClause_In = strRet1 + (Is_FIRST_Line ? Char.ToUpper(chrTest) : Char.ToLower(chrTest)) + strRet2;

                            // Scans back from the appended space. A letter means the clause has no
                            // ending mark: the final clause gets a period, and any other clause is
                            // left as it is. A quote or one of ' : ; ! ? keeps the clause
                            // unchanged. Reaching '.' or ',' leaves bolEndingSettled false, so
                            // that mark is swapped below.
                            int idxLastLetter = strClause_In.Length - 1;
                            chrTest = strClause_In[idxLastLetter];
                            string strEnders = ".,";
                            string strNonsense = @"""':;!?";
                            bool bolEndingSettled = false;
                            while ((strEnders.Contains(chrTest) == false) && (idxLastLetter > 0))
                            {
                                if (Char.IsLetter(chrTest))
                                {
                                    if (boolLastClause) strClause_In = strClause_In.Trim() + ".";
                                    bolEndingSettled = true;
                                    break;
                                }
                                else if(strNonsense.Contains(chrTest))
                                {
                                    //end this loop if some nonsense is there. 
                                    bolEndingSettled = true;
                                    break;
                                }    
                                chrTest = strClause_In[--idxLastLetter];
                            }
                            // Swaps the found period or comma for a comma, or for a period on the
                            // final clause; for example, "he ran. " in the middle becomes "he ran,
                            // ".
                            if (!bolEndingSettled)
                            {
                                string strRet4 = idxLastLetter > 0 ? strClause_In.Substring(0, idxLastLetter) : "";
                                string strRet5 = idxLastLetter < (strClause_In.Length - 1) ? strClause_In.Substring(idxLastLetter + 1) : "";
                                string strRetEnder = strRet4 + (boolLastClause ? "." : ",") + strRet5;

                                strClause_In = strRetEnder;
                            }
                        }

                        // A clause is appended only if it got this far without an exception; one
                        // that throws is left out and does not update boolIsQuoteAtPrevious.
                        strClause_Packaged += strClause_In;
                        boolIsQuoteAtPrevious = boolIsQuoteNow;
                    }
                    catch(Exception e)
                    {

                    }  
                }
            }
            // Cleans the joined text: trims it, shrinks repeated spaces, removes any space before
            // , . ! ? : ; and folds doubled commas.
            strClause_Packaged = strClause_Packaged.Trim();
            while (strClause_Packaged.Contains(DoubleSpace)) strClause_Packaged = strClause_Packaged.Replace(DoubleSpace, " ");
            //clean commas
            string _strMarkers = ",.!?:;";
            // Example: "wait , then ." becomes "wait, then.".
            for (int ii = 0; ii < _strMarkers.Length; ii++)
            {
                string strCommaExceptional = _strMarkers[ii].ToString();
                string strWhiteSpaceComma = " " + strCommaExceptional;
                string strunWhiteSpaceComma = strCommaExceptional;

                while (strClause_Packaged.Contains(strWhiteSpaceComma)) strClause_Packaged = strClause_Packaged.Replace(strWhiteSpaceComma, strunWhiteSpaceComma);
            }

            while (strClause_Packaged.Contains(",,")) strClause_Packaged = strClause_Packaged.Replace(",,", ","); //double comma

            //fix the quotes
            char chrQuote = (Char)Apostrophe[0];
            // Walks quote pairs. For each opening quote it finds the next quote, deletes the
            // spaces just before that closing quote, then deletes the spaces just after the
            // opening quote; " hi " inside quotes becomes hi. An opening quote with no partner
            // gets a closing quote appended to the end of the trimmed text.
            int idxQuote = strClause_Packaged.IndexOf(chrQuote);
            int idxQuote2 = 0;
            if (idxQuote >= 0)
            {
                do
                {
                    idxQuote2 = strClause_Packaged.IndexOf(chrQuote, idxQuote + 1);
                    string strRet_Left = "";
                    string strRet_Right = "";
                    int ii_FromL = 0;
                    int ii_FromR = 0;

                    if (idxQuote2 > idxQuote)
                    {
                        ii_FromL = 0;
                        char c_l = strClause_Packaged[idxQuote + ii_FromL + 1];
                        while (c_l == ' ' && ((idxQuote + ii_FromL) < (strClause_Packaged.Length - 2)))
                        {
                            c_l = strClause_Packaged[idxQuote + ++ii_FromL + 1];
                        }

                        ii_FromR = 0;
                        char c_r = strClause_Packaged[idxQuote2 - 1];
                        while ((c_r == ' ') && (idxQuote2 > (ii_FromR + 2)))
                        {
                            c_r = strClause_Packaged[idxQuote2 - (1 + ++ii_FromR)];
                        }

                        int intLeftIndex_From_Start = idxQuote2 - ii_FromR;
                        strRet_Left = strClause_Packaged.Substring(0, intLeftIndex_From_Start >= 0 ? intLeftIndex_From_Start : 0);
                        strRet_Right = strClause_Packaged.Substring(idxQuote2);
                        strClause_Packaged = strRet_Left + strRet_Right;
                    }
                    else
                    {
                        strClause_Packaged = strClause_Packaged.Trim() + (char)Apostrophe[0];
                    }

                    strRet_Left = strClause_Packaged.Substring(0, idxQuote >= 0 ? idxQuote + 1 : 0);
                    int checkIdx_ofLetter = idxQuote + 1 + ii_FromL;
                    if (checkIdx_ofLetter < 0) checkIdx_ofLetter = 0;
                    if (checkIdx_ofLetter > (strClause_Packaged.Length - 1)) checkIdx_ofLetter = (strClause_Packaged.Length - 1);
                    strRet_Right = strClause_Packaged.Substring(checkIdx_ofLetter);
                    strClause_Packaged = strRet_Left + strRet_Right;

                    // The search resumes past the old closing-quote position; when no further
                    // quote is found the loop ends.
                    int secondCall_idxQuote = idxQuote2 + 1;
                    idxQuote = !(secondCall_idxQuote < 0 || secondCall_idxQuote >= strClause_Packaged.Length) ? strClause_Packaged.IndexOf(chrQuote, secondCall_idxQuote) : -1;

                } while (idxQuote > 0);
            }

            //double sets of quotes are made a single quote.
            string strQQ = "\"\"";
            // Runs of repeated double quotes are reduced to a single quote.
            while (strClause_Packaged.Contains(strQQ))
            {
                strClause_Packaged = strClause_Packaged.Replace("\"\"", "\"");
            }

            // Text ending in a comma followed by a quote ends the quotation with a period instead:
            // he said, "go," becomes he said, "go.".
            if (strClause_Packaged.Length > 2)
            {
                string strRet_Last2Chars = strClause_Packaged.Substring(strClause_Packaged.Length - 2, 2);
                if (string.Compare(strRet_Last2Chars, ",\"") == 0)
                {
                    strClause_Packaged = strClause_Packaged.Substring(0, strClause_Packaged.Length - 2) + ".\"";
                }
            }

            return strClause_Packaged;
        }

        /// <summary>
        /// Every resize re-runs the layout.
        /// </summary>
        private void GroupboxNovelFormatter_SizeChanged(object sender, EventArgs e)
        {
            placeObjects();
        }

        /// <summary>
        /// Lays out the overlay controls over the docked rtx: btnUI in the bottom-left corner, and
        /// pnlUI with its bottom on the box's bottom edge so it grows upward over btnUI. The grid
        /// and the progress bar are centred. The rtx selection is saved and restored around the
        /// changes, and the z-order is set last so the progress bar, pnlUI and btnUI stay above
        /// rtx.
        /// </summary>
        public void placeObjects()
        {
            if (lstButtons.Count == 0) return;

            int dist = 3;

            btnUI.Location = new Point(dist, this.Height - btnUI.Height - dist);
            pnlUI.Location = new Point(0, this.Height - pnlUI.Height);

            pnlUI.Visible = !bolUICollapsed;
            pnlUI.BackColor = Color.Blue;

            rtx.SendToBack();
            rtx.Dock = DockStyle.Fill;
            int idxStart = rtx.SelectionStart;
            int idxLength = rtx.SelectionLength;


            // Wraps text 30 pixels short of rtx's width; when rtx is narrower than 30 pixels the
            // margin falls back to 10.
            int intRightMargin = this.rtx.Width - 30;
            if (intRightMargin < 0) intRightMargin = 10;
            this.rtx.RightMargin = intRightMargin;




            rtx.SelectionRightIndent = 0;

            if (pnlSP_FromatDetails.Visible)
            {
                pnlSP_FromatDetails.Location = new Point(
                                     (this.Width - pnlSP_FromatDetails.Width) / 2,
                                     (this.Height - pnlSP_FromatDetails.Height) / 2);
            }

            rtx.Select(idxStart, idxLength);

            // The progress bar is 20 pixels narrower than the box, which leaves 10 on each side
            // once centred, and its width is never negative.
            int intSpace = (this.Width - 20);
            if (intSpace < 0) intSpace = 0;
            probarPDFMaker.Width = intSpace;

            probarPDFMaker.Location = new Point(
                (this.Width - probarPDFMaker.Width) / 2, (this.Height - probarPDFMaker.Height) / 2);

            probarPDFMaker.BringToFront();

            rtx.Refresh();
            pnlUI.BringToFront();
            btnUI.BringToFront();
        }


        /// <summary>
        /// Inserts the marker at the focused editor's caret; without a focused editor nothing
        /// happens.
        /// </summary>
        public void BtnParagraphBreak_Insert_Click(object sender, EventArgs e)
        {
            if (pnlFocused != null)
            {
                pnlFocused.rtx.Word_Insert(encode_ParagraphBreak);
            }
        }

        /// <summary>
        /// Deletes one marker that starts within a marker's length of the caret on either side. The
        /// marker is 17 characters, so with the caret at 100 the search starts at 83, and a marker
        /// found starting before 117 is removed. Near the start of the text the search origin is
        /// clamped to 0.
        /// </summary>
        public void BtnParagraphBreak_Delete_Click(object sender, EventArgs e)
        {
            if (pnlFocused != null)
            {
                int start = pnlFocused.SelectionStart - encode_ParagraphBreak.Length;
                if (start < 0) start = 0;
                int sec_start = pnlFocused.rtx.Text.IndexOf(encode_ParagraphBreak, start);
                if ((sec_start >= 0) && (sec_start < (pnlFocused.rtx.SelectionStart + encode_ParagraphBreak.Length)))
                {
                    pnlFocused.rtx.Select(sec_start, encode_ParagraphBreak.Length);
                    pnlFocused.rtx.SelectedText = "";
                }
            }
        }




        /// <summary>
        /// Most recently built box, set first in the constructor and read by static members such as
        /// TextChange_Delay_Reset and the grid.
        /// </summary>
        public static groupboxNovelFormatter instance = null;
        /// <summary>
        /// Each time the box becomes visible, it shows the Pdf button only to developer users,
        /// reloads the collapsed text and lays out again; hiding does nothing.
        /// </summary>
        private void GroupboxNovelFormatter_VisibleChanged(object sender, EventArgs e)
        {
            if (this.Visible)
            {
                btnWrite_Pdf_Novel.Visible = formWordinator.eUserType == enuUserType.developer;
                Load();
                placeObjects();
            }
        }

        #region childclass panelSP_FormatDetails



        /// <summary>
        /// Grid editor for the novel header fields. A header row holds a label naming the field
        /// under the mouse and one single-letter button per field. Below it, each child note with
        /// File_Toggle set has a row with its title and an X or - per field. Clicking a cell
        /// toggles that note's flag, and clicking a column heading edits the field's font or
        /// applies the field to the first note. Ctrl plus the mouse wheel resizes all button text.
        /// </summary>
        public class panelSP_FormatDetails : IxnoBex.SPContainer
        {
            /// <summary>
            /// Shared formatter, reached through the outer class's instance field.
            /// </summary>
            public static groupboxNovelFormatter grbNovelFormatter { get { return groupboxNovelFormatter.instance; } }

            /// <summary>
            /// Returns the field's font from lstFieldFonts, or a new 10 pt font for a value outside
            /// the list's range.
            /// </summary>
            public static Font Font_ByField(enuNovelFromatter_Fields eField)
            {
                int idxField = (int)eField;
                if (idxField >= 0 && idxField < groupboxNovelFormatter.lstFieldFonts.Count)
                    return groupboxNovelFormatter.lstFieldFonts[idxField];
                else
                    return new Font("sans serif", 10);
            }

            /// <summary>
            /// Keeps the face of fntButtons and changes only its size; it does not rebuild the
            /// grid.
            /// </summary>
            public static void fntsSetSize(float fltSize)
            {
                fntButtons = new System.Drawing.Font(fntButtons.Name, fltSize);
            }

            /// <summary>
            /// Header label recreated by Buttons_Rebuild; eFieldUnderMouse writes the hovered
            /// field's name into it.
            /// </summary>
            private IxnoBex.Button btnLabel = null;

            private Semaphore semMouseWheel = new Semaphore(1, 1);
            /// <summary>
            /// Blocks a wheel event from re-entering while a rebuild from an earlier one is
            /// running.
            /// </summary>
            private bool bol_IgnoreMouseWheel = false;

            public panelSP_FormatDetails(string Name) : base(Name)
            {
                this.Dock = DockStyle.Fill;
                this.ToolTip_Enabled = false;
                this.MouseWheel = _MouseWheel;

                this.VisibleChanged += panelSP_FormatDetails_VisibleChanged;
                this.SizeChanged += PanelSP_FormatDetails_SizeChanged;
            }

            /// <summary>
            /// Ctrl with the wheel moves the button font one point per notch, up or down, held
            /// between 7 and 24, then rebuilds; at 24 a further upward notch stays at 24. Without
            /// Ctrl the wheel does nothing.
            /// </summary>
            private void _MouseWheel(object sender, MouseEventArgs e)
            {
                if (bol_IgnoreMouseWheel) return;
                bol_IgnoreMouseWheel = true;
                Keys holdControl = Control.ModifierKeys;
                if (holdControl == Keys.Control)
                {
                    float fltAdd = fntButtons.Size + (e.Delta > 0 ? 1 : -1);
                    float minSize = 7;
                    float maxSize = 24;
                    if (fltAdd > maxSize) fltAdd = maxSize;
                    if (fltAdd < minSize) fltAdd = minSize;

                    fntButtons = new System.Drawing.Font(fntButtons.Name, fltAdd);
                    Buttons_Rebuild();
                }
                else
                {
                    //do nothing here for now.
                }
                bol_IgnoreMouseWheel = false;
            }

            /// <summary>
            /// Resizing lays out and rebuilds, because the title column's width depends on the
            /// panel's width.
            /// </summary>
            private void PanelSP_FormatDetails_SizeChanged(object sender, EventArgs e)
            {
                placeobjects();
                Buttons_Rebuild();
            }

            /// <summary>
            /// Hides the grid and asks the shared formatter to Load again.
            /// </summary>
            private void BtnOk_Click(object sender, EventArgs e)
            {
                this.Hide();
                grbNovelFormatter.Load();
            }

            private bool bolFirstAppearance = true;
            /// <summary>
            /// Rebuilds only when the panel becomes visible; hiding skips the work.
            /// </summary>
            private void panelSP_FormatDetails_VisibleChanged(object sender, EventArgs e)
            {
                if (this.Visible == false) return;
                Buttons_Rebuild();
                placeobjects();
            }
            /// <summary>
            /// Parent note whose child notes make up the grid's rows.
            /// </summary>
            public static classNotesInfo cParent { get { return formWordinator.cParent; } }

            /// <summary>
            /// Shared by every grid button; changed by the wheel handler and fntsSetSize.
            /// </summary>
            public static Font fntButtons = new System.Drawing.Font("ms sans-serif", 10);

            /// <summary>
            /// Column heading clicks. A right click opens a font dialog seeded with the field's
            /// current font and stores the choice in lstFieldFonts. A left click calls
            /// NovelFormatting_Set for the field on the first child note only, then rebuilds. Other
            /// mouse buttons do nothing.
            /// </summary>
            private void btnColumnHeading_MouseClick(object sender, MouseEventArgs e)
            {
                IxnoBex.Button btn = (IxnoBex.Button)sender;
                if (btn != null)
                {
                    enuNovelFromatter_Fields eField = (enuNovelFromatter_Fields)btn.Tag;
                    switch (e.Button)
                    {
                        case MouseButtons.Right:
                            {
                                FontDialog fdlg = new FontDialog();
                                fdlg.Font = groupboxNovelFormatter.lstFieldFonts[(int)eField];
                                if (fdlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                                {
                                    groupboxNovelFormatter.lstFieldFonts[(int)eField] = fdlg.Font;
                                }
                            }
                            break;
                        case MouseButtons.Left:
                            {
                                if (cParent != null)
                                {
                                    if (cParent.lstChildNotes.Count > 0) cParent.lstChildNotes[0].NovelFormatting_Set(eField);
                                    this.Buttons_Rebuild();
                                }
                            }
                            break;
                    }
                }
            }

            /// <summary>
            /// Records the field of the hovered heading or cell so the header label names it.
            /// </summary>
            private void btnFormattingInfo_MouseEnter(object sender, EventArgs e)
            {
                IxnoBex.Button btn = (IxnoBex.Button)sender;
                if (btn != null)
                {
                    eFieldUnderMouse = (enuNovelFromatter_Fields)btn.Tag;
                }
            }

            /// <summary>
            /// Flips the clicked note's flag for the cell's field and rebuilds so the cell shows X
            /// or - to match. The note comes from btn.obj and the field from btn.Tag, both set in
            /// Buttons_Rebuild.
            /// </summary>
            private void btnFormattingInfo_MouseClick(object sender, EventArgs e)
            {
                //set the information and rebuild
                IxnoBex.Button btn = (IxnoBex.Button)sender;
                if (btn != null)
                {
                    enuNovelFromatter_Fields eField = (enuNovelFromatter_Fields)btn.Tag;
                    classNotesInfo cNote = (classNotesInfo)btn.obj;
                    cNote.lstNovelFormattingInfo[(int)eField] = !cNote.lstNovelFormattingInfo[(int)eField];
                    Buttons_Rebuild();
                }
            }

            private enuNovelFromatter_Fields _eFieldUnderMouse = enuNovelFromatter_Fields.Title;
            /// <summary>
            /// Setting it writes the field name into btnLabel inside a building block.
            /// Building_Complete runs only if no build was already in progress, so a set during
            /// Buttons_Rebuild leaves the finish to the rebuild.
            /// </summary>
            private enuNovelFromatter_Fields eFieldUnderMouse
            {
                get { return _eFieldUnderMouse; }
                set
                {
                    _eFieldUnderMouse = value;
                    if (btnLabel != null)
                    {
                        bool bol = BuildingInProgress;
                        Building_Start();
                        btnLabel.Text = eFieldUnderMouse.ToString();
                        if (!bol) Building_Complete();
                    }
                }
            }
            /// <summary>
            /// Rebuilds every element from scratch. It clears lstElements, lays out the header row
            /// and note rows using sizes measured from fntButtons, and sets the scrollable area to
            /// the total height of the rows. An exception during layout is swallowed and
            /// Building_Complete still runs. Without a parent note it returns before starting a
            /// build.
            /// </summary>
            public void Buttons_Rebuild()
            {


                Color clrFields = Color.White;

                if (cParent == null) return;
                Size szExTextSize = TextRenderer.MeasureText("BCD", fntButtons);
                IxnoBex.SPContainer c = this;

                bool bol = BuildingInProgress;
                Size szSpace = TextRenderer.MeasureText("MMM", fntButtons);
                int intDropIndex = szSpace.Height;
                Building_Start();

                lstElements.Clear();
                Point ptDropPlace = new Point();
                Point ptTransductionBehavior = new Point(this.Width, this.Height);
                try
                {
                    Size szBtnSizeSmall = TextRenderer.MeasureText("#", fntButtons);
                    // Field cells are squares as tall as one line of fntButtons.
                    Size szTriggerSize = new Size(szBtnSizeSmall.Height, szBtnSizeSmall.Height);
                    int nNumOfButtons_FromEnu = Enum.GetNames(typeof(enuNovelFromatter_Fields)).Length;

                    IxnoBex.classSweepAndPrune_Element ele = null;

                    int intThinLeftSide = 17;
                    // The title column takes what is left after a 17 pixel left strip and one
                    // square per field: a width of 300 with five fields and 20 pixel squares
                    // leaves 300 - 17 - 100 = 183.
                    int intHeader_Width = this.Width -
                        intThinLeftSide - (nNumOfButtons_FromEnu * szTriggerSize.Width);

                    List<classNotesInfo> lstNotes = cParent.lstChildNotes;
                    Color[] arrclrChroma = new Color[]
                    {
                        Color.LightBlue,
                        Color.LightCoral,
                        Color.LightGray,
                        Color.Yellow,
                        Color.Gold
                    };
                    // Replaces the named colours with greens: huadd is 128 divided by one more
                    // than the field count, and column ii gets green 256 - (ii + 1) * huadd, with
                    // red and blue at 0. With five fields huadd is 21, giving greens 235, 214,
                    // 193, 172 and 151.
                    int r = 0;
                    int b = 0;
                    int g = 256;
                    int huadd = 128 / (1 + nNumOfButtons_FromEnu);
                    for (int ii = 0; ii < arrclrChroma.Length; ii++)
                    {
                        g = 256 - (1 + ii) * huadd;
                        try
                        {
                            arrclrChroma[ii] = Color.FromArgb(r, g, b);
                        }
                        catch (Exception e)
                        {
                        }
                    }

                    Point ptLoc;

                    {//headers
                        // Header label spans the title column and later shows the hovered field's
                        // name.
                        btnLabel = new IxnoBex.Button(ref c);
                        btnLabel.Text = "";
                        btnLabel.AutoSize = false;
                        btnLabel.Size = new Size(intHeader_Width, szTriggerSize.Height);
                        btnLabel.BackColor = Color.LightGray;
                        btnLabel.ForeColor = Color.Black;
                        btnLabel.Location = new Point();
                        btnLabel.Font = fntButtons;
                        ele = btnLabel.cEle;
                        lstElements.Add(ele);

                        ptLoc = new Point(intHeader_Width, 0);

                        //formatting details button titles
                        for (int ii = 0; ii < nNumOfButtons_FromEnu; ii++)
                        {
                            // Each column heading shows the first letter of its enum name and
                            // carries the field in Tag for the click and hover handlers.
                            enuNovelFromatter_Fields eField = (enuNovelFromatter_Fields)ii;
                            string strEnu = eField.ToString();
                            string strFirstLetterOfEnu = strEnu.Substring(0, 1);
                            ptLoc = new Point(intHeader_Width + (ii * szTriggerSize.Width), 0);
                            IxnoBex.Button btn = new IxnoBex.Button(ref c);
                            btn.Text = strFirstLetterOfEnu;
                            btn.Font = fntButtons;
                            btn.AutoSize = false;
                            Size szWidth_Height_Button = szTriggerSize;
                            btn.Size = szWidth_Height_Button;
                            btn.BackColor = arrclrChroma[ii];
                            btn.ForeColor = Color.Black;
                            btn.Location = ptLoc;
                            btn.Tag = eField;
                            btn.MouseClick = btnColumnHeading_MouseClick;
                            btn.MouseEnter = btnFormattingInfo_MouseEnter;
                            ele = btn.cEle;
                            lstElements.Add(ele);
                            ptLoc.X -= btn.Width;
                        }
                    }

                    //column details
                    Color[] arrColors_Rows = new Color[]
                    {
                        Color.FromArgb(r, (int)arrclrChroma[0].G - huadd, (int)(arrclrChroma[0].B))
                    };
                    // Rows start one square below the header. Their colour is the first column's
                    // green lowered by another huadd, which gives 214 with five fields.
                    ptLoc.X = 0;
                    ptLoc.Y = szTriggerSize.Height;
                    Size szWidthHeight_Items = new Size(intHeader_Width, szTriggerSize.Height);

                    // The row position advances for every note, so a note that is null or has
                    // File_Toggle cleared leaves an empty row.
                    for (int ii = 0; ii < lstNotes.Count; ii++)
                    {
                        ptLoc.X = 0;
                        classNotesInfo cNote = lstNotes[ii];
                        if (cNote != null)
                        {
                            if (cNote.File_Toggle)
                            {
                                IxnoBex.Button btn = new IxnoBex.Button(ref c);
                                btn.Text = cNote.Title;
                                btn.Size = szWidthHeight_Items;
                                btn.AutoSize = false;
                                btn.Location = ptLoc;
                                btn.BackColor = arrColors_Rows[0];
                                btn.Font = fntButtons;
                                ptLoc.X = btn.Right;

                                // One cell per field in enum order, each placed right after the
                                // previous one; Tag carries the field and obj the note for
                                // btnFormattingInfo_MouseClick.
                                for (enuNovelFromatter_Fields iField = 0; iField < (enuNovelFromatter_Fields)nNumOfButtons_FromEnu; iField++)
                                {

                                    //check to see if the cNote info is included for the creation of the novel
                                    int idxNote = (int)iField;
                                    bool bolFlag = cNote.lstNovelFormattingInfo[idxNote];
                                    IxnoBex.Button btnField = new IxnoBex.Button(ref c);
                                    btnField.Text = bolFlag ? "X" : "-";
                                    btnField.Font = fntButtons;
                                    btnField.AutoSize = false;
                                    btnField.Size = szTriggerSize;
                                    btnField.Location = ptLoc;
                                    btnField.BackColor = arrclrChroma[idxNote];
                                    btnField.ForeColor = Color.Black;
                                    btnField.Tag = iField;
                                    btnField.obj = cNote;
                                    btnField.MouseClick = btnFormattingInfo_MouseClick;
                                    btnField.MouseEnter = btnFormattingInfo_MouseEnter;
                                    ptLoc.X = btnField.Right;
                                }


                            }
                        }

                        ptLoc.Y += szTriggerSize.Height;
                    }
                    // The scrollable area is the full width by the height of all rows; the visible
                    // window keeps its offset but takes the panel's current size.
                    Rectangle rec = new Rectangle(0, 0, this.Width, ptLoc.Y);
                    this.recSPArea = rec;
                    this.recVisible = new Rectangle(recVisible.Left, recVisible.Top, this.Width, this.Height);
                }
                catch (Exception e)
                {

                }

                Building_Complete();
            }

            /// <summary>
            /// Only sets the panel's caption.
            /// </summary>
            private void placeobjects()
            {
                int dist = 3;
                this.Text = "Formatting Details";

            }
        }
        #endregion

    }
}
