/*
 * Draws a small overlay strip for one panelEditor and turns mouse input on that strip into editor
 * actions. DrawImage picks one of four renderers by eFunction; each paints a Bitmap and places its
 * buttons as rectangles in the sweep-and-prune set cSP, and all but one finish with the
 * function-button column on the left edge. Mouse movement sets ptMouse, which searches cSP for the
 * element under the cursor. The mouse, wheel and click handlers then change the function, clause
 * type, zoom, docking state or rtx format. Any state change sets NeedsRefreshing, which
 * reschedules an event ticket whose tick redraws and assigns Image, while a second ticket polls
 * for the mouse leaving and restores the default function.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using ObdeRen;

namespace Wordinator
{
    /// <summary>
    /// This thing draws an actual overlying interface onto the editor... and handles user interactions...
    /// outside the EditorPanel
    /// </summary>
    public class pictureboxEditor_UI : PictureBox
    {
        /// <summary>
        /// Polled by the mouse-leave ticket: it compares the cursor's screen position with this
        /// control's screen rectangle rather than waiting for a leave event, and reschedules itself
        /// for as long as the cursor stays inside.
        /// </summary>
        private void tmrTestMouseLeave_Tick(object sender, EventArgs e)
        {
            Point ptMouse = MousePosition;
            Point ptScreenStart = PointToScreen(new Point(0, 0));
            bool bolIAmUnderMouse =
                Math3.classMath3.PointIsInsideARectangle(ptMouse, new RectangleF(ptScreenStart, Size));

            if (!bolIAmUnderMouse)
            {
                //clear selection when mouse leaves
                bolUI_FunctionSelection = bolUI_ClauseSelector_Type = false;
                // Dropping the hovered type back to the committed one makes the clause selector
                // caption show the real selection again.
                eClauseSelector_ClauseClauseSelector_Type_UnderMouse = eClauseSelector_ClauseClauseSelector_Type;
                // The sentinel is rejected by the eFunction setter, so this line only clears the
                // hover value; the next line is what switches the display back to the default
                // function.
                eFunction_UnderMouse = enuFunction._numFunctions;
                cEleUnderMouse = null;
                eFunction = eFunction_Default;
            }
            else cEventTicket_TestMouseLeave.Reschedule();
        }

        #region lstItems
        #region lstNoteInfo
        /// <summary>
        /// Return just the class Note Info elements.
        /// </summary>
        private List<classSweepAndPrune.classElement> lstNoteInfo
        {
            get
            {
                // Built once on first read; the order Year to POV must match enuNoteInfo_Fields
                // because DrawImage_NoteInfo_DateTime indexes this list by that enum's value.
                if (_lstNoteInfo == null)
                {
                    _lstNoteInfo = new List<classSweepAndPrune.classElement>
                    {
                        cSP_EleByName(enuSPButtons.NoteInfo_Year),
                        cSP_EleByName(enuSPButtons.NoteInfo_Month),
                        cSP_EleByName(enuSPButtons.NoteInfo_Day),
                        cSP_EleByName(enuSPButtons.NoteInfo_Hour),
                        cSP_EleByName(enuSPButtons.NoteInfo_Minute),
                        cSP_EleByName(enuSPButtons.NoteInfo_POV)
                    };
                }
                return _lstNoteInfo;
            }
        }
        private List<classSweepAndPrune.classElement> _lstNoteInfo = null;
        #endregion
        #region lstFunctionButtons
        /// <summary>
        /// Return just the edit types.
        /// </summary>
        private List<classSweepAndPrune.classElement> lstFunctionButtons
        {
            get
            {
                // The order must match enuFunction (ClauseSelector 0 to rtxButtons_Format 3),
                // since Draw_FunctionButtons compares each list index with (int)eFunction to
                // choose the row colour.
                if (_lstFunctionButtons == null)
                {
                    _lstFunctionButtons = new List<classSweepAndPrune.classElement>
                    {
                        cSP_EleByName(enuSPButtons.ClauseSelector),
                        cSP_EleByName(enuSPButtons.Font),
                        cSP_EleByName(enuSPButtons.NoteInfo),
                        cSP_EleByName(enuSPButtons.RtxButtonsFormat)
                    };
                }
                return _lstFunctionButtons;
            }
        }
        private List<classSweepAndPrune.classElement> _lstFunctionButtons = null;
        #endregion
        #region lstRtxFormatButtons
        /// <summary>
        /// Return just the Rtx Format type.
        /// </summary>
        private List<classSweepAndPrune.classElement> lstRtxFormatButtons
        {
            get
            {
                if (_lstRtxFormatButtons == null)
                {
                    // Six format elements; DrawImage_RtxFormatting indexes them by the value of
                    // panelEditor.enuRtxMouseActionButton_Format and stores that value in each
                    // element's obj.
                    _lstRtxFormatButtons = new List<classSweepAndPrune.classElement>
                    {
                        cSP_EleByName(enuSPButtons.RtxButtonsFormat_None),
                        cSP_EleByName(enuSPButtons.RtxButtonsFormat_MouseDown),
                        cSP_EleByName(enuSPButtons.RtxButtonsFormat_BottomsLeft),
                        cSP_EleByName(enuSPButtons.RtxButtonsFormat_BottomRight),
                        cSP_EleByName(enuSPButtons.RtxButtonsFormat_TopLeft),
                        cSP_EleByName(enuSPButtons.RtxButtonsFormat_TopRight)
                    };
                }
                return _lstRtxFormatButtons;
            }
        }
        private List<classSweepAndPrune.classElement> _lstRtxFormatButtons = null;
        #endregion
        #region lstClauseSelectorType
        private List<classSweepAndPrune.classElement> lstClauseSelectorType
        {
            get
            {
                if (_lstClauseSelectorType == null)
                {
                    // Index i is compared with the committed and the hovered enuClause_Types when
                    // the right-hand column is drawn, so the order Word to Verse is the row order
                    // from top to bottom.
                    _lstClauseSelectorType = new List<classSweepAndPrune.classElement>
                    {
                        cSP_EleByName(enuSPButtons.ClauseSelector_Word),
                        cSP_EleByName(enuSPButtons.ClauseSelector_SubClause),
                        cSP_EleByName(enuSPButtons.ClauseSelector_Sentence),
                        cSP_EleByName(enuSPButtons.ClauseSelector_Paragraph),
                        cSP_EleByName(enuSPButtons.ClauseSelector_Verse)
                    };
                }
                return _lstClauseSelectorType;
            }
        }
        private List<classSweepAndPrune.classElement> _lstClauseSelectorType = null;
        #endregion
        #region lstDockingButtons
        private List<classSweepAndPrune.classElement> lstDockingButtons
        {
            get
            {
                if (_lstDockingButtons == null)
                {
                    // The nine docking elements in the same order as enuSPButtons 7 to 15; the
                    // constructor sizes all of them to szDockButtons through this list.
                    _lstDockingButtons = new List<classSweepAndPrune.classElement>
                    {
                        cSP_EleByName(enuSPButtons.ClauseSelector_Docking0_Home),
                        cSP_EleByName(enuSPButtons.ClauseSelector_Docking1_TopLeft),
                        cSP_EleByName(enuSPButtons.ClauseSelector_Docking2_TopRight),
                        cSP_EleByName(enuSPButtons.ClauseSelector_Docking3_BottomLeft),
                        cSP_EleByName(enuSPButtons.ClauseSelector_Docking4_BottomRight),
                        cSP_EleByName(enuSPButtons.ClauseSelector_Docking5_TopClauseLeft),
                        cSP_EleByName(enuSPButtons.ClauseSelector_Docking6_TopClauseRight),
                        cSP_EleByName(enuSPButtons.ClauseSelector_Docking7_BottomClauseLeft),
                        cSP_EleByName(enuSPButtons.ClauseSelector_Docking8_BottomClauseRight)
                    };
                }
                return _lstDockingButtons;
            }
        }
        private List<classSweepAndPrune.classElement> _lstDockingButtons = null;
        #endregion
        #region lstSPElements
        /// <summary>
        /// Create an array that lets me reference all of the EditList elements 
        /// by an enumeration PLUS directly through the EditList.
        /// </summary>
        internal List<classSweepAndPrune.classElement> lstSPElements
        {
            get
            {
                // Creates one element per enuSPButtons name, so a list position equals the enum
                // value (none at 0 through RtxButtonsFormat_TopRight at 34). Every sub-list above
                // reads from here, so they share the same element objects.
                if (_lstSPElements == null)
                {
                    _lstSPElements = new List<classSweepAndPrune.classElement>();
                    int intNumEnum = Enum.GetNames(typeof(enuSPButtons)).Length;
                    pictureboxEditor_UI pEd = this; //need to reference this due to the new() argument
                    for (int intI = 0; intI < intNumEnum; ++intI)
                    {
                        classSweepAndPrune.classElement cSP_Ele = new classSweepAndPrune.classElement(ref pEd);
                        _lstSPElements.Add(cSP_Ele);
                    }
                }
                return _lstSPElements;
            }
        }
        private List<classSweepAndPrune.classElement> _lstSPElements = null;
        #endregion
        #endregion

        #region Function - Definitions

        /// <summary>
        /// Return a classSPElement by calling it's enumeration name.
        /// </summary>
        /// <param name="eSPButton"></param>
        /// <returns></returns>
        public classSweepAndPrune.classElement cSP_EleByName(enuSPButtons eSPButton)
        {
            // Casts the enum to its list position; an integer cast to enuSPButtons outside 0 to
            // Count-1 returns null instead of throwing.
            int intEnum = (int)eSPButton;

            if ((intEnum >= 0) && (intEnum < lstSPElements.Count))
                return lstSPElements[(int)eSPButton];
            else return null;
        }

        /// <summary>
        /// Since the editors use a singular version of the GRAMMAR lib,
        /// We have to reference the actual selection to make sure
        /// people don't get confused... and </summary>
        public enuClause_Types eClauseSelector_ClauseClauseSelector_Type
        {
            get
            {
                // Read live from the grammar wrapper with no cached copy, so changes made to
                // cGrammar.eType elsewhere show up here at once.
                return pnlEd.cGrammar.eType;
            }
            set
            {
                //This is the only element of this pictureBox that is static and user settable, roughly speaking
                //the eClauseTypeUnderMouse + StaticType are distinct. We can turn off UI_Type and so 
                //eClauseTypeUnderMouse becomes the operative element.
                //But who wants to select a type on the default polish table?
                //So make this universal...
                if (pnlEd == pnlPolishTableEditor)
                {
                    // On the polish table editor the requested value is ignored and Verse is
                    // written every time, with a refresh even when it was already Verse.
                    pnlEd.cGrammar.eType = enuClause_Types.Verse;
                    NeedsRefreshing = true;
                }
                else
                {
                    // Only a real change schedules a refresh, so repeated clicks on the same row
                    // cause no redraw.
                    if (pnlEd.cGrammar.eType != value)
                    {
                        pnlEd.cGrammar.eType = value;
                        NeedsRefreshing = true;
                    }
                }
            }
        }

        public enuClause_Types eClauseSelector_ClauseClauseSelector_Type_UnderMouse
        {
            get { return _eClauseSelector_ClauseClauseSelector_Type_UnderMouse; }
            set
            {
                // Equal values return early and skip the refresh. Clamping comes after the
                // assignment: with 5-pixel rows a Y of 40 gives row 8, which becomes the last
                // enuClause_Types value if the enum has fewer names, and a negative row becomes
                // Word.
                if (_eClauseSelector_ClauseClauseSelector_Type_UnderMouse == value) return;
                _eClauseSelector_ClauseClauseSelector_Type_UnderMouse = value;
                int intNumEnums = Enum.GetNames(typeof(enuClause_Types)).Length;
                if (_eClauseSelector_ClauseClauseSelector_Type_UnderMouse < 0) _eClauseSelector_ClauseClauseSelector_Type_UnderMouse = enuClause_Types.Word;
                else if (_eClauseSelector_ClauseClauseSelector_Type_UnderMouse >= (enuClause_Types)intNumEnums) _eClauseSelector_ClauseClauseSelector_Type_UnderMouse = (enuClause_Types)(intNumEnums - 1);
                NeedsRefreshing = true;
            }
        }

        /// <summary>
        /// Scroll up the headers at the origin clause type.
        /// </summary>
        public void ClauseSelector_ScrollUp() => ClauseSelector_ScrollUp(new MouseEventArgs(MouseButtons.None, 0, 0, 0, 0));

        /// <summary>
        /// Scroll up the headers at the origin clause type... irrespective of the arguments.
        /// </summary>
        public void ClauseSelector_ScrollUp(MouseEventArgs e) => ClauseSelector_ScrollUp(eClauseType_Stable);

        /// <summary>
        /// Reference a pnlEditor that has grammar built in
        /// for ease of use in developing the other structures...
        /// 
        /// don't create the structure in the pnlEditor for compatability
        /// so that other editors don't flip out when they read it.
        /// </summary>
        private static panelEditor pnlPolishTableEditor
        {
            get
            {
                // Static, so every instance gets the polish table group box's editor; the
                // clause-type setter compares pnlEd against it.
                return groupboxPolishTable.pnlEditor;
            }
        }

        #region clause/header selection
        /// <summary>
        /// Scroll up the headers at the origin clause type...
        /// </summary>
        /// <param name="eClauseSelector_Type"></param>
        public void ClauseSelector_ScrollUp(enuClause_Types eClauseSelector_Type)
        {
            // With text selected, the scroll goes to the editor's highlighter handler with a
            // synthetic MouseEventArgs whose delta is -1. Without a selection the grammar wrapper
            // is switched to the requested type before it scrolls, so the scroll and the displayed
            // type agree.
            if (rtx.SelectionLength > 0)
            {

                pnlEd.HighlighterSelectedText_ScrollUp_Click(null, new MouseEventArgs(MouseButtons.None, 0, 0, 0, -1));
            }
            else
            {
                cGrammarClause.eType = eClauseSelector_Type;
                cGrammarClause.ScrollUp(eClauseSelector_Type);
            }
        }

        /// <summary>
        /// Scroll down the headers at the origin clause type.
        /// </summary>
        public void ClauseSelector_ScrollDown() => ClauseSelector_ScrollDown(new MouseEventArgs(MouseButtons.None, 0, 0, 0, 0));

        /// <summary>
        /// Scroll down the headers at the origin clause type.
        /// </summary>
        public void ClauseSelector_ScrollDown(MouseEventArgs e) => ClauseSelector_ScrollDown(cGrammarClause.eType);

        /// <summary>
        /// Returns the next index after Index whose highlighter item is valid, wrapping from the
        /// end to 0. Example: Count 5, Index 4, item 0 invalid and item 1 valid; the start wraps to
        /// 0, 0 is skipped, and 1 is returned.
        /// </summary>
        public static int HighlighterItems_ScrollDown(int Index)
        {
            int intNewIndex = Index + 1;
            if (intNewIndex >= panelEditor.lstHighlighterItems.Count) intNewIndex = 0;
            int intStop = 0;
            while (true)
            {
                if (intNewIndex >= panelEditor.lstHighlighterItems.Count)
                {
                    // intStop counts wraps and bounds the loop when no item is valid: Index comes
                    // back unchanged once the scan has wrapped more than twice.
                    if (intStop > 2) return Index;
                    intNewIndex = 0;
                    ++intStop;
                }
                if (panelEditor.lstHighlighterItems[intNewIndex].valid) return intNewIndex;
                ++intNewIndex;
            }
        }

        /// <summary>
        /// Mirror of HighlighterItems_ScrollDown that walks backwards and wraps from -1 to the last
        /// item. Example: Index 0 with Count 5 starts at 4; if 4 and 3 are invalid and 2 is valid,
        /// 2 is returned.
        /// </summary>
        public static int HighlighterItems_ScrollUp(int Index)
        {
            int intNewIndex = Index - 1;
            if (intNewIndex < 0) intNewIndex = panelEditor.lstHighlighterItems.Count - 1;
            int intStop = 0;
            while (true)
            {
                if (intNewIndex < 0)
                {
                    if (intStop > 2) return Index;
                    intNewIndex = panelEditor.lstHighlighterItems.Count - 1;
                    ++intStop;
                }
                if (panelEditor.lstHighlighterItems[intNewIndex].valid) return intNewIndex;
                --intNewIndex;
            }
        }

        /// <summary>
        /// Shortcut to the shared static list on panelEditor; DrawImage_ClauseTypeSelector
        /// bounds-checks its selected index against this list.
        /// </summary>
        public static List<panelEditor.classHighlighterColorItem> lstHighlighterItems => panelEditor.lstHighlighterItems;
        /// <summary>
        /// Scroll down the headers at the origin clause type.
        /// </summary>
        public void ClauseSelector_ScrollDown(enuClause_Types eClauseSelector_Type)
        {
            // Same split as ClauseSelector_ScrollUp: with a selection, the synthetic delta -1
            // event goes to the editor's scroll-down handler; otherwise the grammar type is set
            // and then scrolled down.
            if (rtx.SelectionLength > 0)
            {
                pnlEd.HighlighterSelectedText_ScrollDown_Click(null, new MouseEventArgs(MouseButtons.None, 0, 0, 0, -1));
            }
            else
            {
                cGrammarClause.eType = eClauseSelector_Type;
                cGrammarClause.ScrollDown(eClauseSelector_Type);
            }
        }

        #endregion

        #endregion

        #region Function - Image Rendering
        #region ClauseTypeSelector
        /// <summary>
        /// Read-through to the form's user type; the wheel handler ignores all wheel input for
        /// guests.
        /// </summary>
        public static enuUserType eUserType => formWordinator.eUserType;
        /// <summary>
        /// get Note Info
        /// </summary>
        public classNotesInfo cNoteLoaded
        {
            get
            {
                // When this strip belongs to the polish table editor and some editor has focus,
                // the note comes from the focused editor; otherwise it comes from pnlEd.
                if (pnlEd.IAmPolishTable && panelEditor.pnlEditor_Focused != null)
                {
                    return panelEditor.pnlEditor_Focused.cNoteLoaded;
                }
                else return pnlEd.cNoteLoaded;
            }
        }
        /// <summary>
        /// Renders clause selector mode: a caption in the middle, the five clause-type rows on the
        /// right edge (skipped for the polish table), the function column on the left and, when
        /// hovered, a docking button. Unlike the other renderers it returns a new Bitmap on every
        /// call instead of drawing into _bmpMyImage.
        /// </summary>
        private Bitmap DrawImage_ClauseTypeSelector()
        {

            // DrawText renders text at this size and then scales the result to fit its rectangle,
            // so the caption's final size comes from the rectangle and not from this font.
            fnt = new Font("Arial", 72);
            if (_bmpMyImage != null && (_bmpMyImage.Width != this.Width))
            {
                _bmpMyImage.Dispose();
                _bmpMyImage = null;
            }

            // Width and Height are forced to at least 3 pixels before the Bitmap is created, since
            // a Bitmap with a zero dimension cannot be constructed.
            const int conMinSize = 3;
            if (Width < conMinSize) Width = conMinSize;
            if (Height < conMinSize) Height = conMinSize;
            Bitmap Image = new Bitmap(Width, Height);
            Graphics g = Graphics.FromImage(Image);

            // Assigning through the property reschedules the refresh ticket; DrawImage clears the
            // flag after this renderer returns, so the tick that follows finds nothing to redraw
            // unless something else changed.
            ClauseSelector_HighlightSelectionIndex = pnlEd.Highlighter_ColorSelected();
            // An index of -1 or one past the list means no highlighter colour applies, so the
            // fixed selection colours are used instead.
            if ((ClauseSelector_HighlightSelectionIndex >= 0)
                && (ClauseSelector_HighlightSelectionIndex < lstHighlighterItems.Count))
            {
                var Item = lstHighlighterItems[ClauseSelector_HighlightSelectionIndex];
                // While the cursor is over the clause-type column, the fore and back colours swap
                // and the whole strip is drawn inverted.
                sbrBackground = bolUI_ClauseSelector_Type ?
                        new SolidBrush(Item.clrFore) :
                        new SolidBrush(Item.clrBack);
                sbrForeground = bolUI_ClauseSelector_Type ?
                        new SolidBrush(Item.clrBack) :
                        new SolidBrush(Item.clrFore);
            }
            else
            {
                sbrBackground = bolUI_ClauseSelector_Type ?
                        new SolidBrush(clrClauseSelector_Selection_ForeColor) :
                        new SolidBrush(clrClauseSelector_Selection_BackColor);
                sbrForeground = bolUI_ClauseSelector_Type ?
                        new SolidBrush(clrClauseSelector_Selection_BackColor) :
                        new SolidBrush(clrClauseSelector_Selection_ForeColor);
            }




            g.FillRectangle(
                sbrBackground,
                new Rectangle(0, 0, Image.Width, Image.Height));

            // Drawn after the background fill so the caption sits on top of it; the same call also
            // positions the docking buttons inside the caption rectangle.
            DrawClauseTypeSelector_Text(ref g);


            // The polish table gets no clause-type rows, in line with the setter that pins its
            // type to Verse.
            if (!pnlEd.IAmPolishTable)
            {
                for (int intI = 0; intI < lstClauseSelectorType.Count; ++intI)
                {
                    bool bolSelected = intI == (int)eClauseSelector_ClauseClauseSelector_Type;
                    bool bolOver = intI == (int)eClauseSelector_ClauseClauseSelector_Type_UnderMouse;
                    Brush brush =
                        bolSelected ?
                            Brushes.Black :
                            bolOver ?
                                Brushes.Yellow :
                                Brushes.LightGray;
                    // Rows are stacked down the right edge: with Width 200 and 15 by 5 buttons,
                    // row 2 sits at (185, 10). The ptMouse setter and MouseMove reverse this with
                    // floor(Y / 5).
                    Point pt = new Point(Width - szButton_ClauseSelector.Width, szButton_ClauseSelector.Height * (intI));
                    var Element = lstClauseSelectorType[intI];
                    // Writing the rectangle and adding the element to cSP is what makes the row
                    // findable by cSP.Search on the next mouse move.
                    Element.rec = new Rectangle(pt, szButton_ClauseSelector);
                    cSP.Add(ref Element);
                    g.FillRectangle(brush, Element.rec);
                }
            }


            Draw_FunctionButtons(ref g);

            Draw_DockingButton(ref g);

            g.Dispose();
            return Image;
        }

        /// <summary>
        /// Only highlights the hovered docking button; docking button positions come from
        /// cSP_DefineDocingButtonLocations.
        /// </summary>
        private void Draw_DockingButton(ref Graphics g)
        {
            if (cEleUnderMouse != null)
                if (cEleUnderMouse.IAmADockingButton)
                {
                    g.FillRectangle(Brushes.YellowGreen, cEleUnderMouse.rec);
                    g.DrawRectangle(Pens.Black, cEleUnderMouse.rec);
                }
        }

        /// <summary>
        /// Set this to TRUE if the user has moved the mouse outside
        /// The select clauses selector area... honestly, this keeps it from needing
        /// an absolute mouse poll just to make sure the mouse note info doesn't display it's selection
        /// </summary>
        private bool bolUI_ClauseSelector_Type { get => _bolUI_ClauseSelector_Type; set => _bolUI_ClauseSelector_Type = value; }
        /// <summary>
        /// Set by MouseMove and the ptMouse setter while the cursor is in the right-hand column,
        /// and cleared when it moves elsewhere or the leave poll fires. It chooses both the colour
        /// inversion and which caption is shown.
        /// </summary>
        private bool _bolUI_ClauseSelector_Type = false;


        /// <summary>
        /// Chooses the caption for clause selector mode and draws it between the two button
        /// columns. Example: Width 200 gives a caption rectangle at X 10 with width 200 - 15 - 10 =
        /// 175 and full height.
        /// </summary>
        private void DrawClauseTypeSelector_Text(ref Graphics g)
        {
            string strText = "?";

            switch (eFunction)
            {
                case enuFunction.ClauseSelector:
                    if (bolUI_ClauseSelector_Type) //show selections in clauses selector
                        strText = eClauseSelector_ClauseClauseSelector_Type_UnderMouse.ToString();
                    else //show REKOH selections outside the Clause Selector
                    {
                        // Looks up the highlighter item whose colours match the current
                        // selection's background and text colours; with no match the caption reads
                        // "dunno".
                        panelEditor.classHighlighterColorItem cPolishItem =
                            panelEditor.HighLighterItem_Get(rtx.SelectionBackColor, rtx.SelectionColor);
                        strText = cPolishItem == null ? "dunno" : cPolishItem.Text;
                    }
                    break;
                case enuFunction.FontTracker:
                    break;
            }
            var rec = new Rectangle(
                szButton_Function.Width, 0,
                this.Width - szButton_ClauseSelector.Width - szButton_Function.Width, this.Height);
            DrawText(ref g, rec, strText, fnt);

            // The docking buttons are laid out relative to the caption rectangle, so they move
            // whenever Width changes.
            cSP_DefineDocingButtonLocations(rec);
        }

        private void cSP_DefineDocingButtonLocations()
        {
            var rec = new Rectangle(0, 0, this.Width, this.Height);
        }
        /// <summary>
        /// Places the nine docking elements inside recFrame. Example: a frame at X 10, width 175,
        /// height 28 has its midline at 97 and puts Home at (92, 9), clauseTL at (87, 0), clauseTR
        /// at (97, 0) and recTR at (175, 0).
        /// </summary>
        private void cSP_DefineDocingButtonLocations(Rectangle recFrame)
        {
            int intNumDockingButtonAreas = Enum.GetNames(typeof(enuPicUI_DockingStates)).Length;
            int intMidX = recFrame.Left + recFrame.Width / 2;
            int intNumEnums = Enum.GetNames(typeof(enuPicUI_DockingStates)).Length;

            for (int intI = (int)enuSPButtons.ClauseSelector_Docking0_Home;
                     intI <= (int)enuSPButtons.ClauseSelector_Docking8_BottomClauseRight;
                     ++intI)
            {
                enuSPButtons eSPButton = (enuSPButtons)intI;
                // Maps each docking enuSPButtons value to a docking state by offset: value 7 minus
                // 7 plus Home gives Home, 8 gives recTL, and so on up to 15, which gives clauseBR.
                // This relies on both enums listing the positions in the same order.
                enuPicUI_DockingStates eDockingState = (enuPicUI_DockingStates)(intI - (int)enuSPButtons.ClauseSelector_Docking0_Home + (int)enuPicUI_DockingStates.Home);
                classSweepAndPrune.classElement cEleDockingButton = cSP_EleByName(eSPButton);
                switch (eDockingState)
                {
                    case enuPicUI_DockingStates.none:
                        cEleDockingButton.rec.Location = new Point(this.Width, this.Height);
                        break;
                    // Home is centred in the frame; the clause positions sit on either side of the
                    // frame's midline at its top or bottom edge, and the rec positions in its
                    // corners.
                    case enuPicUI_DockingStates.Home:
                        cEleDockingButton.rec.Location = new Point(
                            intMidX - szDockButtons.Width / 2,
                            recFrame.Top + (recFrame.Height - szDockButtons.Height) / 2);
                        break;
                    case enuPicUI_DockingStates.recTL:
                        cEleDockingButton.rec.Location = new Point(
                            recFrame.Left,
                            recFrame.Top);
                        break;
                    case enuPicUI_DockingStates.recTR:
                        cEleDockingButton.rec.Location = new Point(
                            recFrame.Right - szDockButtons.Width,
                            recFrame.Top);
                        break;
                    case enuPicUI_DockingStates.recBL:
                        cEleDockingButton.rec.Location = new Point(
                            recFrame.Left,
                            recFrame.Bottom - szDockButtons.Height);
                        break;
                    case enuPicUI_DockingStates.recBR:
                        cEleDockingButton.rec.Location = new Point(
                            recFrame.Right - szDockButtons.Width,
                            recFrame.Bottom - szDockButtons.Height);
                        break;
                    case enuPicUI_DockingStates.clauseBL:
                        cEleDockingButton.rec.Location = new Point(
                            intMidX - szDockButtons.Width,
                            recFrame.Bottom - szDockButtons.Height);
                        break;
                    case enuPicUI_DockingStates.clauseBR:
                        cEleDockingButton.rec.Location = new Point(
                            intMidX,
                            recFrame.Bottom - szDockButtons.Height);
                        break;
                    case enuPicUI_DockingStates.clauseTL:
                        cEleDockingButton.rec.Location = new Point(
                            intMidX - szDockButtons.Width,
                            recFrame.Top);
                        break;
                    case enuPicUI_DockingStates.clauseTR:
                        cEleDockingButton.rec.Location = new Point(
                            intMidX,
                            recFrame.Top);
                        break;
                }
            }
        }

        private void DrawText(ref Graphics g, Rectangle recTextDraw, string strText, Font fnt)
        {
            DrawText(ref g, recTextDraw, strText, fnt, false);
        }

        /// <summary>
        /// Draws strText fitted inside recTextDraw with its aspect ratio kept, using the current
        /// sbrBackground and sbrForeground; a renderer must set both brushes before it calls this.
        /// </summary>
        private void DrawText(ref Graphics g, Rectangle recTextDraw, string strText, Font fnt, bool bolDrawFrame)
        {
            Size sizeText = TextRenderer.MeasureText(strText, fnt);
            const int MinSize = 3;
            // A measured size below 3 pixels in either direction draws nothing.
            if (sizeText.Width < MinSize || sizeText.Height < MinSize) return;
            // The text is first rendered at full font size into its own bitmap, 50 pixels wider
            // than measured, and then scaled by g.DrawImage.
            Bitmap bmpMyText = new Bitmap(sizeText.Width + 50, sizeText.Height);

            using (Graphics gText = Graphics.FromImage(bmpMyText))
            {
                gText.FillRectangle(sbrBackground, new Rectangle(0, 0, bmpMyText.Width, bmpMyText.Height));
                gText.DrawString(strText, fnt, sbrForeground, new Point(0, 0));
            }

            // Ratios are height over width. Example: a 300 by 110 text bitmap (0.367) going into a
            // 175 by 28 rectangle (0.16) is relatively taller, so the height is fixed at 28 and
            // the width becomes 28 / 0.367 = 76.
            double dblDrawingRecRatio = (double)recTextDraw.Height / recTextDraw.Width;
            double dblTextRatio = (double)bmpMyText.Height / bmpMyText.Width;

            Rectangle rec1 = new Rectangle(0, 0, bmpMyText.Width, bmpMyText.Height);
            Rectangle rec2 = new Rectangle();
            int intOffsetX, intOffsetY, intFinalWidth, intFinalHeight;
            intOffsetX = bmpMyText.Width;
            intOffsetY = bmpMyText.Height;

            if (dblTextRatio > dblDrawingRecRatio)
            {
                intFinalHeight = recTextDraw.Height;
                intFinalWidth = (int)(recTextDraw.Height / dblTextRatio);
            }
            else
            {
                intFinalWidth = recTextDraw.Width;
                intFinalHeight = (int)(recTextDraw.Width * dblTextRatio);
            }
            rec2.Size = new Size(intFinalWidth, intFinalHeight);


            // Centres the scaled text; in the example above X = 10 + (175 - 76) / 2 = 59 and Y
            // stays 0.
            rec2.Location = new Point(recTextDraw.Left + (recTextDraw.Width - rec2.Width) / 2, recTextDraw.Top + (recTextDraw.Height - rec2.Height) / 2);

            g.DrawImage(bmpMyText, rec2, rec1, GraphicsUnit.Pixel);
            // The frame pen takes the foreground colour, so FontTracker's readout boxes are
            // outlined in black.
            if (bolDrawFrame) g.DrawRectangle(new Pen(sbrForeground.Color), recTextDraw);
        }

        /// <summary>
        /// Always draw the function buttons, they don't relate to mode and they should
        /// be consistent.
        /// </summary>
        /// <param name="g"></param>
        private void Draw_FunctionButtons(ref Graphics g)
        {
            Size sizeDocking = new Size(5, 5);//for the docking work buttons

            // The whole left column is cleared to grey first, so the area below the four buttons
            // stays grey.
            g.FillRectangle(Brushes.LightGray, new Rectangle(0, 0, szButton_Function.Width, this.Height));
            for (int intI = 0; intI < lstFunctionButtons.Count; ++intI)
            {
                // The committed function paints black and a hovered one yellow. Because hovering
                // in this column also sets eFunction through eFunction_UnderMouse, the hovered row
                // is normally the committed one too and paints black.
                bool bolSelected = intI == (int)eFunction;
                bool bolOver = intI == (int)eFunction_UnderMouse;
                Brush brush =
                    bolSelected ?
                        Brushes.Black :
                        bolOver ?
                            Brushes.Yellow :
                            Brushes.LightGray;
                // Rows are 5 pixels tall from the top, row i at Y = 5 * i, which matches
                // MouseMove's floor(Y / 5).
                Point pt = new Point(0, szButton_Function.Height * (intI));
                var Element = lstFunctionButtons[intI];
                Element.rec = new Rectangle(pt, szButton_Function);
                // Registering here is what lets hit testing find the function rows in every mode
                // that calls this method.
                cSP.Add(ref Element);
                g.FillRectangle(brush, Element.rec);
            }
        }
        #endregion

        #region NoteInfoDateTime
        /// <summary>
        /// Renders the loaded note's date, time and POV as separate fields. Each field's rectangle
        /// is stored in its element and listed in lstDateTime, and drawing goes into the cached
        /// _bmpMyImage.
        /// </summary>
        private Bitmap DrawImage_NoteInfo_DateTime()
        {
            fnt = new Font("Arial", 72);
            // The cached bitmap is reallocated only when it is missing or its width differs from
            // the control's width.
            if (_bmpMyImage == null || (_bmpMyImage != null && (_bmpMyImage.Width != this.Width)))
            {
                _bmpMyImage?.Dispose();
                _bmpMyImage = new Bitmap(this.Width, this.Height);
            }

            const int conMinSize = 3;
            if (Width < conMinSize) Width = conMinSize;
            if (Height < conMinSize) Height = conMinSize;
            Bitmap Image = _bmpMyImage;
            Graphics g = Graphics.FromImage(Image);

            sbrBackground = new SolidBrush(Color.LightSkyBlue);
            sbrForeground = new SolidBrush(Color.Black);



            Rectangle rec = new Rectangle(0, 0, Image.Width, Image.Height);
            g.FillRectangle(
                sbrBackground, rec);

            // Rebuilt on every draw, so it holds only the field elements of the latest layout.
            lstDateTime.Clear();
            if (cNoteLoaded == null)
            {
                DrawText(ref g, rec, "no note loaded", fnt);
            }
            else
            {
                //google-type note below... each date-time element gets a separate rectangle
                //left and right margins
                float fltPixelsPerXLetter = (Width - 2*szButton_Function.Width) / (12F + 17);

                var mySelectionFont = pnlEd.SelectionFont;
                Font fontSmall = new Font("ms sans-serif", 9);
                Font fontMedium = new Font("ms sans-serif", 9);
                Font fontBig = new Font("ms sans-serif", 9, FontStyle.Bold);

                Rectangle recYear, recMonth, recDay, recHour, recMinute, recPOV;
                recYear = recMonth = recDay = recHour = recMinute = recPOV = new Rectangle();
                // One layout unit is the width left after two function-column widths, divided by
                // 29. Example: Width 200 gives 180 / 29 = 6.2 pixels, which is also the gap
                // between fields.
                SizeF fltSizes_of_HHMMSS = new SizeF(fltPixelsPerXLetter, this.Height);

                Brush sbrBlack = Brushes.Black;
                Brush sbrBlue = Brushes.Blue;
                Brush sbrRed = Brushes.Red;

                // Fields are handled in enum order because each rectangle is placed after the
                // previous one: Month after Year, Day after Month, Hour after Day and Minutes
                // after Hour.
                for (int intI = 0; intI < (int)enuNoteInfo_Fields._num; ++intI)
                {
                    enuNoteInfo_Fields eNoteInfo = (enuNoteInfo_Fields)intI;
                    var Element = lstNoteInfo[intI];
                    lstDateTime.Add(Element);

                    switch (eNoteInfo)
                    {
                        case enuNoteInfo_Fields.Year:
                            // Year starts at two function-column widths, is eight units wide and
                            // covers the top half; with Width 200 and Height 28 that is X 20,
                            // width 49, height 14.
                            Element.rec = new Rectangle(
                                (szButton_Function.Width*2), 0,
                                (int)(fltSizes_of_HHMMSS.Width * 8), this.Height / 2);
                            recYear = Element.rec;
                            
                            
                            string strYear = cNoteLoaded.Year.ToString();
                            Size szYear = TextRenderer.MeasureText(strYear, fontSmall);
                            // Year, Month and Day are right-aligned in their rectangles and
                            // centred vertically.
                            g.DrawString(strYear,
                                fontSmall, sbrBlack,
                                new Point(recYear.Left + (recYear.Width - szYear.Width),
                                          recYear.Top + (recYear.Height - szYear.Height) / 2));
                                break;
                        case enuNoteInfo_Fields.Month:
                            // Month starts one unit after Year's right edge and is half as wide: X
                            // = (int)(69 + 6.2) = 75, width 24.
                            Element.rec = new Rectangle(
                                (int)(recYear.Right + fltSizes_of_HHMMSS.Width), 0,
                                recYear.Width /2, recYear.Height);
                            recMonth = Element.rec;
                            
                            
                            string strMonth = cNoteLoaded.Month.ToString("00");
                            Size szMonth = TextRenderer.MeasureText(strMonth, fontSmall);
                            g.DrawString(strMonth,
                                fontSmall, sbrBlack,
                                new Point(recMonth.Left + (recMonth.Width - szMonth.Width),
                                          recMonth.Top + (recMonth.Height - szMonth.Height) / 2));
                            break;
                        case enuNoteInfo_Fields.Day:
                            // Day copies Month's size one unit further on, which is X 105 in the
                            // example.
                            Element.rec = new Rectangle(
                                (int)(recMonth.Right + fltSizes_of_HHMMSS.Width), 0,
                                recMonth.Width, recMonth.Height);
                            recDay = Element.rec;
                            
                            
                            string strDay = cNoteLoaded.Day.ToString("00");
                            Size szDay = TextRenderer.MeasureText(strDay, fontSmall);
                            g.DrawString(strDay,
                                fontSmall, sbrBlack,
                                new Point(recDay.Left + (recDay.Width - szDay.Width),
                                          recDay.Top + (recDay.Height - szDay.Height) / 2));
                            break;
                        case enuNoteInfo_Fields.Hour:
                            // Hour continues on the same top row at X 135 with width 24; its text
                            // is left-aligned and placed at 40 percent of the spare height.
                            Element.rec = new Rectangle(
                                (int)(recDay.Right + fltSizes_of_HHMMSS.Width),
                                recYear.Top,
                                recMonth.Width, recYear.Height);
                            recHour = Element.rec;
                            
                            
                            string strHour = cNoteLoaded.Hour.ToString("00");
                            Size szHour = TextRenderer.MeasureText(strHour, fontMedium);
                            Point ptHour = new Point(recHour.Left,
                                      recHour.Top + (int)((recHour.Height - szHour.Height)*0.4));
                            g.DrawString(strHour,
                                fontMedium, sbrBlue,
                                ptHour);
                            break;
                        case enuNoteInfo_Fields.Minutes:
                            // Minutes follows Hour at X 165 and ends at 189 for Width 200, so the
                            // time fits inside the strip.
                            Element.rec = new Rectangle(
                                (int)(recHour.Right + fltSizes_of_HHMMSS.Width), recHour.Top,
                                recHour.Width, recHour.Height);
                            recMinute = Element.rec;
                            
                            string strMinutes = cNoteLoaded.Minute.ToString("00");
                            Size szMinutes = TextRenderer.MeasureText(strMinutes, fontMedium);
                            g.DrawString(strMinutes,
                                fontMedium, sbrBlue,
                                new Point(recMinute.Left,
                                          recMinute.Top + (recMinute.Height - szMinutes.Height)/2));
                            break;
                        case enuNoteInfo_Fields.POV:

                            Size szPOV = TextRenderer.MeasureText(cNoteLoaded.POV, fontBig);

                            // POV sits on the bottom row at the function-column width, sized to
                            // its measured text and two pixels above the bottom edge.
                            Element.rec = new Rectangle(szButton_Function.Width, this.Height - szPOV.Height - 2, szPOV.Width, szPOV.Height);
                            recPOV = Element.rec;
                            
                            // The rectangle is exactly the measured size, so the vertical offset
                            // is zero and the text starts at the rectangle's top.
                            g.DrawString(cNoteLoaded.POV,
                                fontBig, sbrRed,
                                new Point(recPOV.Left,
                                recPOV.Top + (szPOV.Height - recPOV.Height) / 2));
                            break;
                    }
                }

                //now draw the slahes...
                string strSlash = "/";
                // The separators are centred on the left edges of Month, Day and Minutes, which
                // fall inside the one-unit gaps between the fields.
                Size szSlash = TextRenderer.MeasureText(strSlash, fontSmall);
                g.DrawString(strSlash,
                    fontSmall, Brushes.Green,
                    new Point(recMonth.Left - szSlash.Width / 2,
                              recYear.Top));
                g.DrawString(strSlash,
                    fontSmall, Brushes.Green,
                    new Point(recDay.Left - szSlash.Width / 2,
                              recYear.Top));
                g.DrawString(":",
                    fontMedium, Brushes.Green,
                    new Point(recMinute.Left - szSlash.Width / 2,
                              recHour.Top));
                
                //test cEleUnderMouse
                ptMouse = ptMouse;
                // Outlines the field under the cursor in green.
                if (cEleUnderMouse != null)
                {
                    g.DrawRectangle(Pens.Green, cEleUnderMouse.rec);
                }

            }

            Draw_FunctionButtons(ref g);

            g.Dispose();
            return Image;
        }
        #endregion

        #region FontTracker
        /// <summary>
        /// Renders four framed readouts: zoom factor and selection font on the left, and selection
        /// start with length and total text length on the right.
        /// </summary>
        private Bitmap DrawImage_FontTracker()
        {
            fnt = new Font("Arial", 72);
            if (_bmpMyImage == null || (_bmpMyImage != null && (_bmpMyImage.Width != this.Width)))
            {
                _bmpMyImage?.Dispose();
                _bmpMyImage = new Bitmap(this.Width, this.Height);
            }

            const int conMinSize = 3;
            if (Width < conMinSize) Width = conMinSize;
            if (Height < conMinSize) Height = conMinSize;
            Bitmap Image = _bmpMyImage;
            Graphics g = Graphics.FromImage(Image);

            sbrBackground = new SolidBrush(Color.White);
            sbrForeground = new SolidBrush(Color.Black);

            g.FillRectangle(
                sbrBackground,
                new Rectangle(0, 0, Image.Width, Image.Height));

            Font fontRTX = pnlEd.SelectionFont;
            
            
            // The boxes form a two-by-two grid. Example with Width 200 and Height 28: zoom (10,
            // -1, 80, 13), font (10, 12, 80, 13), index (90, -1, 110, 13), length (90, 12, 110,
            // 13).
            Point ptZoom = new Point(szButton_Function.Width, -1);
            Size szZoom = new Size((int) (Width * 0.4f), (Height - 2)/2);
            Rectangle recZoom = new Rectangle(ptZoom, szZoom);
            string strZoomReality = "Zm:" + pnlEd.rtxZoomFactor.ToString();
            DrawText(ref g, recZoom, strZoomReality, fnt, true);

            Point ptFont = new Point(recZoom.Left, recZoom.Bottom);
            Size szFont = szZoom;
            Rectangle recFont = new Rectangle(ptFont, szFont);
            // The font box stays blank when the editor reports no selection font.
            if ((fontRTX != null) && (fnt != null)) //strFontLastKnown can be null in default user pnlEd
            {
                string strFontReality = fontRTX.FontFamily.Name + ": " + fontRTX.Size.ToString();
                DrawText(ref g, recFont, strFontReality, fnt, true);
            }

            Point ptIndex = new Point(recZoom.Right, recZoom.Top);
            Size szIndex = new Size(Width - ptIndex.X, recZoom.Height);
            Rectangle recIndex = new Rectangle(ptIndex, szIndex);
            // Shown as start(length); for example, 120(5) means five characters are selected from
            // index 120.
            string strIndex = rtx.SelectionStart.ToString() + "(" + rtx.SelectionLength.ToString() + ")";
            DrawText(ref g, recIndex, strIndex, fnt, true);

            Point ptLength = new Point(recIndex.Left, recIndex.Bottom);
            Size szLength = recIndex.Size;
            Rectangle recLength = new Rectangle(ptLength, szLength);
            string strLength = rtx.Text.Length.ToString();
            DrawText(ref g, recLength, strLength, fnt, true);

            Draw_FunctionButtons(ref g);

            g.Dispose();
            return Image;
        }
        #endregion

        #region NoteInfoRtxFormat
        /// <summary>
        /// Could use a really wide variety of shapes and sizes...
        /// </summary>
        /// <returns></returns>
        private Bitmap DrawImage_RtxFormatting()
        {
            // Renders a row of format buttons along the bottom edge, one per
            // panelEditor.enuRtxMouseActionButton_Format name, with a caption above naming the
            // note's current format or the hovered button's format.
            fnt = new Font("Arial", 72);
            if (_bmpMyImage == null || (_bmpMyImage != null && (_bmpMyImage.Width != this.Width)))
            {
                _bmpMyImage?.Dispose();
                _bmpMyImage = new Bitmap(this.Width, this.Height);
            }

            const int conMinSize = 3;
            if (Width < conMinSize) Width = conMinSize;
            if (Height < conMinSize) Height = conMinSize;
            Bitmap Image = _bmpMyImage;
            Graphics g = Graphics.FromImage(Image);

            sbrForeground = new SolidBrush(Color.LightYellow);

            sbrBackground = new SolidBrush(Color.Black);

            g.FillRectangle(sbrBackground, new Rectangle(0, 0, Image.Width, Image.Height));

            Font fntButton = new Font("arial", 10);
            int intNumEnuButtons = Enum.GetNames(typeof(panelEditor.enuRtxMouseActionButton_Format)).Length;

            Pen pnOutline = new Pen(sbrForeground); //default outline
            Pen pnErase = new Pen(sbrBackground); //erase outline

            // The buttons split the width to the right of the function column evenly and are 10
            // pixels tall; for example, six names on a 200-pixel strip give (200 - 10) / 6 = 31
            // pixels each.
            var intWidth = (Width - szButton_Function.Width) / intNumEnuButtons;
            var szActionButtons = new Size(intWidth, 10);
            // An exception inside the loop stops drawing the remaining buttons, but the caption
            // and the function column are still drawn.
            try
            {
                for (int intI = 0; intI < intNumEnuButtons; ++intI)
                {
                    if (lstRtxFormatButtons.Count == 0)
                    {
                        for (int intI2 = 0; intI2 < lstRtxFormatButtons.Count; ++intI2)
                        {
                            var MyElement2 = lstRtxFormatButtons[intI2];
                            lstRtxFormatButtons.Add(MyElement2);
                        }
                    }

                    var eItem = (panelEditor.enuRtxMouseActionButton_Format)intI;
                    var MyElement = lstRtxFormatButtons[intI];
                    // Y comes from the height the element already holds; the next lines then set
                    // that height to 10 and store the enum value in obj, which MouseDown casts
                    // back into the editor's format.
                    Point pt = new Point(szButton_Function.Width + intI * intWidth, Height - MyElement.rec.Height);
                    MyElement.rec.Location = pt;
                    MyElement.rec.Size = szActionButtons;
                    MyElement.obj = eItem;
                    cSP.Add(ref MyElement);


                    // The hovered button is inverted: filled with the black background and
                    // outlined in light yellow.
                    g.FillRectangle(cEleUnderMouse == MyElement ? sbrBackground : sbrForeground, MyElement.rec);
                    g.DrawRectangle(cEleUnderMouse == MyElement ? pnOutline : pnErase, MyElement.rec);
                }
            }
            catch (Exception) { /* don't worry about the collection closing during draw execution...*/}

            // The default caption is the loaded note's format; a hovered element that carries an
            // obj replaces it with that button's name.
            string strText = cNoteLoaded.eRtxButton_Format.ToString(); //this could be a lot of round trips for repaint execution

            if (cEleUnderMouse != null)
            {
                try
                {
                    // Function-column elements can be under the cursor too; the try leaves the
                    // default caption if the cast fails.
                    if (cEleUnderMouse.obj != null)
                    {
                        var buttonMouseOver = (panelEditor.enuRtxMouseActionButton_Format)cEleUnderMouse.obj;
                        strText = buttonMouseOver.ToString();
                    }
                }
                catch (Exception) { }
            }

            // The caption fills the area right of the function column and above the button row.
            Rectangle rec = new Rectangle(szButton_Function.Width, 0, Width - szButton_Function.Width, Height - szActionButtons.Height);
            DrawText(ref g, rec, strText, fnt);

            Draw_FunctionButtons(ref g);

            g.Dispose();
            return Image;
        }
        #endregion

        #region Fonts
        public Font Font_LastKnown
        {
            get
            {
                return _fntLastKnown;
            }
            set
            {
                // A font that panelEditor.Compare_Fonts reports as equal is ignored, so assigning
                // the same font again causes no redraw.
                if (panelEditor.Compare_Fonts(_fntLastKnown, value)) return;
                _fntLastKnown = value;
                NeedsRefreshing = true;
            }
        }
        private Font _fntLastKnown = new Font("Ms Sans-serif", 12);
        #endregion

        #region General IO
        /// <summary>
        /// Stores the text as given; every assignment, even of the same value, schedules a refresh.
        /// </summary>
        public string Text
        {
            get { return strText; }
            set
            {
                strText = value;
                NeedsRefreshing = true;
            }
        }
        private string strText = "";

        /// <summary>
        /// Define where you can edit the text.
        /// </summary>
        private RichTextBox rtx
        {
            get
            {
                // Falls back to a shared static RichTextBox when no editor is attached, so callers
                // still get a control to read.
                if (pnlEd != null) return pnlEd.rtx;
                else return rtx_Default;
            }
        }

        /// <summary>
        /// This only works on default Grammar systems with Verse type clauses...
        /// </summary>
        private classGrammar_Wrapper cGrammarClause
        {
            get
            {
                // Returns null without an editor; callers in this class use the result directly,
                // so they need pnlEd set.
                if (pnlEd != null) return pnlEd.cGrammar;
                else return null;
            }
        }
        #endregion

        #region Spacial Elements
        /// <summary>
        /// Clear and redefine all of the spatial search elements...
        /// </summary>
        private void cSP_Clear()
        {
            // Called by DrawImage before each redraw, so cSP.Search can only find the elements
            // that the current mode draws and re-adds.
            cSP.lstElements.Clear();
        }

        /// <summary>
        /// Spatial index for hit testing; the renderers fill it while drawing and the ptMouse
        /// setter searches it.
        /// </summary>
        private classSweepAndPrune cSP = new classSweepAndPrune();

        #endregion
        /// <summary>
        /// The pretext frame will always be the current size.
        /// We have to remember to Re-baseline the size
        /// in case the size or dimensions change while redrawing.
        /// </summary>
        /// <returns></returns>
        public Bitmap DrawImage()
        {
            // A disposed editor gives null, which the refresh tick then assigns to Image.
            if (pnlEd.IsDisposed) return null;
            // Redraws only when nothing is cached or a refresh was requested; otherwise the cached
            // bitmap is returned unchanged.
            if (_bmpMyImage == null || NeedsRefreshing)
            {
                cSP_Clear();

                switch (eFunction)
                {
                    case enuFunction.ClauseSelector:
                        _bmpMyImage = DrawImage_ClauseTypeSelector(); break;
                    case enuFunction.FontTracker:
                        _bmpMyImage = DrawImage_FontTracker();
                        break;
                    case enuFunction.NoteInfo_DateTime:
                        _bmpMyImage = DrawImage_NoteInfo_DateTime();
                        break;
                    case enuFunction.rtxButtons_Format:
                        _bmpMyImage = DrawImage_RtxFormatting();
                        break;
                }
            }

            // Cleared after drawing, which also discards any NeedsRefreshing that the renderer
            // itself set during the draw.
            NeedsRefreshing = false;

            return _bmpMyImage;
        }
        #endregion

        #region Function - Private Variables


        /// <summary>
        /// Keeps the mouse handlers from running over each other.
        /// </summary>
        System.Threading.Semaphore semMouseMove = new System.Threading.Semaphore(1, 1);

        private enuPicUI_DockingStates _edockingState = enuPicUI_DockingStates.Home;
        public enuPicUI_DockingStates edockingState
        {
            get
            {
                return _edockingState;
            }
            set
            {
                _edockingState = value;
                // A docking button click ends here: the editor is asked to place its objects again
                // for the new state.
                pnlEd.placeObjects();
            }
        }
        public enuPicUI_DockingStates _eDrawDockingButton = enuPicUI_DockingStates.none;
        public enuPicUI_DockingStates eDrawDockingButton
        {
            get
            {
                return _eDrawDockingButton;
            }
            set
            {
                _eDrawDockingButton = value;
            }
        }

        private classSweepAndPrune.classElement _cEleUnderMouse = null;
        private classSweepAndPrune.classElement cEleUnderMouse
        {
            get
            {
                return _cEleUnderMouse;
            }
            set
            {
                // Only a change of element schedules a redraw, so moving the cursor within one
                // button doesn't repaint.
                if (_cEleUnderMouse != value)
                {
                    _cEleUnderMouse = value;
                    NeedsRefreshing = true;
                }
            }
        }
        private Point _ptMouse = new Point();
        /// <summary>
        /// Update the spatial components AND the mouse at the same time.
        /// </summary>
        private Point ptMouse
        {
            get
            {
                return _ptMouse;
            }
            // Every mouse position runs a cSP search; the result is what the renderers highlight
            // and what MouseDown acts on.
            set
            {
                _ptMouse = value;
                cEleUnderMouse = cSP.Search(ptMouse);
                switch (eFunction)
                {
                    case enuFunction.ClauseSelector:
                        // The right-most 15 pixels are the clause-type column. Example: Width 200,
                        // X 190, Y 12; X is past 185, so the row is floor(12 / 5) = 2 and the
                        // hovered type becomes enuClause_Types value 2.
                        if (ptMouse.X > (this.Width - szButton_ClauseSelector.Width))
                        {
                            bolUI_ClauseSelector_Type = true;
                            // Assigning the current function through eFunction_UnderMouse leaves
                            // eFunction unchanged.
                            eFunction_UnderMouse = eFunction;
                            eClauseSelector_ClauseClauseSelector_Type_UnderMouse =
                                (enuClause_Types)(int)Math.Floor((float)ptMouse.Y / szButton_ClauseSelector.Height);
                        }
                        break;
                    case enuFunction.NoteInfo_DateTime:
                        if (cEleUnderMouse != null)
                        {
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// ClampedEditType but with the editPictures.
        /// </summary>
        private bool bolUI_FunctionSelection
        {
            get { return _bolUI_FunctionSelection; }
            set
            {
                _bolUI_FunctionSelection = value;
            }
        }
        /// <summary>
        /// ClampedEditType but with the editPictures.
        /// </summary>
        private bool _bolUI_FunctionSelection = false;

        /// <summary>
        /// All buttons are fixed sized SWEEP and PRUNE algorithms... by regular form.
        /// </summary>
        private Size szButton_ClauseSelector = new Size(15, 5);
        private Size szButton_Function = new Size(10, 5);
        /// <summary>
        /// Given to each docking element by the constructor and used to offset them in
        /// cSP_DefineDocingButtonLocations; the function rows use 10 by 5 and the clause rows 15 by
        /// 5.
        /// </summary>
        private Size szDockButtons = new Size(10, 10);

        /// <summary>
        /// Holds the NoteInfo field elements in field order and is refilled on each NoteInfo draw.
        /// </summary>
        private List<classSweepAndPrune.classElement> lstDateTime = new List<classSweepAndPrune.classElement>();

        #region type

        public enuFunction eFunction
        {
            get
            {
                return _eFunction;
            }
            set
            {
                // Assigning _numFunctions is ignored, which lets eFunction_UnderMouse use it to
                // mean "no row hovered" without changing the mode.
                if (_eFunction == value) return;
                switch (value)
                {
                    case enuFunction._numFunctions: return;
                    default: break;
                }
                _eFunction = value;
                NeedsRefreshing = true;
            }
        }
        /// <summary>
        /// How to draw upon Draw request;
        /// </summary>
        /// <see cref="enuFunction"/>
        private enuFunction _eFunction = enuFunction.ClauseSelector;

        /// <summary>
        /// We need this default setting because clauseSelectors change the type
        /// of grammar highlighting we are always willing to do.
        /// </summary>
        public enuFunction eFunction_Default
        {
            get { return _eFunction_Default; }
            set
            {
                // A change announces the new default's name through Message.Send; the mouse-leave
                // poll restores eFunction to this value.
                if (_eFunction_Default != value)
                {
                    _eFunction_Default = value;
                    Message.Send(eFunction_Default.ToString());
                }
            }
        }
        /// <summary>
        /// We need this default setting because clauseSelectors change the type
        /// of grammar highlighting we are always willing to do.
        /// </summary>
        private enuFunction _eFunction_Default = enuFunction.ClauseSelector;

        public enuFunction eFunction_UnderMouse
        {
            get { return _eFunction_UnderMouse; }
            set
            {
                // Hovering a function row previews that mode at once because this also sets
                // eFunction; the leave poll later puts eFunction_Default back, unless a click made
                // the hovered mode the default.
                eFunction = _eFunction_UnderMouse = value;
            }
        }
        private enuFunction _eFunction_UnderMouse = enuFunction.ClauseSelector;
        #endregion


        /// <summary>
        /// Do the Timer logic to correctly only update when there's an update necessary
        /// </summary>
        private void tmrNeedsRefreshing_Tick(object sender, EventArgs e)
        {
            //well, not quite...
            //you can get here from an update that was never ticked into the 
            //timer...
            if (formWordinator.bolInit && NeedsRefreshing) Image = DrawImage();
            // Cleared even when nothing was drawn because the form was not yet initialised, so a
            // refresh requested before init waits for the next state change.
            NeedsRefreshing = false;
        }
        private const int conNumClauseClauseSelector_Types = 5;

        /// <summary>
        /// Polls tmrTestMouseLeave_Tick; the constructor creates it with a 500 ms condition delay,
        /// and MouseEnter starts it.
        /// </summary>
        classEventController.classEventTicket cEventTicket_TestMouseLeave = null;
        /// <summary>
        /// Fires tmrNeedsRefreshing_Tick. NeedsRefreshing reschedules it, so it must exist before
        /// anything sets NeedsRefreshing to true; the constructor creates it before any handler is
        /// wired.
        /// </summary>
        classEventController.classEventTicket cEventTicket_NeedsRefreshing = null;

        public bool NeedsRefreshing
        {
            get { return _bolNeedsRefreshing; }
            set
            {
                // Only true touches the ticket; false simply clears the flag, as DrawImage and the
                // tick do after drawing.
                _bolNeedsRefreshing = value;
                //trigger event if necessary...
                if (value) cEventTicket_NeedsRefreshing.Reschedule();
            }
        }
        /// <summary>
        /// Starts true, so the first refresh tick after init draws even without a prior change.
        /// </summary>
        private bool _bolNeedsRefreshing = true;
        public panelEditor pnlEd
        {
            get => _pnlEd;
            set => _pnlEd = value;
        }
        private panelEditor _pnlEd = null;
        //This thing could be drawn by itself, but it doens't do that now...
private Bitmap _bmpMyImage = null; 


/// <summary>
/// Fallback colours used when no highlighter item is selected; both start black, and their setters
/// schedule a redraw.
/// </summary>
private Color _clrClauseSelector_Selection_BackColor = Color.Black;
private Color _clrClauseSelector_Selection_ForeColor = Color.Black;

public Color clrClauseSelector_Selection_BackColor
{
    get { return _clrClauseSelector_Selection_BackColor; }
    set
    {
        _clrClauseSelector_Selection_BackColor = value;
        NeedsRefreshing = true;
    }
}
public Color clrClauseSelector_Selection_ForeColor
{
    get { return _clrClauseSelector_Selection_ForeColor; }
    set
    {
        _clrClauseSelector_Selection_ForeColor = value;
        NeedsRefreshing = true;
    }
}

/// <summary>
/// -1 means no highlighter item; it is reloaded from the editor at the start of every clause
/// selector draw.
/// </summary>
private int _intClauseSelector_HighlightSelectionIndex = -1;
public int ClauseSelector_HighlightSelectionIndex
{
    get { return _intClauseSelector_HighlightSelectionIndex; }
    set
    {
        _intClauseSelector_HighlightSelectionIndex = value;
        NeedsRefreshing = true;
    }
}
/// <summary>
/// Starts at Verse; the mouse handlers and the leave poll keep it equal to the committed type
/// except while the clause column is hovered.
/// </summary>
private enuClause_Types _eClauseSelector_ClauseClauseSelector_Type_UnderMouse = enuClause_Types.Verse;
/// <summary>
/// Shared by every renderer and by DrawText; each renderer assigns both brushes before drawing any
/// text.
/// </summary>
private SolidBrush sbrBackground =
new SolidBrush(Color.White);
private SolidBrush sbrForeground = new SolidBrush(Color.Black);
#endregion

#region Function - Constructors
/// <summary>
/// pnlEd must be usable here, because the grammar type is read from it straight away; the tickets
/// are created before the event handlers are attached.
/// </summary>
public pictureboxEditor_UI(ref panelEditor pnlEd)
{
    this.pnlEd = pnlEd;
    int numEnuButtons = Enum.GetNames(typeof(enuPicUI_DockingStates)).Length;

    //make sure this has the right size...
    foreach (var cSP_Ele in lstDockingButtons)
    {
        cSP_Ele.rec.Size = szDockButtons;
    }
    // Seeds the remembered type used by the ClauseSelector_ScrollUp overload that takes
    // MouseEventArgs.
    eClauseType_Stable = cGrammarClause.eType;

    {
        var cEQ = formWordinator.cEventController;
        cEventTicket_TestMouseLeave = new classEventController.classEventTicket(ref cEQ, "pictureboxEditor_UI _ TestMouseLeave");
        cEventTicket_TestMouseLeave.eventHandler = tmrTestMouseLeave_Tick;
        cEventTicket_TestMouseLeave.Milliseconds_ConditionTestDelay = 500;
        cEventTicket_NeedsRefreshing = cEQ.Ticket(
            "pictureboxEditor_UI_NeedsRefreshing",
            50,
            tmrNeedsRefreshing_Tick
            );
    }


    // Five 5-pixel clause rows plus one pixel gives 26.
    Height = 5 * szButton_ClauseSelector.Height + 1;

    MouseMove +=
        pictureboxEditor_UI_MouseMove;
    MouseDown +=
        pictureboxEditor_UI_MouseDown;
    MouseEnter += pictureboxEditor_UI_MouseEnter;
    MouseWheel +=
        pictureboxEditor_UI_MouseWheel;
    MouseClick += pictureboxEditor_UI_MouseClick;
    MouseDoubleClick += PictureboxEditor_UI_MouseDoubleClick;
    GotFocus += PictureboxEditor_UI_GotFocus;
    SizeChanged += pictureboxEditor_UI_SizeChanged;
    LocationChanged += pictureboxEditor_UI_LocationChanged;
    VisibleChanged += pictureboxEditor_UI_VisibleChanged;

}

/// <summary>
/// Clicking the strip can give it focus, so focus is handed straight back to the editor's rtx when
/// both are still alive.
/// </summary>
private void PictureboxEditor_UI_GotFocus(object sender, EventArgs e)
{
    //return focus to the rtx pnlEditor
    if (pnlEd != null && !pnlEd.IsDisposed)
    {
        if (pnlEd.rtx != null && !pnlEd.rtx.IsDisposed) pnlEd.rtx.Focus();
    }
}

/// <summary>
/// In clause selector mode, a double-click deletes the word under the editor's cursor.
/// </summary>
private void PictureboxEditor_UI_MouseDoubleClick(object sender, MouseEventArgs e)
{
    if (pnlEd != null && eFunction == enuFunction.ClauseSelector)
        pnlEd.WordUnderCursor_Delete();

    if (cEleUnderMouse != null)
    {
        switch (eFunction)
        {
            case enuFunction.ClauseSelector:
                break;
        }
    }
}

private void pictureboxEditor_UI_LocationChanged(object sender, EventArgs e)
{
}
#region Docking
/// <summary>
/// Sizes the strip to 24 percent of the editor's width and 28 pixels tall, then positions it by
/// edockingState. Clause states follow the grammar clause's screen position inside rtx, corner
/// states use rtx's edges, and any other state puts the strip at the editor's top-right.
/// </summary>
public void DockSet()
{
    this.Width = (int)(pnlEd.Width * 0.24f);
    this.Height = 28;
    // Example: rtx.Top 40 and rtx.Height 300 give bounds 12 and 312, so at either bound the strip
    // lies just above rtx's top edge or along its bottom edge.
    int intTopBound = pnlEd.rtx.Top - this.Height;
    int intBottomBound = intTopBound + rtx.Height;
    switch (edockingState)
    {
        case enuPicUI_DockingStates.clauseTL:
            // With no valid clause the vertical position is left as it was and only Left is set.
            if (pnlEd.cGrammar.Valid)
            {
                Point ptClauseTL = rtx.GetPositionFromCharIndex(pnlEd.cGrammar.Start);
                // Places the strip 3 pixels above the clause's first character. With the bounds
                // above, a character at Y 5 gives 5 - 28 - 3 + 40 = 14, while Y 0 would give 9 and
                // is clamped up to 12.
                int intTop = ptClauseTL.Y - this.Height - 3 + pnlEd.rtx.Top;
                if (intTop < intTopBound) intTop = intTopBound;
                this.Top = intTop;
            }
            this.Left = 0;
            break;
        case enuPicUI_DockingStates.clauseTR:
            if (pnlEd.cGrammar.Valid)
            {
                Point pt;
                pt = rtx.GetPositionFromCharIndex(pnlEd.cGrammar.Start);
                int intTop = pt.Y - this.Height - 3 + pnlEd.rtx.Top;
                if (intTop < intTopBound) intTop = intTopBound;
                this.Top = intTop;
            }
            // When this editor has focus and a word map scrollbar exists, the strip ends at the
            // scrollbar's left edge instead of the editor's right edge.
            if ((pnlEd == formWordinator.pnlEditor_Focused) && (vScrBarWordMap != null))
            {
                this.Left = vScrBarWordMap.Left - this.Width;
            }
            else
            {
                this.Left = pnlEd.Width - this.Width;
            }
            break;
        case enuPicUI_DockingStates.clauseBL:
            if (pnlEd.cGrammar.Valid)
            {
                Point ptClauseEnd = rtx.GetPositionFromCharIndex(pnlEd.cGrammar.End);
                Size szTest;
                try
                {
                    // One line height is measured with sample text in the selection font, so the
                    // strip lands below the clause's last line; if measuring throws, 12 pixels
                    // times the zoom factor is used instead.
                    szTest = TextRenderer.MeasureText("Mjgy", rtx.SelectionFont);
                    ptClauseEnd.Y += szTest.Height;
                }
                catch (Exception)
                {
                    ptClauseEnd.Y += (int)(12 * pnlEd.rtxZoomFactor);
                }


                int intTop = ptClauseEnd.Y + pnlEd.rtx.Top;
                if (intTop > intBottomBound) intTop = intBottomBound;
                this.Top = intTop;
            }
            this.Left = 0;
            break;
        case enuPicUI_DockingStates.clauseBR:
            if (pnlEd.cGrammar.Valid)
            {
                Point pt = rtx.GetPositionFromCharIndex(pnlEd.cGrammar.End);
                // Here a fixed 20 pixels minus 3 replaces the measured line height that clauseBL
                // uses.
                int intTop = pt.Y + 20 - 3 + pnlEd.rtx.Top;
                if (intTop > intBottomBound) intTop = intBottomBound;
                this.Top = intTop;
            }
            if ((pnlEd == formWordinator.pnlEditor_Focused) && (vScrBarWordMap != null))
            {
                this.Left = vScrBarWordMap.Left - this.Width;
            }
            else
            {
                this.Left = pnlEd.Width - this.Width;
            }
            break;
        // The corner states align the strip with rtx's corners: the bottom ones overlap rtx's last
        // 28 pixels, and the top ones sit just above it.
        case enuPicUI_DockingStates.recBL:
            this.Left = 0;
            this.Top = rtx.Bottom - this.Height;
            break;
        case enuPicUI_DockingStates.recTL:
            this.Left = 0;
            this.Top = rtx.Top - this.Height;
            break;
        case enuPicUI_DockingStates.recBR:
            this.Left = rtx.Width - this.Width;
            this.Top = rtx.Bottom - this.Height;
            break;
        case enuPicUI_DockingStates.recTR:
            this.Left = rtx.Width - this.Width;
            this.Top = rtx.Top - this.Height;
            break;


        // Home, none and any other value put the strip at the editor's top-right, flush with its
        // top.
        default:
            this.Left = pnlEd.Width - this.Width;
            this.Top = 0;
            break;
    }
}

/// <summary>
/// Static: the word map scrollbar of whichever editor pnlSelected returns, or null when there is
/// none.
/// </summary>
public static vScrBarWordMap vScrBarWordMap
{
    get
    {
        if (pnlSelected != null)
        {
            return pnlSelected.vScrBarWordMap;
        }
        return null;
    }
}

/// <summary>
/// get the editor that matters right now; a useful selector (well, I think it is) lol.
/// </summary>
public static panelEditor pnlSelected
{
    get
    {
        // The polish table wins while it keeps focus; otherwise the focused editor is returned,
        // which may be null.
        panelEditor pnl =
            groupboxPolishTable.PolishTable_RetainsFocus ?
                groupboxPolishTable.pnlEditor :
                panelEditor.pnlEditor_Focused;
        return pnl;
    }
}
#endregion

#endregion



/// <summary>
/// On the first visibility change, syncs the clause type from the grammar, draws every mode once so
/// each one's bitmap and element rectangles exist, and then restores the active mode. Every
/// visibility change requests a refresh.
/// </summary>
private void pictureboxEditor_UI_VisibleChanged(object sender, EventArgs e)
{
    if (bolFirstAppearance)
    {
        eClauseSelector_ClauseClauseSelector_Type = cGrammarClause.eType;
        var myEngagedFunction = eFunction;
        var iEdit = enuFunction.ClauseSelector;
        while (eFunction < enuFunction._numFunctions)
        {
            eFunction = iEdit;
            DrawImage();
            ++iEdit;
        }
        eFunction = myEngagedFunction;
        bolFirstAppearance = false;
    }
    NeedsRefreshing = true;
}

/// <summary>
/// Entering starts the leave poll; tmrTestMouseLeave_Tick keeps it running until the cursor is
/// outside.
/// </summary>
private void pictureboxEditor_UI_MouseEnter(object sender, EventArgs e)
{
    cEventTicket_TestMouseLeave.Reschedule();
}

private void pictureboxEditor_UI_MouseClick(object sender, MouseEventArgs e)
{
    // A right-click in clause selector mode opens the editor's highlighter colour box.
    if ((e.Button == MouseButtons.Right) && (eFunction == enuFunction.ClauseSelector))
    {
        pnlEd.groupboxHighlighterColor_UI_Show();
    }
}



private void pictureboxEditor_UI_MouseDown(object sender, MouseEventArgs e)
{
    // Order matters: a docking button under the cursor wins and returns early, then a click in the
    // left column commits the hovered function, and only otherwise does the click act on the
    // current mode.
    if (cEleUnderMouse != null)
        if (cEleUnderMouse.IAmADockingButton)
        {
            edockingState = cEleUnderMouse.eDockingState;
            pnlEd.rtx.Focus();
            return; //bail.
        }

    // Clicking the function column makes the hovered mode both current and default, so the leave
    // poll no longer reverts it.
    if (e.X <= szButton_Function.Width)
    {
        eFunction =
            eFunction_Default =
            eFunction_UnderMouse;
    }
    else //else operate the button
    {
        switch (eFunction)
        {
            case enuFunction.ClauseSelector:
                // A click on the clause column commits the hovered type to the grammar; a click
                // elsewhere collapses the selection and restarts the grammar clause at the caret.
                if (bolUI_ClauseSelector_Type)
                {
                    eClauseSelector_ClauseClauseSelector_Type =
                        eClauseSelector_ClauseClauseSelector_Type_UnderMouse;
                }
                else //mouse click outside clause selector results in this udnerMouse
                {
                    if (rtx != null)
                    {
                        rtx.SelectionLength = 0;
                        cGrammarClause.Reset(rtx.SelectionStart);
                        Message.Send("GrammarClause Reset", groupboxMessages.classMessage.enuMessageTypeNew.RtxAndForm);
                    }
                }
                break;
            case enuFunction.FontTracker: //reset zooms and such, plot next font up/down
                // A click resets the zoom to 1.
                pnlEd.rtxZoomFactor = 1;
                break;
            case enuFunction.rtxButtons_Format:
                if (cEleUnderMouse != null)
                {
                    // DrawImage_RtxFormatting set the element's obj to its enum value, so the cast
                    // gives the button's format.
                    pnlEd.eRtxButton_Format =
                        (panelEditor.enuRtxMouseActionButton_Format)cEleUnderMouse.obj;
                }
                break;
        }
    }
}

/// <summary>
/// Updates hover state from the cursor; the semaphore lets one mouse handler run at a time, and
/// each path through this handler releases it.
/// </summary>
private void pictureboxEditor_UI_MouseMove(object sender, MouseEventArgs e)
{
    semMouseMove.WaitOne();
    ptMouse = new Point(e.X, e.Y);

    // Left column: row = floor(Y / 5). Example: Y 12 gives row 2, which previews
    // NoteInfo_DateTime; rows 4 and beyond set the sentinel and leave the mode as it is.
    if (e.X >= 0 && e.X < szButton_Function.Width)
    {
        // While the cursor is in the function column, the hovered type drops back to the committed
        // one.
        eClauseSelector_ClauseClauseSelector_Type_UnderMouse = eClauseSelector_ClauseClauseSelector_Type;
        int intPos = (int)Math.Floor((float)e.Y / szButton_Function.Height);
        if (intPos >= 0 && intPos < 4)
        {
            eFunction_UnderMouse = (enuFunction)intPos;
            bolUI_FunctionSelection = true;
        }
        else
        {
            bolUI_FunctionSelection = false;
            eFunction_UnderMouse = enuFunction._numFunctions;
        }
    }
    else
    {

        bolUI_FunctionSelection = false;
        switch (eFunction)
        {
            case enuFunction.ClauseSelector:
                // Repeats the ptMouse setter's column test on the event coordinates, and also
                // clears the column flag when the cursor is not over it.
                if (e.X > (this.Width - szButton_ClauseSelector.Width))
                {
                    bolUI_ClauseSelector_Type = true;
                    eFunction_UnderMouse = eFunction;
                    eClauseSelector_ClauseClauseSelector_Type_UnderMouse =
                        (enuClause_Types)(int)Math.Floor((float)e.Y / szButton_ClauseSelector.Height);
                }
                else
                {
                    bolUI_ClauseSelector_Type = false;
                    eClauseSelector_ClauseClauseSelector_Type_UnderMouse = eClauseSelector_ClauseClauseSelector_Type;
                    eFunction_UnderMouse = eFunction;
                }
                break;
        }
    }
    semMouseMove.Release();
}

private static Font fnt = new Font("Arial", 12);
private static RichTextBox rtx_Default = new RichTextBox();

private enuClause_Types eClauseType_Stable = enuClause_Types.Word;
private DateTime dtLastStable;
/// <summary>
/// The function column cycles modes, the clause column scrolls highlighter colours, the middle area
/// scrolls clause headers, and FontTracker steps the zoom.
/// </summary>
public void pictureboxEditor_UI_MouseWheel(object sender, MouseEventArgs e)
{
    // ptMouse is updated, which runs its cSP search, before the semaphore is taken.
    ptMouse = new Point(e.X, e.Y);

    semMouseMove.WaitOne();

    // Guests get no wheel actions; the semaphore is released before the early return so later
    // handlers are not blocked.
    if (eUserType == enuUserType.guest)
    {
        semMouseMove.Release();
        return;//a non-editor benefiting user is allowed no access to a mousewheel...
    }

    if (e.X < (int)szButton_Function.Width)
    {
        int intIndex = (int)eFunction;
        const int conNumFunctions = 4;
        int intDir = Math.Sign(e.Delta);

        // Cycles by the wheel's sign with wrap-around: from ClauseSelector (0), a downward delta
        // gives (0 - 1 + 4) % 4 = 3, rtxButtons_Format, and from 3 an upward delta gives 0. A zero
        // delta keeps the mode.
        int intResult = (intIndex + intDir + conNumFunctions) % conNumFunctions;
        var eNewFunction = (enuFunction)intResult;

        // Unlike hovering, the wheel's choice becomes the default at once.
        this.eFunction = eFunction_Default = eNewFunction;
        bolUI_FunctionSelection = false;
        NeedsRefreshing = true;
    }
    else
    {
        switch (eFunction)
        {
            case enuFunction.ClauseSelector:
                if (ptMouse.X > (this.Width - szButton_ClauseSelector.Width))
                {
                    var bolShowHighLighterAttempt = e.Delta > 0;
                    long intWaitMilliseconds = 5000;

                    DateTime dtNow = DateTime.Now;
                    // The remembered type is refreshed from the grammar only after more than 5
                    // seconds; dtLastStable starts at DateTime's default value, so the first wheel
                    // turn always refreshes it.
                    if (dtNow.Subtract(dtLastStable).TotalMilliseconds > intWaitMilliseconds)
                    {
                        eClauseType_Stable = cGrammarClause.eType;
                        dtLastStable = dtNow;
                    }
                    // Scrolls highlighting for the hovered clause type; an upward wheel turn
                    // (positive delta) passes true.
                    pnlEd.Highlight_Scroll(
                        eClauseSelector_ClauseClauseSelector_Type_UnderMouse, bolShowHighLighterAttempt
                        );
                }
                else
                {
                    // A downward wheel turn scrolls down and anything else scrolls up, always at
                    // the grammar's current type.
                    if (e.Delta < 0) ClauseSelector_ScrollDown(cGrammarClause.eType);

                    else ClauseSelector_ScrollUp(cGrammarClause.eType);
                }
                break;
            case enuFunction.FontTracker:
                var fltOldZoom = pnlEd.rtxZoomFactor;
                // Steps the zoom by 0.1 after truncating it to one decimal. Example: 1.25 becomes
                // 12.5, truncates to 12, plus 1 gives 13, so the zoom is 1.3; the result is
                // clamped to 0.1 through 4.
                var fltBeforeFinal = fltOldZoom * 10f;
                var intBeforeFinal = (int)fltBeforeFinal;
                intBeforeFinal += (e.Delta < 0) ? -1 : 1;
                var fltFinalZoom = intBeforeFinal / 10f;
                float MinZoom = 0.1f;
                float MaxZoom = 4f;
                if (fltFinalZoom < MinZoom) fltFinalZoom = MinZoom;
                else if (fltFinalZoom > MaxZoom) fltFinalZoom = MaxZoom;
                pnlEd.rtxZoomFactor = fltFinalZoom;
                NeedsRefreshing = true;
                break;
            case enuFunction.rtxButtons_Format:
                break;
        }
    }
    semMouseMove.Release();
}

private void pictureboxEditor_UI_SizeChanged(object sender, EventArgs e)
{
    // A resize schedules a redraw, and the renderers reallocate their bitmaps when the width no
    // longer matches.
    NeedsRefreshing = true;
}

/// <summary>
/// Cleared by the first VisibleChanged after it has drawn each mode.
/// </summary>
private bool bolFirstAppearance = true;

        /// <summary>
        /// The values are also the row indexes in the function column and the positions in
        /// lstFunctionButtons; _numFunctions means "no function" and the eFunction setter rejects
        /// it.
        /// </summary>
        public enum enuFunction
        {
            ClauseSelector = 0,
            FontTracker = 1,
            NoteInfo_DateTime = 2,
            rtxButtons_Format = 3,
            _numFunctions = 4
        }

        /// <summary>
        /// Positions in lstNoteInfo; _num bounds the NoteInfo draw loop.
        /// </summary>
        public enum enuNoteInfo_Fields
        {
            Year = 0,
            Month = 1,
            Day = 2,
            Hour = 3,
            Minutes = 4,
            POV = 5,
            _num = 6
        }

        /// <summary>
        /// From Home on, the order matches the docking block of enuSPButtons offset by 6, which
        /// cSP_DefineDocingButtonLocations relies on.
        /// </summary>
        public enum enuPicUI_DockingStates
        {
            none = 0,
            Home = 1,
            recTL = 2,
            recTR = 3,
            recBL = 4,
            recBR = 5,
            clauseTL = 6,
            clauseTR = 7,
            clauseBL = 8,
            clauseBR = 9
        }

        /// <summary>
        /// Each value is an index into lstSPElements, which holds one element per name; within each
        /// block, a mode's own entry is followed by its buttons.
        /// </summary>
        public enum enuSPButtons
        {
            none = 0,

            ClauseSelector = 1,
            #region ClauseSelector Execution Buttons
            ClauseSelector_Word = 2,
            ClauseSelector_SubClause = 3,
            ClauseSelector_Sentence = 4,
            ClauseSelector_Paragraph = 5,
            ClauseSelector_Verse = 6,
            #endregion
            #region ClauseSelector Docking Buttons
            ClauseSelector_Docking0_Home = 7,
            ClauseSelector_Docking1_TopLeft = 8,
            ClauseSelector_Docking2_TopRight = 9,
            ClauseSelector_Docking3_BottomLeft = 10,
            ClauseSelector_Docking4_BottomRight = 11,
            ClauseSelector_Docking5_TopClauseLeft = 12,
            ClauseSelector_Docking6_TopClauseRight = 13,
            ClauseSelector_Docking7_BottomClauseLeft = 14,
            ClauseSelector_Docking8_BottomClauseRight = 15,
            #endregion

            Font = 16,
            #region Fonts Buttons
            Font_Zoom = 17,
            Font_Size = 18,
            Font_SelectionStart = 19,
            Font_SelectionLength = 20,
            #endregion

            NoteInfo = 21,
            #region NoteInfo Buttons
            NoteInfo_Year = 22,
            NoteInfo_Month = 23,
            NoteInfo_Day = 24,
            NoteInfo_Hour = 25,
            NoteInfo_Minute = 26,
            NoteInfo_POV = 27,
            #endregion

            RtxButtonsFormat = 28,
            #region RtxFormatting Buttons
            RtxButtonsFormat_None = 29,
            RtxButtonsFormat_MouseDown = 30,
            RtxButtonsFormat_BottomsLeft = 31,
            RtxButtonsFormat_BottomRight = 32,
            RtxButtonsFormat_TopLeft = 33,
            RtxButtonsFormat_TopRight = 34
            #endregion
        }
}
}
