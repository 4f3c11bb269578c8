/*
 * Shows one note in a floating editor panel, scrolls it to a chosen whole-word match of a search
 * term, and places it beside the panel under the mouse. Init builds the single instance from
 * classNotesInfo.cNotePopUp and adds it to the main form. getView then loads a note, counts the
 * matches and picks one, stores the result in the static classPopUpText_Data, and hands off to
 * getView_Show, which scrolls, places and shows the panel. JumpTo reuses getView_Show with a focus
 * index taken from a fraction of the document height. Hiding runs through an event-controller
 * ticket whose callback hides the instance, and the static quit reschedules that ticket.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Wordinator
{
    /// <summary>
    /// Singleton popup editor. The constructor is private, so Init is the only way to create it,
    /// and the static members that read through instance need Init to have run first.
    /// </summary>
    public class panelEditor_PopUp : panelEditor
    {
        public static formWordinator frmWordinator
        {
            get
            {
                return formWordinator.instance;
            }
        }



        /// <summary>
        /// Needs formWordinator.instance to exist, since the panel is added to its controls.
        /// Calling it again replaces instance with a new panel that is also added to the form.
        /// </summary>
        public static void Init()
        {
            classNotesInfo cNotePopUp = classNotesInfo.cNotePopUp;
            panelEditor_PopUp.instance = new panelEditor_PopUp(ref cNotePopUp);
            formWordinator.instance.Controls.Add(panelEditor_PopUp.instance);
        }

        public static panelEditor_PopUp instance = null;
        public static Color clrFore = Color.Black;
        public static Color clrBack = Color.LightGray;

        /// <summary>
        /// Top-left and bottom-right points of the loaded text. getView_Show refreshes them with X
        /// forced to 0 and to the word-map width.
        /// </summary>
        Point ptTL = new Point();
        Point ptBR = new Point();

        int intViewRadius = 320;
        /// <summary>
        /// Static holder for the state of the last search shown in the popup, and the private
        /// constructor prevents instances. getView writes every field, getView_Show and JumpTo read
        /// or change Index_Focus, and SearchResults_Write formats the two counters.
        /// </summary>
        public class classPopUpText_Data
        {
            public static int Results_Total
            {
                get
                {
                    return intResults_Total;
                }
                set
                {
                    intResults_Total = value;
                }
            }
            public static int Results_Counter
            {
                get
                {
                    return intResults_Counter;
                }
                set
                {
                    intResults_Counter = value;
                }
            }
            /// <summary>
            /// Dereferences instance, so it needs Init to have run.
            /// </summary>
            public static panelEditor._RichTextBox rtx
            {
                get
                {
                    return panelEditor_PopUp.instance.rtx;
                }
            }
            public static panelEditor_PopUp pnlEditor_PopUp
            {
                get
                {
                    return panelEditor_PopUp.instance;
                }
            }

            static int intResults_Total = 0;
            static int intResults_Counter = 0;

            private classPopUpText_Data()
            {

            }
            static string strHighlight_Word = "";
            public static string Highlight_Word
            {
                get
                {
                    return strHighlight_Word;
                }
                set
                {
                    strHighlight_Word = value;
                }
            }
            static int intFocusIndex = 0;
            public static int Index_Focus
            {
                get
                {
                    return intFocusIndex;
                }
                set
                {
                    intFocusIndex = value;
                }
            }

        }

        /// <summary>
        /// Turns off docking on the panel and its text box so Location_Set can size and place it
        /// freely. It hides the tool bar, ruler and picUI, registers the hide-delay ticket with the
        /// event controller and starts hidden. The handlers hooked at the end keep layout and
        /// position in step with later size and visibility changes.
        /// </summary>
        private panelEditor_PopUp(ref classNotesInfo cNote) : base(ref cNote)
        {
            this.Dock = DockStyle.None;
            ShowToolBar = ShowRuler = false;
            this.BorderStyle = BorderStyle.Fixed3D;
            picUI.Hide();
            cGrammar.eType = enuClause_Types.Sentence;
            rtx.Dock = DockStyle.None;
            rtx.picVeneer.Dock = DockStyle.None;
            classEventController cEvts = formWordinator.cEventController;
            cEventTicket_HideDelay = cEvts.Ticket("panelEditor_PopUp_HideDelay", 150, tmrHideDelay_Tick);
            this.BackColor = Color.Green;
            this.Hide();
            this.VisibleChanged += panelEditor_PopUp_VisibleChanged;
            this.SizeChanged += panelEditor_PopUp_SizeChanged;
            this.LocationChanged += PanelEditor_PopUp_LocationChanged;



        }

        private void PanelEditor_PopUp_LocationChanged(object sender, EventArgs e)
        {
        }

        private void LblSearchResults_SizeChanged(object sender, EventArgs e)
        {
            placeObjects();
        }

        private void panelEditor_PopUp_SizeChanged(object sender, EventArgs e)
        {
            placeObjects();
 
 
        }

        /// <summary>
        /// Pins the text box to the panel's top-left corner and forces both scroll bars. It runs on
        /// resize, and when getView_Show finds the panel already visible.
        /// </summary>
        public void placeObjects()
        {
            rtx.ScrollBars = RichTextBoxScrollBars.ForcedBoth;
            int sz = 2;
            rtx.Location = new Point(0, 0);
            rtx.picVeneer.Dock = DockStyle.Fill;
        }

        /// <summary>
        /// Packs two bytes into the low 16 bits, with low in bits 0-7: MakeWord(1, 0) = 1 and
        /// MakeWord(0, 1) = 256. Used to build the request word of WM_VSCROLL.
        /// </summary>
        public static uint MakeWord(byte low, byte high)
        {
            return ((uint)high << 8) | low;
        }

        /// <summary>
        /// Scrolls the text box four lines by sending four single-line WM_VSCROLL requests to its
        /// window handle; getView_Scroll_Down below does the same downward.
        /// </summary>
        public void getView_Scroll_Up()
        {
            int n = 4;
            for (int i = 0; i < n; i++) formWordinator.SendMessage(rtx.Handle, WM_VSCROLL, (int)MakeWord(SB_LINEUP, 0), IntPtr.Zero);
        }


        public void getView_Scroll_Down()
        {
            int n = 4;
            for (int i = 0; i < n; i++) formWordinator.SendMessage(rtx.Handle, WM_VSCROLL, (int)MakeWord(SB_LINEDOWN, 0), IntPtr.Zero);
        }



        /// <summary>
        /// Word map of the panel under the mouse, or null when there is none.
        /// </summary>
        public static vScrBarWordMap vBarWordMap
        {
            get
            {
                if (vScrBarWordMap.vscrBarWordMap_UnderMouse != null) return vScrBarWordMap.vscrBarWordMap_UnderMouse;
                return null;
            }
        }
        /// <summary>
        /// Editor whose size the popup copies when it sits next to the file explorer. This is the
        /// polish table's editor while that table keeps focus, otherwise the focused editor, which
        /// can be null.
        /// </summary>
        public static panelEditor pnlSelected
        {
            get
            {
                panelEditor pnl = groupboxPolishTable.PolishTable_RetainsFocus ? groupboxPolishTable.pnlEditor : panelEditor.pnlEditor_Focused;


                return pnl;
            }
        }
        /// <summary>
        /// Draw-map rectangle taken from the word map under the mouse, else from the focused
        /// editor's word map, else an empty rectangle. An empty rectangle's width of 0 then makes
        /// the view band in getView_Show zero pixels wide.
        /// </summary>
        public static Rectangle recDrawMapAbsolute_RTX { 
            get
            {
                if (vBarWordMap != null) return vBarWordMap.recDrawMapAbsolute_RTX;
                
                else
                if (panelEditor.pnlEditor_Focused != null) return panelEditor.pnlEditor_Focused.vScrBarWordMap.recDrawMapAbsolute_RTX;
                return new Rectangle();
            }
        }
        public int Index_Focus
        {
            get
            {
                return panelEditor_PopUp.classPopUpText_Data.Index_Focus;
            }
        }

        
        /// <summary>
        /// Setting the font applies it to the popup's text box at once if the instance exists.
        /// FontSet() reapplies the stored font, for example after Init creates the instance.
        /// </summary>
        public static Font fnt
        {
            get
            {
                return _fnt;
            }
            set
            {
                _fnt = value;
                FontSet(_fnt);
            }
        }
        public static void FontSet()
        {
            
            FontSet(fnt);
        }
        static void FontSet(Font fnt)
        {
            // Null fonts are ignored, and before Init the font is only stored.
            if (fnt == null) return;
            if (panelEditor_PopUp.instance != null)
            {

                RichTextBox rtx = panelEditor_PopUp.instance.rtx;
                rtx.Font = fnt;

            }
        }
        /// <summary>
        /// Win32 vertical-scroll message and its line-up and line-down request codes.
        /// </summary>
        public const int WM_VSCROLL = 0x115;
        public const int SB_LINEUP = 0;
        public const int SB_LINEDOWN = 1;

        static Font _fnt = new Font("arial", 10);
        static bool _bolScrollBars_Show = false;

        static classNotesInfo _cNote_Viewing = null;



        public static bool ScrollBars_Show
        {
            get
            {
                return _bolScrollBars_Show;
            }
            set
            {
                _bolScrollBars_Show = value;
            }
        }
        /// <summary>
        /// Loads cNote into the popup and picks which whole-word match of strHighlight to bring
        /// into view. Each call increments the note's WordSearch_NumTimesPopUp, so repeated calls
        /// for the same note step through the matches. Matching ignores case because both text and
        /// term are upper-cased. A hit counts only when the characters on both sides are not
        /// letters, so a search for CAT skips CATS and SCAT.
        /// </summary>
        public void getView(ref classNotesInfo cNote, string strHighlight)
        {
            cNote_Viewing = cNote;
            Point pt_Target_TL= new Point(rtx.Width / 2, 90);
            int n_Target = 0;
            strHighlight = strHighlight.ToUpper();
            int n_Know = 0;
            int n_All = 0;



            cNote.WordSearch_NumTimesPopUp = cNote.WordSearch_NumTimesPopUp + 1;
            rtx.Rtf = cNote.Rtf;
            if (rtx.Text.Length > 0)
            {
              
                if (instance != null)
                {
                }
                // Upper-cased copy used for searching. Neighbour characters are read from it in
                // the counting loop and from rtx.Text in the targeting loop.
                string str_Original = rtx.Text.ToUpper();

                n_All = 0;
                char chrPrev = ' ';
                char chrAfter = ' ';
                // Counts whole-word matches into n_All. An empty term starts the loop at -1, so
                // n_All stays 0. Each search restarts one character after the previous hit, so
                // overlapping hits are also examined.
                for (int i = strHighlight.Length > 0 ? str_Original.IndexOf(strHighlight) : -1; i >= 0; i = str_Original.IndexOf(strHighlight, i + 1))
                {
                    chrPrev = i > 0 ? str_Original[i - 1] : ' ';
                    chrAfter = i + strHighlight.Length < str_Original.Length ? str_Original[i + strHighlight.Length] : ' ';

                    if (!(char.IsLetter(chrAfter) || char.IsLetter(chrPrev)))
                    {
                        n_All++;
                    }

                }
                // The counter shown to the user cycles 1..n_All with the visit count. With n_All =
                // 3, visit 1 gives ((1 + 2) % 3) + 1 = 1, visit 2 gives 2, and visit 4 gives 1
                // again.
                if (n_All > 1)
                {
                    n_Know = ((cNote.WordSearch_NumTimesPopUp + n_All - 1) % n_All) + 1;
                }
                else
                {
                    n_Know = n_All;
                }

                if (strHighlight.Length>0)
                {
                    int intFind = str_Original.IndexOf(strHighlight);
                    if (!(intFind < 0))
                    {
                        // nK is how many whole-word hits to pass before taking one. With
                        // WordSearch_NumTimesPopUp = 1 and n_All = 3, nK starts at 1; the first
                        // hit drops it to 0 and the second to -1, so the second hit becomes the
                        // target. An n_All of 0 is replaced by 1 so the modulo never divides by
                        // zero.
                        int nK = (cNote.WordSearch_NumTimesPopUp) % (n_All>0?n_All:1);
                        int numTimesCycled = 0;
                        bool bolIsSecondTime = false;
                       do
                        {
                            Point ptDocTopLeft = rtx.GetPositionFromCharIndex(0);
                            char chrPrevFind = intFind > 0 ? rtx.Text[intFind - 1] : ' ';
                            char chrAfterFind = intFind + strHighlight.Length < rtx.Text.Length ? rtx.Text[intFind + strHighlight.Length] : ' ';


                            if (!(char.IsLetter(chrAfterFind) || char.IsLetter(chrPrevFind)))
                            {
                                nK--;

                                if (nK < 0)
                                {
                                    
                                    Point ptInstanceTopLeft = rtx.GetPositionFromCharIndex(intFind);
                                    n_Target = intFind;
                                    pt_Target_TL.X = rtx.Width / 2;
                                    pt_Target_TL.Y = ptInstanceTopLeft.Y - ptDocTopLeft.Y;
                                    break;
                                }
                            }

                            // Near the end of the text the search index is reset to 0 once; the
                            // second time, the loop stops.
                            if (intFind > str_Original.Length - 2)
                            {
                                if (!bolIsSecondTime)
                                {
                                    intFind = 0;
                                    bolIsSecondTime = true;
                                }
                                else break;
                            }
                            intFind = str_Original.IndexOf(strHighlight, intFind + 1);

                            // When no further match follows, the search restarts from the first
                            // match, and a second failure ends the loop. The loop otherwise
                            // continues only while the next match index is above zero.
                            if (intFind < 0 && cNote.WordSearch_NumTimesPopUp > 0)
                            {
                                numTimesCycled++;
                                if (numTimesCycled > 1) break;
                                intFind = str_Original.IndexOf(strHighlight.ToUpper());
                            }
                        } while (intFind > 0);
                    }
                }
            }

            // The highlight word is handed to the text box, and the note's RTF is loaded again,
            // before the shared search state is stored.
            rtx.PopUp_HighlightWord = strHighlight;
            rtx.Rtf = cNote.Rtf;
            // When no target was set, or the target sits at index 0, focus goes to index 1 for
            // non-empty text and to 0 for empty text.
            if (n_Target == 0)
                n_Target = rtx.Text.Length > 0 ? 1 : 0;
            panelEditor_PopUp.classPopUpText_Data.Index_Focus = n_Target;
            panelEditor_PopUp.classPopUpText_Data.Highlight_Word = strHighlight;
            panelEditor_PopUp.classPopUpText_Data.Results_Counter = n_Know;
            panelEditor_PopUp.classPopUpText_Data.Results_Total = n_All;

            getView_Show();
        }
        /// <summary>
        /// Scrolls so the focus index is in view, then places the panel. It selects the character
        /// at the top of a 200-pixel band centred on the focus line and scrolls the caret there; a
        /// focus line at Y 500 gives a band top at Y 400. It then selects the character at the
        /// right edge of the focus line, leaving the caret there. The ticket's quit call brackets
        /// the work at both ends.
        /// </summary>
        private void getView_Show()
        {
            cEventTicket_HideDelay.quit();

            ptTL = rtx.GetPositionFromCharIndex(0);
            ptBR = rtx.GetPositionFromCharIndex(rtx.Text.Length - 1);
            ptTL.X = 0;
            ptBR.X = recDrawMapAbsolute_RTX.Width;
            cGrammar.cEncapText.Toggled = false;
            int sz = 200;
            Point ptTarget = rtx.GetPositionFromCharIndex(panelEditor_PopUp.classPopUpText_Data.Index_Focus);
            Rectangle recViewTL = new Rectangle(0, ptTarget.Y - sz / 2, recDrawMapAbsolute_RTX.Width, sz);
            int iFirstVisible = rtx.GetCharIndexFromPosition(recViewTL.Location);
            // The character found at the band's top is selected only if its index lies inside the
            // text.
            if (iFirstVisible >= 0 && iFirstVisible < rtx.Text.Length) Select(iFirstVisible, 0);
            rtx.ScrollToCaret();
            Point ptPixAtLastVisible = rtx.GetPositionFromCharIndex(panelEditor_PopUp.classPopUpText_Data.Index_Focus);
            Point ptLastVisible = new Point(rtx.Width, ptPixAtLastVisible.Y);
            int iLastVisible = rtx.GetCharIndexFromPosition(ptLastVisible);
            Select(iLastVisible, 0);




            rtx.PopUp_HighlightWord = panelEditor_PopUp.classPopUpText_Data.Highlight_Word;

            Location_Set();
  
            // A hidden panel is shown, which also runs Location_Set through the visibility
            // handler; a visible one is only laid out again.
            if (!this.Visible) this.Show();
            else placeObjects();

            cEventTicket_HideDelay.quit();
        }

        /// <summary>
        /// Sizes and places the popup in form coordinates next to what the user is pointing at.
        /// Over the file explorer with its page zoomed, it takes the explorer's right half. Over
        /// the explorer otherwise, it copies the selected editor's size, or the explorer's, and
        /// sits to the explorer's left, moving to its right edge if it would pass the form's left
        /// edge. If neither the explorer nor a word map is under the mouse, size and location stay
        /// as they were.
        /// </summary>
        public void Location_Set()
        {
            
            rtx.Graphics_Refresh();
            if (groupboxFileExplorer.MouseIsOverMe())
            {
                if (classTabPageManager.ck_TabControl.tbPage_Zoom == classTabPageManager.ck_TabPage.tbPg_File_Explorer)
                {
                    this.Size = new Size(groupboxFileExplorer.instance.Size.Width / 2, groupboxFileExplorer.instance.Size.Height);
                    this.Location = new Point(groupboxFileExplorer.instance.Right - this.Width, groupboxFileExplorer.instance.Top + panelFileExplorer.instance.Top);
                }
                else
                {
                    this.Size = pnlSelected!=null? pnlSelected.Size:groupboxFileExplorer.instance.Size;
                    Point ptScreenPageVeneer = groupboxFileExplorer.instance.PointToScreen(new Point(0, 0));
                    Point ptFormWordinatorTopLeftInScreen = formWordinator.instance.PointToScreen(new Point());
                    // Converts the explorer's top-left from screen to form coordinates by
                    // subtracting the form's own screen origin.
                    Point ptFormWordinatorTopLeftInFormWordinator = new Point(ptScreenPageVeneer.X - ptFormWordinatorTopLeftInScreen.X, ptScreenPageVeneer.Y - ptFormWordinatorTopLeftInScreen.Y);
                    Rectangle recAddJot = new Rectangle(ptFormWordinatorTopLeftInFormWordinator.X - this.Width, ptFormWordinatorTopLeftInFormWordinator.Y, this.Width, this.Height);
                    if (recAddJot.Left < 0)
                    {
                        recAddJot.X = groupboxFileExplorer.instance.Right;
                    }
                    // Keeps the bottom within the form height minus 45 pixels and the top at or
                    // below 0. The top clamp runs last, so it wins when the popup is taller than
                    // that space.
                    int ht = formWordinator.instance.Height - 45;
                    if (recAddJot.Bottom > ht) recAddJot.Y = ht - recAddJot.Height;
                    if (recAddJot.Y < 0) recAddJot.Y = 0;
                    this.Location = recAddJot.Location;
                }
            }
            else
            {
                if (vScrBarWordMap.vscrBarWordMap_UnderMouse != null)
                {
                    panelEditor pnl = vScrBarWordMap.vscrBarWordMap_UnderMouse.pnlEditor;
                    this.Size = pnl.Size;
                    Point ptScreenPageVeneer = pnl.PointToScreen(new Point(0, 0));
                    Point ptFormWordinatorTopLeftInScreen = formWordinator.instance.PointToScreen(new Point());
                    Point ptFormWordinatorTopLeftInFormWordinator = new Point(ptScreenPageVeneer.X - ptFormWordinatorTopLeftInScreen.X, ptScreenPageVeneer.Y - ptFormWordinatorTopLeftInScreen.Y);
                    // Placed to the left of the editor under the mouse. If that passes the form's
                    // left edge, it starts one popup width right of the editor's left edge, and if
                    // that start is past the form's right edge it is centred. With the editor at X
                    // 100, width 300 and form width 350: X is -200, then 400, then (350 - 300) / 2
                    // = 25.
                    Rectangle recAddJot = new Rectangle(ptFormWordinatorTopLeftInFormWordinator.X - this.Width, ptFormWordinatorTopLeftInFormWordinator.Y, this.Width, this.Height);
                    if (recAddJot.Left < 0)
                    {
                        recAddJot.X = ptFormWordinatorTopLeftInFormWordinator.X + this.Width;
                        if (recAddJot.X > formWordinator.instance.Width)
                        {
                            recAddJot.X = (formWordinator.instance.Width - this.Width) / 2;
                         }
                    }
                    int ht = formWordinator.instance.Height - 45;
                    if (recAddJot.Bottom > ht) recAddJot.Y = ht - recAddJot.Height;
                    if (recAddJot.Y < 0) recAddJot.Y = 0;
                    this.Location = recAddJot.Location;
                }
            }

            // Raises the popup above its sibling controls and sends the text box behind the
            // panel's other children.
            this.BringToFront();
            rtx.SendToBack();

        }



        /// <summary>
        /// Moves focus to the character at a fraction of the document's height, clamped to 0..1,
        /// and redisplays. If the text spans 2000 pixels from first to last character, 0.25 targets
        /// the character 500 pixels below the first. Needs Init to have run.
        /// </summary>
        public static void JumpTo(double dblPC_Down)
        {
            if (dblPC_Down < 0) dblPC_Down = 0;
            if (dblPC_Down > 1) dblPC_Down = 1;
            panelEditor._RichTextBox rtx = panelEditor_PopUp.instance.rtx;
            Point pt1 = rtx.GetPositionFromCharIndex(0);
            Point pt2 = rtx.GetPositionFromCharIndex(rtx.Text.Length);
            int ht = pt2.Y - pt1.Y;
            int dbls = (int)(ht * dblPC_Down);
            panelEditor_PopUp.classPopUpText_Data.Index_Focus = rtx.GetCharIndexFromPosition(new Point(0, pt1.Y + dbls));
            panelEditor_PopUp.instance.getView_Show();
        }

        /// <summary>
        /// True while the mouse is over the file explorer's SP panel, and false when that panel
        /// does not exist.
        /// </summary>
        static bool bolPanelNotesCalling
        {
            get
            {
                if (panelFileExplorer.panelSPFileExplorer.instance != null) return panelFileExplorer.panelSPFileExplorer.instance.MouseIsOverMe;
                return false;
            }
        }

        /// <summary>
        /// Note most recently loaded by getView or Reset.
        /// </summary>
        static classNotesInfo cNote_Viewing
        {
            get
            {
                return _cNote_Viewing;
            }
            set
            {
                _cNote_Viewing = value;
            }
        }
        /// <summary>
        /// Loads a note's RTF into the popup without searching, scrolling or showing it. Needs Init
        /// to have run.
        /// </summary>
        public static void Reset(ref classNotesInfo cNote)
        {
            cNote_Viewing = cNote;
            instance.rtx.Rtf = cNote.Rtf;
           Point  ptTL=instance.rtx.GetPositionFromCharIndex(0);
           Point ptBR= instance.rtx.GetPositionFromCharIndex(instance.rtx.Text.Length - 1);
           ptTL.X = 0;
            ptBR.X =instance.rtx.Width;

        }
        /// <summary>
        /// Callback for the hide-delay ticket; it hides the single instance.
        /// </summary>
        private void tmrHideDelay_Tick(object sender, EventArgs e)
        {

            instance.Hide();
        }

        /// <summary>
        /// Runs on every show and hide. The tool bar and ruler are hidden again, and the panel is
        /// placed when it becomes visible. Scrolling of the file explorer's SP panel is disabled
        /// exactly while the popup is visible.
        /// </summary>
        private void panelEditor_PopUp_VisibleChanged(object sender, EventArgs e)
        {
            ShowToolBar = ShowRuler = false;
            ToolBar.Hide();
            Ruler.Hide();
            if (this.Visible)
            {
                Location_Set();
            }
            groupboxFileExplorer.pnlFileExplorer.pnlSP.Scrolling_Disabled = Visible;

        }
        /// <summary>
        /// Created in the constructor, so quit needs Init to have run first.
        /// </summary>
        public static classEventController.classEventTicket cEventTicket_HideDelay = null;
        /// <summary>
        /// Reschedules the hide-delay ticket, whose firing runs tmrHideDelay_Tick and hides the
        /// popup.
        /// </summary>
        public static void quit()
        {
            cEventTicket_HideDelay.Reschedule();
        }


        /// <summary>
        /// Formats the counters as (counter/total), for example (2/5), or returns an empty string
        /// when there were no whole-word matches.
        /// </summary>
        public static string SearchResults_Write()
        {
            string str = panelEditor_PopUp.classPopUpText_Data.Results_Total > 0 ? "(" + panelEditor_PopUp.classPopUpText_Data.Results_Counter + "/" + panelEditor_PopUp.classPopUpText_Data.Results_Total + ")" : "";
            return str;

        }
    }
}
