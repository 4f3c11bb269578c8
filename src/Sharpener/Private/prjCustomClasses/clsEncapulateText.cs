/*
 * Computes pixel outlines around a grammar clause's text, or the current selection, in the
 * editor's RichTextBox. The work runs as a state machine: a repeating timer ticket calls
 * TmrDraw_Tick, and BuildPoints then runs one stage per tick. The stages measure the range, gather
 * line-start indices a few at a time, and build a Simple, Split or Multi shape. Finished shapes
 * are stored with Y measured from the start line and marked Valid_Solution, which stops the repeat
 * and notifies the clause and editor. Polygon_Get shifts the stored shapes to the current scroll
 * position, or restarts the machine when the clause start has moved.
 */
using System;
using System.Collections.Generic;

namespace Wordinator
{
    #region classEncapsulateText
    public class classEncapsulateText
    {
        /// <summary>
        /// Shared by all instances, so each new instance gets the next number as its Name: "0",
        /// then "1", and so on.
        /// </summary>
        private static int intIDCounter = 0;

        public enum enuEncapType
        {
            Simple, Split, Multi
        }
        /// <summary>
        /// BuildPoints dispatches on these values; a build normally moves from DetermineType_1_Init
        /// through one Draw branch to Valid_Solution.
        /// </summary>
        public enum enuFSM_DrawPoints
        {
            DetermineType_1_Init = 0,
            DetermineType_2_GatherIndices_Left = 1,
            Draw_Simple = 2,
            Draw_Split = 3,
            Draw_MultiLine_1_CreateLeftPoints = 4,
            Draw_MultiLine_2_CreateRightIndices = 5,
            Draw_MultiLine_3_CreateRightPoints = 6,
            Draw_MultiLine_4_FinishUp = 7,
            Valid_Solution = 8
        }

        public string Name;
        private enuEncapType _eType = enuEncapType.Simple;
        public enuEncapType eType
        {
            get { return _eType; }
            set { _eType = value; }
        }

        private classGrammar_Wrapper.classGrammarClause _cClause = null;
        public classGrammar_Wrapper.classGrammarClause cClause { get { return _cClause; } }


        private int _intStart = 0;
        private int intStart
        {
            get { return _intStart; }
            set { _intStart = value; }
        }

        private int _intEnd = 0;
        private int intEnd
        {
            get { return _intEnd; }
            set { _intEnd = value; }
        }
        /// <summary>
        /// _lstPolygons is what Polygon_Get hands out. _lstPts_Normalized holds the finished shapes
        /// with Y relative to ptStart.Y, and the _Init fields are the baseline that Polygon_Get
        /// compares against.
        /// </summary>
        private List<List<System.Drawing.Point>> _lstPolygons = new List<List<System.Drawing.Point>>();
        private List<List<System.Drawing.Point>> _lstPts = new List<List<System.Drawing.Point>>();
        private List<List<System.Drawing.Point>> _lstPts_Normalized = new List<List<System.Drawing.Point>>();
        private int _intStart_Init = 0;
        private int _intEnd_Init = 0;
        private System.Drawing.Point _ptStart_Init = new System.Drawing.Point();
        private System.Drawing.Point _ptEnd_Init = new System.Drawing.Point();

        public classEventController.classEventTicket cEventTicket_Draw = null;


        public classEncapsulateText(ref classGrammar_Wrapper.classGrammarClause cClause)
        {
            Name = intIDCounter++.ToString();
            // Must come before any use of rtx or pnlEditor, because both read through cClause.
            _cClause = cClause;
            lstPolygons_Clear();
            if (cClause.Valid)
            {
                // When text is selected, the selection replaces the clause range as the range to
                // outline.
                Start_Init = cClause.Start;
                End_Init = cClause.End;
                if (rtx.SelectionLength > 0)
                {
                    Start_Init = rtx.SelectionStart;
                    End_Init = rtx.SelectionStart + rtx.SelectionLength;
                }
                ptStart_Init = cClause.pnlEditor.rtx.GetPositionFromCharIndex(Start_Init);
                ptEnd_Init = cClause.pnlEditor.rtx.GetPositionFromCharIndex(End_Init);
                // Changing the stage runs the setter's init case, which reassigns ptStart_Init and
                // Start_Init from the current ptStart and selection state.
                eFSM_DrawStage = enuFSM_DrawPoints.DetermineType_1_Init;
            }

            long lngDrawInterval = 50;
            // The draw timer ticket fires TmrDraw_Tick every 50 units, and each tick advances the
            // build by one stage.
            cEventTicket_Draw = cEventController.Ticket("cEncapText_Draw", lngDrawInterval, TmrDraw_Tick);
        }

        private void lstPolygons_Clear()
        {
            _lstPolygons.Clear();
        }

        public List<List<System.Drawing.Point>> _lstPts_Solution = new List<List<System.Drawing.Point>>();
        /// <summary>
        /// Returns a fresh list on each call. When the clause start still equals Start_Init, each
        /// stored shape is shifted down by the current pixel Y of intStart. Example: a normalized
        /// point (12, 3) with ptStart.Y = 140 becomes (12, 143). Otherwise the result is empty and
        /// a rebuild is queued.
        /// </summary>
        public List<List<System.Drawing.Point>> Polygon_Get()
        {
            // Timing output is off while bolTime stays false.
            bool bolTime = false;
            string strFunctionName = "cEncap_PolygonGet(): " + eFSM_DrawStage.ToString();
            DateTime DateTimeStart = DateTime.Now;
            DateTime DateTimeEnd = DateTime.Now;

            if (bolTime)
                DateTimeStart = DateTime.Now;
            _lstPolygons = new List<List<System.Drawing.Point>>();
            System.Drawing.Point ptStart = rtx.GetPositionFromCharIndex(intStart);
            if (intStart == Start_Init)
            {
                foreach (List<System.Drawing.Point> lstPoints in lstPts_Normalized)
                {
                    List<System.Drawing.Point> lstPointsNew = new List<System.Drawing.Point>();
                    foreach (System.Drawing.Point pt in lstPoints)
                        lstPointsNew.Add(new System.Drawing.Point(pt.X, pt.Y + ptStart.Y));
                    _lstPolygons.Add(lstPointsNew);
                }
            }
            else
            {
                // The start index moved, so a solved shape is discarded and the machine restarts;
                // EventTicket_Manage then re-enables the timer repeat.
                if (eFSM_DrawStage == enuFSM_DrawPoints.Valid_Solution)
                    eFSM_DrawStage = enuFSM_DrawPoints.DetermineType_1_Init;
                EventTicket_Manage();
            }
            if (bolTime)
            {
                DateTimeEnd = DateTime.Now;
                TimeSpan TimeSpanElapsed = DateTimeEnd.Subtract(DateTimeStart);
                Message.Send(strFunctionName + "(" + eFSM_DrawStage.ToString() + ")" + TimeSpanElapsed.Ticks.ToString());
            }
            return _lstPolygons;
        }

        public bool Toggled
        {
            get { return cClause.pnlEditor.ToolBar.btnEncapText_Toggle.Toggled; }
            set { cClause.pnlEditor.ToolBar.btnEncapText_Toggle.Toggled = value; }
        }

        /// <summary>
        /// Hands out _lstPts only when the clause is valid, its length still matches the initial
        /// one, the stage is Valid_Solution and the start's X is unchanged. In every other case it
        /// returns a new empty list.
        /// </summary>
        private List<List<System.Drawing.Point>> lstPts
        {
            get
            {
                if (cClause.Valid)
                {
                    if (End_Init - Start_Init == intEnd - intStart)
                    {
                        if (eFSM_DrawStage == enuFSM_DrawPoints.Valid_Solution)
                        {
                            if (cClause.pnlEditor.rtx.GetPositionFromCharIndex(intStart).X == ptStart_Init.X)
                            {
                                return _lstPts;
                            }
                        }
                        else
                            return new List<List<System.Drawing.Point>>();
                    }
                }
                return new List<List<System.Drawing.Point>>();
            }
        }

        private List<List<System.Drawing.Point>> lstPts_Normalized
        {
            get { return _lstPts_Normalized; }
            set { _lstPts_Normalized = value; }
        }

        public int Start_Init
        {
            get { return _intStart_Init; }
            set { _intStart_Init = value; }
        }
        public int End_Init
        {
            get { return _intEnd_Init; }
            set { _intEnd_Init = value; }
        }
        public System.Drawing.Point ptStart_Init
        {
            get { return _ptStart_Init; }
            set { _ptStart_Init = value; }
        }
        public System.Drawing.Point ptEnd_Init
        {
            get { return _ptEnd_Init; }
            set { _ptEnd_Init = value; }
        }


        /// <summary>
        /// Marks the draw ticket to quit, so ticks stop for this instance.
        /// </summary>
        public void Die()
        {
            if (cEventTicket_Draw != null)
                cEventTicket_Draw.Quit = true;
        }

        public static classEventController cEventController { get { return formWordinator.cEventController; } }


        public List<List<System.Drawing.Point>> lstPts_Solution
        {
            get
            {
                return _lstPts_Solution;
            }
        }
        /// <summary>
        /// Keeps the timer repeating until a solution is reached and stops it once the stage is
        /// Valid_Solution.
        /// </summary>
        public void EventTicket_Manage()
        {
            if (eFSM_DrawStage == enuFSM_DrawPoints.Valid_Solution)
                cEventTicket_Draw.AutoRepeat = false;
            else
                cEventTicket_Draw.AutoRepeat = true;
        }
        private void TmrDraw_Tick(System.Object sender, EventArgs e)
        {
            // With no editor, or a hidden one, the ticket is shut down so ticks stop.
            if (pnlEditor == null || !pnlEditor.Visible)
            {
                cEventTicket_Draw.quit();
                cEventTicket_Draw.AutoRepeat = false;
                return;
            }
            // Exceptions are swallowed; the stage stays where it was, and the still-repeating
            // ticket retries it on the next tick.
            try
            {
                if (eFSM_DrawStage != enuFSM_DrawPoints.Valid_Solution)
                    BuildPoints();

                EventTicket_Manage();
            }
            catch (Exception)
            {
            }
        }

        private panelEditor pnlEditor
        {
            get { return cClause.pnlEditor; }
        }

        private System.Windows.Forms.RichTextBox rtx
        {
            get { return pnlEditor.rtx; }
        }

        public System.Drawing.Point _ptStart = new System.Drawing.Point();
        public System.Drawing.Point ptStart
        {
            get { return _ptStart; }
            set { _ptStart = value; }
        }

        private System.Drawing.Point _ptEnd = new System.Drawing.Point();
        public System.Drawing.Point ptEnd
        {
            get { return _ptEnd; }
            set { _ptEnd = value; }
        }

        private System.Drawing.Point _ptStartPrime = new System.Drawing.Point();
        private System.Drawing.Point ptStartPrime
        {
            get { return _ptStartPrime; }
            set { _ptStartPrime = value; }
        }

        private System.Drawing.Point _ptNextLine = new System.Drawing.Point();
        private System.Drawing.Point ptNextLine
        {
            get { return _ptNextLine; }
            set { _ptNextLine = value; }
        }

        private System.Drawing.Point _ptBR = new System.Drawing.Point();
        private System.Drawing.Point ptBR
        {
            get { return _ptBR; }
            set { _ptBR = value; }
        }

        public List<int> lstLeftIndices { get { return lstLeft_Indices; } }
        private List<int> _lstLeft_Indices = new List<int>();
        private List<int> lstLeft_Indices
        {
            get { return _lstLeft_Indices; }
            set { _lstLeft_Indices = value; }
        }

        private List<int> _lstRight_Indices = new List<int>();
        private List<int> lstRight_Indices
        {
            get { return _lstRight_Indices; }
            set { _lstRight_Indices = value; }
        }

        private List<System.Drawing.Point> _lstLeft_Points = new List<System.Drawing.Point>();
        private List<System.Drawing.Point> lstLeft_Points
        {
            get { return _lstLeft_Points; }
            set { _lstLeft_Points = value; }
        }
        private List<System.Drawing.Point> _lstRight_Points = new List<System.Drawing.Point>();
        private List<System.Drawing.Point> lstRight_Points
        {
            get { return _lstRight_Points; }
            set { _lstRight_Points = value; }
        }


        private bool bolForceStage = false;
        /// <summary>
        /// Acts only while the toolbar toggle is on and the clause type equals the wrapper's type.
        /// bolForceStage makes the setter rerun its init case even if the stage is already
        /// DetermineType_1_Init, and AutoRepeat restarts the ticks.
        /// </summary>
        public void KickStart()
        {
            if (formWordinator.Debug)
                if (classGrammar_Wrapper.bolGrammarWrapper_Debug)
                    cClause.cGrammarWrapper.MessageDebug(cClause.eType.ToString() + " enCap kickStart()");
            if (Toggled)
                if (cClause.eType == cClause.cGrammarWrapper.eType)
                {
                    bolForceStage = true;
                    eFSM_DrawStage = enuFSM_DrawPoints.DetermineType_1_Init;
                    cEventTicket_Draw.AutoRepeat = true;
                }
        }


        /// <summary>
        /// A new instance whose clause is not valid keeps this starting stage.
        /// </summary>
        private enuFSM_DrawPoints _eFSM_DrawStage = enuFSM_DrawPoints.Draw_MultiLine_1_CreateLeftPoints;
        /// <summary>
        /// Side effects run only on a real change of stage, or once after KickStart sets
        /// bolForceStage; repeating the same value otherwise does nothing.
        /// </summary>
        public enuFSM_DrawPoints eFSM_DrawStage
        {
            get { return _eFSM_DrawStage; }
            set
            {
                if (bolForceStage || _eFSM_DrawStage != value)
                {
                    bolForceStage = false;
                    _eFSM_DrawStage = value;
                    switch (eFSM_DrawStage)
                    {
                        // On reaching a solution, the setter clears the clause's text-changed
                        // flag, redraws, records the range that was outlined and starts the next
                        // clause search.
                        case enuFSM_DrawPoints.Valid_Solution:
                            {
                                cClause.TextChanged = false;
                                pnlEditor.Graphics_Refresh();
                                End_Recorded = intEnd;
                                Start_Recorded = intStart;
                                if (formWordinator.Debug)
                                    if (classGrammar_Wrapper.bolGrammarWrapper_Debug)
                                        cClause.cGrammarWrapper.MessageDebug(cClause.eType.ToString() + " enCap valid");
                                cClause.StartNextClauseSearch();
                                // The first polygon goes to the text grabber only when the grabber
                                // is idle and either this clause matches the grammar's type with
                                // nothing selected, or it is the SelectedText clause while text is
                                // selected.
                                if (!pnlEditor.rtx.cTextGrabber.Active)
                                {
                                    if ((cClause.eType == pnlEditor.cGrammar.eType && rtx.SelectionLength == 0) || (cClause.eType == enuClause_Types.SelectedText && rtx.SelectionLength > 0))
                                    {
                                        List<List<System.Drawing.Point>> lstPolys = Polygon_Get();
                                        if (lstPolys.Count > 0)
                                        {
                                            List<System.Drawing.Point> lstPoints = lstPolys[0];
                                            pnlEditor.rtx.cTextGrabber.GrabInfo(lstPoints);
                                        }
                                    }
                                }
                                break;
                            }
                        // Records the baseline that Polygon_Get compares intStart against. The
                        // start comes from the selection when there is one, otherwise from the
                        // clause.
                        case enuFSM_DrawPoints.DetermineType_1_Init:
                            {
                                ptStart_Init = ptStart;
                                Start_Init = rtx.SelectionLength == 0 ? cClause.Start : rtx.SelectionStart;
                                break;
                            }
                    }
                }
            }
        }

        /// <summary>
        /// Pixel padding used by the multi-line stages: left points move up by it and right points
        /// move down by it.
        /// </summary>
        private int _intVerticalShift = 3;
        private int intVerticalShift
        {
            get { return _intVerticalShift; }
            set { _intVerticalShift = value; }
        }
        /// <summary>
        /// Runs exactly one stage per call, and only while the clause is valid. Each stage method
        /// sets the next stage itself.
        /// </summary>
        private void BuildPoints()
        {
            try
            {
                if (cClause.Valid)
                {
                    switch (eFSM_DrawStage)
                    {
                        case enuFSM_DrawPoints.DetermineType_1_Init:
                            {
                                DetermineType_1_Init();
                                break;
                            }
                        case enuFSM_DrawPoints.DetermineType_2_GatherIndices_Left:
                            {
                                DetermineType_2_GatherIndices_Left();
                                break;
                            }
                        case enuFSM_DrawPoints.Draw_Simple:
                            {
                                Draw_Simple();
                                break;
                            }
                        case enuFSM_DrawPoints.Draw_Split:
                            {
                                Draw_Split();
                                break;
                            }
                        case enuFSM_DrawPoints.Draw_MultiLine_1_CreateLeftPoints:
                            {
                                Draw_MultiLine_1_CreateLeftPoints();
                                break;
                            }
                        case enuFSM_DrawPoints.Draw_MultiLine_2_CreateRightIndices:
                            {
                                Draw_MultiLine_2_CreateRightIndices();
                                break;
                            }
                        case enuFSM_DrawPoints.Draw_MultiLine_3_CreateRightPoints:
                            {
                                Draw_MultiLine_3_CreateRightPoints();
                                break;
                            }
                        case enuFSM_DrawPoints.Draw_MultiLine_4_FinishUp:
                            {
                                Draw_MultiLine_4_FinishUp();
                                break;
                            }
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        public enuClause_Types eClauseType_Recorded
        {
            get { return _eClauseType_Recorded; }
            set { _eClauseType_Recorded = value; }
        }
        public int Start_Recorded
        {
            get { return intStart_Recorded; }
            set { intStart_Recorded = value; }
        }
        public int End_Recorded
        {
            get { return intEnd_Recorded; }
            set { intEnd_Recorded = value; }
        }


        /// <summary>
        /// Recorded start and end stay -1 until a range has been measured or solved.
        /// </summary>
        enuClause_Types _eClauseType_Recorded = enuClause_Types.Verse;
        int intStart_Recorded = -1;
        int intEnd_Recorded = -1;
        /// <summary>
        /// Fixes the character range and its end pixels, then resets the left-edge scan for stage
        /// two.
        /// </summary>
        private void DetermineType_1_Init()
        {
            intStart = cClause.Start;
            intEnd = cClause.End;
            if (rtx.SelectionLength > 0)
            {
                intStart = rtx.SelectionStart;
                intEnd = rtx.SelectionStart + rtx.SelectionLength;
            }



            // An empty range is widened to one character. Example: with start = end = 10 and
            // Text[11] not a newline, the range becomes 10..11; otherwise the start moves back to
            // 9 when Text[10] is not a newline and start is above 0.
            if (intStart >= 0)
                if (intEnd == intStart)
                    if (intEnd < rtx.Text.Length - 1)
                    {
                        char cNL = '\n';
                        char cAfter = rtx.Text[intEnd + 1];
                        char cBefore = intStart > 0 ? rtx.Text[intEnd] : cNL;
                        if (cAfter != cNL)
                            intEnd += 1;
                        else if (cBefore != cNL)
                            intStart -= 1;
                    }
            if (intStart >= 0)
                if (intEnd > intStart)
                {
                    try
                    {
                        Start_Recorded = intStart;
                        End_Recorded = intEnd;
                        eClauseType_Recorded = cClause.eType;

                        string strSub = rtx.Text.Substring(intStart, intEnd - intStart);

                        lstPts.Clear();
                        int intEnd1 = intEnd;
                        // Steps back over trailing spaces so ptEnd sits after the last visible
                        // character. Example: if intEnd = 8 and characters 6 and 7 are spaces,
                        // intEnd1 becomes 6. The walk stops at index 2.
                        while (intEnd1 > 2 && rtx.Text[intEnd1 - 1] == ' ')
                            intEnd1--;
                        ptStart = rtx.GetPositionFromCharIndex(intStart);
                        ptEnd = rtx.GetPositionFromCharIndex(intEnd1);
                        int intSingleLineHeight = ptEnd.Y - ptStart.Y;


                        _ptNextLine = new System.Drawing.Point(-1, -1);
                        lstLeft_Indices.Clear();

                        // The scan for line starts begins at the left margin (X = 0) of the first
                        // line; ptTest keeps its position between ticks.
                        ptStartPrime = new System.Drawing.Point(0, ptStart.Y);
                        ptTest = ptStartPrime;

                        // Advances only if no other code changed the stage while this ran.
                        if (eFSM_DrawStage == enuFSM_DrawPoints.DetermineType_1_Init)
                            eFSM_DrawStage = enuFSM_DrawPoints.DetermineType_2_GatherIndices_Left;
                    }
                    catch (Exception)
                    {
                    }
                }
        }
        public System.Drawing.Point ptTest;
        /// <summary>
        /// Walks ptTest down the left margin and records the first character index of each line
        /// inside the range, then classifies the shape.
        /// </summary>
        private void DetermineType_2_GatherIndices_Left()
        {
            // This local 8-pixel step hides the 3-pixel intVerticalShift property inside this
            // method.
            int intVerticalShift = 8;
            int intIndex = rtx.GetCharIndexFromPosition(ptTest);
            System.Drawing.Point ptRef0 = rtx.GetPositionFromCharIndex(rtx.Text.Length - 1);
            // Stops at the range end, at the last character of the text, or below the last text
            // line.
            while (intIndex < intEnd && intIndex < rtx.Text.Length - 1 && ptTest.Y < ptRef0.Y)
            {
                if (eFSM_DrawStage != enuFSM_DrawPoints.DetermineType_2_GatherIndices_Left)
                    return;
                ptTest.Y += intVerticalShift;
                if (intIndex > cClause.Start)
                    if (!lstLeft_Indices.Contains(intIndex))
                    {
                        lstLeft_Indices.Add(intIndex);
                        // Returns after every fifth new index so that one tick does limited work;
                        // the next tick resumes from the saved ptTest.
                        if (lstLeft_Indices.Count % 5 == 0)
                            return;
                    }
                intIndex = rtx.GetCharIndexFromPosition(ptTest);
            }
            // The index that ended the scan is always appended, so the last entry marks the line
            // after the clause and gives ptNextLine.
            lstLeft_Indices.Add(intIndex);

            int intIndexRef1 = lstLeft_Indices[lstLeft_Indices.Count - 1];
            ptNextLine = rtx.GetPositionFromCharIndex(intIndexRef1);
            int intNextLine = ptNextLine.Y - ptStart.Y;
            ptNextLine = new System.Drawing.Point(ptNextLine.X, ptNextLine.Y);

            lstLeft_Points.Clear(); 
            if (eFSM_DrawStage != enuFSM_DrawPoints.DetermineType_2_GatherIndices_Left)
                return;
            // Start and end on the same line, or a range of at most one character, gives the
            // Simple box.
            if (ptEnd.Y - ptStart.Y <= 1 || Math.Abs(intEnd - intStart) <= 1)
            {
                eFSM_DrawStage = enuFSM_DrawPoints.Draw_Simple;
                eType = enuEncapType.Simple;
            }
            else
            {
                // Two entries with the start right of the end describe a two-line clause whose
                // pieces do not overlap horizontally, so it is drawn as two separate boxes
                // (Split).
                if (lstLeft_Indices.Count == 2)
                    if (ptStart.X > ptEnd.X)
                    {
                        int intIndexPrime = lstLeft_Indices[0];
                        System.Drawing.Point ptTestPrime = rtx.GetPositionFromCharIndex(intIndexPrime);
                        ptNextLine = new System.Drawing.Point(ptTestPrime.X, ptNextLine.Y);
                        eFSM_DrawStage = enuFSM_DrawPoints.Draw_Split;
                        eType = enuEncapType.Split;
                        return;
                    }
                eType = enuEncapType.Multi;
                eFSM_DrawStage = enuFSM_DrawPoints.Draw_MultiLine_1_CreateLeftPoints;
            }
        }
        private void Draw_MultiLine_1_CreateLeftPoints()
        {
            if (cClause.Valid)
            {
                try
                {
                    string strText = cClause.pnlEditor.rtx.Text.Substring(intStart, intEnd - intStart);
                    // If the range holds only whitespace and line breaks, or a step throws, the
                    // stage falls through to Valid_Solution without storing a new shape.
                    strText = strText.Replace("\n", "").Replace("\r", "").Replace("\t", "").Trim();
                    if (strText.Length > 0)
                    {
                        // Converts left indices to points, resuming where an earlier pass stopped.
                        while (lstLeft_Points.Count < lstLeft_Indices.Count)
                        {
                            if (eFSM_DrawStage != enuFSM_DrawPoints.Draw_MultiLine_1_CreateLeftPoints)
                                return;
                            int intIndex = lstLeft_Indices[lstLeft_Points.Count];
                            System.Drawing.Point pt = rtx.GetPositionFromCharIndex(intIndex);
                            // Y is made relative to the start line and raised by the padding.
                            // Example: a line at Y = 156 with ptStart.Y = 140 gives 156 - (140 +
                            // 3) = 13.
                            pt.Y = pt.Y - (ptStart.Y + intVerticalShift);
                            lstLeft_Points.Add(pt);
                        }
                        if (eFSM_DrawStage != enuFSM_DrawPoints.Draw_MultiLine_1_CreateLeftPoints)
                            return;

                        System.Drawing.Point ptTest = ptStart;
                        if (ptStart.X != ptTest.X || ptStart.Y != ptTest.Y)
                            eFSM_DrawStage = enuFSM_DrawPoints.DetermineType_1_Init;
                        if (eFSM_DrawStage != enuFSM_DrawPoints.Draw_MultiLine_1_CreateLeftPoints)
                            return;
                        eFSM_DrawStage = enuFSM_DrawPoints.Draw_MultiLine_2_CreateRightIndices;
                        lstRight_Indices.Clear();
                        return;
                    }
                }
                catch (Exception)
                {
                }
            }

            eFSM_DrawStage = enuFSM_DrawPoints.Valid_Solution;
        }
        private void Draw_MultiLine_2_CreateRightIndices()
        {
            // Each line start minus one is the last character of the previous line, which marks
            // that line's right edge. Example: left index 57 gives right index 56.
            for (int intI = 0; intI < lstLeft_Indices.Count; intI++)
                lstRight_Indices.Add(lstLeft_Indices[intI] - 1);
            if (eFSM_DrawStage != enuFSM_DrawPoints.Draw_MultiLine_2_CreateRightIndices)
                return;
            eFSM_DrawStage = enuFSM_DrawPoints.Draw_MultiLine_3_CreateRightPoints;
            lstRight_Points.Clear();
        }
        private void Draw_MultiLine_3_CreateRightPoints()
        {
            while (lstRight_Points.Count < lstRight_Indices.Count)
            {
                int intIndex = lstRight_Indices[lstRight_Points.Count];
                // Indices are clamped to 0..Text.Length - 1 before the position lookup.
                if (intIndex >= rtx.Text.Length)
                    intIndex = rtx.Text.Length - 1;
                if (intIndex < 0)
                    intIndex = 0;
                System.Drawing.Point pt = rtx.GetPositionFromCharIndex(intIndex);
                // Moved 4 pixels right and placed relative to the start line plus padding.
                // Example: (310, 156) with ptStart.Y = 140 becomes (314, 19).
                lstRight_Points.Add(new System.Drawing.Point(pt.X + 4, pt.Y - ptStart.Y + intVerticalShift));
            }
            if (eFSM_DrawStage != enuFSM_DrawPoints.Draw_MultiLine_3_CreateRightPoints)
                return;
            eFSM_DrawStage = enuFSM_DrawPoints.Draw_MultiLine_4_FinishUp;
        }
        private void Draw_MultiLine_4_FinishUp()
        {
            // Traces one closed outline: from the clause start at the top, down the right edges as
            // a staircase, across the last line to ptEnd, down to the next line, left to X = 0,
            // back up, and in to the start X.
            List<System.Drawing.Point> lstPts = new List<System.Drawing.Point>();
            System.Drawing.Point ptReturn1 = new System.Drawing.Point(ptStart.X, intVerticalShift);
            lstPts.Add(ptReturn1);

            // For each pair of right points, the outline adds the point itself and then a vertical
            // step at the same X down to the next point's Y.
            for (int intI = 0; intI < lstRight_Points.Count - 1; intI++)
            {
                if (eFSM_DrawStage != enuFSM_DrawPoints.Draw_MultiLine_4_FinishUp)
                    return;
                System.Drawing.Point point = lstRight_Points[intI];
                System.Drawing.Point pointNext = lstRight_Points[intI + 1];
                lstPts.Add(point);
                lstPts.Add(new System.Drawing.Point(point.X, pointNext.Y));
            }

            // The right edge of the last line, 4 pixels past ptEnd, at the height of the last
            // point added.
            System.Drawing.Point ptStep3 = new System.Drawing.Point(ptEnd.X + 4, lstPts.Count > 0 ? lstPts[lstPts.Count - 1].Y : lstLeft_Points[0].Y);
            lstPts.Add(ptStep3);

            // The bottom edge lies at the top of the line after the clause, relative to the start
            // line, plus 3 pixels.
            System.Drawing.Point ptStep4 = new System.Drawing.Point(ptStep3.X, ptNextLine.Y - ptStart.Y + 3);
            lstPts.Add(ptStep4);

            lstPts.Add(new System.Drawing.Point(0, ptStep4.Y));

            // The left side rises to the Y of the third outline point, the bottom of the first
            // staircase step.
            int intY = lstPts.Count > 2 ? lstPts[2].Y : lstLeft_Points[0].Y;
            System.Drawing.Point ptStep6 = new System.Drawing.Point(0, intY);
            lstPts.Add(ptStep6);

            lstPts.Add(new System.Drawing.Point(0, ptStep6.Y));

            int intY2 = lstRight_Points.Count > 1 ? lstRight_Points[1].Y : ptStart.Y;
            // Closes back at the start X, at the second right point's Y (or ptStart.Y when there
            // is only one right point).
            lstPts.Add(new System.Drawing.Point(ptStart.X, intY2));
            System.Drawing.Point ptTest = ptStart;
            if (ptStart.X != ptTest.X)
                eFSM_DrawStage = enuFSM_DrawPoints.DetermineType_1_Init;

            if (eFSM_DrawStage != enuFSM_DrawPoints.Draw_MultiLine_4_FinishUp)
                return;
            // The single outline replaces any earlier shape.
            lstPts_Normalized.Clear();
            lstPts_Normalized.Add(lstPts);
            eFSM_DrawStage = enuFSM_DrawPoints.Valid_Solution;
        }
        private void Draw_Simple()
        {
            // A single-line box. Example: ptStart (40, 140), intEnd at X = 120 and the next line
            // at Y = 156 give (40, 0), (120, 0), (120, 19) and (40, 19).
            List<System.Drawing.Point> lstPts = new List<System.Drawing.Point>();
            System.Drawing.Point ptStep1 = new System.Drawing.Point(ptStart.X, 0);
            lstPts.Add(ptStep1);

            // Starts from the right edge of the end line and steps back until the index lies on
            // the start line.
            System.Drawing.Point ptTemp = new System.Drawing.Point(rtx.Width - 3, ptEnd.Y);
            int intIndex = rtx.GetCharIndexFromPosition(ptTemp);
            ptTemp = rtx.GetPositionFromCharIndex(intIndex);
            while (ptTemp.Y > ptStart.Y && intIndex > 2)
            {
                intIndex--;
                ptTemp = rtx.GetPositionFromCharIndex(intIndex);
            }

            // Then steps forward to the first character below the start line; its Y sets the box
            // bottom.
            int intIndexStep2 = intIndex + 1;
            System.Drawing.Point ptStep2 = rtx.GetPositionFromCharIndex(intIndexStep2);
            while (ptStep2.Y <= ptStart.Y && intIndexStep2 < rtx.Text.Length - 1)
            {
                intIndexStep2++;
                ptStep2 = rtx.GetPositionFromCharIndex(intIndexStep2);
            }

            System.Drawing.Point ptTemp2 = rtx.GetPositionFromCharIndex(intEnd);

            System.Drawing.Point ptStep3 = new System.Drawing.Point(ptTemp2.X, ptStep1.Y);
            lstPts.Add(ptStep3);

            // The bottom is the next line's top relative to the start line, plus 3 pixels.
            System.Drawing.Point ptStep5 = new System.Drawing.Point(ptStep3.X, ptStep2.Y - ptStart.Y + 3);
            lstPts.Add(ptStep5);

            System.Drawing.Point ptStep6 = new System.Drawing.Point(ptStep1.X, ptStep5.Y);
            lstPts.Add(ptStep6);
            System.Drawing.Point ptTest = ptStart;
            if (ptStart.X != ptTest.X || ptStart.Y != ptTest.Y)
                eFSM_DrawStage = enuFSM_DrawPoints.DetermineType_1_Init;
            if (eFSM_DrawStage != enuFSM_DrawPoints.Draw_Simple)
                return;
            lstPts_Normalized.Clear();
            lstPts_Normalized.Add(lstPts);
            eFSM_DrawStage = enuFSM_DrawPoints.Valid_Solution;
        }
        private void Draw_Split()
        {
            // Builds two rectangles: lstAT1T2Box covers the last line from X = 0 to ptEnd.X, and
            // lstAT1 covers the first line from ptStart.X rightward.
            List<System.Drawing.Point> lstAT1T2Box = new List<System.Drawing.Point>();
            List<System.Drawing.Point> lstAT1 = new List<System.Drawing.Point>();

            System.Drawing.Point ptTest = new System.Drawing.Point(rtx.Width, ptEnd.Y);
            int intIndex = rtx.GetCharIndexFromPosition(ptTest);

            // The character at the right edge of the end line plus one is the first character of
            // the next line; its Y gives the bottom of the lower box.
            int intIndex2 = intIndex + 1;
            System.Drawing.Point ptIndex2 = rtx.GetPositionFromCharIndex(intIndex2);
            ptIndex2.X = 0;
            System.Drawing.Point pt0 = new System.Drawing.Point(ptIndex2.X, ptEnd.Y - ptStart.Y);
            lstAT1T2Box.Add(pt0);
            System.Drawing.Point pt1 = new System.Drawing.Point(ptEnd.X, pt0.Y);
            lstAT1T2Box.Add(pt1);

            System.Drawing.Point pt2 = new System.Drawing.Point(pt1.X, ptIndex2.Y - ptStart.Y);
            lstAT1T2Box.Add(pt2);
            System.Drawing.Point pt3 = new System.Drawing.Point(pt0.X, pt2.Y);
            lstAT1T2Box.Add(pt3);

            lstAT1 = new List<System.Drawing.Point>();
            System.Drawing.Point ptStep1 = new System.Drawing.Point(ptStart.X, 0);
            lstAT1.Add(ptStep1);


            ptTest = new System.Drawing.Point(rtx.Width, ptStart.Y);
            int intIndexTemp = rtx.GetCharIndexFromPosition(ptTest);
            System.Drawing.Point ptTemp = rtx.GetPositionFromCharIndex(intIndexTemp);
            // Starting from the character at the right edge of the start line, steps back while
            // its X lies left of ptStart.X, then uses that X as the upper box's right side.
            while (ptTemp.X < ptStart.X && intIndexTemp > 0)
            {
                intIndexTemp--;
                ptTemp = rtx.GetPositionFromCharIndex(intIndexTemp);
            }


            ptTemp.Y = ptStep1.Y;
            lstAT1.Add(ptTemp);
            // The upper box reaches down to the top of the lower box.
            System.Drawing.Point ptStep4 = new System.Drawing.Point(ptTemp.X, lstAT1T2Box[0].Y);
            lstAT1.Add(ptStep4);

            System.Drawing.Point ptStep5 = new System.Drawing.Point(ptStart.X, ptStep4.Y);
            lstAT1.Add(ptStep5);

            List<List<System.Drawing.Point>> lstListOfPoints = new List<List<System.Drawing.Point>>();
            lstListOfPoints.Add(lstAT1T2Box);
            lstListOfPoints.Add(lstAT1);
            System.Drawing.Point ptTest2 = ptStart;
            if (ptStart.X != ptTest2.X || ptStart.Y != ptTest2.Y || eFSM_DrawStage != enuFSM_DrawPoints.Draw_Split)
                eFSM_DrawStage = enuFSM_DrawPoints.DetermineType_1_Init;
            // Both rectangles replace the stored shapes: the lower box first, then the upper one.
            lstPts_Normalized.Clear();
            lstPts_Normalized.AddRange(lstListOfPoints);
            eFSM_DrawStage = enuFSM_DrawPoints.Valid_Solution;
        }
    }

    #endregion
}
