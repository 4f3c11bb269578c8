/*
 * Arranges the feature tab pages in columns of two stacked tab controls, restores that layout from
 * an XML file in the working directory or a built-in default, saves it back, and handles dragging,
 * zooming and discarding tabs. Load fills each column's upper and lower tab control and stores
 * each control's selected-tab name for StartUp_SetSelectedTabs to apply; Save walks the same
 * columns and rows to rebuild the file. ck_TabPage.lstPages holds one page per enuTabPages value
 * at that value's index, and the file numbers and feature check boxes use the same index. For
 * dragging, Hold moves a page into a hidden shared mover, a rescheduled event ticket makes it
 * follow the cursor, and Release drops it.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Linq;

using System.Drawing;
using System.Windows.Forms;

namespace Wordinator
{
    public class classTabPageManager
    {
        /// <summary>
        /// File name only; Filename joins it to the current directory on each access, so the file
        /// that is read and written depends on the working directory at that moment.
        /// </summary>
        static string strBaseFilename = "tabLoadInfo.xml";
        /// <summary>
        /// Layout used when no file exists: three columns, each with an upper and a lower row that
        /// list page-type numbers (read back as enuTabPages values) and the tab to select. This is
        /// an expression-bodied property, so it is rebuilt on every access. {0} becomes a third of
        /// the primary screen's working-area width, so three columns span it, and {1} becomes 0.5
        /// for every Row_Height. Example: a 1920-pixel working area gives Column_Width 640.
        /// </summary>
        static string strDefaultLayout => string.Format("<Root><ColumnsList>"
            + "<Column_0><Row_Height>{1}</Row_Height><Column_Width>{0}</Column_Width><Row_List>"
            + "<Row><TbPg_List><File_Explorer>8</File_Explorer><Memory_Restore>12</Memory_Restore><Words_Never_Searched>17</Words_Never_Searched></TbPg_List><tbSelected>File_Explorer</tbSelected></Row>"
            + "<Row><TbPg_List><DefPorts>5</DefPorts><Content_Search>2</Content_Search><Definition_Tracker>4</Definition_Tracker></TbPg_List><tbSelected>DefPorts</tbSelected></Row>"
            + "</Row_List></Column_0>"
            + "<Column_1><Row_Height>{1}</Row_Height><Column_Width>{0}</Column_Width><Row_List>"
            + "<Row><TbPg_List><PolishTable>15</PolishTable><EditRecall>6</EditRecall><NovelFormatter>14</NovelFormatter><CapitalizedWords>1</CapitalizedWords></TbPg_List><tbSelected>PolishTable</tbSelected></Row>"
            + "<Row><TbPg_List><Keyboard>10</Keyboard><FindReplace>9</FindReplace><Word_Analyzer>18</Word_Analyzer><Map>11</Map></TbPg_List><tbSelected>Keyboard</tbSelected></Row>"
            + "</Row_List></Column_1>"
            + "<Column_2><Row_Height>{1}</Row_Height><Column_Width>{0}</Column_Width><Row_List>"
            + "<Row><TbPg_List><AnimationEditor>0</AnimationEditor><Debugger>3</Debugger><Encryption>7</Encryption><rhymish>16</rhymish></TbPg_List><tbSelected>AnimationEditor</tbSelected></Row>"
            + "<Row><TbPg_List><MessageScroll>13</MessageScroll></TbPg_List><tbSelected>MessageScroll</tbSelected></Row>"
            + "</Row_List></Column_2>"
            + "</ColumnsList></Root>", Screen.PrimaryScreen.WorkingArea.Width / 3, 0.5f);

		#region public prperties
        public static enuUserType eUserType
        {
            get { return formWordinator.eUserType; }
        }

        static string Filename
        {
            get { return Path.Combine(Directory.GetCurrentDirectory(), strBaseFilename); }
        }
        
        /// <summary>
        /// Feature check list from the options group box; item i stands for enuTabPages value i, so
        /// Load checks items and Release unchecks them by page-type number.
        /// </summary>
        public static CheckedListBox chxTbPg
        {
            get { return groupboxOptions_Features.chxTbPg; }
        }

        /// <summary>
        /// The main form's column list; Load and Save index it in display order, and Load reads a
        /// column at each index it fills.
        /// </summary>
        public static List<groupboxColumn> lstColumns 
        { 
            get { return formWordinator.lstColumns; } 
        }

        #endregion public prperties

        #region public methods

        #region initialize load

        /// <summary>
        /// Rebuilds the tab layout. If the file exists but cannot be parsed, the user is asked
        /// whether to retry; declining skips all placement and runs only the wrap-up, which still
        /// makes sure one column exists. Columns, rows and pages are read by position, not element
        /// name: each column node must hold Row_Height, Column_Width and Row_List in that order,
        /// and each row holds a page list followed by an optional selected-tab name.
        /// </summary>
        public static void Load()
        {
            // Starts with every page type; each type read from the file is taken out below,
            // leaving the types the layout did not mention.
            List<enuTabPages> lstMissing = new List<enuTabPages>();

            int intCount_TabPage = Enum.GetNames(typeof(enuTabPages)).Length;
            for (int intType = 0; intType < intCount_TabPage; intType++)
            {
                enuTabPages eTabPage_Type = (enuTabPages)intType;

                lstMissing.Add(eTabPage_Type);
            }

            XmlDocument xmlDoc = new XmlDocument();

            groupboxColumn gbColumn = null;

            bool blProblem = false;
            // Loops only while the file exists; a successful load breaks out, and a failed one
            // either retries after a Yes answer or leaves through goto.
            while (File.Exists(Filename))
            {
                try
                {
                    xmlDoc.Load(Filename);
                    break;
                }
                catch (Exception)
                {
                    // Records the failure, so the closing message about a damaged file appears
                    // even when a later retry succeeds.
                    blProblem = true;
                    string strText = "your tabCtrl " + Filename + " file is a mess.\r\n\tyou might want to find "
                                     + "that same file in compressed download you've got saved somewhere before trying that again.\r\n" +
                                     "\tTry again?";
                    string strCaption = "your tab.xml file's a mess";
                    if (MessageBox.Show(strText, strCaption, MessageBoxButtons.YesNo) == DialogResult.Yes)
                    {
                        continue;
                    }
                    // Declining skips the feature-list reset and all page placement.
                    goto WrapUp;
                }
            }

            if (xmlDoc.FirstChild == null) xmlDoc.LoadXml(strDefaultLayout); // first start : no tabLoadInfo.xml yet

            // Clears the feature check list before the pages found below check their items again.
            groupboxOptions_Features.Reset();

            // nodeOuter is the Root element and nodeRoot its first child, ColumnsList; each child
            // of that is one column, whatever its tag name.
            XmlNode nodeOuter = xmlDoc.FirstChild;
            XmlNode nodeRoot = nodeOuter.FirstChild;
            for (int intColumn_Zero = 0; intColumn_Zero < nodeRoot.ChildNodes.Count; intColumn_Zero++)
            {
                float fltSplRatio = 0.5f;

                XmlNode nodeColumn = nodeRoot.ChildNodes[intColumn_Zero];
                XmlNode nodeRowHeight = nodeColumn.FirstChild;
                XmlNode nodeSplitWidth = nodeRowHeight.NextSibling;
                XmlNode nodeRowList = nodeSplitWidth.NextSibling;
                try
                {
                    // Row_Height text is parsed and handed to the column constructor; the new
                    // object is not kept here, and the next line fetches the column at this index
                    // from lstColumns.
                    fltSplRatio = (float)Convert.ToDouble(nodeRowHeight.ChildNodes[0].InnerText);
                    new groupboxColumn(fltSplRatio);

                    gbColumn = lstColumns[intColumn_Zero];
                }
                catch (Exception) 
                {
                    // On any failure, a column with 0.5 is created only if none exists yet at this
                    // index, and that index is then used.
                    if (lstColumns.Count <= intColumn_Zero) new groupboxColumn(0.5f);
                    gbColumn = lstColumns[intColumn_Zero];
                }

                // Row 0 fills the upper tab control (panel1) and every later row fills the lower
                // one (panel2); Save always writes exactly two rows.
                for (int intTbPage_Zero = 0; intTbPage_Zero < nodeRowList.ChildNodes.Count; intTbPage_Zero++)
                {
                    XmlNode nodeTbPg_CtrlType = nodeRowList.ChildNodes[intTbPage_Zero];

                    // The first control in the splitter panel is expected to be the column's tab
                    // control.
                    ck_TabControl cTbCtrl = intTbPage_Zero == 0 ? lstColumns[intColumn_Zero].spl.panel1.Controls[0] as ck_TabControl : lstColumns[intColumn_Zero].spl.panel2.Controls[0] as ck_TabControl;

                    // The page list is the row's first child; its next sibling, if present, holds
                    // the selected-tab name.
                    XmlNode nodeTbPg_List = nodeTbPg_CtrlType.FirstChild;
                    for (int intType_TabPage = 0; intType_TabPage < nodeTbPg_List.ChildNodes.Count; intType_TabPage ++)
                    {
                        XmlNode nodeTbPg_Type = nodeTbPg_List.ChildNodes[intType_TabPage];

                        // Only the inner text is read, so the element name is ignored. A
                        // non-numeric entry throws here and leaves Load.
                        int intEnum = Convert.ToInt32(nodeTbPg_Type.InnerText);
                        enuTabPages eTabPage_Type = (enuTabPages)intEnum;

                        // getByType returns null for numbers outside lstPages, so such an entry
                        // adds and checks nothing. Example: if the enum runs 0 through 18, an
                        // entry of 25 is skipped while 4 places lstPages[4].
                        ck_TabPage tbPg = ck_TabPage.getByType(eTabPage_Type);
                        if(tbPg != null)
                        {
                            // A WinForms control has only one parent, so adding a page that
                            // already sits in another control moves it; a type listed twice ends
                            // up in the last row that lists it.
                            cTbCtrl.Controls.Add(tbPg);
                            // Remembered as the home control that tbPage_Zoom returns the page to
                            // when it is un-zoomed.
                            tbPg.cTbCtrl_Default = cTbCtrl;
                            // Uses the page-type number as the check-list index, so the feature
                            // list has to be ordered like enuTabPages.
                            chxTbPg.SetItemChecked(intEnum, true);
                        }

                        cTbCtrl.Refresh();

                        lstMissing.Remove(eTabPage_Type);
                    }

                    XmlNode nodeSelected = nodeTbPg_List.NextSibling;
                    if (nodeSelected != null)
                    {
                        // Only stored here; StartUp_SetSelectedTabs compares it with page Text
                        // later.
                        cTbCtrl.Load_TbPage_Selected = nodeSelected.InnerText;
                    }
                }

                // Column_Width is the second child; if the value is not numeric it is ignored and
                // the column keeps its width.
                if (nodeSplitWidth != null)
                {
                    if (gbColumn != null)
                    {
                        try
                        {
                            gbColumn.Width = Convert.ToInt32(nodeSplitWidth.InnerText);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }

// Reached from the end of the column loop or from the retry prompt; makes sure at least one column
// exists even when nothing was loaded.
WrapUp:
            if (lstColumns.Count == 0) new groupboxColumn(200f);
            // Set by any failed parse attempt, so the warning appears whether the user retried
            // successfully or gave up.
            if (blProblem)
            {
                MessageBox.Show("that file could have been damaged with unconventional system shut-down, or error powering down.");
            }
        }
        #endregion

        #region wrap up save
        /// <summary>
        /// Rebuilds the layout file from the live columns and overwrites Filename. Each valid
        /// column becomes Column_N, holding Row_Height from the splitter distance, Column_Width
        /// from the column width, and exactly two rows for the upper and lower tab controls. Each
        /// row lists page-type numbers followed by the selected tab's text.
        /// </summary>
        public static void Save()
        {
            XmlDocument doc = new XmlDocument();
            XmlElement eleRoot = doc.CreateElement("Root");

            XmlElement eleColumnsList = doc.CreateElement("ColumnsList");
            // N in Column_N is the position in lstColumns, so a skipped invalid column leaves a
            // gap (Column_0, Column_2); Load reads columns by position, so the gap does not matter
            // there.
            for (int intColumn_Zero = 0; intColumn_Zero < lstColumns.Count; intColumn_Zero++)
            {
                groupboxColumn gbColumn = lstColumns[intColumn_Zero];
                if (!gbColumn.IAmValid()) continue;
                
                XmlElement eleColumn = doc.CreateElement("Column_" + intColumn_Zero.ToString());

                XmlElement elePanelRowCount = doc.CreateElement("Row_Height");
                // Stores the splitter distance in pixels; Load hands this number to the column
                // constructor.
                elePanelRowCount.InnerText = gbColumn.spl.SplitterDistance.ToString();
                eleColumn.AppendChild(elePanelRowCount);

                XmlElement eleSplitWidth = doc.CreateElement("Column_Width");
                eleSplitWidth.InnerText = gbColumn.Width.ToString();
                eleColumn.AppendChild(eleSplitWidth);

                XmlElement eleRowList = doc.CreateElement("Row_List");

                int intRow_Row_List = 2;
                for (int intRow_Zero = 0; intRow_Zero < intRow_Row_List; intRow_Zero++)
                {
                    XmlElement eleNumOne = doc.CreateElement("Row");
                    ck_TabControl cTbCtrl = null;
                    switch (intRow_Zero)
                    {
                        case 0:
                            cTbCtrl = gbColumn.spl.panel1.Controls[0] as ck_TabControl;
                            break;
                        case 1:
                            cTbCtrl = gbColumn.spl.panel2.Controls[0] as ck_TabControl;
                            break;
                    }

                    XmlElement eleTbPg_List = doc.CreateElement("TbPg_List");
                    if (cTbCtrl != null)
                    {
                        // Pages are written in TabPages order, so Load restores the tab order.
                        for (int intPage_Zero = 0; intPage_Zero < cTbCtrl.TabCount; intPage_Zero++)
                        {
                            ck_TabPage tbPg = cTbCtrl.TabPages[intPage_Zero] as ck_TabPage;

                            //well.. gotta look extra - no more editors opening on load..
                            if (tbPg.pnlEditor != null) continue;

                            // eType is the page's index in lstPages, so the number written is the
                            // one getByType resolves on load.
                            enuTabPages eTabPage_Type = tbPg.eType;
                            int intEnum = (int)eTabPage_Type;
                            // The colon makes a prefixed element name; Load reads entries only by
                            // position and inner text.
                            XmlElement eleTbPg_Type = doc.CreateElement("tbPg_Type:"+eTabPage_Type.ToString());
                            eleTbPg_Type.InnerText = intEnum.ToString();
                            eleTbPg_List.AppendChild(eleTbPg_Type);
                        }
                    }
                    eleNumOne.AppendChild(eleTbPg_List);

                    XmlElement eleTbSelected = doc.CreateElement("tbSelected");
                    // For pages from lstPages, Text equals the enum name, and
                    // StartUp_SetSelectedTabs matches this name after the next Load; an empty
                    // string matches no page.
                    eleTbSelected.InnerText = cTbCtrl.SelectedTab != null ? cTbCtrl.SelectedTab.Text : "";
                    eleNumOne.AppendChild(eleTbSelected);

                    eleRowList.AppendChild(eleNumOne);
                }

                eleColumn.AppendChild(eleRowList);
                eleColumnsList.AppendChild(eleColumn);
            }
            eleRoot.AppendChild(eleColumnsList);

            doc.AppendChild(eleRoot);

            doc.Save(classTabPageManager.Filename);
        }

        #endregion

        #region startup_SetSelectedTab
        /// <summary>
        /// Applies the names stored by Load: in every registered tab control, the first page whose
        /// Text equals Load_TbPage_Selected becomes selected. A control whose stored name is null
        /// matches nothing.
        /// </summary>
        public static void StartUp_SetSelectedTabs()
        {
            for (int intControl_Zero = 0; intControl_Zero < ck_TabControl.lstControls.Count; intControl_Zero++)
            {
                ck_TabControl cTbCtrl = ck_TabControl.lstControls[intControl_Zero];
                for (int intPage_Zero = 0; intPage_Zero < cTbCtrl.Controls.Count; intPage_Zero++)
                {
                    try
                    {
                        // A child that is not a ck_TabPage gives null; the resulting exception is
                        // swallowed and the scan moves to the next child.
                        ck_TabPage tbPg = cTbCtrl.Controls[intPage_Zero] as ck_TabPage;
                        if (tbPg.Text == cTbCtrl.Load_TbPage_Selected)
                        {
                            // Calls ck_TabPage's own BringToFront, which selects the tab in its
                            // parent instead of changing z-order.
                            tbPg.BringToFront();
                            break;
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }
        #endregion

        #endregion public methods

        #region Jan 13, 2017 notesInfo.update has set readerinfo to conventional novel - so, a bunch of tabPage_Notes notes are getting loaded, and not getting discarded when tabs are disposed
        #region left prn

        /// <summary>
        /// Editor of the polish table group; Dispose_NotesTabPages keeps pages that hold this
        /// editor.
        /// </summary>
        private static panelEditor pnlPolishTableEditor
        {
            get { return groupboxPolishTable.pnlEditor; }
        }

        /// <summary>
        /// Discards editor pages. In every column, each page of the upper and lower tab control
        /// that holds a live editor is disposed, except pages whose editor is the project recall
        /// editor or the polish table editor. The loaded note is ended with die before its page is
        /// disposed.
        /// </summary>
        public static void Dispose_NotesTabPages()
        {
            for (int intColumn_Zero = 0; intColumn_Zero < lstColumns.Count; intColumn_Zero++)
            {
                groupboxColumn gbColumn = lstColumns[intColumn_Zero];

                List<ck_TabPage> lstRemove = new List<ck_TabPage>();
                ck_TabPage tbPgRemove = null;

                for (int intPanel = 0; intPanel < 2; intPanel++)
                {
                    Panel pnlContainer = intPanel == 0 ? gbColumn.spl.panel1 : gbColumn.spl.panel2;
                    // An empty panel has no tab control and is skipped.
                    if (pnlContainer.Controls.Count > 0)
                    {
                        ck_TabControl cTbCtrl = pnlContainer.Controls[0] as ck_TabControl;
                        // Walks backwards because disposing a page removes it from Controls; going
                        // down keeps the remaining indices valid. Example: with pages 0 to 3,
                        // disposing 3 and then 2 leaves 0 and 1 at their indexes.
                        for (int intPg = cTbCtrl.Controls.Count - 1; intPg >= 0; intPg--)
                        {
                            // Pages are kept by default, so a failed check, such as a child that
                            // is not a ck_TabPage, leaves the page in place.
                            bool blKeep = true;
                            try
                            {
                                tbPgRemove = cTbCtrl.Controls[intPg] as ck_TabPage;

                                if (tbPgRemove.pnlEditor != null
                                    && !tbPgRemove.pnlEditor.IsDisposed
                                    && tbPgRemove.pnlEditor != panelEditor.pnlEd_ProjectRecall
                                    && tbPgRemove.pnlEditor != pnlPolishTableEditor
                                    )
                                {
                                    blKeep = false;
                                }
                            }
                            catch (Exception)
                            {
                            }

                            if (!blKeep && tbPgRemove != null)
                            {
                                if (tbPgRemove.pnlEditor != null && !tbPgRemove.pnlEditor.IsDisposed)
                                {
                                    // Ends the note's loaded state before the page that shows it
                                    // is disposed.
                                    tbPgRemove.pnlEditor.cNoteLoaded.die();
                                    tbPgRemove.Dispose();

                                    tbPgRemove = null;
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #endregion Jan 13, 2017 notesInfo.update has set readerinfo to conventional novel - so, a bunch of tabPage_Notes notes are getting loaded, and not getting discarded when tabs are disposed

        #region xml_notesInfo
        /// <summary>
        /// Tab control used for every column row and also for the hidden mover and zoom controls.
        /// Each instance joins the static lstControls. Static fields hold the drag state (mover,
        /// grab offset, last mouse point, origin control and index) and the zoomed page, so only
        /// one drag and one zoom can exist at a time.
        /// </summary>
        public class ck_TabControl : TabControl
        {
            #region public properties
            public static enuUserType eUserType
            {
                get { return formWordinator.eUserType; }
            }

            /// <summary>
            /// Shared event controller from the main form; the constructor registers its move
            /// ticket with it.
            /// </summary>
            public classEventController cEventController
            {
                get { return formWordinator.cEventController; }
            }

            /// <summary>
            /// The column list kept by groupboxColumn; Release inserts and removes columns here.
            /// </summary>
            public static List<groupboxColumn> lstColumns
            {
                get { return groupboxColumn.lstColumns; }
            }
            
            /// <summary>
            /// Every ck_TabControl constructed, including the mover and the zoom control; the
            /// constructor adds entries and this class removes none.
            /// </summary>
            public static List<ck_TabControl> lstControls
            {
                get { return _lstControls; }
            }
            static List<ck_TabControl> _lstControls = new List<ck_TabControl>();

            #region (formWordinator.instance)
            static formWordinator frmWordinator
            {
                get { return formWordinator.instance; }
            }
            #endregion

            #region Holding
            /// <summary>
            /// True while the mover holds a page, from Hold until the page leaves it; the tick and
            /// the ptGrab setter depend on it.
            /// </summary>
            static bool Holding
            {
                get
                {
                    if (tbMover == null) return false;

                    return tbMover.Controls.Count > 0;
                }
            }
            #endregion

            #region tbCtrl_UnderMouse
            /// <summary>
            /// Finds the visible tab control whose screen rectangle contains the cursor, skipping
            /// tbIgnore and the mover. The comparisons are strict, so a cursor on a border pixel
            /// does not count as inside. With no hit, the first registered control is returned;
            /// null comes back only when no control is registered. The ref argument is not changed.
            /// </summary>
            public static ck_TabControl tbCtrl_UnderMouse(ref ck_TabControl tbIgnore)
            {
                if (lstControls.Count == 0) return null;

                Point pt = System.Windows.Forms.Control.MousePosition;
                Point ptZero = new Point(0, 0);

                for (int intControl_Zero = 0; intControl_Zero < lstControls.Count; intControl_Zero++)
                {
                    ck_TabControl tbCtrl = lstControls[intControl_Zero];
                    if (tbCtrl != tbIgnore && tbCtrl != tbMover && tbCtrl.Visible)
                    {
                        // PointToScreen of the origin gives the control's top-left in screen
                        // coordinates, the same space as MousePosition. Example: a 300x200 control
                        // at screen (100,50) accepts cursor X 101 to 399 and Y 51 to 249.
                        Rectangle rec = new Rectangle(tbCtrl.PointToScreen(ptZero), tbCtrl.Size);

                        if (pt.X > rec.Left && pt.X < rec.Right)
                            if (pt.Y > rec.Top && pt.Y < rec.Bottom)
                                return tbCtrl;
                    }
                }

                return lstControls[0];
            }
            #endregion tbCtrl_UnderMouse

            #region tbMover
            /// <summary>
            /// Created on first access, hidden and placed on the main form; the constructor also
            /// adds it to lstControls. Hold moves dragged pages into it.
            /// </summary>
            static ck_TabControl tbMover
            {
                get
                {
                    if (_tbMover == null)
                    {
                        _tbMover = new ck_TabControl();
                        _tbMover.Hide();
                        formWordinator.instance.Controls.Add(_tbMover);
                    }
                    return _tbMover;
                }
            } static ck_TabControl _tbMover = null;
            #endregion

            #region ptMouse
            public static Point ptMouse
            {
                get { return _ptMouse; }
                set { _ptMouse = value; }
            } static Point _ptMouse = new Point();
            #endregion

            #region ptGrab
            /// <summary>
            /// Offset of the cursor inside the control where the drag began; the tick subtracts it
            /// so the mover keeps that offset under the cursor.
            /// </summary>
            public static Point ptGrab
            {
                get { return _ptGrab; }
                set
                {
                    // Ignored during a drag so the offset cannot change mid-move.
                    if (Holding) return;

                    _ptGrab = value;
                }
            } static Point _ptGrab = new Point();
            #endregion

            static Point ptZero = new Point(0, 0);

            #region IAmMover
            public bool IAmMover
            {
                get { return this == tbMover; }
            }
            #endregion

            #region Load_TbPage_Selected
            /// <summary>
            /// Name of the tab to select; Load sets it and StartUp_SetSelectedTabs applies it.
            /// </summary>
            public string Load_TbPage_Selected
            {
                get { return _Load_TbPage_Selected; }
                set { _Load_TbPage_Selected = value; }
            } string _Load_TbPage_Selected = null;
            #endregion
            #endregion public properties

            #region architecture - enable the controlling tabControl to recognize itself among the other tabControls
            /// <summary>
            /// Each construction registers the control, sets an 8-point Arial font and wires the
            /// mouse and selection handlers. cEventTicket_Move is static, so every construction
            /// replaces the ticket; Hold and the tick reschedule whichever ticket was created last.
            /// </summary>
            public ck_TabControl()
            {
                Font = new Font("Arial", 8);
                _lstControls.Add(this);

                classEventController ec = cEventController;
                cEventTicket_Move = new classEventController.classEventTicket(ref ec, "tagPageManager_MoveMove");
                cEventTicket_Move.Milliseconds_ConditionTestDelay = 100;
                cEventTicket_Move.eventHandler = TmrMove_Move_Tick;

                MouseDown   += new MouseEventHandler(Ck_TabControl_MouseDown);
                MouseUp     += new MouseEventHandler(Ck_TabControl_MouseUp);
                MouseMove   += new MouseEventHandler(Ck_TabControl_MouseMove);
                MouseDoubleClick += new MouseEventHandler(Ck_TabControl_MouseDoubleClick);

                SelectedIndexChanged += new EventHandler(Ck_TabControl_SelectedIndexChanged);
                //switched focus to newly selected tabPage
                VisibleChanged += new EventHandler(Ck_TabControl_VisibleChanged);
            }
            #endregion project_architecture
            
            #region tbPage_Zoom
            /// <summary>
            /// The zoomed page is shown alone in tbZoom, which fills the main form. Setting a new
            /// value first returns the old page to its home control (cTbCtrl_Default), or to the
            /// first column's upper tab control if it has none. The new page's current parent then
            /// becomes its home and the page moves into tbZoom. Setting null only returns the old
            /// page and hides tbZoom; setting the current value does nothing.
            /// </summary>
            public static ck_TabPage tbPage_Zoom
            {
                get { return _tbPage_Zoom; }
                set
                {
                    if (_tbPage_Zoom != value)
                    {
                        if (tbPage_Zoom != null)
                        {
                            if (_tbPage_Zoom.cTbCtrl_Default != null) _tbPage_Zoom.cTbCtrl_Default.Controls.Add(_tbPage_Zoom);
                            else
                            {
                                lstColumns[0].tbCtrl_Panel1.Controls.Add(_tbPage_Zoom);
                            }
                        }

                        _tbPage_Zoom = value;

                        if (tbPage_Zoom != null)
                        {
                            // Records where the page came from, so the next change of tbPage_Zoom
                            // can put it back there.
                            if (tbPage_Zoom.Parent != null) tbPage_Zoom.cTbCtrl_Default = tbPage_Zoom.Parent as ck_TabControl;
                            tbZoom.Controls.Add(tbPage_Zoom);
                            tbPage_Zoom.Show(); // Mono leaves the page hidden in its new tab control
                            if (tbPage_Zoom.cTbCtrl_Default?.SelectedTab != null) tbPage_Zoom.cTbCtrl_Default.SelectedTab.Show(); // Mono leaves the page that takes its place hidden
                        }

                        // tbZoom is visible only while a page is zoomed, and it is brought in
                        // front of the columns.
                        tbZoom.Visible = tbPage_Zoom != null;
                        tbZoom.BringToFront();
                    }
                }
            } static ck_TabPage _tbPage_Zoom = null;
            #endregion

            #region tbZoom
            /// <summary>
            /// Created lazily like the mover: hidden, added to the main form and docked to fill it.
            /// </summary>
            static ck_TabControl tbZoom
            {
                get
                {
                    if (_tbZoom == null)
                    {
                        _tbZoom = new ck_TabControl();
                        _tbZoom.Hide();
                        formWordinator.instance.Controls.Add(_tbZoom);

                        _tbZoom.Dock = DockStyle.Fill;
                    }

                    return _tbZoom;
                }
            } static ck_TabControl _tbZoom = null;
            #endregion

            #region event handlers
            /// <summary>
            /// Double-clicking toggles zoom: the zoomed tab is un-zoomed, and any other selected
            /// tab is zoomed. The cast expects SelectedTab to be a ck_TabPage.
            /// </summary>
            void Ck_TabControl_MouseDoubleClick(object sender, MouseEventArgs e)
            {
                if ((object)SelectedTab == (object)tbPage_Zoom)
                {
                    tbPage_Zoom = null;
                }
                else
                {
                    tbPage_Zoom = (ck_TabPage)SelectedTab;
                }
            }

            #region SelectedIndexChanged
            /// <summary>
            /// Moves keyboard focus into the editor's text box when the newly selected page's first
            /// control is a panelEditor; other pages and any failure are ignored.
            /// </summary>
            void Ck_TabControl_SelectedIndexChanged(object sender, EventArgs e)
            {
                if (SelectedTab != null)
                {
                    try
                    {
                        panelEditor pnlEd = SelectedTab.Controls[0] as panelEditor;
                        if (pnlEd != null)
                        {
                            pnlEd.rtx.Focus();
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            #endregion

            #region VisibleChanged
            void Ck_TabControl_VisibleChanged(object sender, EventArgs e)
            {
                if (IAmMover)
                {
                    if (!Visible)
                    {
                        if (Controls.Count > 0)
                        {
                        }
                    }
                }
            }
            #endregion

            #region debugText
            static string debugText
            {
                get
                {
                    string strText = "ptMouse : " + ptMouse.X.ToString() + ", " + ptMouse.Y.ToString()
                        + " (" + (Holding ? "Holding" : "Idle")
                        + ") "
                        + "ptGrab: " + ptGrab.X.ToString() + ", "+ ptGrab.Y.ToString()
                        ;

                    return strText;
                }
            }
            #endregion

            #region TmrMove_Move_Tick
            /// <summary>
            /// Event ticket that runs TmrMove_Move_Tick; Hold schedules it, and the tick
            /// reschedules it while the left button is held.
            /// </summary>
            static classEventController.classEventTicket cEventTicket_Move = null;

            #region method event handlers tbMove_MoveEvent
            /// <summary>
            /// One step of a drag: moves the mover so the grab offset stays under the cursor. If
            /// the left button is no longer the one pressed, the mover is released; otherwise the
            /// trash-bin highlight is updated and the ticket is rescheduled. Returns at once if the
            /// mover holds nothing.
            /// </summary>
            static void TmrMove_Move_Tick(object sender, EventArgs e)
            {
                if (!Holding) return;       // let go already : the release came to the mover itself
                Point ptM = System.Windows.Forms.Control.MousePosition;
                
                // The form's client origin in screen coordinates; the mover is a child of the
                // form, so its Location is in client coordinates.
                Point ptZero = frmWordinator.PointToScreen(new Point());

                // Example: cursor at screen (500,300), client origin at (100,50) and grab offset
                // (20,10) give a mover location of (380,240).
                Point pt = new Point(ptM.X - ptZero.X - ptGrab.X, ptM.Y - ptZero.Y - ptGrab.Y);

                tbMover.Location = pt;
                tbMover.Show();

                tbMover.BringToFront();

                //let go?
                if (System.Windows.Forms.Control.MouseButtons != MouseButtons.Left)
                {
                    // Called on the mover itself, so Release's IAmMover check passes.
                    tbMover.Release();
                }
                else
                {
                    groupboxColumn gbColumn = grbCol_Edge_UnderMouse(ptM);
                    // Lights the trash bin while the cursor is inside its screen rectangle;
                    // Release applies the same test to decide on discarding.
                    picturebox_TrashBin.Highlight = Math3.classMath3.PointIsInsideARectangle(ptM, picturebox_TrashBin.recToScreen);

                    if (System.Windows.Forms.Control.MouseButtons == MouseButtons.Left) cEventTicket_Move.Reschedule();
                }
            }
            #endregion method event handlers
            #endregion TmrMove_Move_Tick

            #region method tbMover_MoveEvent
            /// <summary>
            /// The tab control the dragged page came from, and its tab index there, used to put the
            /// page back when Release refuses to open a new column.
            /// </summary>
            static ck_TabControl tbCtrl_Hold = null;
            static int intIndex_Hold = 0;
            /// <summary>
            /// Position of the source column when Hold removed it for being empty; read only when
            /// that column has to be restored.
            /// </summary>
            static int intColumn_Hold = 0;

            /// <summary>
            /// Starts a drag: the page moves into the mover, which is sized and placed over the
            /// source tab control, and the move ticket is scheduled. If that leaves the source
            /// control empty, the layout is refitted. When the whole column has no pages left, it
            /// is taken out of lstColumns and hidden, and its index is kept in intColumn_Hold. A
            /// page without a ck_TabControl parent is not moved.
            /// </summary>
            static void Hold(ref ck_TabPage tbPg_Hold)
            {
                Point pt = System.Windows.Forms.Control.MousePosition;
                ck_TabControl tbCtrl = tbPg_Hold.Parent as ck_TabControl;

                if (tbCtrl != null)
                {
                    // The source control's Tag is expected to be its column; when it is not, only
                    // a refit is done.
                    groupboxColumn gbColumn = tbCtrl.Tag as groupboxColumn;

                    Point ptZero = tbCtrl.PointToScreen(new Point());
                    tbMover.Size = tbCtrl.Size;
                    // Places the mover over the source control, using the form's Left and Top as
                    // the origin.
                    tbMover.Location = new Point(ptZero.X - frmWordinator.Left, ptZero.Y - frmWordinator.Top);
                    tbCtrl_Hold = tbCtrl;
                    // Read before the page leaves, because IndexOf would return -1 afterward.
                    intIndex_Hold = tbCtrl.TabPages.IndexOf(tbPg_Hold);
                    tbMover.Controls.Add(tbPg_Hold);
                    if (tbCtrl.SelectedTab != null) tbCtrl.SelectedTab.Show(); // Mono leaves the page that takes its place hidden

                    tbMover.Show();
                    tbMover.BringToFront();

                    cEventTicket_Move.Reschedule();

                    if (tbCtrl.Controls.Count == 0)
                    {
                        if (gbColumn == null)
                        {
                            groupboxColumn.refitColumns();
                            formWordinator.instance.placeObjects();
                        }
                        else
                        {
                            if (gbColumn.MyPanelsAreEmpty())
                            {
                                // Saved so Release can reinsert the column at its old position.
                                intColumn_Hold = lstColumns.IndexOf(gbColumn);
                                lstColumns.Remove(gbColumn);
                                groupboxColumn.refitColumns();
                                formWordinator.instance.placeObjects();

                                gbColumn.Hide();
                            }
                        }
                    }
                }

                // Draws the trash bin as a drop target; the wrap-up in Release hides it again.
                picturebox_TrashBin.Draw();
            }
            #endregion method tbMover_MoveEvent

            #region method tbMover_Release
            public static picturebox_TrashBin picTrashBin
            {
                get { return picturebox_TrashBin.instance; }
            }

            /// <summary>
            /// Ends a drag by trying three drop targets in turn and stopping at the first that
            /// handles the page. First the trash bin under the cursor, then a column edge or the
            /// form's left margin (which opens a new column), then the tab control under the
            /// cursor. A failure inside one stage is swallowed and the next stage is tried. Every
            /// exit passes WrapUp.
            /// </summary>
            private void Release()
            {
                #region if not yet released
                // Only the mover holds a dragged page, so a call on any other control does
                // nothing.
                if (!IAmMover) return;
                #endregion if not yet released

                #region domain descriptors
                Point pt = System.Windows.Forms.Control.MousePosition;
                ck_TabControl tbCtrl = this;
                #endregion domain descriptors
                try
                {
                    if (Math3.classMath3.PointIsInsideARectangle(pt, picturebox_TrashBin.recToScreen))
                    {
                        // Drains the mover; each page is removed from it before it is handled.
                        while(Controls.Count > 0)
                        {
                            ck_TabPage tbPg = Controls[0] as ck_TabPage;
                            Controls.Remove(tbPg);

                            // A feature page sits at its type's index in lstPages, and that index
                            // is also its check-list index. Dropping a feature page in the trash
                            // only unchecks it, so it can be brought back from the options.
                            int intIndex = ck_TabPage.lstPages.IndexOf(tbPg);
                            if (intIndex >= 0 && intIndex < chxTbPg.Items.Count)
                            {
                                chxTbPg.SetItemChecked(intIndex, false);
                                // Hides the mover; the removed page stays in lstPages and is not
                                // disposed here.
                                Hide();

                                Message.Send("bring back the "+ ((enuTabPages)intIndex).ToString() + " feature using F1 - Options - Features ");
                                continue;
                            }

                            // A page outside lstPages that holds an editor: editing is quit, the
                            // page is hidden and dropped from classNotesInfo.lstTbPages, and the
                            // file explorer buttons are rebuilt.
                            if (tbPg.pnlEditor != null)
                            {
#region in a perfect world..
                                tbPg.pnlEditor.cNoteLoaded.Edit_Quit();
#endregion in a perfect world..
                                tbPg.Hide();
                                classNotesInfo.lstTbPages.Remove(tbPg);
                                this.Hide();
                                if (panelFileExplorer.panelSPFileExplorer.instance != null) panelFileExplorer.panelSPFileExplorer.instance.Buttons_Rebuild();
                                continue;
                            }
                        }

                        goto WrapUp;
                    }
                }
                catch (Exception)
                {
                }

                #region inspect the area above the column..
                // A drop within 5 pixels of the form's left client edge, or further left, asks for
                // a new first column.
                Point ptRightColumnEdge = new Point();
                Point ptRightColumnEdgeScreen = new Point();
                bool blColumnGrabNew = false;
                try
                {
                    ptRightColumnEdge = frmWordinator.PointToScreen(new Point());
                    ptRightColumnEdgeScreen = new Point(pt.X - ptRightColumnEdge.X, pt.Y - ptRightColumnEdge.Y);
                    blColumnGrabNew = ptRightColumnEdgeScreen.X < 5;
                }
                catch (Exception)
                {
                }
                groupboxColumn gbCol_Edge = null;
                try
                {
                    gbCol_Edge = grbCol_Edge_UnderMouse(pt);
                }
                catch (Exception)
                {
                }
                // A drop on a column edge or on the left margin opens a new column that takes the
                // page.
                if (gbCol_Edge != null || blColumnGrabNew)
                {
                    try
                    {
                        // -1 stands for the left margin, so inserting at intColumn + 1 puts the
                        // new column first; otherwise it goes right after the column whose edge
                        // was hit.
                        int intColumn = blColumnGrabNew ? -1 : lstColumns.IndexOf(gbCol_Edge);

                        // The new column is taken out of lstColumns at once, so it can be inserted
                        // at the chosen position or discarded if there is no room.
                        groupboxColumn colPopOut = new groupboxColumn(0.5f);
                        lstColumns.Remove(colPopOut);

                        // The column to split is the one whose edge was hit, or the first column
                        // for the left margin.
                        groupboxColumn colSource = lstColumns[intColumn >= 0 ? intColumn : 0];
                        int intTrueHalfWidth = colSource.Width / 2;
                        // After halving, the source must stay at least groupboxColumn.intWidth_Min
                        // wide; otherwise the new column is disposed and the page goes back to
                        // where it came from. Example: a 500-pixel column splits into two of 250
                        // only if the minimum is 250 or less.
                        if (intTrueHalfWidth < groupboxColumn.intWidth_Min)
                        {
                            colPopOut.Hide();
                            colPopOut.Dispose();

                            groupboxMessages.Message("not enough room to put one there - try somewhere else");
                            // Reinserts the page at its recorded tab index in its original control
                            // and selects it.
                            tbCtrl_Hold.TabPages.Insert(intIndex_Hold, TabPages[0]);     // the page goes back where it was
                            tbCtrl_Hold.SelectedIndex = intIndex_Hold;
                            tbCtrl_Hold.SelectedTab.Show(); // Mono leaves the page hidden in its new tab control
                            // If Hold had removed the original, now-empty column, it is reinserted
                            // at intColumn_Hold and the layout is refitted.
                            if (!lstColumns.Contains(tbCtrl_Hold.Tag as groupboxColumn))
                            {
                                lstColumns.Insert(intColumn_Hold, (groupboxColumn)tbCtrl_Hold.Tag);     // the column the page had left empty comes back with it
                                groupboxColumn.refitColumns();
                            }
                            goto WrapUp;
                        }

                        lstColumns.Insert(intColumn + 1, colPopOut);

                        // Both halves get the same width, so an odd width loses one pixel.
                        // Example: 601 gives two columns of 300.
                        colPopOut.Width = colSource.Width = intTrueHalfWidth;

                        ck_TabControl tbCtrl_Out = colPopOut.tbCtrl_Panel1;
                        if(TabPages.Count > 0)
                        {
                            ck_TabPage tbPgMove = (ck_TabPage)TabPages[0];
                            tbCtrl_Out.Controls.Add(tbPgMove);
                            tbPgMove.Show(); // Mono leaves the page hidden in its new tab control

                            this.Hide();

                            groupboxColumn.refitColumns();
                            formWordinator.instance.placeObjects();
                        }

                        goto WrapUp;
                    }
                    catch (Exception)
                    {
                    }
                }
                #endregion inspect the area above the column..

                #region inspect under the mouse for other tabControls
                try
                {
                    // this is passed as the control to ignore, so the target is another visible
                    // tab control under the cursor, or the first registered control when none is
                    // under it.
                    ck_TabControl tbCtrl_New = ck_TabControl.tbCtrl_UnderMouse(ref tbCtrl);
                    if (tbCtrl_New != null)
                    {
                        if (tbCtrl_New != this)
                        {
                            Point ptNewTabCtrlFrame = tbCtrl_New.PointToScreen(new Point());
                            // Cursor position relative to the target control, in the same client
                            // coordinates as its tab header rectangles.
                            Point ptNewTabCtrlMouse = new Point(pt.X - ptNewTabCtrlFrame.X, pt.Y - ptNewTabCtrlFrame.Y);

                            if (TabPages.Count > 0)
                            {
                                ck_TabPage[] lstTbPgs = tbCtrl_New.TabPages.Cast<ck_TabPage>().ToArray();
                                ck_TabPage tbPgMove = (ck_TabPage)TabPages[0];

                                for (int intTbPage_Zero = 0; intTbPage_Zero < lstTbPgs.Length; intTbPage_Zero++)
                                {
                                    // Finds the first tab header that starts right of the cursor
                                    // and inserts one place before it, never below 0. Example:
                                    // headers at X 0, 80 and 160 with the cursor at 100; index 2
                                    // is the first beyond the cursor, so the page goes to index 1.
                                    if (tbCtrl_New.GetTabRect(intTbPage_Zero).X > ptNewTabCtrlMouse.X)
                                    {
                                        int intIndex = intTbPage_Zero - 1;
                                        if (intIndex < 0) intIndex = 0;
                                        tbCtrl_New.TabPages.Insert(intIndex, tbPgMove);

                                        this.Hide();
                                        goto WrapUp;
                                    }
                                }

                                // No header starts right of the cursor, so the page is added at
                                // the end.
                                tbCtrl_New.Controls.Add(tbPgMove);
                                this.Hide();

                                goto WrapUp;
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
                #endregion inspect under the mouse for other tabControls

                #region cleanup
                // Common exit for all stages: clears the grab-area highlight, hides the trash bin
                // and hides the mover.
                WrapUp:
                groupboxColumn.GrabArea_UnPaint();
                    picTrashBin.Hide();
                Hide();
                #endregion cleanup
            }
            #endregion method tbMover_Release

            #region method tbMover_Release
            static groupboxColumn grbCol_Edge_UnderMouse()
            {
                Point pt = System.Windows.Forms.Control.MousePosition;
                return grbCol_Edge_UnderMouse(pt);
            }

            /// <summary>
            /// Returns the first column whose edge, as judged by MouseOverEdge, is under the given
            /// screen point, or null when there is none.
            /// </summary>
            static groupboxColumn grbCol_Edge_UnderMouse(Point ptMouse)
            {
                for (int intColumn = 0; intColumn < lstColumns.Count; intColumn++)
                {
                    groupboxColumn grbColumn = lstColumns[intColumn];
                    if (grbColumn.MouseOverEdge(ptMouse))
                    {
                        return grbColumn;
                    }
                }

                return null;
            }
            #endregion method tbMover_Release

            #region event handlers module
            #region Ck_TabControl_MouseMove
            /// <summary>
            /// Begins a drag on an ordinary tab control while no drag is in progress. With the left
            /// button down, once the cursor has moved more than 3 pixels on either axis from the
            /// last recorded point, the grab offset is set and the selected page is held. ptMouse
            /// is updated on every move. If a page is zoomed, the first such move un-zooms it
            /// instead of starting a drag.
            /// </summary>
            void Ck_TabControl_MouseMove(object sender, MouseEventArgs e)
            {
                if (!IAmMover)
                {
                    if (tbMover == null || !tbMover.Visible)
                    {
                        Point pt = new Point(e.X, e.Y);
                        // Example: with ptMouse at (10,10), a move to (14,11) differs by 4 in X,
                        // which is over 3, so the drag starts; a move to (12,12) does not.
                        int intMove_Distance = 3;
                        if (System.Windows.Forms.Control.MouseButtons == MouseButtons.Left)
                        {
                            if (Math.Abs(pt.X - ptMouse.X) > intMove_Distance || Math.Abs(pt.Y - ptMouse.Y) > intMove_Distance)
                            {
                                if (tbPage_Zoom != null)
                                {
                                    tbPage_Zoom = null;
                                    return;
                                }

                                // Uses the previous point, in this control's client coordinates,
                                // as the offset the tick keeps under the cursor.
                                ptGrab = ptMouse;

                                ck_TabPage tbPg_AnchorHold = (ck_TabPage)SelectedTab;
                                if (tbPg_AnchorHold != null) Hold(ref tbPg_AnchorHold);
                            }
                        }

                        ptMouse = pt;
                    }
                }
                else
                {
                }
            }
            #endregion Ck_TabControl_MouseMove

            #region Ck_TabControl_MouseUp
            /// <summary>
            /// A button release over the mover ends the drag here; elsewhere the tick notices that
            /// the button was released.
            /// </summary>
            void Ck_TabControl_MouseUp(object sender, MouseEventArgs e)
            {
                if (IAmMover)
                {
                    Release();
                }
            }
            #endregion Ck_TabControl_MouseUp

            #region Ck_TabControl_MouseDown
            void Ck_TabControl_MouseDown(object sender, MouseEventArgs e)
            {
            }
            #endregion Ck_TabControl_MouseDown
            #endregion event handlers module
            #endregion event handlers

            public int Index 
            {
                get { return lstControls.IndexOf(this); }
            }
        }
        #endregion xml_notesInfo
    
        /// <summary>
        /// Tab page that is either a feature page, created once per enuTabPages value in lstPages,
        /// or a page carrying an editor panel. Each page creates its own classTabPage_Address and
        /// can remember a home tab control for zoom.
        /// </summary>
        public class ck_TabPage: TabPage
        {
            ck_TabControl cTabControl
            {
                get { return Parent as ck_TabControl; }
            }

            /// <summary>
            /// Climbs from the parent until the current control's grandparent is the topmost
            /// ancestor, then returns that control if it is a groupboxColumn and null otherwise.
            /// The page must have a parent, because the loop reads Parent.Parent at once.
            /// </summary>
            public groupboxColumn grbColumn
            {
                get 
                {
                    Control c = Parent;
                    while (c.Parent != null && c.Parent.Parent != null && c.Parent.Parent.Parent != null)
                    {
                        c = c.Parent;
                    }

                    groupboxColumn column;
                    try
                    {
                        // as never throws, so an ancestor that is not a column simply yields null.
                        column = c as groupboxColumn;
                        return column;
                    }
                    catch (Exception)
                    {
                    }
                    
                    return null;
                }
            }

            /// <summary>
            /// Moves the cursor to 5 pixels inside the right edge of the page's column, at half
            /// this page's height measured from the column's top; does nothing when no column is
            /// found.
            /// </summary>
            public void FindMouse()
            {
                groupboxColumn gbColumn = grbColumn;
                if (gbColumn != null)
                {
                    Point pt = grbColumn.PointToScreen(new Point(gbColumn.Width - 5, Height/2));
                    Cursor.Position = pt;
                }
            }

            /// <summary>
            /// Home tab control: Load and zooming set it, and un-zooming reads it.
            /// </summary>
            public ck_TabControl cTbCtrl_Default
            {
                get { return _cTbCtrl_Default; }
                set { _cTbCtrl_Default = value; }
            }
            ck_TabControl _cTbCtrl_Default = null;

            public classTabPage_Address Addr 
            {
                get { return cAddr; }
            }
            classTabPage_Address cAddr = null;

            /// <summary>
            /// Editor panel shown by this page, if any; Save skips pages that have one, and
            /// Dispose_NotesTabPages discards them.
            /// </summary>
            public panelEditor pnlEditor 
            {
                get { return _pnlEditor; }
                set { _pnlEditor = value; }
            }
            
            panelEditor _pnlEditor = null;

            public ck_TabPage()
            {
                //not sure about this parametrized setting of the address' creator..
                ck_TabPage tbPg = this;
                cAddr = new classTabPage_Address(ref tbPg);
            }

            /// <summary>
            /// Hides Control.BringToFront and selects this page in its parent tab control instead
            /// of changing z-order. Because it is new rather than override, it runs only when
            /// called through a ck_TabPage reference.
            /// </summary>
            public new void BringToFront()
            {
                if (cTabControl != null)
                {
                    cTabControl.SelectedTab = this;
                }
            }

            #region Index
            /// <summary>
            /// Position in lstPages, or -1 for pages not created there.
            /// </summary>
            public int Index
            {
                get { return lstPages.IndexOf(this); }
            }
            #endregion Index

            #region eType
            /// <summary>
            /// The feature type is derived from the page's position, so it is meaningful only for
            /// pages in lstPages; any other page gives an enuTabPages value of -1.
            /// </summary>
            public enuTabPages eType
            {
                get { return (enuTabPages)Index; }
            }
            #endregion eType

            #region getByType
            /// <summary>
            /// Lookup by type number with a range check; out-of-range values return null instead of
            /// throwing.
            /// </summary>
            public static ck_TabPage getByType(enuTabPages eTabPage_Requested)
            {
                int intType = (int)eTabPage_Requested;
                if (intType >= 0 && intType < lstPages.Count) return lstPages[intType];

                return null;
            }
            #endregion getByType

            #region lstPages
            /// <summary>
            /// Built once, on first access: one page per enuTabPages name, created in order 0 to
            /// count-1 so each page's index equals its type value. Text and Name are set to the
            /// type name, which Save writes as the selected tab and StartUp_SetSelectedTabs
            /// matches.
            /// </summary>
            public static List<ck_TabPage> lstPages
            {
                get
                {
                    if (_lstPages == null)
                    {
                        _lstPages = new List<ck_TabPage>();

                        int intCount_TabPage = Enum.GetNames(typeof(enuTabPages)).Length;
                        _lstPages.Clear();
                        for (int intType = 0; intType < intCount_TabPage; intType++)
                        {
                            enuTabPages eTabPage_Type = (enuTabPages)intType;
                            ck_TabPage tb = new ck_TabPage();
                            tb.Text = tb.Name = eTabPage_Type.ToString();

                            _lstPages.Add(tb);
                        }
                    }
                    return _lstPages;
                }
            }
            static List<ck_TabPage> _lstPages;
            #endregion lstPages

            #region tbPg_File_Explorer
            /// <summary>
            /// Each named accessor in this group returns the feature page at its type's index, or
            /// null if the list is shorter.
            /// </summary>
            public static ck_TabPage tbPg_File_Explorer
            {
                get
                {
                    int intPage_Main = (int)enuTabPages.File_Explorer;

                    if (intPage_Main >= 0 && intPage_Main < lstPages.Count) return lstPages[intPage_Main];

                    return null;
                }
            }
            #endregion tbPg_File_Explorer
            #region tbPg_Word_Analyzer
            public static ck_TabPage tbPg_Word_Analyzer
            {
                get
                {
                    int intPage_Main = (int)enuTabPages.Word_Analyzer;

                    if (intPage_Main >= 0 && intPage_Main < lstPages.Count) return lstPages[intPage_Main];

                    return null;
                }
            }
            #endregion tbPg_Word_Analyzer
            #region tbPg_Definition_Tracker
            public static ck_TabPage tbPg_Definition_Tracker
            {
                get
                {
                    int intPage_Main = (int)enuTabPages.Definition_Tracker;

                    if (intPage_Main >= 0 && intPage_Main < lstPages.Count) return lstPages[intPage_Main];

                    return null;
                }
            }
            #endregion tbPg_Definition_Tracker
            #region tbPg_Memory_Restore
            public static ck_TabPage tbPg_Memory_Restore
            {
                get
                {
                    int intPage_Main = (int)enuTabPages.Memory_Restore;

                    if (intPage_Main >= 0 && intPage_Main < lstPages.Count) return lstPages[intPage_Main];

                    return null;
                }
            }
            #endregion tbPg_Memory_Restore
            #region tbPg_Search_Results
            /// <summary>
            /// Returns the page for enuTabPages.DefPorts.
            /// </summary>
            public static ck_TabPage tbPg_Search_Results
            {
                get
                {
                    int intPage_Main = (int)enuTabPages.DefPorts;

                    if (intPage_Main >= 0 && intPage_Main < lstPages.Count) return lstPages[intPage_Main];

                    return null;
                }
            }
            #endregion tbPg_Search_Results
            #region tbPg_Words_Never_Searched
            public static ck_TabPage tbPg_Words_Never_Searched
            {
                get
                {
                    int intPage_Main = (int)enuTabPages.Words_Never_Searched;

                    if (intPage_Main >= 0 && intPage_Main < lstPages.Count) return lstPages[intPage_Main];

                    return null;
                }
            }
            #endregion tbPg_Words_Never_Searched
            #region tbPg_AnimationEditor
            public static ck_TabPage tbPg_AnimationEditor
            {
                get
                {
                    int intPage_Main = (int)enuTabPages.AnimationEditor;

                    if (intPage_Main >= 0 && intPage_Main < lstPages.Count) return lstPages[intPage_Main];

                    return null;
                }
            }
            #endregion tbPg_AnimationEditor
            #region tbPg_Content_Search
            public static ck_TabPage tbPg_Content_Search
            {
                get
                {
                    int intPage_Main = (int)enuTabPages.Content_Search;

                    if (intPage_Main >= 0 && intPage_Main < lstPages.Count) return lstPages[intPage_Main];

                    return null;
                }
            }
            #endregion tbPg_Content_Search
            #region tbPgKeyboard
            public static ck_TabPage tbPgKeyboard
            {
                get
                {
                    int intPage_Main = (int)enuTabPages.Keyboard;

                    if (intPage_Main >= 0 && intPage_Main < lstPages.Count) return lstPages[intPage_Main];

                    return null;
                }
            }
            #endregion tbPgKeyboard
            #region tbPg_Encryption
            public static ck_TabPage tbPg_Encryption
            {
                get
                {
                    int intPage_Main = (int)enuTabPages.Encryption;

                    if (intPage_Main >= 0 && intPage_Main < lstPages.Count) return lstPages[intPage_Main];

                    return null;
                }
            }
            #endregion tbPg_Encryption
            #region tbPg_FindReplace
            public static ck_TabPage tbPg_FindReplace
            {
                get
                {
                    int intPage_Main = (int)enuTabPages.FindReplace;

                    if (intPage_Main >= 0 && intPage_Main < lstPages.Count) return lstPages[intPage_Main];

                    return null;
                }
            }
            #endregion tbPg_FindReplace
            #region tbPg_MessageScroll
            public static ck_TabPage tbPg_MessageScroll
            {
                get
                {
                    int intPage_Main = (int)enuTabPages.MessageScroll;

                    if (intPage_Main >= 0 && intPage_Main < lstPages.Count) return lstPages[intPage_Main];

                    return null;
                }
            }
            #endregion tbPg_MessageScroll
            #region tbPg_Rhymish
            public static ck_TabPage tbPg_Rhymish
            {
                get
                {
                    int intPage_Main = (int)enuTabPages.rhymish;

                    if (intPage_Main >= 0 && intPage_Main < lstPages.Count) return lstPages[intPage_Main];

                    return null;
                }
            }
            #endregion tbPg_Rhymish
            #region tbPg_EditRecall
            public static ck_TabPage tbPg_EditRecall
            {
                get
                {
                    int intPage_Main = (int)enuTabPages.EditRecall;

                    if (intPage_Main >= 0 && intPage_Main < lstPages.Count) return lstPages[intPage_Main];

                    return null;
                }
            }
            #endregion tbPg_EditRecall
            #region tbPg_PolishTable
            public static ck_TabPage tbPg_PolishTable
            {
                get
                {
                    int intPage_Main = (int)enuTabPages.PolishTable;

                    if (intPage_Main >= 0 && intPage_Main < lstPages.Count) return lstPages[intPage_Main];

                    return null;
                }
            }
            #endregion tbPg_PolishTable
            #region tbPg_CapitalizedWords
            public static ck_TabPage tbPg_CapitalizedWords
            {
                get
                {
                    int intPage_Main = (int)enuTabPages.CapitalizedWords;

                    if (intPage_Main >= 0 && intPage_Main < lstPages.Count) return lstPages[intPage_Main];

                    return null;
                }
            }
            #endregion tbPg_CapitalizedWords
            #region tbPg_NovelFormatter
            public static ck_TabPage tbPg_NovelFormatter
            {
                get
                {
                    int intPage_Main = (int)enuTabPages.NovelFormatter;

                    if (intPage_Main >= 0 && intPage_Main < lstPages.Count) return lstPages[intPage_Main];

                    return null;
                }
            }
            #endregion tbPg_NovelFormatter
            #region tbPg_Debugger
            public static ck_TabPage tbPg_Debugger
            {
                get
                {
                    int intPage_Main = (int)enuTabPages.Debugger;

                    if (intPage_Main >= 0 && intPage_Main < lstPages.Count) return lstPages[intPage_Main];

                    return null;
                }
            }
            #endregion tbPg_Debugger
            #region tbPg_Map
            public static ck_TabPage tbPg_Map
            {
                get
                {
                    int intPage_Main = (int)enuTabPages.Map;

                    if (intPage_Main >= 0 && intPage_Main < lstPages.Count) return lstPages[intPage_Main];

                    return null;
                }
            }
            #endregion tbPg_Map
            #region proxy set
            public static formWordinator frmWords
            {
                get { return formWordinator.instance; }
            }
            #endregion proxy set
        }
    }
}
