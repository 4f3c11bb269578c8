/*
 * Tracks, for one rich-text editor, where the word, sub-clause, sentence, paragraph, verse and
 * selected-text spans around the caret begin and end, and recolors those spans by highlighter
 * rank. The outer wrapper keeps one clause object per type, listens to the editor's selection,
 * text, scroll and zoom events, and pushes the caret position into each clause's Index. Each
 * clause then searches for its Start and End on timed event tickets, and only the clause marked as
 * working acts on its find ticks. When a clause becomes valid it hands the search to the next
 * invalid clause, starting with the type the wrapper shows, and finally restarts the encapsulation
 * drawing of any clause still lacking a solution.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;

using StringLibrary;
using static Wordinator.panelEditor;

namespace Wordinator
{
    /// <summary>
    /// Owns the six clause trackers for one editor panel, kept in a list indexed by the clause type
    /// cast to int, and turns editor events into Index changes and search restarts. Much of its
    /// public surface (Start, End, Index, cEncapText, ptStart, the scroll methods) forwards to the
    /// clause picked by eType, which switches to the selected-text clause whenever the editor has a
    /// selection.
    /// </summary>
    public class classGrammar_Wrapper
    {
        /// <summary>
        /// One span tracker for a single clause type. Start and End are character positions in the
        /// editor text, with End exclusive as Text shows, and -1 means not found yet. Assigning a
        /// non-negative value to either runs the validity check, which can raise the clause-valid
        /// event and move the search on to the next clause; assigning -1 reschedules the matching
        /// find ticket.
        /// </summary>
        public class classGrammarClause
        {
            /// <summary>
            /// Line breaks end every clause type: both splitter sets begin from this pair, and the
            /// eType setter appends the type's own punctuation to it.
            /// </summary>
            const string __strGrammarCutter_SubclauseSplitter_Default = "\r\n";
            const char chrNL = '\n';

            /// <summary>
            /// Read from the main form on every call, so a change of user type takes effect at the
            /// next scroll; ScrollUp and ScrollDown do nothing for guest users.
            /// </summary>
            public static enuUserType eUserType
            {
                get
                {
                    return formWordinator.eUserType;
                }
            }

            /// <summary>
            /// Null when the clause has no wrapper or the wrapper has no editor; most methods below
            /// read rtx.Text directly after only a few checks.
            /// </summary>
            public _RichTextBox rtx
            {
                get
                {
                    if (pnlEditor != null)
                        return pnlEditor.rtx;
                    else return null;
                }
            }

            public panelEditor pnlEditor
            {
                get
                {
                    if (cGrammarWrapper != null)
                        return cGrammarWrapper.pnlEditor;
                    else
                        return null;
                }
            }

            public string _strGrammarCutter_SubclauseSplitter_Default
            {
                get
                {
                    return __strGrammarCutter_SubclauseSplitter_Default;
                }
            }

            /// <summary>
            /// Encapsulation drawer for this clause, created by the constructor with a reference
            /// back to the clause and switched on. StartNextClauseSearch compares its recorded
            /// start, end and type with the current span to decide whether the drawing has to be
            /// restarted.
            /// </summary>
            public           classEncapsulateText cEncapText = null;

            /// <summary>
            /// Characters that mark where a clause begins when scanning backwards;
            /// Find_Start_Default stops on the first one it meets.
            /// </summary>
            string _strGrammarCutter_SubclauseSplitter_Left  = __strGrammarCutter_SubclauseSplitter_Default;
            public string strGrammarCutter_SubclauseSplitter_Left
            {
                get
                {
                    return _strGrammarCutter_SubclauseSplitter_Left;
                }
                set
                {
                    if (_strGrammarCutter_SubclauseSplitter_Left != value)
                    {
                        _strGrammarCutter_SubclauseSplitter_Left = value;
                    }
                }
            }

            /// <summary>
            /// Characters that end a clause; Find_End and Find_End_Sentence take the first one at
            /// or after the search index. For a sentence clause this is the line breaks plus the
            /// three terminators.
            /// </summary>
            string _strGrammarCutter_SubclauseSplitter_Right = __strGrammarCutter_SubclauseSplitter_Default;
            public string strGrammarCutter_SubclauseSplitter_Right
            {
                get
                {
                    return _strGrammarCutter_SubclauseSplitter_Right;
                }
                set
                {
                    if (_strGrammarCutter_SubclauseSplitter_Right != value)
                    {
                        _strGrammarCutter_SubclauseSplitter_Right = value;
                    }
                }
            }

            /// <summary>
            /// A verse boundary is a newline whose next character is not a space, so lines indented
            /// with a space stay in the same verse. In "a\n b" the newline is not a marker, while
            /// in "a\nb" it is.
            /// </summary>
            public static bool VerseEndMarkerChars(char chr1, char chr2)
            {
                return((chr1 == chrNL) && (chr2 != ' '));
            }

            /// <summary>
            /// Returns the position of the next double quote at or after intIndexSearch that reads
            /// as opening a quotation, or -1 when none is left or there is no editor. A quote with
            /// blanks on both sides qualifies, as does one with a blank or newline to its left; all
            /// others are passed over. At position 0 the left side counts as a blank, so a quote
            /// that starts the text is an opening one.
            /// </summary>
            public int QuoteOpening_FindNext(int intIndexSearch)
            {
                if (pnlEditor == null) return -1;

                if (   intIndexSearch >= pnlEditor.rtx.Text.Length) return -1;
                string strIndicator  = "\"";
                char   chrBlank      = ' ';
                char   chrNL         = '\n';
                int    intIndexStart = rtx.Text.IndexOf(strIndicator, intIndexSearch);

                if (intIndexStart >= 0)
                {
                    //  Start with the first "

                    do
                    {
                        //  Look to the left and the right

                        char chrLeft  = intIndexStart > 0 ? rtx.Text[intIndexStart - 1] : ' ';
                        // Within the last two positions the right neighbour is not read but taken
                        // as a blank, so a quote there counts as having a blank to its right.
                        char chrRight = intIndexStart < rtx.Text.Length - 2 ? rtx.Text[intIndexStart + 1] : ' ';

                             // Example: in say "go" the quote at 4 has a blank on its left and a
                             // letter on its right, so it returns at once as an opening quote.
                             if (chrLeft  == chrBlank && chrRight == chrBlank) return intIndexStart;

                        //  a quote right after a space or a new line opens the quote

                        else if (chrLeft  == chrBlank || chrLeft == chrNL)
                        {
                            return intIndexStart;
                        }

                        else if (chrRight == chrBlank)
                        {
                            //  skip this one, it is a closing quote
                        }

                        //  go to the next one

                        intIndexStart = rtx.Text.IndexOf(strIndicator, intIndexStart + 1);
                    } while (intIndexStart >= 0);
                }

                return -1;
            }

            /// <summary>
            /// Mirror of QuoteOpening_FindNext: returns the next quote with a blank to its right,
            /// or blanks on both sides, and skips quotes with a blank on the left and quotes inside
            /// a word. Unlike the opening search, a newline on the left gets no special treatment.
            /// Example: in "Go," he the quote at 4 has a comma on its left and a blank on its
            /// right, so 4 is returned.
            /// </summary>
            public int QuoteClosing_FindNext(int intIndexSearch)
            {
                if (pnlEditor == null) return -1;
                if (   intIndexSearch >= pnlEditor.rtx.Text.Length) return -1;

                string strIndicator = "\"";
                char chrBlank = ' ';

                int intIndexStart = rtx.Text.IndexOf(strIndicator, intIndexSearch);

                if (intIndexStart >= 0)
                {
                    //  Start with the first "

                    do
                    {
                        //  Look to the left and the right

                        char chrLeft  = intIndexStart > 0 ? rtx.Text[intIndexStart - 1] : ' ';
                        char chrRight = intIndexStart < rtx.Text.Length - 2 ? rtx.Text[intIndexStart + 1] : ' ';

                             if (chrLeft  == chrBlank && chrRight == chrBlank) return intIndexStart;
                        else if (chrLeft  == chrBlank)
                        {
                            //  skip this one, it is an opening quote
                        }
                        else if (chrRight == chrBlank)
                        {
                            return intIndexStart;
                        }
                        else
                        {
                                //  in the middle of a word, doesn't count
                        }

                        //  go to the next one

                        intIndexStart = rtx.Text.IndexOf(strIndicator, intIndexStart + 1);
                    } while (intIndexStart >= 0);
                }

                return -1;
            }

            /// <summary>
            /// Each clause gets two 25-tick find tickets and one 75-tick highlight-scroll ticket
            /// from the main form's event controller, and registers with its wrapper before
            /// anything else so the property chain to the editor works during construction.
            /// </summary>
            public classGrammarClause(ref classGrammar_Wrapper cGrammarWrapper, enuClause_Types eType)
            {
               _cGrammarWrapper = cGrammarWrapper;

               classGrammarClause cGC = this;
               // The clause passes itself through a local variable because this cannot be passed
               // as a ref argument in a class.
               cEncapText = new classEncapsulateText(ref cGC);
               cEncapText.Toggled = true;
               const long lngTicks = 25;

               cEventTicket_Find_Start = cEventController.Ticket("GrammarClause_FindStart", lngTicks, tmrFind_Start_Tick);
                 cEventTicket_Find_End = cEventController.Ticket("GrammarClause_FindEnd",   lngTicks, tmrFind_End_Tick);

               // The ticket name carries the clause type, and the ticket is quit right after
               // creation so it stays idle until HighlightScroll_Up or HighlightScroll_Down
               // reschedules it.
               cEventTicket_HighlightScrollPending = cEventController.Ticket("GrammarClause" + eType.ToString() + "_HighlightScrollPending", 75, tmrHighlightScrollPending_Tick);
                   cEventTicket_HighlightScrollPending.quit();

                        // Assigned last: the eType setter sets Start and End to -1, and the End
                        // setter then reschedules cEventTicket_Find_End, which must already exist.
                        // The Verse clause passes the field's initial value, so its setter body,
                        // splitter changes included, is skipped.
                        this.eType = eType;
            }

            /// <summary>
            /// The Tag records the scroll direction, true for up, before the ticket is rescheduled;
            /// if several requests arrive before the tick fires, the last stored direction is the
            /// one drawn.
            /// </summary>
            public void HighlightScroll_Up()
            {
                cEventTicket_HighlightScrollPending.Tag       = true;
                cEventTicket_HighlightScrollPending.Reschedule();
            }

            public void HighlightScroll_Down()
            {
                cEventTicket_HighlightScrollPending.Tag       = false;
                cEventTicket_HighlightScrollPending.Reschedule();
            }

            /// <summary>
            /// Redraws the span in the color the editor's scroll-up or scroll-down rule gives for
            /// the current Rank, then clears the shared refresh flag. While the span is invalid the
            /// ticket reschedules itself, so the request waits with its direction kept in the Tag.
            /// </summary>
            void tmrHighlightScrollPending_Tick(object sender, EventArgs e)
            {
                classEventController.classEventTicket cTicket = (classEventController.classEventTicket)sender;
                if (Valid)
                {
                    bool bolScrollingUp = (bool)cTicket.Tag;
                    if (bolScrollingUp)
                    {
                        classHighlighterColorItem cHLC_Temp = pnlEditor.Highlighter_Color_ScrollUp(Rank);
                        RankHighlight_Draw(cHLC_Temp);
                    }
                    else
                    {
                        classHighlighterColorItem cHLC_Temp = pnlEditor.Highlighter_Color_ScrollDown(Rank);
                        RankHighlight_Draw(cHLC_Temp);
                    }

                    DisplayLoadColorNeedsRefreshing = false;
                }
                else cTicket.Reschedule();
            }

            /// <summary>
            /// Set true for every clause by the wrapper's TextChanged setter and cleared by
            /// StartNextClauseSearch when it relaunches this clause, so an edit forces one fresh
            /// FindEnds even for a clause that still looks valid.
            /// </summary>
            public bool bolTextChanged = true;
            public  bool TextChanged
            {
                get
                {
                    return bolTextChanged;
                }
                set 
                {
                    bolTextChanged = value;
                }
            }

            /// <summary>
            /// When false the clause never searches, since FindEnds and both find ticks return
            /// early, and the wrapper refuses to switch its eType to this clause.
            /// </summary>
            bool _bolEType_Valid = true;
            public  bool   bolETypeValid
            {
                get
                {
                    return _bolEType_Valid;
                }
                set
                {
                    _bolEType_Valid = value;
                }
            }

            /// <summary>
            /// Clears Start and End and schedules both find ticks, seeding the backwards start scan
            /// from the current Index. When the editor has a twin panel and the text box element
            /// under the mouse is an Image, MS_Window or Notes_Window button, nothing is restarted;
            /// the same holds for a hidden editor or a disabled type. The setters already
            /// reschedule the end ticket, and the start ticket when this is the working clause; the
            /// explicit calls make sure both run.
            /// </summary>
            public  void FindEnds()
            {
                    if (this.pnlEditor.pnlTwin != null)
                    {
                                        if (pnlEditor.rtx.cSPEleUnderMouse != null)
                                        {
                                            enuRtx_Buttons eType = (enuRtx_Buttons)pnlEditor.rtx.cSPEleUnderMouse.obj;
                                            switch (eType)
                                            {
                                                case enuRtx_Buttons.Image:
                                                case enuRtx_Buttons.MS_Window:
                                                case enuRtx_Buttons.Notes_Window:
                                                        return;
                                            }
                                        }
                    }

                    if (pnlEditor == null) return;
                    if (!pnlEditor.Visible) return;

                    if (!bolETypeValid) return;

                    // Find_Start_Sentence and Find_Start_Default walk this test index backwards
                    // from the caret, and Find_Start_Verse moves it back block by block.
                    intStart_Find_TestIndex = Index;

                    Start = End = -1;

                    cEventTicket_Find_Start.Reschedule();
                    cEventTicket_Find_End.Reschedule();
            }

            /// <summary>
            /// -1 marks a finished or unset backwards scan: Find_Start_Verse treats -1 as a start
            /// at 0, and the other finders set it back to -1 once they assign Start.
            /// </summary>
            int _intStart_Find_TestIndex = -1;
            int intStart_Find_TestIndex
            {
                get
                {
                    return _intStart_Find_TestIndex;
                }
                set
                {
                    _intStart_Find_TestIndex = value;
                }
            }

            /// <summary>
            /// True when this clause belongs to the type the wrapper currently shows; only that
            /// clause rebuilds the encapsulation polygon and raises the clause-valid event.
            /// </summary>
            public  bool IAmSelectedClause
            {
                get
                {
                    return this == cGrammarWrapper.cClauseSelected;
                }
            }

            /// <summary>
            /// Computes End for the working clause by type. An End already strictly between 0 and
            /// the text length ends the tick, so the search reruns only after End is cleared. When
            /// a sentence search returns -1, the assignment passes through the End setter, which
            /// reschedules this ticket.
            /// </summary>
            private void tmrFind_End_Tick(object sender, EventArgs e)
            {
                if (End > 0 && End < pnlEditor.rtx.Text.Length) return;

                if (!pnlEditor.Visible) return;

                if (this != cGrammarWrapper.cClause_Working) return;

                if (!      bolETypeValid)                     return;

                        switch (eType)
                        {
                            case enuClause_Types.Verse:
                                End = Verse_FindNext(Index);
                                break;
                            case enuClause_Types.SelectedText:
                                End = rtx.SelectionStart + rtx.SelectionLength;
                                break;
                            case enuClause_Types.Sentence:
                                // Sentence ends read the character at Start, for instance to
                                // detect dialogue quotes, so the tick waits and retries until the
                                // start search has produced one.
                                if (Start < 0)
                                {
                                    cEventTicket_Find_End.Reschedule();
                                    return;
                                }

                                 // With a selection the sentence end is the selection end rather
                                 // than a search result.
                                 if (rtx.SelectionLength == 0)
                                 End = Find_End_Sentence(Index);
                            else End = rtx.SelectionStart + rtx.SelectionLength;
                                break;
                            default:
                                End    = Find_End(Index);
                                break;
                        }

                        // The encapsulation polygon is rebuilt only for the shown clause, only
                        // while drawing is on, and only when End differs from End_Previous.
                        if (IAmSelectedClause)
                            if (cGrammarWrapper.cEncapText.Toggled)
                                if (End != End_Previous)
                                {
                                    cGrammarWrapper.cEncapText.Polygon_Get();
                                }
            }

            /// <summary>
            /// Finds Start for the working clause. A positive Start ends the tick at once, while a
            /// Start of 0 or -1 lets the search run again. With a selection the start is the
            /// selection start; otherwise Find_Start runs while Start is still negative. A start
            /// that is still negative afterwards reschedules the tick, so a scan that stopped early
            /// continues on the next tick.
            /// </summary>
            private void tmrFind_Start_Tick(object sender, EventArgs e)
            {
                if (Start > 0) return;

                if (this != cGrammarWrapper.cClause_Working) return;

                if (!pnlEditor.Visible) return;

                if (       !bolETypeValid)                     return;

                            if (rtx.SelectionLength > 0)
                    {
                        Start = rtx.SelectionStart;
                    }
                    else
                    {
                        if (Start < 0)
                            Find_Start();
                    }

                    if (IAmSelectedClause)
                        if (cGrammarWrapper.cEncapText.Toggled)
                            if (Start != Start_Previous)
                            {
                                // Start_Previous was set by the finder just before it assigned the
                                // new Start, so this compares the new value with the old one.
                                cGrammarWrapper.cEncapText.Polygon_Get();
                            }

                    if (Start < 0) cEventTicket_Find_Start.Reschedule();
            }

            /// <summary>
            /// One handler shared by all clauses of a wrapper; TestValid_callEventHandler fires it
            /// only for the shown clause.
            /// </summary>
            public  EventHandler eventhandler_ClauseValid
            {
                get
                {
                    return cGrammarWrapper.eventhandler_ClauseValid;
                }
            }

            /// <summary>
            /// Returns the main form's controller on every read and refreshes the cached copy at
            /// the same time.
            /// </summary>
            classEventController cEventController_Ref = null;
            public classEventController cEventController
            {
                get
                {
                    cEventController_Ref = formWordinator.cEventController;
                    return formWordinator.cEventController;
                }
            }

                    string strText_Old = "";
                    public string Text_Old
                    {
                        get
                        {
                            return strText_Old;
                        }
                        set
                        {
                            strText_Old = value;
                        }
                    }

            public classEventController.classEventTicket cEventTicket_Find_End = null;
            public classEventController.classEventTicket cEventTicket_Find_Start = null;
            public classEventController.classEventTicket cEventTicket_HighlightScrollPending = null; 
            public Point _ptStartReset = new Point(-1, -1);

            /// <summary>
            /// A span is valid when Start is set, End lies before the text's last position and End
            /// does not precede Start. Example: with 10 characters, Start 2 and End 9 is valid
            /// while End 10 is not, so Text never includes the final character; Find_End's fallback
            /// of length minus one stays within this bound. A zero-length span with Start equal to
            /// End counts as valid.
            /// </summary>
            public bool Valid
            {
                get
                {
                    return Start >= 0 && End < rtx.Text.Length && End >= Start;
                }
            }

            /// <summary>
            /// If the shown clause's encapsulation is gathering its left indices, it is sent back
            /// to its first stage so the points are collected again; this runs on every Start
            /// change, on scrolling and from InitSearch.
            /// </summary>
            public void ptStart_Reset()
            {
                if (IAmSelectedClause)
                    if (cGrammarWrapper.cEncapText != null)
                        if (cGrammarWrapper.cEncapText.eFSM_DrawStage == classEncapsulateText.enuFSM_DrawPoints.DetermineType_2_GatherIndices_Left)
                        {
                                                            cGrammarWrapper.cEncapText.eFSM_DrawStage =  classEncapsulateText.enuFSM_DrawPoints.DetermineType_1_Init;
                        }
            }

            /// <summary>
            /// Next returns the clause one list position further, up to position 4, so Verse and
            /// SelectedText have none; Previous returns null only for position 0, which makes the
            /// Verse clause the Previous of SelectedText.
            /// </summary>
            public classGrammarClause Next
            {
                get
                {
                    if((int)eType < 4)
                    {
                        int intIndex = (int)eType + 1;
                        return cGrammarWrapper.lstGrammarClause[intIndex];
                    }
                    return null;
                }
            }
            public classGrammarClause Previous
            {
                get
                {
                    if ((int)eType > 0)
                    {
                        int intIndex = (int)eType - 1;
                        return cGrammarWrapper.lstGrammarClause[intIndex];
                    }
                    return null;
                }
            }

            classGrammar_Wrapper _cGrammarWrapper = null;
            public classGrammar_Wrapper cGrammarWrapper
            {
                get
                {
                    return _cGrammarWrapper;
                }
            }

            int _intStart = -1;
            public  int Start
            {
                get
                {
                    return _intStart;
                }
                // Any change, and any negative assignment even when unchanged, resets the attempt
                // counter and the encapsulation start point; a non-negative value then runs the
                // validity check, which may raise events and start the next clause's search. For
                // the working clause a negative Start reschedules its find ticket and stops there.
                // Otherwise, once the working clause is valid and its encapsulation holds a valid
                // solution, this clause continues the cascade.
                set
                {
                    if (_intStart != value || value < 0)
                    {
                        FindStart_AttemptsCounter = 0;
                        _intStart = value;
                        ptStart_Reset();

                        if (_intStart >= 0)
                        TestValid_callEventHandler();
                    }

                    if (cGrammarWrapper.cClause_Working != null)
                    {
                        if      (this == cGrammarWrapper.cClause_Working)
                        if      (_intStart < 0)
                        {
                            cEventTicket_Find_Start.Reschedule();
                            return;
                        }

                        if (cGrammarWrapper.cClause_Working.Valid)
                            if (cGrammarWrapper.cClause_Working.cEncapText.eFSM_DrawStage == classEncapsulateText.enuFSM_DrawPoints.Valid_Solution)
                        {
                            StartNextClauseSearch();
                        }
                    }
                }
            }

                    /// <summary>
                    /// Drives the cascade across clause types. An invalid or edited clause makes
                    /// itself the working clause and restarts its own search. A valid one first
                    /// restarts its encapsulation when it is the shown clause and its span no
                    /// longer matches what the encapsulation recorded. It then hands the work to
                    /// the first invalid clause from Word to Verse, the wrapper's type first; when
                    /// all of them are valid, it goes to the first of the six whose encapsulation
                    /// lacks a valid solution.
                    /// </summary>
                    public void StartNextClauseSearch()
                    {
                        if (!Valid || TextChanged)
                        {
                            {
                                TextChanged = false;
                                if (formWordinator.Debug && bolGrammarWrapper_Debug)
                                cGrammarWrapper.MessageDebug("cClause " + eType.ToString() + " - launching itself -");
                                cGrammarWrapper.cClause_Working = this;
                                FindEnds();
                            }
                        }
                        else
                        {
                            if (this  == cGrammarWrapper.cClauseSelected)
                            {
                                // With a selection the compared span is the selection itself;
                                // without one it is Start and End.
                                int intStart_Compare = rtx.SelectionLength == 0 ? Start : rtx.SelectionStart;
                                int   intEnd_Compare = rtx.SelectionLength == 0 ?   End : rtx.SelectionStart + rtx.SelectionLength;

                                // TextChanged is already false on this branch, so the restart
                                // depends on the span, the type or the drawing stage no longer
                                // matching the recorded solution.
                                if (!(!TextChanged                  &&
                                        intStart_Compare == cEncapText.Start_Recorded &&
                                          intEnd_Compare == cEncapText.End_Recorded   &&
                                                 eType   == cEncapText.eClauseType_Recorded)
                                    || cEncapText.eFSM_DrawStage != classEncapsulateText.enuFSM_DrawPoints.Valid_Solution)
                                {
                                    cEncapText.KickStart();
                                }
                            }

                            // Search order is Word to Verse with the wrapper's type moved to the
                            // front. Example: with Sentence shown the order is Sentence, Word,
                            // subClause, Paragraph, Verse. When the wrapper reports SelectedText,
                            // Remove finds nothing and SelectedText is simply put in front, giving
                            // six entries.
                            List<enuClause_Types> lstCleaningSequence = new List<enuClause_Types>();
                            for (int intIndexOfClause = 0; intIndexOfClause <= 4; intIndexOfClause++)
                                                    lstCleaningSequence.Add((enuClause_Types)intIndexOfClause);

                                                    lstCleaningSequence.Remove(cGrammarWrapper.eType);
                                                    lstCleaningSequence.Insert(0, cGrammarWrapper.eType);

                            while (lstCleaningSequence.Count > 0)
                            {
                                enuClause_Types  eClauseType = lstCleaningSequence[0];
                                                          lstCleaningSequence.RemoveAt(0);

                                if (lstGrammarClauses[(int)eClauseType].Valid == false)
                                {
                                    if (formWordinator.Debug && bolGrammarWrapper_Debug)
                                    cGrammarWrapper.MessageDebug("cClause " + eType.ToString() + " - launching next -> " + eClauseType.ToString());
                                    cGrammarWrapper.cClause_Working = lstGrammarClauses[(int)eClauseType];
                                    cGrammarWrapper.cClause_Working.FindEnds();
                                    return;
                                }
                            }

                            // Reached only when every clause in the order is valid; the first
                            // clause of all six whose encapsulation is not at Valid_Solution
                            // becomes the working clause and its drawing is restarted.
                            for (int intIndex = 0; intIndex < lstGrammarClauses.Count; intIndex++)
                            {
                                classGrammarClause cGC_Temp = lstGrammarClauses[intIndex];
                                if (cGC_Temp.cEncapText.eFSM_DrawStage != classEncapsulateText.enuFSM_DrawPoints.Valid_Solution)
                                {
                                    cGrammarWrapper.cClause_Working = cGC_Temp;
                                    cGC_Temp.cEncapText.KickStart();
                                    return;
                                }
                            }
                        }
                    }

            /// <summary>
            /// The wrapper's own list, indexed by clause type cast to int.
            /// </summary>
            public List<classGrammarClause> lstGrammarClauses
            {
                get
                {
                    return cGrammarWrapper.lstGrammarClause;
                }

            }

                    /// <summary>
                    /// Static flag held by the polish table group box and shared by every clause;
                    /// the highlight-scroll tick and the polish-table branch of the validity check
                    /// clear it after drawing.
                    /// </summary>
                    public static bool DisplayLoadColorNeedsRefreshing
                    {
                        get
                        {
                            return groupboxPolishTable.DisplayLoadColorNeedsRefreshing;
                        }
                        set
                        {
                            groupboxPolishTable.DisplayLoadColorNeedsRefreshing = value;
                        }
                    }

            /// <summary>
            /// Runs whenever Start or End receives a non-negative value, and from Index when there
            /// is a selection, and does nothing for an invalid span. It collapses an empty
            /// word-level span onto the caret, raises the clause-valid event for the shown clause,
            /// continues the cascade and refreshes a visible novel formatter. Depending on the
            /// editor it then redraws highlight colors in the polish table or searches and creates
            /// polish-table entries for sentences. An unfocused pop-up editor stops after the
            /// formatter refresh.
            /// </summary>
            private void TestValid_callEventHandler()
            {
                if (Valid)
                {
                    // A valid span ends the retry sequence, so the attempt counter and the
                    // zero-start flag begin fresh for the next search.
                    FindStart_AttemptsCounter = 0;
                    bolTriedZeroStartLastTime = false;

                    switch (eType)
                    {
                        case enuClause_Types.Verse:
                        case enuClause_Types.SelectedText:
                            break;
                        default:
                            // For word-level types without a selection, two texts are checked with
                            // non-letter ends stripped: from the caret to End, and from Start to
                            // two past the caret, which counts as empty near the text's end. When
                            // both are empty the caret sits in punctuation or space, and the span
                            // is collapsed onto it by writing the fields directly, so neither the
                            // setters nor this check run again.
                            if (rtx.SelectionLength == 0)
                            {

                                string strWord = rtx.Text.Substring(Index, End - Index).Trim();
                                strWord = classStringLibrary.clean_nonAlpha_Ends(strWord);

                                int intIndex2 = Index + 2;
                                string strWord2 = intIndex2 < rtx.Text.Length ? classStringLibrary.clean_nonAlpha_Ends(rtx.Text.Substring(Start, intIndex2 - Start).Trim()) : "";

                                if (strWord.Length == 0)
                                if (strWord2.Length == 0)
                                {
                                                _intStart = _intEnd = Index;
                                }
                            }
                            break;
                    }

                    if (formWordinator.Debug && bolGrammarWrapper_Debug)
                    cGrammarWrapper.MessageDebug("cClause valid ->" + eType.ToString() + "<- ");

                    // The clause-valid event fires only for the shown clause, but every valid
                    // clause continues the cascade on the next line.
                    if (this == cGrammarWrapper.cClauseSelected)
                    if (eventhandler_ClauseValid != null)
                        eventhandler_ClauseValid(this, new EventArgs());

                        StartNextClauseSearch();

                    // A selection span has its encapsulation restarted each time it becomes valid.
                    if (eType == enuClause_Types.SelectedText)
                    {
                        cEncapText.KickStart();
                    }

                    groupboxNovelFormatter cPolText = groupboxNovelFormatter.instance;
                    if (cPolText != null)
                    {
                             if (cPolText.Visible)
                        {
                            cPolText.Load();
                        }
                    }

                    // In the focused editor, when focus-driven lookup is on and the wrapper shows
                    // sentences, the sentence clause loads the current note into the polish table
                    // and searches the table for the sentence text.
                    if (pnlEditor == formWordinator.pnlEditor_Focused)
                    {
                        if (pnlEditor.PolishTable_FindSelStart_Focus)
                        {
                            if (eType == enuClause_Types.Sentence)
                            {
                                if (cGrammarWrapper.eType == eType)
                                {
                                    classPolishTable.cNoteLoaded = pnlEditor.cNoteLoaded;
                                    groupboxPolishTable.Search(Text);
                                }
                            }
                        }
                    }
                    else if (pnlEditor.IAmPopUp)
                    {
                        return;
                    }

                    string strValid = Text;

                    // Inside the polish-table editor, a pending color refresh paints this span in
                    // the rank of the focused editor's sentence when that editor's grammar and
                    // sentence are valid, otherwise in this span's own rank, and then clears the
                    // flag. While the table is toggled on, each valid verse also flashes the
                    // toolbar's polish-table button.
                    if (pnlEditor.IAmPolishTable)
                    {
                        TimeSpan tsTemp = pnlEditor.rtx.TextChanged_TimeSpanSinceMostRecent();

                        switch (eType)
                        {
                            case enuClause_Types.SelectedText:
                                break;
                            default:
                                    if (DisplayLoadColorNeedsRefreshing)
                                    {
                                        int intRank = Rank;

                                        if (panelEditor.pnlEditor_Focused != null)
                                        if (panelEditor.pnlEditor_Focused.cGrammar.Valid)
                                        {
                                            classGrammarClause cGC_Sentence = panelEditor.pnlEditor_Focused.cGrammar.cClauseByType(enuClause_Types.Sentence);
                                            if (cGC_Sentence != null)
                                            if (cGC_Sentence.Valid)
                                            intRank =cGC_Sentence.Rank;
                                        }

                                        classHighlighterColorItem cHLC_Temp = lstHighlighterItems[intRank];
                                        RankHighlight_Draw(cHLC_Temp);
                                        DisplayLoadColorNeedsRefreshing = false;
                                    }

                                if (groupboxPolishTable.Toggled)
                                {
                                    if (eType == enuClause_Types.Verse)
                                            panelEditor.pnlEd_ProjectRecall.ToolBar.btnPolishTable_Toggled.Flash();
                                }
                                break;
                        }
                    }
                    else if (pnlEditor.cNoteLoaded.IAmInProjectNoteRecallList)
                    if (!pnlEditor.IAmPolishTable)
                    {
                        // For a note in the project recall list, each valid sentence is looked up
                        // in the polish table, and a new table entry is created when the search
                        // finds nothing.
                        if (eType == enuClause_Types.Sentence)
                        {
                            if (!groupboxPolishTable.Search(strValid))
                            {
                                groupboxPolishTable.btnPolishTable_New_Click(this, new EventArgs());
                            }
                        }
                    }

                    List<string> lstFirstWords = classStringLibrary.getFirstWords(strValid);

                        _lstWords.Clear();
                }
            }
            /// <summary>
            /// Editor hosted by the polish table group box; the Rank setter mirrors colors into its
            /// verse clause.
            /// </summary>
            static panelEditor pnlPolishTableEditor
            {
                get
                {
                    return groupboxPolishTable.pnlEditor;
                }
            }

            /// <summary>
            /// The span's characters from Start up to but not including End, or an empty string for
            /// an invalid span. Example: for "Hi there", Start 3 with End 7 gives "ther", while End
            /// 8 fails Valid because End must stay below the length of 8.
            /// </summary>
            public string Text
            {
                get
                {
                    if (Valid)
                        return rtx.Text.Substring(Start, End - Start);
                    return "";
                }
            }

            /// <summary>
            /// Word analysis items for this span, exposed read-only through lstWords; the validity
            /// check clears the list each time the span validates, and the list object itself is
            /// never replaced.
            /// </summary>
            List<classWordAnalyer.classWordAnalyzer_Item> _lstWords = new List<classWordAnalyer.classWordAnalyzer_Item>();
            public List<classWordAnalyer.classWordAnalyzer_Item> lstWords
            {
                get
                {
                    return _lstWords;
                }
            }

            static groupboxPolishTable grbPolishTable
            {
                get
                {
                    return groupboxPolishTable.instance;
                }
            }

            int _intEnd = -1;

            public  int End
            {
                get
                {
                    return _intEnd;
                }
                // As with Start, any change or any negative value goes through: a non-negative End
                // runs the validity check, and a negative one reschedules the end-finding ticket
                // whichever clause is working. Because -1 is never filtered out, a second -1 still
                // reschedules, which the end tick relies on when a sentence search returns -1.
                set
                {
                    if (_intEnd != value || value < 0)
                    {
                        _intEnd = value;

                        if (_intEnd >= 0)
                        TestValid_callEventHandler();

                        if (_intEnd < 0) cEventTicket_Find_End.Reschedule();
                    }
                }
            }

            /// <summary>
            /// Set by the start finders to the old Start just before assigning a new one; the start
            /// tick compares against it to decide whether the encapsulation polygon must be
            /// rebuilt.
            /// </summary>
            int _intStart_Previous = -1;
            public int Start_Previous
            {
                get
                {
                    return _intStart_Previous;
                }
                set
                {
                    _intStart_Previous = value;
                }
            }

            /// <summary>
            /// Compared with End after each end search to decide whether the encapsulation polygon
            /// must be rebuilt.
            /// </summary>
            int _intEnd_Previous   = -1;
            public int End_Previous
            {
                get
                {
                    return _intEnd_Previous;
                }
                set
                {
                    _intEnd_Previous = value;
                }
            }

            float _fltZoomFactor_Previous = -1f;
            public float ZoomFactor_Previous
            {
                get
                {
                    return _fltZoomFactor_Previous;
                }
                set
                {
                    _fltZoomFactor_Previous = value;
                }
            }


            /// <summary>
            /// Raised while this clause repaints its span: the wrapper's text-changed handler
            /// returns early while the shown clause has it set, and the wrapper's Index setter
            /// skips pushing a selection into a clause that has it set, so the RTF rewrite does not
            /// restart searches.
            /// </summary>
            public bool bolIgnoreSelectionChange = false;
            /// <summary>
            /// Recolors only the span's characters. The span is selected, the whole RTF is copied
            /// into a throwaway RichTextBox, the same range is colored there, and that range's RTF
            /// is pasted back as the editor's selected RTF. The caret and selection are saved first
            /// and restored afterwards, and the editor UI is redrawn. A null item skips all
            /// painting but still clears the ignore flag.
            /// </summary>
            public void RankHighlight_Draw(classHighlighterColorItem cHLC_Temp)
            {
                bolIgnoreSelectionChange = true;
                if (cHLC_Temp != null)
                {
                    int intSelectionStart  = rtx.SelectionStart;
                    int intSelectionLength = rtx.SelectionLength;

                    int intLength          = End - Start;
                    // The span is painted only when Start is set and the span ends before the
                    // text's end, the same bound Valid uses.
                    if (Start >= 0 && Start + intLength < rtx.Text.Length)
                    {
                        using (RichTextBox rtxTemp = new RichTextBox())
                        {
                            rtx.Select(Start, intLength);

                            rtxTemp.Rtf    = rtx.Rtf;

                            rtxTemp.Select(Start, intLength);

                            rtxTemp.SelectionColor     = cHLC_Temp.clrFore;
                            rtxTemp.SelectionBackColor = cHLC_Temp.clrBack;

                            rtx.SelectedRtf = rtxTemp.SelectedRtf;
                        }

                        rtx.Select(intSelectionStart, intSelectionLength);
                    }

                    if(pnlEditor != null)
                        pnlEditor.pictureboxEditor_UI_Draw();
                }
                bolIgnoreSelectionChange = false;
            }

            /// <summary>
            /// Position in the shared highlighter list of the item matching the colors at Start, or
            /// -1 when IndexOf does not find it. Setting an in-range rank paints the span; from any
            /// editor other than the polish table it also paints the polish-table editor's verse
            /// clause in the same colors when that editor is visible and valid and the verse ends
            /// before its KeepTextIndex.
            /// </summary>
            public   int   Rank
            {
                get
                {
                    classHighlighterColorItem cHLC_Temp = HighlightItem();
                    int intMatch = lstHighlighterItems.IndexOf(cHLC_Temp);
                    return intMatch;
                }
                set
                {
                    if (value >= 0 && value < lstHighlighterItems.Count)
                    {
                        bolIgnoreSelectionChange = true;
                        classHighlighterColorItem cHLC_Temp = lstHighlighterItems[value];
                        RankHighlight_Draw(cHLC_Temp);


                        if(!pnlEditor.IAmPolishTable)
                            if (pnlPolishTableEditor.Visible)
                                if (pnlPolishTableEditor.cGrammar.Valid)
                        {
                            classGrammarClause cGC_Verse =
                                pnlPolishTableEditor.
                                    cGrammar.
                                        cClauseByType(enuClause_Types.Verse);

                            if (cGC_Verse != null)
                                if (cGC_Verse.Valid)
                                    if (cGC_Verse.End < pnlPolishTableEditor.rtx.KeepTextIndex)
                            cGC_Verse.RankHighlight_Draw(cHLC_Temp);
                        }
                        bolIgnoreSelectionChange = false;
                    }
                }
            }

            /// <summary>
            /// Moves the caret index off a word's trailing edge: when the character before Index is
            /// a letter and the one at Index is not, the index moves back onto the last letter.
            /// Example: in "cat." with Index 3 the left is 't' and the right is '.', so Index
            /// becomes 2. Neighbours outside the text are read as '.', a non-letter. Only a valid
            /// span is adjusted.
            /// </summary>
            void Index_RTX_Select_Set()
            {
                if (rtx          == null)            return;
                if (rtx.Text.Length == 0)            return;

                if (!Valid)             return;

                char   chrBlank = '.';
                char   chrRight  =  ' ';
                char   chrLeft   =  ' ';

                bool bolLeftIsLetter  = false;
                bool bolRightIsLetter = false;


                try
                {
                    chrLeft   = Index      >              0 ? rtx.Text[Index - 1] : chrBlank;
                    chrRight  = Index >= 0 &&  Index < rtx.Text.Length - 1  ? rtx.Text[Index    ] : chrBlank;
                }
                catch (Exception){}

                bolLeftIsLetter       = char.IsLetter(chrLeft);
                bolRightIsLetter      = char.IsLetter(chrRight);

                if (     bolLeftIsLetter && !bolRightIsLetter)
                {
                    int intTempIndex = Index;
                    while (intTempIndex > 0 && !char.IsLetter(rtx.Text[--intTempIndex])) {}
                    _intIndex = intTempIndex;
                }
                else if (!bolLeftIsLetter &&  bolRightIsLetter)
                {
                    int intTempIndex = Index;
                    while (intTempIndex < rtx.Text.Length - 1 && !char.IsLetter(rtx.Text[intTempIndex])) {}
                          _intIndex  = intTempIndex;
                }
            }

            private int _intIndex = -1;
            
            /// <summary>
            /// The caret position this clause searches around. With a selection, Start, Index and
            /// End are set straight to the selection, bypassing their setters, and validated once.
            /// Otherwise a new value seeds the start scan, steps one right when it follows a
            /// newline, is moved by Index_RTX_Select_Set, and clears Start and End when it falls
            /// outside the current span, which reschedules the searches. An unchanged value does
            /// nothing, which is why the wrapper's Reset sends -1 first.
            /// </summary>
            public  int Index
            {
                get
                {
                    return _intIndex;
                }
                set
                {
                    if (rtx.SelectionLength > 0)
                        {
                            _intStart =

                            _intIndex         =
                            value             =
                            rtx.SelectionStart;

                            _intEnd         = rtx.SelectionStart + rtx.SelectionLength;
                            TestValid_callEventHandler();
                        }
                        else
                        {
                                                  if (_intIndex != value)
                                                  {
                                                      if (pnlEditor.rtx.SelectionLength > 0)
                                                                    Message.Send("sellength:" + pnlEditor.rtx.SelectionLength);

                                                      _intIndex = value;
                                                      intStart_Find_TestIndex = value;

                                                      {
                                                          // Example: in "ab\ncd" an index of 3 follows the
                                                          // newline and becomes 4; at the text's last position
                                                          // the step is skipped.
                                                          char chrTestBackwardsForNL = _intIndex      >             0 && _intIndex      < rtx.Text.Length ? rtx.Text[_intIndex - 1] : ' ';
                                                          if (chrTestBackwardsForNL == chrNL)
                                                          if (_intIndex < rtx.Text.Length - 1) _intIndex++;
                                                      }

                                                      Index_RTX_Select_Set();

                                                      if (Valid == false || Index < Start || Index > End)
                                                      {
                                                          Start = End = -1;
                                                          FindStart_AttemptsCounter = 0;
                                                }
                                            }
                        }
                }
            }

            /// <summary>
            /// Separators for word scrolling: punctuation, digits, quotes and whitespace, so
            /// "abc123def" splits into "abc" and "def".
            /// </summary>
            private char[] chrWordSplit = "[]{};:'\".,/<>?+_)(*&^%$#@!~`1234567890-=\n\r\t ".ToCharArray();

            /// <summary>
            /// Selects the span in the editor when Start is set, End is not before Start and the
            /// span ends before the text's end.
            /// </summary>
            public  void Select()
            {
                int intLength = End - Start;
                if (Start >= 0 && intLength >= 0)
                if (Start + intLength < rtx.Text.Length)
                rtx.Select(Start, intLength);
            }

            /// <summary>
            /// Item for the current Rank, or null when the colors at Start match no item in the
            /// list.
            /// </summary>
            public classHighlighterColorItem cHighLighterColor
            {
                get
                {
                    classHighlighterColorItem cForecolor = null;

                    int intRank = Rank;
                    if (intRank >= 0 && intRank < panelEditor.lstHighlighterItems.Count)
                    {
                        cForecolor                  = lstHighlighterItems[intRank];
                    }
                    return cForecolor;
                }
            }

            enuClause_Types _eType = enuClause_Types.Verse;
            public  enuClause_Types eType
            {
                get
                {
                    return _eType;
                }
                // A change sets both splitter sets for the new type and clears Start and End,
                // which reschedules the searches. Words end at line breaks or spaces, sub-clauses
                // also at colons, semicolons, commas and the three terminators, sentences at the
                // terminators, paragraphs only at line breaks. Verse and SelectedText keep
                // whatever sets they had, since their searches do not read them.
                set
                {
                    if (this._eType != value)
                    {
                        this._eType = value;

                        switch (eType)
                        {
                            case enuClause_Types.Word:
                                strGrammarCutter_SubclauseSplitter_Left  = _strGrammarCutter_SubclauseSplitter_Default + " ";
                                strGrammarCutter_SubclauseSplitter_Right = _strGrammarCutter_SubclauseSplitter_Default + " ";
                                break;
                            case enuClause_Types.subClause:
                                strGrammarCutter_SubclauseSplitter_Left  = _strGrammarCutter_SubclauseSplitter_Default + ":;?!,.";
                                strGrammarCutter_SubclauseSplitter_Right = _strGrammarCutter_SubclauseSplitter_Default + ":;?!,.";
                                break;
                            case enuClause_Types.Sentence:
                                strGrammarCutter_SubclauseSplitter_Left  = _strGrammarCutter_SubclauseSplitter_Default + "!?.";
                                strGrammarCutter_SubclauseSplitter_Right = _strGrammarCutter_SubclauseSplitter_Default + "!?.";
                                break;
                            case enuClause_Types.Paragraph:
                                strGrammarCutter_SubclauseSplitter_Left  = _strGrammarCutter_SubclauseSplitter_Default;
                                strGrammarCutter_SubclauseSplitter_Right = _strGrammarCutter_SubclauseSplitter_Default;
                                break;
                            case enuClause_Types.Verse:
                                break;
                            case enuClause_Types.SelectedText:
                                break;
                        }

                        Start = -1;
                        End   = -1;
                    }
                }
            }

            /// <summary>
            /// Restarts the search at the current caret position.
            /// </summary>
            public  void InitSearch()
            {
                InitSearch(rtx.SelectionStart);
            }

            /// <summary>
            /// Moves the caret to intIndex and feeds the same position to Index, which decides
            /// whether Start and End are cleared. For the shown clause the encapsulation state
            /// machine goes back to its first stage and its ticket is managed again.
            /// </summary>
            public  void   InitSearch  (int intIndex)
            {
                if (rtx == null) return;

                ptStart_Reset();
                
                Index = rtx.SelectionStart = intIndex;

                if (IAmSelectedClause)
                {
                    cGrammarWrapper.cEncapText.eFSM_DrawStage = classEncapsulateText.enuFSM_DrawPoints.DetermineType_1_Init;

                    if (cGrammarWrapper.cEncapText != null) cGrammarWrapper.cEncapText.EventTicket_Manage();
                }
            }

            /// <summary>
            /// Shifts the highlight rank of each word inside the selection by intShift, one word at
            /// a time. Each word's rank is read at its first character, shifted with wrap-around
            /// past either end of the list and shifted again until it lands on a valid item; the
            /// word alone then becomes this clause's span and the Rank setter paints it. Start and
            /// End are written to the fields directly so the setters' searches do not run, and the
            /// selection is restored at the end.
            /// </summary>
            void Scroll_Words_SelectedText(int intShift)
            {
                // The chunk begins at the selection start when that character is a letter,
                // otherwise at the next separator from there; the end is extended to the next
                // separator after the selection, or clamped to the last character.
                int intStart_SelectedText = char.IsLetter(rtx.Text[rtx.SelectionStart]) ? rtx.SelectionStart : rtx.Text.IndexOfAny(chrWordSplit, rtx.SelectionStart);

                int intTempAlpha = rtx.SelectionStart;
                int intTempOmega = rtx.SelectionStart + rtx.SelectionLength;

                int intEnd_SelectedText    = intTempOmega;

                int intWord_Index         = rtx.SelectionStart;
                int intWord_Length        = intWord_Index + rtx.SelectionLength;

                if (intEnd_SelectedText >= rtx.Text.Length - 1)
                                 intEnd_SelectedText    = rtx.Text.Length - 1;
                else intEnd_SelectedText    = rtx.Text.IndexOfAny(chrWordSplit, intEnd_SelectedText);

                // Selections longer than 256 characters are handled in chunks: the end moves to
                // the first separator at or after 256 characters past the start, the restored
                // selection then begins there, and AutoRepeat is turned on for the controller's
                // current ticket. Example: a 600-character selection recolors roughly its first
                // 256 characters and leaves the rest selected. Shorter selections turn AutoRepeat
                // off.
                const int intLenghtMax = 256;

                bool bolAutoRepeat = false;
                if (rtx.SelectionLength > intLenghtMax)
                {
                    intEnd_SelectedText = rtx.Text.IndexOfAny(chrWordSplit, intStart_SelectedText + intLenghtMax);
                    if (intEnd_SelectedText > 0)
                    {
                        intTempAlpha = intEnd_SelectedText;
                        bolAutoRepeat = true;
                    }

                }

                // The selection is collapsed before painting, since the Rank setter selects each
                // word's range while it recolors.
                rtx.Select(rtx.SelectionStart, 0);
                if (intEnd_SelectedText > intStart_SelectedText)
                {
                    string strSelectedText = rtx.Text.Substring(intStart_SelectedText, intEnd_SelectedText - intStart_SelectedText);
                    // Empty pieces between adjacent separators are dropped, leaving only the
                    // words.
                    List<string> lstWordsAssembly = strSelectedText.Split(chrWordSplit).Where(x => !String.IsNullOrEmpty(x)).ToArray().ToList();
                                           
                    int intLastFindIndex = intStart_SelectedText;

                    try
                    {
                        while (lstWordsAssembly.Count > 0)
                        {
                            string strWord = lstWordsAssembly[0];
                            lstWordsAssembly.RemoveAt(0);

                            // Each word is searched from just past the previous match, so repeated
                            // words map to successive positions in reading order.
                            int intMatch = rtx.Text.IndexOf(strWord, intLastFindIndex);
                            if (intMatch >= 0)
                            {
                                classHighlighterColorItem cHLC_Temp = HighlightItem(intMatch);
                                int intForeColor = lstHighlighterItems.IndexOf(cHLC_Temp);

                                int intNewForecolor = intForeColor + intShift;

                                // Example with 5 items: rank 0 shifted by -1 wraps to 4 and rank 4
                                // shifted by +1 wraps to 0; an item not marked valid is passed by
                                // applying the shift again.
                                while (true)
                                {
                                         if (intNewForecolor    < 0                      ) intNewForecolor = lstHighlighterItems.Count - 1;
                                    else if (intNewForecolor >= lstHighlighterItems.Count ) intNewForecolor = 0;

                                    if (lstHighlighterItems[intNewForecolor].valid)
                                    {
                                        intWord_Index         = intMatch;
                                        intWord_Length        = intWord_Index + strWord.Length;
                                        _intStart             = intWord_Index;
                                        _intEnd               = intWord_Length;

                                        this.Rank             = intNewForecolor;

                                        intLastFindIndex      = intWord_Length;

                                        break;
                                    }
                                    else intNewForecolor += intShift;
                                }
                            }
                            else
                            {
                                intLastFindIndex = intMatch + 1;
                            }
                        }
                    }
                    catch (Exception) {}
                }

                rtx.Select(intTempAlpha, intTempOmega - intTempAlpha);

                if (cEventController.cTicket != null)
                    cEventController.cTicket.AutoRepeat = bolAutoRepeat;
            }

            /// <summary>
            /// Uses the wrapper's current type, which is SelectedText whenever a selection exists.
            /// </summary>
            public void ScrollUp()
            {
                ScrollUp(pnlEditor.cGrammar.eType);
            }

            /// <summary>
            /// Guests and invalid spans are ignored, and a selection is handed to word-by-word
            /// scrolling with a shift of -1. Otherwise the new rank comes from the picture box's
            /// scroll-up rule for the current Rank, wraps to 0 when it passes the list's end, and
            /// is applied only when it names a valid item. This clause first takes the given type;
            /// when that differs from its own, the eType setter clears Start and End before Rank is
            /// set.
            /// </summary>
            public  void ScrollUp(enuClause_Types eType)
            {
                if (!Valid || eUserType == enuUserType.guest)
                {
                    return;
                }

                if(rtx.SelectionLength > 0)
                {
                    Scroll_Words_SelectedText(-1);
                    return;
                }

                int         intNewRank = pictureboxEditor_UI.HighlighterItems_ScrollUp(this.Rank);
                if(intNewRank >= lstHighlighterItems.Count) intNewRank = 0;
                if(intNewRank >= 0 && intNewRank < lstHighlighterItems.Count) if (lstHighlighterItems[intNewRank].valid)
                {
                        this.eType = eType;
                        if (rtx.SelectionLength > 0)
                        {
                            Start = rtx.SelectionStart;
                            End   = rtx.SelectionStart + rtx.SelectionLength;
                        }

                        this.Rank = intNewRank;
                }
            }

            /// <summary>
            /// The editor's shared color list; every rank is a position in it.
            /// </summary>
            public static List<classHighlighterColorItem> lstHighlighterItems
            {
                get
                {
                    return panelEditor.lstHighlighterItems;
                }
            }

            public void ScrollDown()
            {
                ScrollDown(pnlEditor.cGrammar.eType);
            }

            /// <summary>
            /// Same steps as ScrollUp, using the picture box's scroll-down rule and a shift of +1
            /// for selections.
            /// </summary>
            public   void ScrollDown(enuClause_Types eType)
            {
                if (!Valid || eUserType == enuUserType.guest)
                {
                    return;
                }

                if (rtx.SelectionLength > 0)
                {
                    Scroll_Words_SelectedText(1);
                    return;
                }

                int intRankNew          = pictureboxEditor_UI.HighlighterItems_ScrollDown(this.Rank);
                if (intRankNew >= lstHighlighterItems.Count)
                {
                    intRankNew = 0;
                }

                if (intRankNew >= 0 && intRankNew < lstHighlighterItems.Count)
                {
                    if (lstHighlighterItems[intRankNew].valid)
                    {
                        this.eType = eType;
                        if (rtx.SelectionLength > 0)
                        {
                            Start = rtx.SelectionStart;
                            End = rtx.SelectionStart + rtx.SelectionLength;
                        }

                        this.Rank = intRankNew;
                    }
                }
            }

            /// <summary>
            /// Draws a 2-pixel line in the span's foreground highlight color from the screen
            /// position of Start to that of End. When End lies on a lower row, the line runs to the
            /// right edge of each row in turn: the character at the control's right edge marks the
            /// row's end and the next character starts the following row, until End's row is
            /// reached. An out-of-range Start draws from the origin and an out-of-range End to the
            /// bottom-right corner. Nothing is drawn while Rank has no item.
            /// </summary>
            public void draw()
            {
                if (cHighLighterColor != null)
                {
                    Point ptStart = (rtx == null || Start < 0 || Start >= rtx.Text.Length) ? new Point() : rtx.GetPositionFromCharIndex(Start);
                    Point ptEnd   = (rtx == null || End   < 0 || End   >= rtx.Text.Length) ? new Point(rtx.Width, rtx.Height)     : rtx.GetPositionFromCharIndex(End);

                    Point ptCursor   = new Point(ptStart.X, ptStart.Y);
                    Point ptCursor_2 = ptCursor;

                    int intIndex    = Start;

                    Pen pen = new Pen(cHighLighterColor.clrFore, 2f);

                    using (Graphics g = rtx.CreateGraphics())
                    {
                        if (ptCursor.Y < ptEnd.Y)
                        {
                            ptCursor.X    = rtx.Width;
                            intIndex      = rtx.GetCharIndexFromPosition(ptCursor);
                            ptCursor      = rtx.GetPositionFromCharIndex(intIndex);

                            g.DrawLine(pen, ptCursor_2, ptCursor);

                            do
                            {
                                ptCursor_2       = ptCursor;
                                ptCursor.X       = rtx.Width;
                                intIndex         = rtx.GetCharIndexFromPosition(ptCursor);
                                intIndex++;
                                    ptCursor     = rtx.GetPositionFromCharIndex(intIndex);

                                g.DrawLine(pen, ptCursor_2, ptCursor);
                            }
                            while(ptCursor.Y < ptEnd.Y);
                        }

                        g.DrawLine(pen, ptCursor, ptEnd);
                    }
                }
            }

            public classHighlighterColorItem HighlightItem()
            {
                return HighlightItem(Start);
            }

            /// <summary>
            /// Reads the colors of the single character at intIndexStart by briefly selecting it,
            /// restores the previous selection, and looks up the matching item by back and fore
            /// color. Positions at or past the text's last character give null.
            /// </summary>
            public classHighlighterColorItem HighlightItem(int intIndexStart)
            {

                if (intIndexStart >= 0 && intIndexStart < rtx.Text.Length - 1)
                {
                    int intSelectionStart  = rtx.SelectionStart;
                    int intSelectionLength = rtx.SelectionLength;

                    rtx.Select(intIndexStart, 1);

                    classHighlighterColorItem cForecolor = panelEditor.HighLighterItem_Get(rtx.SelectionBackColor, rtx.SelectionColor);
                    rtx.Select(intSelectionStart, intSelectionLength);

                    return cForecolor;
                }
                return null;
            }

            /// <summary>
            /// Find_Start_Default scans at most 16 characters back per call, and Find_Start_Verse
            /// looks at most 4096 characters before its test index per attempt.
            /// </summary>
            int intFind_StepsMax    = 16;
            int intFind_BlockSize   = 4096;



            bool bolTriedZeroStartLastTime = false;

            /// <summary>
            /// Finds the verse start around Index by scanning newlines from a window up to 4096
            /// characters before the test index up to Index, keeping the last newline followed by a
            /// non-space. Each attempt moves the test index to the window start plus one, so an
            /// attempt that ends early is followed by one scanning further back; after 16 attempts
            /// the scan returns to Index. With no test index the start is 0. The start steps one
            /// past the newline when its character type is Other.
            /// </summary>
            private void Find_Start_Verse()
            {
                if(Valid) return;

                DateTime dtmTimeSpanStart = DateTime.Now;

                TimeSpan tsSpanLimit = new TimeSpan(0, 0, 0, 0, 25);

                FindStart_AttemptsCounter++;

                // A test index of -1 means no scan is pending, so the verse simply starts at 0.
                if (intStart_Find_TestIndex < 0)
                {
                     Start = 0;
                }
                else
                {
                    if (FindStart_AttemptsCounter >= intFindStart_MaxAttempts)
                    {
                        FindStart_AttemptsCounter = 0;
                        intStart_Find_TestIndex   = Index;
                    }

                    // Example: a test index of 5000 gives a window from 904; if this attempt ends
                    // early, the next one starts from 905 and its window reaches back to 0.
                    int intPad     = intStart_Find_TestIndex - intFind_BlockSize;
                    if (intPad < 0) intPad = 0;

                    int intDoubleCheckPad = intStart_Find_TestIndex - intPad;
                    if (intDoubleCheckPad < 0) intDoubleCheckPad = 0;

                    intStart_Find_TestIndex = intPad + 1;

                    char chrLookBehind  = ' ';
                    char chrLookY       = ' ';
                    char chrMatch       = '\n';

                    int intResult       = -1;

                    int intMatch        = rtx.Text.IndexOf(chrMatch, intPad);
                    // With no newline from the window on, the start field is set to 0 directly,
                    // without running the Start setter.
                    if (intMatch < 0) _intStart = 0;

                    string strTemp = "";

                    while (intMatch >= 0 && intMatch < Index && intMatch < rtx.Text.Length - 1)
                    {
                        try
                        {
                            strTemp = rtx.Text.Substring(intMatch);

                            chrLookBehind = rtx.Text[intMatch];
                            chrLookY = rtx.Text[intMatch + 1];

                            if (VerseEndMarkerChars(chrLookBehind, chrLookY))
                            {
                                intResult = intMatch;
                            }

                            intMatch    = rtx.Text.IndexOf(chrMatch, intMatch + 1);
                        }
                        catch (Exception) {}
                    }

                    // The loop stops at the first newline at or past Index; when none follows, the
                    // attempt ends without a result and the next one continues from the moved test
                    // index.
                    if (intMatch <= 0) return;


                    // The character type of the last newline examined decides whether the start
                    // steps past it, and the stepped value is clamped to the last character.
                    char chrTempFind = chrLookBehind;
                    try
                    {
                        enuWUC_Delete_CharTypes eCharType_Test = pnlEditor.rtx.WUC_Delete_CharType_Get(chrTempFind);
                        switch (eCharType_Test)
                        {
                            case enuWUC_Delete_CharTypes.Other:
                                intResult++;

                                if (intResult >= rtx.Text.Length) intResult = rtx.Text.Length > 0 ? rtx.Text.Length - 1 : 0;
                                break;
                        }
                    }
                    catch (Exception){}

                    intStart_Find_TestIndex = -1;
                    Start_Previous = Start;
                    Start = intResult;
                }
            }

            /// <summary>
            /// Backward scan for the nearest left splitter, limited to 16 steps per call. When one
            /// is found the start is at the splitter, moving one past it when its character type is
            /// Other; reaching the text start gives 0. Otherwise the method returns with the test
            /// index left where it stopped, so the next call continues from there.
            /// </summary>
            private void Find_Start_Default()
            {
                char[]       chrsAlpha         = strGrammarCutter_SubclauseSplitter_Left.ToArray();

                DateTime     dtmTimeSpanStart  = DateTime.Now;
                int          intStepCount      = 0;

                int          intStart_Local    = -1;
                bool         bolFound          = false;

                char         chrTemp           = ' ';
                while (intStepCount < intFind_StepsMax && intStart_Find_TestIndex >= 0)
                {
                    intStart_Find_TestIndex--;
                    intStepCount++;

                    if (intStart_Find_TestIndex < 0)
                    {
                        break;
                    }

                    chrTemp = rtx.Text[intStart_Find_TestIndex];

                    if (strGrammarCutter_SubclauseSplitter_Left.Contains(chrTemp))
                    {
                                                intStart_Local = intStart_Find_TestIndex;
                                                bolFound       = true;
                        break;
                    }
                }

                if (!bolFound)
                {
                    // the full search ended without a splitter: start at the beginning
                    if (intStart_Find_TestIndex < 0)
                    {
                        intStart_Local = 0;

                    }
                    else
                    {
                        return;
                    }
                }

                enuWUC_Delete_CharTypes eCharType_Test = pnlEditor.rtx.WUC_Delete_CharType_Get(chrTemp);
                switch (eCharType_Test)
                {
                    case enuWUC_Delete_CharTypes.Other:
                        intStart_Local++;

                        if(intStart_Local >=rtx.Text.Length) intStart_Local = rtx.Text.Length  > 0 ? rtx.Text.Length - 1 : 0;
                        break;
                }

                Start_Previous = Start;
                Start            = intStart_Local;

                intStart_Find_TestIndex = -1;
            }

            /// <summary>
            /// Starts a fresh sentence-start scan from intIndex, clearing the start field directly
            /// so the setter's side effects wait until a new start is assigned.
            /// </summary>
            void Find_Start_Sentence(int intIndex)
            {
                _intStart = -1;
                intStart_Find_TestIndex = intIndex;
                Find_Start_Sentence();
            }

            /// <summary>
            /// Walks left from Index over letters and starts the word at the first one; when Index
            /// is not on a letter, the start is Index itself. Example: in "the cat" with Index 5 on
            /// 'a', the walk passes 'c' at 4, stops at the space at 3 and sets Start to 4. Reaching
            /// position 0 while still on letters gives 0.
            /// </summary>
            private void Find_Start_Word()
            {
                if (Index == 0) Start = 0;
                int intIndex = Index;
                if (intIndex >= rtx.Text.Length) intIndex = rtx.Text.Length - 1;
                char chrTemp = rtx.Text[intIndex];
                if (char.IsLetter(chrTemp))
                {
                    while (
                        char.IsLetter  (chrTemp))
                    {
                        if (intIndex > 0)         chrTemp = rtx.Text[--intIndex];
                        else                     { Start = 0; return; }
                    }
                    ++intIndex;
                }

                Start = intIndex;
            }

            /// <summary>
            /// Starts just after the nearest earlier period, comma, terminator, colon, quote or
            /// line break: each character's latest occurrence before Index comes from
            /// rtx.IndexOfPrev, and the largest position wins. Example: in "Well, then" with Index
            /// 7 the comma at 4 is the latest, so Start is 5. With no match the maximum stays -1
            /// and Start is 0.
            /// </summary>
            private void Find_Start_SubClause()
            {
                if (Index == 0) Start = 0;
                int intIndex = Index;
                string strReplace = ".,!?:\"\n\r";
                int intMax = -1;
                for (int intIndexOfChr = 0; intIndexOfChr < strReplace.Length; intIndexOfChr++)
                {
                    char chrTemp = strReplace[intIndexOfChr];
                    int intSelectionStart2 = rtx.IndexOfPrev(chrTemp.ToString(), Index);
                    if (intSelectionStart2 >= 0)
                        if (intSelectionStart2 > intMax)
                            intMax = intSelectionStart2;
                }

                if (intMax < rtx.Text.Length) Start = intMax + 1;
                else                          Start = intMax;
            }

            /// <summary>
            /// Takes the latest newline before Index as the start, so the span begins on the
            /// newline character itself; with no earlier newline the maximum stays 0 and the
            /// paragraph starts at the text's start.
            /// </summary>
            private void Find_Start_Paragraph()
            {
                if (Index == 0) Start = 0;
                int intIndex = Index;
                string strReplace = "\n";
                int intMax = 0;
                for (int intIndexOfChr = 0; intIndexOfChr < strReplace.Length; intIndexOfChr++)
                {
                    char chrTemp = strReplace[intIndexOfChr];
                    int intSelectionStart2 = rtx.IndexOfPrev(chrTemp.ToString(), Index);
                    if (intSelectionStart2 >= 0)
                        if (intSelectionStart2 > intMax)
                            intMax = intSelectionStart2;
                }

                Start = intMax;
            }

            /// <summary>
            /// Finds the sentence start for Index. A line whose first character is a double quote
            /// starts the sentence at that quote. Otherwise the test index walks left, no further
            /// than the line's newline, until it meets a terminator, a line break or a quote. A '!'
            /// or '?' followed by a quote counts only when the next letter is uppercase and not a
            /// word the note lists as capitalized; a lowercase letter, as in "Stop!" he said, keeps
            /// the scan going.
            /// </summary>
            private void Find_Start_Sentence()
            {
                 char[]   chrsAlpha         = "!?.\r\n\"".ToArray();

                 char     chrLeftTest       = ' ';
                 char     chrSelectorChr    = '"';
                 int      intStartReturn    = -1;
                 // The previous newline bounds the backward scan; when Index is 0 or past the
                 // text, or no newline comes back, the line is taken to begin at 0.
                 int      intStartNewLine   = (Index > 0 && Index < pnlEditor.rtx.Text.Length) ? pnlEditor.rtx.IndexOfPrev("\n", Index) : 0;
                 if (intStartNewLine < 0) intStartNewLine = 0;

                                      chrLeftTest  = rtx.Text[intStartNewLine + 1];
                 bool                 bolHasQuote  = chrLeftTest == chrSelectorChr;
                if (bolHasQuote)
                {
                    intStartReturn                 = intStartNewLine + 1;
                 }
                 else
                 {
                    bool bolFound = false;
                    while (intStart_Find_TestIndex > 0 && intStart_Find_TestIndex > intStartNewLine)
                    {
                           intStart_Find_TestIndex --;

                        if (intStart_Find_TestIndex < 0)
                        {
                            intStart_Find_TestIndex = 0;
                            break;
                        }

                                                  if (intStart_Find_TestIndex < rtx.Text.Length) chrLeftTest = rtx.Text[intStart_Find_TestIndex];

                        if (chrsAlpha.Contains(chrLeftTest))
                        {
                            if (intStart_Find_TestIndex < rtx.Text.Length)
                            {
                                if ("?!".Contains(chrLeftTest))
                                {
                                    char chrIntro_Start = rtx.Text[intStart_Find_TestIndex + 1];
                                    if (chrIntro_Start == chrSelectorChr)
                                    {
                                        int intTestIndex   = intStart_Find_TestIndex + 1;
                                        char chrTemp      = rtx.Text[intTestIndex];
                                        while  (!char.IsLetter(chrTemp) && intTestIndex < rtx.Text.Length)
                                                                 chrTemp  = rtx.Text[++intTestIndex];

                                        if (char.IsLetter(chrTemp))
                                        {
                                            if (char.IsUpper(chrTemp))
                                            {
                                                string strWord      = pnlEditor.getWordAtSelection(intTestIndex);
                                                    if (pnlEditor.cNoteLoaded.CapitalizedWord(strWord))
                                                    if (intStart_Find_TestIndex > 0)
                                                    {
                                                        intStart_Find_TestIndex--;
                                                        continue;
                                                    }

                                                // The start lands one past the '!' or '?', on the
                                                // closing quote, so the quoted speech is left to the
                                                // previous sentence.
                                                intStart_Find_TestIndex++;
                                                intStartReturn = intStart_Find_TestIndex;
                                                bolFound = true;
                                                  break;
                                            }
                                            else if (intStart_Find_TestIndex > 0)
                                            {
                                                intStart_Find_TestIndex--;
                                                continue;
                                            }
                                        }
                                    }
                                }
                            }

                            // Any other terminator, or a '!' or '?' not followed by a quote, ends
                            // the scan, with the start on that character for now.
                            intStartReturn = intStart_Find_TestIndex;
                            bolFound = true;
                            break;
                        }
                    }

                    // A scan that reached position 0 starts the sentence there; any other
                    // unfinished scan leaves Start as it is and waits for another tick.
                    if (!bolFound)
                    {
                        if (intStart_Find_TestIndex == 0)
                        {
                            intStartReturn = 0;
                        }
                        else return;
                    }
                }

                bool bolStartSettled = false;

                // Example of the adjustment: in "Go. Now" with Index 4 the scan stops on the
                // period at 2; tracing back meets 'o', which is not a line break, so the start is
                // not settled and steps past the period to 3. A run of punctuation that directly
                // follows a line break starts at the run's first character instead.
                chrLeftTest = rtx.Text[intStartReturn];
                const string strReplace = ".,!?";
                if (strReplace.Contains(chrLeftTest))
                {
                    int intTraceBack = intStartReturn;
                    while (intTraceBack > 0 && strReplace.Contains(chrLeftTest))
                    {
                        chrLeftTest =
                        rtx.Text[--intTraceBack];
                    }

                    if (intTraceBack < 0)
                    {
                        intStartReturn = 0;
                        bolStartSettled = true;
                    }
                    else
                    {
                        if (__strGrammarCutter_SubclauseSplitter_Default.Contains(chrLeftTest))
                        {
                            intStartReturn = intTraceBack + 1;
                            bolStartSettled = true;
                        }
                    }
                }

                if (!bolStartSettled)
                {
                    chrLeftTest = rtx.Text[intStartReturn];
                    if    (".?!\r\n".Contains(chrLeftTest))
                    {
                        intStartReturn++;
                        if (intStartReturn >= rtx.Text.Length) intStartReturn = rtx.Text.Length > 0 ? rtx.Text.Length - 1 : 0;
                    }
                }

                Start_Previous = Start;
                Start = intStartReturn;

                intStart_Find_TestIndex = -1;
            }

            /// <summary>
            /// Counts find-start attempts since the last reset: Find_Start adds one per call, Start
            /// assignments and a valid span reset it, and Find_Start_Verse returns to scanning from
            /// Index once it reaches the maximum of 16.
            /// </summary>
            int intFindStart_AttemptsCounter = 0;
                int FindStart_AttemptsCounter
                {
                    get
                    {
                        return intFindStart_AttemptsCounter;
                    }
                    set
                    {
                        intFindStart_AttemptsCounter = value;
                    }
                }

            int intFindStart_MaxAttempts     = 16;

            /// <summary>
            /// Dispatches to the start finder for the clause type, after checking that the editor
            /// is visible and the text is not empty. A caret at 0 starts the span at 0 without any
            /// search. An exception in a finder is swallowed, and the start ticket is rescheduled
            /// while the span is still invalid, so the search is tried again.
            /// </summary>
            private void Find_Start()
            {
                    if (pnlEditor == null   ) return;
                    if (!pnlEditor.Visible) return;

                    DateTime dtmTimeSpanStart = DateTime.Now;

                    {
                        if (rtx.Text.Length == 0)      return;

                        FindStart_AttemptsCounter += 1;

                        TimeSpan tsSpanLimit   = new TimeSpan(0, 0, 0, 0, 25);

                        TimeSpan tsPreviewSpan = DateTime.Now.Subtract(dtmTimeSpanStart);
                        if     (tsPreviewSpan > tsSpanLimit)  return;

                        if (Index == 0)
                        {
                              Start = 0;
                        }

                        else
                        {
                            string strThread 
                                = eType.ToString()
                                ;

                            try
                            {
                                switch(eType)
                                {
                                    case enuClause_Types.SelectedText:
                                        Start = rtx.SelectionStart;
                                        break;
                                    case enuClause_Types.Word:
                                        Find_Start_Word();
                                        break;
                                    case enuClause_Types.subClause:
                                        Find_Start_SubClause();
                                        break;
                                    case enuClause_Types.Sentence:
                                        Find_Start_Sentence();
                                        break;
                                    case enuClause_Types.Paragraph:
                                        Find_Start_Paragraph();
                                        break;
                                    case enuClause_Types.Verse:
                                        Find_Start_Verse();
                                        break;
                                }
                            }
                            catch(Exception)
                            {
                                if (!Valid) cEventTicket_Find_Start.Reschedule();
                            }

                            DateTime dtmTimeSpanEnd = DateTime.Now;
                            TimeSpan ts             = dtmTimeSpanEnd.Subtract(dtmTimeSpanStart);
                        }
                    }
            }
        
            /// <summary>
            /// End for word, sub-clause and paragraph clauses: the end goes just after the first
            /// right splitter at or after intIndex, but falls back onto the splitter when a space
            /// follows, so Text leaves it out. Trailing newlines before the end are then stepped
            /// back over. No splitter gives the last index; empty text or a negative index gives 0.
            /// Example: in "ab\n\ncd" from 0 the newline at 2 gives 3, stepping back over that
            /// newline yields 2, and Text is "ab".
            /// </summary>
            private int Find_End(int intIndex)
            {
                if(rtx.Text.Length == 0 || intIndex < 0)
                {
                    return 0;
                }

                char[] chrsAlpha         = strGrammarCutter_SubclauseSplitter_Right.ToArray();

                int    intSelectionStart = rtx.Text.IndexOfAny(chrsAlpha, intIndex);
                if (intSelectionStart < 0) return rtx.Text.Length - 1;

                intSelectionStart++;
                if (intSelectionStart >= rtx.Text.Length)
                {
                    intSelectionStart = rtx.Text.Length - 1;

                    return intSelectionStart;
                }

                char chrTemp = rtx.Text[intSelectionStart];
                switch (chrTemp)
                {
                    case ' ':
                        intSelectionStart--;
                        break;
                }

                if (intSelectionStart > 0)
                {
                    chrTemp = rtx.Text[intSelectionStart - 1];
                    while (chrTemp == '\n' && intSelectionStart > 1)
                    chrTemp = rtx.Text[--intSelectionStart - 1];

                }

                return intSelectionStart;
            }

            /// <summary>
            /// Sentence end for Index, with Start already known. Dialogue beginning with a quote
            /// ends at its line's newline, or, with no newline after it, at the closing quote
            /// unless the speech runs on. Otherwise the first terminator or line break after the
            /// index is used, extended over runs of terminators and quotes, pulled back over
            /// newlines, and adjusted so quotes inside the sentence pair up. It returns -1 after
            /// restarting the start search when the span begins inside a quotation; the End setter
            /// then reschedules this search.
            /// </summary>
            public int Find_End_Sentence(int intIndex)
            {
                    if(rtx.Text.Length == 0 || intIndex < 0)
                    {
                        return 0;
                    }

                    if(pnlEditor == null || !pnlEditor.Visible)
                    {
                        return 0;
                    }

                    char[] chrsAlpha         = strGrammarCutter_SubclauseSplitter_Right.ToArray();

                    char   chrQuote         = '"';

                    char   chrNLLook        = '\n';


                    bool bolHasQuote = Start > 0 ? rtx.Text[Start - 1] == chrNLLook : false;

                    int    intSelectionStart = 0;

                    // Example: a line beginning with a quote, like "Come in," she said, ends at
                    // the newline after it whenever one exists, and nothing else is examined.
                    if (rtx.Text[Start] == chrQuote)
                    {
                        int intIndexEndOfLine = rtx.Text.IndexOf(chrNLLook, Start);
                        if (intIndexEndOfLine > 0)
                        {
                            return intIndexEndOfLine;
                        }

                            // Reached only when no newline follows Start. After a closing quote
                            // preceded by punctuation, an uppercase next word ends the sentence at
                            // the quote unless the note treats it as a capitalized word or the
                            // first word of a title pair; those exceptions and a lowercase word
                            // make the search continue just past the quote.
                            int intQuote_Closed   = QuoteClosing_FindNext(Start + 1);
                        if (intQuote_Closed > Start)
                        {
                            char chrTest = rtx.Text[intQuote_Closed - 1];

                            if (".,!?".Contains(chrTest))
                            {
                                int intTestIndex   = intQuote_Closed;
                                char chrTemp       = rtx.Text[intTestIndex];
                                while ( !char.IsLetter(chrTemp) && intTestIndex < rtx.Text.Length - 1)
                                                  chrTemp   = rtx.Text[++intTestIndex];

                                if (char.IsLetter(chrTemp))
                                {
                                    if (char.IsUpper(chrTemp))
                                    {
                                        string strWord              = pnlEditor.getWordAtSelection(intTestIndex);
                                        string strWord2              = pnlEditor.getWordAtSelection(intTestIndex + strWord.Length + 1);

                                        if (pnlEditor.cNoteLoaded.CapitalizedWord(strWord))
                                        {
                                            intIndex = intQuote_Closed + 1;
                                        }

                                        else if (pnlEditor.cNoteLoaded.FirstWordIsATitle(strWord, strWord2))
                                        {
                                            intIndex = intQuote_Closed + 1;
                                        }

                                        else
                                        {
                                            return intQuote_Closed;    //Does not exist in the title list, return end with "
                                        }
                                    }
                                    else
                                    { intIndex = intQuote_Closed + 1; }
                                }
                            }
                        }

                    }

                    intSelectionStart = rtx.Text.IndexOfAny               (chrsAlpha, intIndex);
                    // When the text from Start to the caret holds only splitter characters and
                    // spaces, and so does the text from the caret to the next splitter, the caret
                    // sits between sentences and the end is the caret itself, giving an empty
                    // span.
                    if (Index         >= Start && Start > 0)
                    {
                        string strText = rtx.Text.Substring                 (Start, Index - Start + 1);
                        for (int intIndex2 = 0; intIndex2 < chrsAlpha.Length; intIndex2++)
                        {
                            strText = strText.Replace(chrsAlpha[intIndex2], ' ');
                        }

                        strText = strText.Trim();

                        if (strText.Length == 0)
                        {
                            if (intSelectionStart >= Index)
                            {
                                string strText2 = rtx.Text.Substring         (Index, intSelectionStart - Index);
                                for (int intIndex2 = 0; intIndex2 < chrsAlpha.Length; intIndex2++)
                                {
                                    strText2 = strText2.Replace(chrsAlpha[intIndex2], ' ');
                                }

                                strText2 = strText2.Trim();

                                if (strText2.Length == 0)
                                {
                                    return Index;
                                }
                            }
                        }
                    }

                    intSelectionStart++;
                    if (intSelectionStart >= rtx.Text.Length)
                    {
                        intSelectionStart = rtx.Text.Length - 1;
                    }
                    else
                    {
                        char chrTemp = rtx.Text[intSelectionStart];
                        // Runs of terminators and quotes stay in the sentence. Example: in
                        // "Really?! Yes" the '?' at 6 moves the end to 7, the '!' there moves it
                        // on to 8, and the space stops the run, so Text from 0 is "Really?!".
                        const string strBlanks = "!?.\"";
                        while (
                            strBlanks.Contains(chrTemp) && intSelectionStart < rtx.Text.Length - 1)
                                     chrTemp = rtx.Text[++intSelectionStart];

                        if (intSelectionStart > 0)
                        {
                            chrTemp = rtx.Text[intSelectionStart - 1];
                            while 
                                (chrTemp == chrNL && intSelectionStart > 1)
                                chrTemp = rtx.Text[--intSelectionStart - 1];

                        }

                        // Quotes from Start to the end of the line are counted, stopping at two
                        // adjacent quotes. An odd count means a quotation is still open, so the
                        // end moves to the nearer of the next newline after the search index and
                        // the next quote after the last counted one; an even, non-zero count puts
                        // the end just past the last quote.
                        if (intSelectionStart > Start && Start > 0)
                        {
                        if (intSelectionStart < rtx.Text.Length)
                        {
                            int intLeftQuoteCount = 0;
                            const string strQuote = @"""";

                            int intLeftQuote = rtx.Text.IndexOf(strQuote, Start);
                            int intLeftQuote_Last = -1;
                            int intNL = rtx.Text.IndexOf("\n", Start);
                            if (intNL < 0) intNL = rtx.Text.Length;
                            if (intLeftQuote > 0)
                            {
                                while (
                                    (intLeftQuote >= 0 && intLeftQuote < intNL) && intLeftQuote != intLeftQuote_Last + 1)
                                {
                                    intLeftQuoteCount++;
                                    intLeftQuote_Last = intLeftQuote;
                                    intLeftQuote      = rtx.Text.IndexOf(strQuote, intLeftQuote + 1);
                                }
                            }

                            if (intLeftQuoteCount % 2 != 0)
                            {
                                const string strNL = "\n";
                                int intStartReturnNL     = rtx.Text.IndexOf(strNL, intIndex);
                                int intStartReturnQuote  = rtx.Text.IndexOf(strQuote, intLeftQuote_Last + 1);

                                if (intStartReturnNL > 0 && intStartReturnQuote < 0)
                                intSelectionStart = intStartReturnNL;
                                else
                                if (intStartReturnQuote > 0 && intStartReturnNL < 0)
                                intSelectionStart = intStartReturnQuote;
                                else
                                if (intStartReturnQuote > 0 && intStartReturnNL > 0)
                                intSelectionStart = intStartReturnQuote < intStartReturnNL ? intStartReturnQuote : intStartReturnNL;
                            }
                            else

                            if(intLeftQuoteCount > 0)
                            {
                                intSelectionStart = intLeftQuote_Last + 1;
                            }

                                // If the end now sits just after the first quote following Start,
                                // the span began inside a quotation: the start search is rerun
                                // from two characters before Start, the end ticket is rescheduled
                                // and -1 is returned.
                                char chrTest = intSelectionStart > 0 ? rtx.Text[intSelectionStart - 1] : ' ';
                                if (chrTest == chrQuote)
                                {
                                        int intQuote = rtx.Text.IndexOf(chrQuote, Start);
                                        if (intQuote == intSelectionStart - 1)
                                        {
                                                int intTmp = Start - 1;
                                                Find_Start_Sentence    (intTmp - 1);
                                                cEventTicket_Find_End.Reschedule();
                                                return -1;
                                        }
                                }

                        }
                        }
                    }

                    // A span with no letters is an empty sentence when the next clause end after
                    // it begins on a newline once leading spaces are dropped; the end then equals
                    // Start.
                    if (intSelectionStart > Start && !(Start < 0))
                    {
                        int    intTempLength_0 = intSelectionStart - Start;
                        string strTempText     = rtx.Text.Substring(Start, intTempLength_0);

                        {
                            string strTrimTest       = classStringLibrary.clean_nonAlpha_Ends(strTempText);
                            if (strTrimTest.Length == 0)
                            {
                                if (intSelectionStart < rtx.Text.Length)
                                {
                                    int intNextEnd = Find_End(intSelectionStart + 1);
                                    if (   intNextEnd > Start && !( Start < 0))
                                    {
                                        int intTempLength_1 = intNextEnd - Start;
                                        string strTempText2 = rtx.Text.Substring(Start, intTempLength_1);

                                        while (strTempText2.Length > 0 && strTempText2[0] == ' ')
                                            strTempText2 = strTempText2.Substring(1);

                                        if (strTempText2[0] == '\n')
                                            return Start;
                                    }
                                }
                            }

                            // Splitting on quotes gives an even number of pieces when the span
                            // holds an odd number of quotes; for example, he said "go gives two
                            // pieces. Unless the span begins a line, the start search is rerun
                            // from one before Start and -1 is returned, so the end is searched
                            // again.
                            char[] chrsTestBlanks    = {'"'};
                            string[] strArrMatches   = strTempText.Split(chrsTestBlanks);

                            if (strArrMatches.Length % 2 == 0)                                                                                   
                            {
                                int intBackupIndex = Start - 1;
                                if (intBackupIndex >= 0)
                                {
                                    if (Start > 0)
                                    {
                                        char chrTest   = rtx.Text[Start - 1];
                                        if (chrTest != chrNLLook)
                                        {
                                            Find_Start_Sentence(Start - 1);
                                            cEventTicket_Find_Start.Reschedule();

                                            return -1;
                                        }
                                    }
                                }
                            }


                        }
                    }

                    return intSelectionStart;
            }

            public int Verse_FindNext()
            {
                return Verse_FindNext(0);
            }

            /// <summary>
            /// Returns the first verse-marker newline at or after intStart, or the last index when
            /// none is found; no editor or empty text gives -1, and an out-of-range start restarts
            /// from 0. A newline within the last two positions ends the scan with the last index.
            /// Example: in "a\n b\ncd" the newline at 1 is followed by a space and skipped, while
            /// the one at 4 is followed by 'c' and returned.
            /// </summary>
            public int Verse_FindNext(int intStart)
            {
                if (rtx == null) return -1;

                if (rtx.Text.Length == 0) return -1;

                int intEnd = rtx.Text.Length - 1;

                if (intStart >= 0 && intStart < rtx.Text.Length)
                {
                    try
                    {
                    int intTempIndex = rtx.Text.IndexOf(chrNL, intStart);
                    while (intTempIndex >= 0 && intTempIndex < rtx.Text.Length)
                    {
                        if (intTempIndex < rtx.Text.Length - 2)
                        {
                        int intTempLength = rtx.Text.Length - intTempIndex;
                        if (intTempLength >= 2)
                        if (VerseEndMarkerChars(rtx.Text[intTempIndex], rtx.Text[intTempIndex + 1]))
                        {
                          return intTempIndex;
                        }

                        intTempIndex = rtx.Text.IndexOf(chrNL, intTempIndex + 1);
                        }
                        else return intEnd;
                    }
                    }
                    catch (Exception) { }

                    
                }

                else
                {
                    return Verse_FindNext(0);
                }

                

                return intEnd;
            }
        }

        /// <summary>
        /// Delays turning selection changes into Index updates by 100 ticks;
        /// TmrSelectionChange_IndexSet_Tick performs the update.
        /// </summary>
        private   classEventController.classEventTicket cEventTicket_Selection_Changed = null;

        /// <summary>
        /// Numbers wrappers for their default names: the first wrapper is named "grammarWrapper0",
        /// the next "grammarWrapper1".
        /// </summary>
        private static int intIDCounter = 0;
        /// <summary>
        /// Shared by all wrappers: while false, the text, scroll and zoom handlers, the TextChanged
        /// and eType setters, Select and StartNextClauseSearch return without acting.
        /// </summary>
        private static bool bolToggle = true;

        public static classGrammar_Wrapper cGrammarWrapper_Debug = null;
        /// <summary>
        /// Gates the cascade's MessageDebug output together with the main form's Debug flag.
        /// </summary>
        public static bool                 bolGrammarWrapper_Debug  = true;

        public static enuUserType eUserType
        {
            get
            {
                return formWordinator.eUserType;
            }
        }

        public string Name
        {
            get
            {
                return strName;
            }
            set
            {
                if (strName != value)
                {
                    strName = value;
                }
            }
        }

        /// <summary>
        /// Six clauses in type order from Word to SelectedText; the fixed accessors below read
        /// positions 0 to 5, and cClauseByType and cClauseSelected index by the type's int value.
        /// </summary>
        List<classGrammarClause> lstGrammarClause = new List<classGrammarClause>();

        /// <summary>
        /// Null for any type whose int value falls outside the list.
        /// </summary>
        public classGrammarClause cClauseByType(enuClause_Types eClauseType)
        {
            int intIndex = (int)eClauseType;
            if (intIndex >= 0 && intIndex < lstGrammarClause.Count)
            {
                return lstGrammarClause[intIndex];
            }
            return null;
        }

        /// <summary>
        /// Takes the current counter value and then raises it, so each new wrapper gets the next
        /// number.
        /// </summary>
        string strName = "grammarWrapper" + intIDCounter++;

        panelEditor _pnlEditor = null;
        public  panelEditor pnlEditor
        {
            get
            {
                return _pnlEditor;
            }
        }

        /// <summary>
        /// Builds the six clauses first, since each clause constructor reads back through this
        /// wrapper, then the 100-tick selection ticket named after the panel, and finally hooks the
        /// editor's events.
        /// </summary>
        public classGrammar_Wrapper(ref panelEditor pnlEditor)
        {
            _pnlEditor = pnlEditor;
            lstGrammarClause_Init();

            classEventController cEventController = formWordinator.cEventController;
            const long lngTicks = 100;
            cEventTicket_Selection_Changed = cEventController.Ticket(pnlEditor.Name + "GrammarClause_SelectionChanged", lngTicks, TmrSelectionChange_IndexSet_Tick);
            Rtx_Reset();
        }

        /// <summary>
        /// Attaches the selection, scroll, text and zoom handlers to the editor's current text box;
        /// a missing or disposed box gets nothing. The three event handlers are added with +=, so
        /// calling this again for the same box adds them a second time, while the zoom callback is
        /// replaced.
        /// </summary>
        public void Rtx_Reset()
        {
            if (pnlEditor != null && pnlEditor.rtx != null && !pnlEditor.rtx.IsDisposed)
            {
                pnlEditor.rtx.SelectionChanged += Rtx_SelectionChanged;
                pnlEditor.rtx.HScroll          += rtx_Scroll;
                pnlEditor.rtx.VScroll          += rtx_Scroll;
                pnlEditor.rtx.TextChanged      += Rtx_TextChanged;
                pnlEditor.rtx.ZoomFactor_Changed = ZoomFactor_Changed;
            }
        }

        public static bool Toggle
        {
            get
            {
                return bolToggle;
            }
            set
            {
                bolToggle = value;
            }
        }

        bool _bolTextChanged = true;
        /// <summary>
        /// Acts as a trigger: when Toggle is on, setting it true marks every clause as edited, any
        /// assignment restarts the shown clause's cascade, and the field is then cleared, so reads
        /// afterwards give false. Exceptions from the cascade are swallowed.
        /// </summary>
        public bool TextChanged
        {
            get
            {
                return _bolTextChanged;
            }
            set
            {
                if (!bolToggle) return;

                _bolTextChanged = value;

                try
                {
                    if (_bolTextChanged)
                    {
                        for (int intClausePointer = 0; intClausePointer < lstGrammarClause.Count; intClausePointer++)
                        {
                            classGrammarClause cGC = lstGrammarClause[intClausePointer];
                            cGC.bolTextChanged = true;
                        }
                    }

                    if (cClauseSelected != null)
                    {
                        cClauseSelected.StartNextClauseSearch();
                    }
                }
                catch (Exception)
                {
                }
                _bolTextChanged = false;
            }
        }

                  bool  _bolTmrSelectionChange_Index_Reset_Delay = false;
        private   bool  bolTmrSelectionChange_Index_Reset_Delay
        {
            get
            {
                return _bolTmrSelectionChange_Index_Reset_Delay;
            }
            set
            {
                _bolTmrSelectionChange_Index_Reset_Delay = value;
            }
        }
        private   bool  TmrSelectionChange_Index_Reset_Delay()
        {
            bolTmrSelectionChange_Index_Reset_Delay     = true;
            return bolTmrSelectionChange_Index_Reset_Delay;
        }

        /// <summary>
        /// Reschedules the selection ticket only while the ticket reports itself not valid, and
        /// records in the delay flag whether a reschedule happened.
        /// </summary>
        public    void  tmrSelectionChange_IndexSet_Reset()
        {
            if (!cEventTicket_Selection_Changed.Valid)
            {
                  cEventTicket_Selection_Changed.Reschedule();
                bolTmrSelectionChange_Index_Reset_Delay = true;
            }

            else bolTmrSelectionChange_Index_Reset_Delay = false;
        }

        /// <summary>
        /// Pushes the caret position into Index, which drives every clause's search; exceptions are
        /// swallowed.
        /// </summary>
        private void TmrSelectionChange_IndexSet_Tick(object sender, EventArgs e)
        {
            try { Index = rtx.SelectionStart; }
            catch (Exception) { }
        }

        /// <summary>
        /// Marks the shown clause as edited so its next StartNextClauseSearch reruns FindEnds
        /// instead of keeping the current span.
        /// </summary>
        public void Find_EndPointsTmr_Reset()
        {
            if (cClauseSelected != null)
            {
                cClauseSelected.bolTextChanged = true;
            }
        }

        EventHandler _eventhandler_ClauseValid = null;
public EventHandler    eventhandler_ClauseValid
{
    get
    {
        return _eventhandler_ClauseValid;
    }
set
{
_eventhandler_ClauseValid = value;
}
}


        /// <summary>
        /// Scrolling moves text on screen, so the shown clause's encapsulation point gathering is
        /// restarted.
        /// </summary>
        private void rtx_Scroll(object sender, EventArgs e)
        {
            if (!bolToggle) return;
            if (cClauseSelected != null)
                                      cClauseSelected.ptStart_Reset();
        }

        public   void Select()
        {
            if (!bolToggle) return;
            cClauseSelected.Select();
        }

        /// <summary>
        /// Selection changes go through the delayed ticket rather than setting Index directly.
        /// </summary>
        private void Rtx_SelectionChanged(object sender, EventArgs e)
        {
            if (cClauseSelected != null)
            tmrSelectionChange_IndexSet_Reset();
        }

        /// <summary>
        /// A zoom change alters screen positions: the shown clause is marked edited and its
        /// encapsulation goes back to the first stage.
        /// </summary>
        private void ZoomFactor_Changed(object sender, EventArgs e)
        {
            if (!bolToggle) return;
            if (cClauseSelected != null)
            {
                cClauseSelected.bolTextChanged        = true;
                cEncapText.eFSM_DrawStage = classEncapsulateText.enuFSM_DrawPoints.DetermineType_1_Init;
            }
        }

        _RichTextBox rtx
        {
            get
            {
                return pnlEditor.rtx;
            }
        }

        /// <summary>
        /// Restarts searches after an edit. It returns early while the text box asks for changes to
        /// be ignored, while the shown clause is repainting its colors, since the RTF paste raises
        /// this event too, and for the focused editor while the polish-table editor has keyboard
        /// focus. Otherwise it marks all clauses edited, pushes the caret into Index and restarts
        /// the selection ticket.
        /// </summary>
        private void Rtx_TextChanged(object sender, EventArgs e)
        {
            if (!bolToggle) return;
            if (rtx.bolTextChange_Ignore) return;
            if (cClauseSelected  != null)
            if (cClauseSelected.bolIgnoreSelectionChange == true) return;

            if (pnlEditor == panelEditor.pnlEditor_Focused && classGrammar_Wrapper.pnlPolishTableEditor.rtx.Focused == true)
            {
                return;
            }

            TextChanged      = true;
            Index = rtx.SelectionStart;
            tmrSelectionChange_IndexSet_Reset();
        }

        static panelEditor       pnlPolishTableEditor
        {
            get
            {
                return groupboxPolishTable.pnlEditor;
            }
        }

        static Point  ptStart_Default = new Point(-1, -1);

        /// <summary>
        /// Rebuilds the list with one clause per type from Word to SelectedText, added in enum
        /// order; the wrapper passes itself through a local variable because this cannot be passed
        /// by ref.
        /// </summary>
        private void lstGrammarClause_Init()
        {
            lstGrammarClause.Clear();

            classGrammar_Wrapper cGW = this;
            for (int intIndex = (int)enuClause_Types.Word; intIndex <= (int)enuClause_Types.SelectedText; intIndex++)
            {
                enuClause_Types eType = (enuClause_Types) intIndex;
                lstGrammarClause.    Add(new classGrammarClause(ref cGW, eType));
            }
        }

        public classGrammarClause cGrammar_Word
        {
            get
            {
                return lstGrammarClause[0];
            }
        }
        public classGrammarClause cGrammar_subClause
        {
            get
            {
                return lstGrammarClause[1];
            }
        }
        public classGrammarClause cGrammar_Sentence
        {
            get
            {
                return lstGrammarClause[2];
            }
        }
        public classGrammarClause cGrammar_Paragraph
        {
            get
            {
                return lstGrammarClause[3];
            }
        }
        public classGrammarClause cGrammar_Verse
        {
            get
            {
                return lstGrammarClause[4];
            }
        }
        public classGrammarClause cGrammar_SelectedText
        {
            get
            {
                return lstGrammarClause[5];
            }
        }

        enuClause_Types _eType = enuClause_Types.Sentence;
        /// <summary>
        /// The active clause type. Any selection overrides it with SelectedText on read. A new
        /// value is accepted only while Toggle is on and the target clause is enabled, after which
        /// the newly shown clause continues the cascade.
        /// </summary>
        public  enuClause_Types eType
        {
            get
            {
                if(pnlEditor.rtx.SelectionLength > 0) return enuClause_Types.SelectedText;
                return _eType;
            }
            set
            {
                if (!bolToggle) return;
                if (_eType != value)
                {
                    classGrammarClause cGC = lstGrammarClause[(int)value];
                    if (cGC.bolETypeValid)
                    {
                        _eType = value;

                        if (cClauseSelected != null)
                            cClauseSelected.StartNextClauseSearch();
                    }
                }
            }
        }

        public void StartNextClauseSearch()
        {
            if (!Toggle) return;
            if (cClauseSelected != null)
                cClauseSelected.StartNextClauseSearch();
        }

        public bool Valid_Method()
        {
            return Valid;
        }

        /// <summary>
        /// True when a clause is shown and its span passes its own Valid check.
        /// </summary>
        public bool Valid
        {
            get
            {
                return cClauseSelected != null && cClauseSelected.Valid;
            }
        }

            public void ScrollUp()
            {
                cClauseSelected.             ScrollUp();
            }

            public void ScrollUp(enuClause_Types eType)
            {
                cClauseSelected.             ScrollUp(eType);
            }

            public void ScrollDown()
            {
                cClauseSelected.             ScrollDown();
            }

            public void ScrollDown(enuClause_Types eType)
            {
                cClauseSelected.             ScrollDown(eType);
            }

        /// <summary>
        /// Clause of the active type; null only when the list is shorter than that type's int
        /// value.
        /// </summary>
        public classGrammarClause cClauseSelected
        {
            get
            {
                int intIndex = (int)eType;
                if (lstGrammarClause.Count > intIndex)
                {
                    return lstGrammarClause[intIndex];
                }

                return null;
            }
        }

        classGrammarClause _CGC = null;
        /// <summary>
        /// The clause whose find ticks are allowed to act; the ticks of every other clause return
        /// early. Index and StartNextClauseSearch reassign it as the cascade moves from clause to
        /// clause.
        /// </summary>
        public  classGrammarClause cClause_Working
        {
            get
            {
                return _CGC;
            }
            set
            {
                if (_CGC != value)
                {
                    _CGC = value;
                }
            }
        }

        public classEncapsulateText cEncapText
        {
            get
            {
                if(cClauseSelected != null)return cClauseSelected.cEncapText;
                return null;
            }
        }

        public int Start
        {
            get
            {
                if (cClauseSelected != null)return cClauseSelected.Start;

                return -1;
            }
            set
            {
                if (cClauseSelected != null)
                    cClauseSelected.Start = value;
            }
        }

        public int End
        {
            get
            {
                if (cClauseSelected != null) return cClauseSelected.End;

                return -1;
            }
            set
            {
                if (cClauseSelected  != null)
                    cClauseSelected.End = value;
            }
        }

        /// <summary>
        /// Clears the shown clause's span and sends Index through -1 first, because a clause
        /// ignores an Index equal to its current one; the encapsulation is then restarted.
        /// </summary>
        public void Reset(int Index)
        {
            Start = -1;
            End   = -1;

            this.Index = -1;
            this.Index = Index;

            if (cEncapText != null)
            {
                cEncapText.KickStart();
            }
        }

        /// <summary>
        /// The getter reads the shown clause. The setter picks the working clause: with a selection
        /// it is the selected-text clause, which gets the selection start unless it is repainting;
        /// otherwise it is the shown clause, and the value goes to each clause from Word to Verse.
        /// The working clause then continues its cascade.
        /// </summary>
        public int Index
        {
            get
            {
                return cClauseSelected.Index;
            }
            set
            {
                if (rtx.SelectionLength > 0)
                {
                    cClause_Working = cGrammar_SelectedText;
                }
                else
                {
                    cClause_Working = cClauseSelected;
                }

                    if (rtx.SelectionLength > 0)
                    {
                        if (!cClause_Working.bolIgnoreSelectionChange)
                        cClause_Working.Index = rtx.SelectionStart;
                    }
                    else
                    for (int intIndex = (int)enuClause_Types.Word; intIndex <= (int)enuClause_Types.Verse; intIndex++)
                    {
                        classGrammarClause cGC = lstGrammarClause[intIndex];
                        cGC.Index = value;
                   }


                 if (cClause_Working != null) cClause_Working.StartNextClauseSearch();

                if (formWordinator.Debug)
                if (bolGrammarWrapper_Debug       )
                {
                    MessageDebug("cGrammarWrapper Index = "
                                                        + value.ToString() + "--------------------------------");
                }
            }
        }

        /// <summary>
        /// Prefixes the message with one bracket per clause: V when valid, E when also holding a
        /// valid encapsulation solution. Example: [VE][V-][--][--][--][--] means the word clause is
        /// found and drawn, the sub-clause is found but not drawn, and the rest are not found.
        /// </summary>
        public void MessageDebug(string msg)
        {
            string strDebugView = "";

            for (int intIndexOfClause = 0; intIndexOfClause < lstGrammarClause.Count; intIndexOfClause++)
            {
                strDebugView = strDebugView + "[" + (lstGrammarClause[intIndexOfClause].Valid ? "V" : "-") + (((lstGrammarClause[intIndexOfClause].cEncapText.eFSM_DrawStage == classEncapsulateText.enuFSM_DrawPoints.Valid_Solution) && lstGrammarClause[intIndexOfClause].Valid) ? "E" : "-") + "]";
            }

            Message.Send(strDebugView + " " + msg);
        }

        /// <summary>
        /// The shown clause's encapsulation start point, or the shared default of (-1, -1) when no
        /// clause is shown.
        /// </summary>
        public Point ptStart
        {
            get
            {
                if (cClauseSelected != null) return cClauseSelected.cEncapText.ptStart;
                return ptStart_Default;
            }
        }
    }
}
