using BinTree;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;

namespace Wordinator
{
    public class classPolishTable
    {
        public const string PolishTableExtension = ".Expand";
        public static string Version_Current = "1.1";
        private static float fltVersion_Latest = 1.1f;
        private static List<string> lstFilenames = new List<string>();
        private static XmlDocument _xDoc_Loaded = new XmlDocument();

        private static XmlNode _xDocumentVersion = null;
        private static string strKeepText = "";
        public static classProject cProject
        {
            get
            {
                return formWordinator.cProject;
            }
        }

        private static List<classPolishTableItem> _lstEntries = new List<classPolishTableItem>();
        public static XmlDocument xDoc_Loaded
        {
            get
            {
                if (_xDoc_Loaded == null)
                    _xDoc_Loaded = new XmlDocument();
                return _xDoc_Loaded;
            }
        }

        private static classEventController.classEventTicket cEventTicket_RebuildOldFiles = null;
        private static bool _bolNoteLoaded = false;
        private static bool bolMovingOldFiles = false;
        public static classNotesInfo _cNoteLoaded = null;
        private static RichTextBox rtxSave = new RichTextBox();
        /// <summary>
        /// this is used only when the title is changed so we can
        /// rename the file to match the new title
        /// </summary>
        /// <param name="strOldTitle"></param>
        public static void Note_TitleChanged(string strOldTitle)
        {
            classNotesInfo cNote = groupboxFileExplorer.NoteEdit;
            if (cNote == null)
                return;
            try
            {
                string strOldPath = DirectoryPolishTableFiles + strOldTitle.Trim() + ".Expand";
                string strNewPath = DirectoryPolishTableFiles + cNote.Title.Trim() + ".Expand";
                if (File.Exists(strOldPath))
                {
                    if (File.Exists(strNewPath))
                        File.Delete(strNewPath);
                    File.Copy(strOldPath, strNewPath);
                    if (File.Exists(strNewPath)) // confirm it worked
                    {
                        File.Delete(strOldPath);
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        public static void MapInfo_Capture_Start()
        {
            if (cEntryLoaded != null)
            {
                cEntryLoaded.MapInfo_Capture_Start();
                panelMap.MapLock = false;
            }
            else
            {
                Message.Send("no entry loaded", groupboxMessages.classMessage.enuMessageTypeNew.RtxAndForm);
            }
        }
        public static void MapInfo_Capture_End()
        {
            if (cEntryLoaded != null)
            {
                cEntryLoaded.MapInfo_Capture_End();
                panelMap.MapLock = false;
            }
            else
            {
                Message.Send("no entry loaded", groupboxMessages.classMessage.enuMessageTypeNew.RtxAndForm);
            }
        }
        public static string Filename
        {
            get
            {
                if (cProject == null || cNoteLoaded == null || !cNoteLoaded.File_Toggle)
                {
                    return Path.Combine(Directory.GetCurrentDirectory(), "PolishTable", "Default.Expand");
                }
                string strPath = DirectoryPolishTableFiles;
                string strReturn = strPath + cNoteLoaded.Title.Trim() + ".Expand";
                return strReturn;
            }
        }
        /// <summary>
        /// find it or sort it then find it
        /// </summary>
        /// <param name="strSentence"></param>
        /// <returns></returns>
        public static classPolishTableItem Search(string strSentence)
        {
            bool bolRedo = false;
            bool bolReSort = true;
            classPolishTableItem cReturn = null;
            while (bolReSort)
            {
                bolReSort = false;
                if (lstEntries != null)
                {
                    string strSearch = Key_FromSourceText(strSentence);
                    int intCount = lstEntries.Count;
                    int intStep = intCount / 2;
                    int intIndex = intStep;
                    int intCmp = 1;
                    int intLastCmp = 0;
                    // ***********************************************************
                    if (intCount == 0)
                    {
                        cReturn = null;
                    }
                    else
                    {
                        int intRedoCount = 0;
                        int intRedoMax = 32;

                        // ***********************************************************
                        // INITIALIZE
                        Entries_Alphabetize();
                        // ***********************************************************
                        // LOOP
                        while (true)
                        {
                            classPolishTableItem cFound = lstEntries[intIndex];
                            if (cFound != null)
                            {
                                intLastCmp = intCmp;
                                string strCompare = cFound.Key;
                                intCmp = string.Compare(strSearch, strCompare);
                                // ***********************************************************
                                if (intCmp == 0)
                                {
                                    cReturn = cFound;
                                    break;
                                }

                                // ***********************************************************
                                intStep = intStep / 2;
                                if (intStep < 1)
                                {
                                    intStep = 1;
                                    if (intCmp != intLastCmp)
                                    {
                                        intRedoCount++;
                                        if (intRedoCount > intRedoMax)
                                        {
                                            if (bolRedo)
                                            {
                                                cReturn = null;
                                                break;
                                            }
                                            Entries_Alphabetize();
                                            bolRedo = true;
                                            bolReSort = true;
                                            break;
                                        }
                                    }
                                }

                                // ***********************************************************
                                intIndex = intIndex + (intCmp * intStep);
                                if (intIndex < 0)
                                {
                                    if (bolRedo)
                                    {
                                        cReturn = null;
                                        break;
                                    }
                                    Entries_Alphabetize();
                                    bolRedo = true;
                                    bolReSort = true;
                                    break;
                                }
                                if (intIndex >= lstEntries.Count)
                                {
                                    if (bolRedo)
                                    {
                                        cReturn = null;
                                        break;
                                    }
                                    Entries_Alphabetize();
                                    bolRedo = true;
                                    bolReSort = true;
                                    break;
                                }
                            }
                            else
                            {
                                cReturn = null;
                                break;
                            }
                        }
                    }
                }
                else
                    cReturn = null;
            }
            return cReturn;
        }
        public static string DirectoryPolishTableFiles
        {
            get
            {
                string strReturn = Path.Combine(cProject.RootDirectory, "PolishTable") + Path.DirectorySeparatorChar;
                if (!Directory.Exists(strReturn))
                {
                    string strDir_Old = Path.Combine(cProject.RootDirectory, "VerseExpand") + Path.DirectorySeparatorChar;
                    if (Directory.Exists(strDir_Old))
                    {
                        try
                        {
                            Directory.Move(strDir_Old, strReturn);
                        }
                        catch (Exception)
                        {
                            MessageBox.Show("error trying to rewrite dir \"" + strDir_Old + "\" to \"" + strReturn + "\" .\r\n\tyour old VerseExpand files will not be recognized until you change it.");
                        }
                    }
                    else
                    {
                        Directory.CreateDirectory(strReturn);
                    }
                }
                return strReturn;
            }
        }
        public static string DirectoryPolishTableecall_BackupFiles
        {
            get
            {
                return DirectoryPolishTableFiles + "Backup" + Path.DirectorySeparatorChar;
            }
        }
        public static string Version
        {
            get
            {
                return fltVersion_Latest.ToString();
            }
        }
        private static void xDocument_UpdateToNewVersion()
        {
            List<XmlNode> lstEntries = new List<XmlNode>();
            XmlNode xRoot = xDoc_Loaded.FirstChild;
            // entries section
            XmlNode XEntry = xRoot.FirstChild;

            _xDocumentVersion = xDoc_Loaded.CreateElement("Version");
            _xDocumentVersion.InnerText = Version;
            xRoot.InsertBefore(xDocumentVersion, XEntry);

            while (XEntry.ChildNodes.Count > 0)
            {
                XmlNode xChild = XEntry.ChildNodes[0];
                lstEntries.Add(xChild);
                XEntry.RemoveChild(xChild);
            }
            XmlNode xDateTime = xDoc_Loaded.CreateElement("Version");
            xDateTime.InnerText = Version_Current;
            // ******************************** create list of nodes
            XmlNode[] arrxEntries = new XmlNode[lstEntries.Count];
            for (int intEntryNum = 0; intEntryNum < lstEntries.Count; intEntryNum++)
            {
                XmlNode xEntry = lstEntries[intEntryNum];
                XmlNode Time = xEntry.FirstChild;
                XmlNode Source = Time.NextSibling;
                XmlNode Key = Source.NextSibling;
                XmlNode Line = Key.NextSibling;
                XmlNode FC = Line.NextSibling;
                XmlNode MapInfo = FC.NextSibling;
                XmlNode MapInfo2 = MapInfo.NextSibling != null ? MapInfo.NextSibling : null;
                XmlNode TentCaps = MapInfo2 != null ? MapInfo2.NextSibling : null;
                XmlNode Tentative = TentCaps != null ? TentCaps.NextSibling : null;
                XmlNode Selection = Tentative != null ? Tentative.NextSibling : null;

                Source.InnerText = Key_FromSourceText(FC.InnerText).ToLower().Trim();
                if (MapInfo2 == null)
                    MapInfo2 = xDoc_Loaded.CreateElement("xForcedCapsList");
                if (TentCaps == null)
                    TentCaps = xDoc_Loaded.CreateElement("Tentative");
                if (Tentative == null)
                    Tentative = xDoc_Loaded.CreateElement("MapLoadInfo_List");
                if (Selection == null)
                    Selection = xDoc_Loaded.CreateElement("SelectionStart");

                arrxEntries[intEntryNum] = xEntry;
                xEntry.RemoveAll();
                xEntry.AppendChild(Time);
                xEntry.AppendChild(FC);
                xEntry.AppendChild(Source);
                xEntry.AppendChild(MapInfo);
                xEntry.AppendChild(MapInfo2);
                xEntry.AppendChild(TentCaps);
                xEntry.AppendChild(Tentative);
                xEntry.AppendChild(Selection);
            }
            // ******************************** sort listing
            bool bolSwapped = true;
            while (bolSwapped)
            {
                bolSwapped = false;
                for (int intOuter = 0; intOuter < arrxEntries.Length - 1; intOuter++)
                {
                    XmlNode xOuter = arrxEntries[intOuter];
                    XmlNode xInner = arrxEntries[intOuter + 1];
                    string strOuter = StringLibrary.classStringLibrary.clean_nonAlpha_Ends(xOuter.FirstChild.NextSibling.NextSibling.InnerText);
                    string strInner = StringLibrary.classStringLibrary.clean_nonAlpha_Ends(xInner.FirstChild.NextSibling.NextSibling.InnerText);
                    int intCmp = string.Compare(strOuter, strInner);
                    if (intCmp > 0)
                    {
                        arrxEntries[intOuter] = xInner;
                        arrxEntries[intOuter + 1] = xOuter;
                        bolSwapped = true;
                        break;
                    }
                }
            }
            List<XmlNode> lxList = new List<XmlNode>();
            lxList.AddRange(arrxEntries.ToArray());
            while (lxList.Count > 0)
            {
                XmlNode xNode = lxList[0];
                lxList.RemoveAt(0);
                XEntry.AppendChild(xNode);
            }
            XmlNode xKeep = xRoot.FirstChild.NextSibling.NextSibling;
            xRoot.RemoveAll();
            xRoot.AppendChild(xDateTime);
            xRoot.AppendChild(XEntry);
            xRoot.AppendChild(xKeep);
            try
            {
                xDoc_Loaded.Save(Filename);
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// use this to get the version from xDoc
        /// </summary>
        private static XmlNode xDocumentVersion
        {
            get
            {
                return _xDocumentVersion;
            }
        }
        public static string KeepText
        {
            get
            {
                return strKeepText;
            }
            set
            {
                strKeepText = value;
            }
        }
        public static int NumEntries
        {
            get
            {
                return lstEntries != null ? lstEntries.Count : 0;
            }
        }
        public static List<classPolishTableItem> lstEntries
        {
            get
            {
                return _lstEntries;
            }
        }
        private static bool bolNoteLoaded
        {
            get
            {
                return _bolNoteLoaded;
            }
            set
            {
                _bolNoteLoaded = value;
            }
        }
        /// <summary>
        /// used as a switch also, if null then no note is loaded,
        /// </summary>
        public static classNotesInfo cNoteLoaded
        {
            get
            {
                return _cNoteLoaded;
            }
            set
            {
                if (classProject.Loading)
                    return;
                if (bolMovingOldFiles)
                    return;
                if (cNoteLoaded != value)
                {
                    xDoc_Save();
                    _cNoteLoaded = value;
                    groupboxPolishTable.instance.NoteLoaded_Display();
                    {
                        if (groupboxPolishTable.instance != null)
                            if (groupboxPolishTable.instance.Visible)
                                groupboxPolishTable.instance.placeObjects();
                    }
                    classBT_EditRecall.cNoteLoaded = value;
                    xDoc_Load(true);
                }
            }
        }
        /// <summary>
        /// true if didn't need to load or succeeded loading
        /// </summary>
        /// <returns></returns>
        public static bool xDoc_Load()
        {
            return xDoc_Load(false);
        }
        public static bool xDoc_Load(bool bolForce)
        {
            if (bolForce || string.Compare(Filename, strDocLoaded) != 0)
            {
                // the keep text shown is the table left's : Display shows the loaded table's own
                int intKeepIndex = pnlPolishTableEditor.rtx.KeepTextIndex;
                if (intKeepIndex > 0) pnlPolishTableEditor.rtx.Text = pnlPolishTableEditor.rtx.Text.Substring(0, intKeepIndex);
                bool bolRead = File.Exists(Filename);
                try
                {
                    if (bolRead) xDoc_Loaded.Load(Filename);
                }
                catch (XmlException)
                {
                    bolRead = false;    // a file XML cannot read : Load left no root, so the table starts empty as without a file
                }
                if (bolRead)
                {
                    strDocLoaded = Filename;
                    // ******************************** load
                    XmlNode xRoot = xDoc_Loaded.FirstChild;
                    XmlNode xVer = xRoot.FirstChild;
                    XmlNode xEntries;
                    if (xVer.Name == "Version")
                    {
                        xEntries = xVer.NextSibling;
                    }
                    else
                    {
                        xEntries = xVer;
                        xDocument_UpdateToNewVersion();
                    }

                    lstEntries.Clear();
                    // polish table entries
                    for (int intXEntry = 0; intXEntry < xEntries.ChildNodes.Count; intXEntry++)
                    {
                        classPolishTableItem cEntry = new classPolishTableItem();
                        XmlNode xEntry = xEntries.ChildNodes[intXEntry];
                        XmlNode xTime = xEntry.FirstChild;
                        XmlNode xSource = xTime.NextSibling;
                        XmlNode xKey = xSource.NextSibling;
                        XmlNode xLine = xKey.NextSibling;
                        XmlNode xForceCaps = xLine.NextSibling;
                        if (xForceCaps == null)
                        {
                            xForceCaps = xDoc_Loaded.CreateElement("ForcedCapList");
                            xEntry.AppendChild(xForceCaps);
                        }
                        XmlNode xTentative = xForceCaps.NextSibling;
                        if (xTentative == null)
                        {
                            xTentative = xDoc_Loaded.CreateElement("Tentative");
                            xTentative.InnerText = false.ToString();
                            xEntry.AppendChild(xTentative);
                        }
                        cEntry.Tentative = xTentative.InnerText == true.ToString();
                        XmlNode xMapInfo = xTentative.NextSibling;
                        XmlNode xSelectionStart = xMapInfo != null ? xMapInfo.NextSibling : null;
                        if (xSelectionStart != null)
                        {
                            try
                            {
                                cEntry.SelectionStart = Convert.ToInt32(xSelectionStart.InnerText);
                            }
                            catch (Exception)
                            {
                            }
                        }
                        cEntry.SourceText = xSource.InnerText;
                        for (int intLine = 0; intLine < xLine.ChildNodes.Count; intLine++)
                        {
                            XmlNode xChild = xLine.ChildNodes[intLine];
                            cEntry.lstPolishTable_Lines.Add(xChild.InnerText);
                        }
                        XmlNode xLine_MostRecent = xSelectionStart != null ? xSelectionStart.NextSibling : null;
                        for (int intLine = 0; xLine_MostRecent != null && intLine < xLine_MostRecent.ChildNodes.Count; intLine++)
                            cEntry.lstPolishTable_Lines_MostRecent.Add(xLine_MostRecent.ChildNodes[intLine].InnerText);
                        // forced cap words
                        if (xForceCaps != null)
                        {
                            for (int intCap = 0; intCap < xForceCaps.ChildNodes.Count; intCap++)
                            {
                                XmlNode xCap = xForceCaps.ChildNodes[intCap];
                                try
                                {
                                    XmlNode xWord = xCap.FirstChild;
                                    XmlNode xUserHasStatedPreference = xWord.NextSibling;
                                    classPolishTableItem.classForcedCapitalized cCap = new classPolishTableItem.classForcedCapitalized();
                                    cCap.Word = xWord.InnerText.Trim();
                                    cCap.Force = string.Compare(xUserHasStatedPreference.InnerText, true.ToString()) == 0;
                                    cEntry.lstForcedCapitalized.Add(cCap);
                                }
                                catch (Exception)
                                {
                                }
                            }
                        }
                        // map animation details
                        if (xMapInfo != null)
                        {
                            for (int intMapItem = 0; intMapItem < xMapInfo.ChildNodes.Count; intMapItem++)
                            {
                                XmlNode xMapInfo_Item = xMapInfo.ChildNodes[intMapItem];
                                XmlNode xFilename = xMapInfo_Item.FirstChild;
                                XmlNode xStart = xFilename.NextSibling;
                                XmlNode xEnd = xStart.NextSibling;
                                XmlNode xNumFrames = xEnd.NextSibling;
                                classPolishTableItem.classMapAnimation_Item cMapItem = new classPolishTableItem.classMapAnimation_Item();
                                cMapItem.Filename = xFilename.InnerText;
                                try
                                {
                                    XmlNode xPoint1 = xStart.FirstChild;
                                    XmlNode xZoom = xPoint1.NextSibling;
                                    XmlNode xX = xPoint1.FirstChild;
                                    XmlNode xY = xX.NextSibling;
                                    float y = (float)Convert.ToDouble(xX.InnerText);
                                    float x = (float)Convert.ToDouble(xY.InnerText);
                                    cMapItem.ptfFocusCenter_Start = new PointF(y, x);
                                    cMapItem.ZoomFactor_Start = (float)Convert.ToDouble(xZoom.InnerText);
                                }
                                catch (Exception)
                                {
                                    cMapItem.ptfFocusCenter_Start = new PointF(0, 0);
                                    cMapItem.ZoomFactor_Start = 1;
                                }

                                try
                                {
                                    XmlNode xPoint2 = xEnd.FirstChild;
                                    XmlNode xZoom = xPoint2.NextSibling;
                                    XmlNode xX = xPoint2.FirstChild;
                                    XmlNode xY = xX.NextSibling;
                                    float y = (float)Convert.ToDouble(xX.InnerText);
                                    float x = (float)Convert.ToDouble(xY.InnerText);
                                    cMapItem.ptfFocusCenter_End = new PointF(y, x);
                                    cMapItem.ZoomFactor_End = (float)Convert.ToDouble(xZoom.InnerText);
                                }
                                catch (Exception)
                                {
                                    cMapItem.ptfFocusCenter_End = new PointF(0, 0);
                                    cMapItem.ZoomFactor_End = 1;
                                }
                                try
                                {
                                    cMapItem.NumFrames = Convert.ToInt32(xNumFrames.InnerText);
                                }
                                catch (Exception)
                                {
                                    cMapItem.NumFrames = 0;
                                }
                                cEntry.lstMapDetails.Add(cMapItem);
                                cEntry.MapDetails_Index = cEntry.lstMapDetails.Count - 1;
                            }
                        }
                        cEntry.index = intXEntry;
                        lstEntries.Add(cEntry);
                    }
                    XmlNode XKeepText = xEntries.NextSibling;
                    KeepText = XKeepText != null ? XKeepText.InnerText : "";
                    groupboxPolishTable.DisplayHeading();
                    return true;
                }
                // no file of its own: start an empty table for this note
                xDoc_Loaded.RemoveAll();
                xDoc_Loaded.AppendChild(xDoc_Loaded.CreateElement("PolishTable"));
                lstEntries.Clear();
                KeepText = "";
                strDocLoaded = Filename;
            }
            else
                return true;
            return true;
        }
        /// <summary>
        /// save the xDoc using the filename in Filename
        /// </summary>
        public static void xDoc_Save()
        {
            if (xDoc_Loaded.FirstChild != null)
            {
                if (cNoteLoaded != null && cNoteLoaded.IAmInProjectNoteRecallList)
                {
                    try
                    {
                        groupboxPolishTable.Lines_MostRecent_Keep();
                        string strFilename = Filename;
                        XmlNode xRoot = xDoc_Loaded.FirstChild;
                        xRoot.RemoveAll();
                        XmlNode xyDateTime = xDoc_Loaded.CreateElement("Version");
                        XmlNode xList = xDoc_Loaded.CreateElement("Entries");
                        XmlNode xKeepText = xDoc_Loaded.CreateElement("KeepText");
                        xRoot.AppendChild(xyDateTime);
                        xRoot.AppendChild(xList);
                        xRoot.AppendChild(xKeepText);
                        xyDateTime.InnerText = Version_Current;
                        if (pnlPolishTableEditor.rtx.KeepTextIndex >= 0 && pnlPolishTableEditor.rtx.KeepTextIndex < pnlPolishTableEditor.rtx.Text.Length)
                        {
                            RichTextBox rtxKeep = rtxSave;
                            rtxKeep.Rtf = pnlPolishTableEditor.rtx.Rtf;
                            int intKeepIndex = pnlPolishTableEditor.rtx.KeepTextIndex;
                            rtxKeep.Select(0, intKeepIndex);
                            rtxKeep.SelectedText = "";
                        }
                        else
                        {
                            rtxSave.Text = "\n\n-";
                        }
                        xKeepText.InnerText = rtxSave.Rtf;
                        for (int intEntry = 0; intEntry < lstEntries.Count; intEntry++)
                        {
                            classPolishTableItem cEntry = lstEntries[intEntry];
                            if (cEntry.Key.Trim().Length > 0)
                            {
                                try
                                {
                                    XmlNode xNode = xDoc_Loaded.CreateElement("Node_" + intEntry.ToString());
                                    XmlNode xTime = xDoc_Loaded.CreateElement("DateTime");
                                    XmlNode xSource = xDoc_Loaded.CreateElement("SourceText");
                                    XmlNode xKey = xDoc_Loaded.CreateElement("Key");
                                    XmlNode xArrLines = xDoc_Loaded.CreateElement("ArrLines");
                                    XmlNode xForceCaps = xDoc_Loaded.CreateElement("ForcedCapList");
                                    XmlNode xTentative = xDoc_Loaded.CreateElement("Tentative");
                                    XmlNode xMapInfo = xDoc_Loaded.CreateElement("MapLoadInfo");
                                    XmlNode xSelectionStart = xDoc_Loaded.CreateElement("SelectionStart");
                                    XmlNode xArrLines_Recent = xDoc_Loaded.CreateElement("ArrLines_MostRecent");
                                    xNode.AppendChild(xTime);
                                    xNode.AppendChild(xSource);
                                    xNode.AppendChild(xKey);
                                    xNode.AppendChild(xArrLines);
                                    xNode.AppendChild(xForceCaps);
                                    xNode.AppendChild(xTentative);
                                    xNode.AppendChild(xMapInfo);
                                    xNode.AppendChild(xSelectionStart);
                                    xNode.AppendChild(xArrLines_Recent);
                                    if (xForceCaps == null)
                                    {
                                        xForceCaps = xDoc_Loaded.CreateElement("ForcedCapList");
                                        xNode.AppendChild(xForceCaps);
                                    }
                                    if (xTentative == null)
                                    {
                                        xTentative = xDoc_Loaded.CreateElement("Tentative");
                                        xNode.AppendChild(xTentative);
                                    }
                                    xTentative.InnerText = false.ToString();
                                    if (xMapInfo == null)
                                    {
                                        xMapInfo = xDoc_Loaded.CreateElement("MapList");
                                        XmlNode xMapList = xDoc_Loaded.CreateElement("MapLoadInfo");
                                        XmlNode xFilename = xDoc_Loaded.CreateElement("filename");
                                        xMapList.AppendChild(xFilename);
                                        XmlNode xStart = xDoc_Loaded.CreateElement("Start");
                                        XmlNode xZoomStart;
                                        XmlNode xStartPt = xDoc_Loaded.CreateElement("Focus_Start");
                                        XmlNode xZoomStart_Pt = xDoc_Loaded.CreateElement("X");
                                        xZoomStart_Pt.InnerText = "0";
                                        xStartPt.AppendChild(xZoomStart_Pt);
                                        XmlNode xZoomStart_Pt_Y = xDoc_Loaded.CreateElement("Y");
                                        xZoomStart_Pt_Y.InnerText = "0";
                                        xStartPt.AppendChild(xZoomStart_Pt_Y);
                                        xStart.AppendChild(xStartPt);
                                        xZoomStart = xDoc_Loaded.CreateElement("Zoom_Start");
                                        xZoomStart.InnerText = 1.ToString();
                                        xStart.AppendChild(xZoomStart);
                                        xMapList.AppendChild(xStart);
                                        XmlNode xEnd;
                                        xEnd = xDoc_Loaded.CreateElement("End");
                                        XmlNode xEndPt = xDoc_Loaded.CreateElement("Focus_End");
                                        XmlNode xZoomEnd;
                                        XmlNode xZoomEnd_Pt = xDoc_Loaded.CreateElement("X");
                                        xZoomEnd_Pt.InnerText = "0";
                                        xEndPt.AppendChild(xZoomEnd_Pt);
                                        XmlNode xZoomEnd_Pt_Y = xDoc_Loaded.CreateElement("Y");
                                        xZoomEnd_Pt_Y.InnerText = "0";
                                        xEndPt.AppendChild(xZoomEnd_Pt_Y);
                                        xEnd.AppendChild(xEndPt);
                                        xZoomEnd = xDoc_Loaded.CreateElement("Zoom_End");
                                        xZoomEnd.InnerText = 1.ToString();
                                        xEnd.AppendChild(xZoomEnd);
                                        xMapList.AppendChild(xEnd);
                                        XmlNode xNumFrames = xDoc_Loaded.CreateElement("numFrames");
                                        xNumFrames.InnerText = "0";
                                        xMapList.AppendChild(xNumFrames);
                                        xMapInfo.AppendChild(xMapList);
                                        xNode.AppendChild(xMapInfo);
                                    }
                                    if (xSelectionStart == null)
                                    {
                                        xSelectionStart = xDoc_Loaded.CreateElement("Selection_Start");
                                        xNode.AppendChild(xSelectionStart);
                                    }
                                    xSelectionStart.InnerText = cEntry.SelectionStart.ToString();
                                    if (xArrLines_Recent == null)
                                    {
                                        xArrLines_Recent = xDoc_Loaded.CreateElement("ArrLines_MostRecent");
                                        xNode.AppendChild(xArrLines_Recent);
                                    }
                                    xTime.InnerText = cEntry.DateTimeStamp_Storage;
                                    xSource.InnerText = cEntry.SourceText;
                                    xKey.InnerText = Key_FromSourceText(cEntry.SourceText).Trim();
                                    xArrLines.RemoveAll();
                                    for (int intCount = 0; intCount < cEntry.lstPolishTable_Lines.Count; intCount++)
                                    {
                                        XmlElement xLine = xDoc_Loaded.CreateElement("Line");
                                        xLine.InnerText = cEntry.lstPolishTable_Lines[intCount];
                                        xArrLines.AppendChild(xLine);
                                    }
                                    xArrLines_Recent.RemoveAll();
                                    for (int intCount = 0; intCount < cEntry.lstPolishTable_Lines_MostRecent.Count; intCount++)
                                    {
                                        XmlElement xLine = xDoc_Loaded.CreateElement("Line");
                                        xLine.InnerText = cEntry.lstPolishTable_Lines_MostRecent[intCount];
                                        xArrLines_Recent.AppendChild(xLine);
                                    }
                                    // possible map animation details needing save
                                    if (xMapInfo != null)
                                    {
                                        while (xMapInfo.ChildNodes.Count > cEntry.lstMapDetails.Count)
                                            xMapInfo.RemoveChild(xMapInfo.ChildNodes[0]);
                                        for (int intMapItem = 0; intMapItem < cEntry.lstMapDetails.Count; intMapItem++)
                                        {
                                            XmlNode xItem = null;
                                            if (intMapItem >= xMapInfo.ChildNodes.Count)
                                            {
                                                xItem = xDoc_Loaded.CreateElement("MapLoadInfo");
                                                XmlNode xFilename = xDoc_Loaded.CreateElement("Filename");
                                                xItem.AppendChild(xFilename);
                                                XmlNode xStart = xDoc_Loaded.CreateElement("Start");
                                                XmlNode xStart_Pt;

                                                XmlNode xPt = xDoc_Loaded.CreateElement("Pt");
                                                XmlNode xStart_X = xDoc_Loaded.CreateElement("Start");
                                                xPt.AppendChild(xStart_X);
                                                XmlNode xStart_Y = xDoc_Loaded.CreateElement("Start");
                                                xPt.AppendChild(xStart_Y);
                                                xStart.AppendChild(xPt);
                                                xStart_Pt = xDoc_Loaded.CreateElement("Start");
                                                xStart.AppendChild(xStart_Pt);
                                                xItem.AppendChild(xStart);
                                                XmlNode xEnd = xDoc_Loaded.CreateElement("End");
                                                XmlNode xEnd_Pt = xDoc_Loaded.CreateElement("Pt");
                                                XmlNode xEnd_Pt_X = xDoc_Loaded.CreateElement("End");
                                                xEnd_Pt.AppendChild(xEnd_Pt_X);
                                                XmlNode xEnd_Pt_Y = xDoc_Loaded.CreateElement("End");
                                                xEnd_Pt.AppendChild(xEnd_Pt_Y);
                                                xEnd.AppendChild(xEnd_Pt);
                                                XmlNode xEnd_Zoom;
                                                xEnd_Zoom = xDoc_Loaded.CreateElement("End");
                                                xEnd.AppendChild(xEnd_Zoom);
                                                xItem.AppendChild(xEnd);
                                                XmlNode xNumFrames = xDoc_Loaded.CreateElement("NumFrames");
                                                xItem.AppendChild(xNumFrames);
                                                xMapInfo.AppendChild(xItem);
                                            }
                                            xItem = xMapInfo.ChildNodes[intMapItem];
                                            XmlNode xMapItem_Filename = xItem.FirstChild;
                                            XmlNode xMapItem_Start = xMapItem_Filename.NextSibling;
                                            XmlNode xMapItem_End = xMapItem_Start.NextSibling;
                                            XmlNode xMapItem_Frames = xMapItem_End.NextSibling;
                                            classPolishTableItem.classMapAnimation_Item cMapItem = cEntry.lstMapDetails[intMapItem];
                                            xMapItem_Filename.InnerText = cMapItem.Filename;
                                            XmlNode xItem_Start_Pt = xMapItem_Start.FirstChild;
                                            XmlNode xItem_Start_Zoom = xItem_Start_Pt.NextSibling;
                                            XmlNode xItem_Start_X = xItem_Start_Pt.FirstChild;
                                            XmlNode xItem_Start_Y = xItem_Start_X.NextSibling;
                                            xItem_Start_X.InnerText = cMapItem.ptfFocusCenter_Start.X.ToString();
                                            xItem_Start_Y.InnerText = cMapItem.ptfFocusCenter_Start.Y.ToString();
                                            xItem_Start_Zoom.InnerText = cMapItem.ZoomFactor_Start.ToString();

                                            XmlNode xItem_End = xMapItem_End.FirstChild;
                                            XmlNode xItem_End_Pt = xItem_End.NextSibling;
                                            XmlNode xItem_End_X = xItem_End.FirstChild;
                                            XmlNode xItem_End_Y = xItem_End_X.NextSibling;
                                            xItem_End_X.InnerText = cMapItem.ptfFocusCenter_End.X.ToString();
                                            xItem_End_Y.InnerText = cMapItem.ptfFocusCenter_End.Y.ToString();
                                            xItem_End_Pt.InnerText = cMapItem.ZoomFactor_End.ToString();
                                            xMapItem_Frames.InnerText = cMapItem.NumFrames.ToString();
                                        }
                                    }
                                    // ********************
                                    xNode_ForcedCap(ref xForceCaps, cEntry);
                                    xList.AppendChild(xNode);
                                }
                                catch (Exception)
                                {
                                }
                            }
                        }
                        xDoc_Loaded.Save(Filename);
                        groupboxPolishTable.DisplayHeading();
                    }
                    catch (Exception)
                    {
                        Message.Send("Polish Table could not save " + Filename);
                        return;
                    }
                }
            }
            bolXDocNotSaved = false;
        }

        public static void AppendFile(ref classPolishTableItem cEntry_New)
        {
            string Error = "";
            if (cEntryLoaded == null)
            {
                Error = "PolishTable - Entry_Save() -  null entry";
            }
            else if (cEntryLoaded.SourceText.Trim().Length == 0)
            {
                Error = "PolishTable - Entry_Save() - entry SourceText empty";
            }
            if (Error.Length > 0)
            {
                Message.Send(Error);
                return;
            }
            classPolishTableItem cEntry_Found = Search(cEntry_New.SourceText);
            if (cEntry_Found != null)
            {
                if (cEntry_Found.index >= 0)
                {
                    return; // nothing exists yet to do, no way to know if it should be saved
                }
            }
            int intNumEntries = NumEntries;
            cEntry_New.index = NumEntries;
            lstEntries.Add(cEntry_New);
        }
        private static panelEditor pnlPolishTableEditor
        {
            get
            {
                return groupboxPolishTable.pnlEditor;
            }
        }
        public static string strBackupFileName
        {
            get
            {
                return strBackupFileName_Base;
            }
        }
        private const string strBackupFileName_Base = "Backup_";
        public static void BackUp()
        {
            if (cNoteFocused == null)
                return;
            xDoc_Save();

            string strBackupFilename = DirectoryPolishTableecall_BackupFiles + strBackupFileName;
            Directory.CreateDirectory(DirectoryPolishTableecall_BackupFiles);
            string[] arrFiles = Directory.GetFiles(DirectoryPolishTableecall_BackupFiles, strBackupFileName + "*.Expand");
            int intNumFiles = arrFiles.Length;
            int intMaxFiles = formWordinator.grbOptions.Integer_Backup_Files_Total_Number;
            List<string> lstFilesSorted = StringLibrary.classStringLibrary.Alphabetize_Words(arrFiles.ToList());
            List<classFileCreateInfo> lstInfo = new List<classFileCreateInfo>();
            for (int intFile = 0; intFile < lstFilesSorted.Count; intFile++)
                lstInfo.Add(new classFileCreateInfo(lstFilesSorted[intFile], File.GetLastWriteTime(lstFilesSorted[intFile])));
            var sortedPersons = from fileInfo in lstInfo
                                orderby fileInfo.dt
                                select fileInfo;
            lstInfo = sortedPersons.ToList();
            while (lstInfo.Count > intMaxFiles - 1)
            {
                if (File.Exists(lstInfo[0].Path))
                    File.Delete(lstInfo[0].Path);
                lstInfo.RemoveAt(0);
            }
            intNumFiles = 0;
            if (lstInfo.Count > 0)
            {
                classFileCreateInfo cFileExists = lstInfo[lstInfo.Count - 1];
                if (cFileExists.Path.Length > strBackupFilename.Length + 2)
                {
                    string strNum = cFileExists.Path.Substring(strBackupFilename.Length, 2);
                    try
                    {
                        intNumFiles = (1 + Convert.ToInt32(strNum)) % intMaxFiles;
                    }
                    catch (Exception)
                    {
                        intNumFiles = 0;
                    }
                }
            }
            string fmt = "00";
            try
            {
                strBackupFilename = strBackupFilename + intNumFiles.ToString(fmt) + "_" + cNoteFocused.Title + "(" + NumEntries + ")" + ".Expand";
                xDoc_Loaded.Save(strBackupFilename);
            }
            catch (Exception)
            {
            }

            Message.Send("Polish Table:" + cNoteFocused.Title + " backup saved");
        }
        public static classPolishTableItem cEntryLoaded
        {
            get
            {
                return groupboxPolishTable.cEntryLoaded;
            }
        }
        public static classNotesInfo cNoteFocused
        {
            get
            {
                return formWordinator.cNoteFocused;
            }
        }
        public static RichTextBox rtx_Focused
        {
            get
            {
                return formWordinator.RTX_Focused;
            }
        }
        public static groupboxPolishTable grbPolishTable
        {
            get
            {
                return groupboxPolishTable.instance;
            }
        }
        private static string strDocLoaded
        {
            get
            {
                return _strDocLoaded;
            }
            set
            {
                _strDocLoaded = value;
            }
        }
        private static string _strDocLoaded = "";
        public static void Entries_Alphabetize()
        {
            classPolishTableItem[] arrCopy = lstEntries.ToArray();
            bool bolSwapped = true;
            while (bolSwapped)
            {
                bolSwapped = false;
                for (int intOuter = 0; intOuter < arrCopy.Length - 1; intOuter++)
                {
                    classPolishTableItem xOuter = arrCopy[intOuter];
                    classPolishTableItem xInner = arrCopy[intOuter + 1];
                    string strOuter = StringLibrary.classStringLibrary.clean_nonAlpha_Ends(xOuter.Key);
                    string strInner = StringLibrary.classStringLibrary.clean_nonAlpha_Ends(xInner.Key);
                    int intCmp = string.Compare(strOuter, strInner);
                    if (intCmp > 0)
                    {
                        arrCopy[intOuter] = xInner;
                        arrCopy[intOuter + 1] = xOuter;
                        bolSwapped = true;
                        break;
                    }
                }
            }
            List<classPolishTableItem> lxList = new List<classPolishTableItem>();
            lstEntries.Clear();
            lstEntries.AddRange(arrCopy.ToArray());
        }

        private static bool bolXDocNotSaved
        {
            get
            {
                return _bolXDocNotSaved;
            }
            set
            {
                _bolXDocNotSaved = value;
            }
        }
        private static bool _bolXDocNotSaved = false;
        public static classPolishTableItem Entry_Load(int intEntryIndex)
        {
            if (intEntryIndex >= 0 && intEntryIndex < lstEntries.Count)
            {
                return lstEntries[intEntryIndex];
            }
            return new classPolishTableItem();
        }
        /// <summary>
        /// removes entries from the Polish list
        /// if they aren't in the document
        /// </summary>
        public static void Document_EraseUnmatchedEntries()
        {
            // ################
            if (lstEntries == null || lstEntries.Count == 0)
                return;
            if (formWordinator.pnlEditor_Focused == null)
                return;
            if (formWordinator.pnlEditor_Focused != panelEditor.pnlEd_ProjectRecall)
                return;
            string strSearch = cEntryLoaded != null ? cEntryLoaded.SourceText : "";
            char[] chrSeg = { '\n', '\r', '\t' };
            char[] chrBust = "?!.".ToCharArray();
            string strHaystack = panelEditor._RichTextBox.TextWithoutImages(formWordinator.pnlEditor_Focused.rtx.Text);
            int intPos = strHaystack.IndexOf("\n-");
            if (intPos < 0)
                intPos = strHaystack.Length;
            string strLoadChk = intPos > 0 ? strHaystack.Substring(0, intPos) : "";
            string[] arrLines = strLoadChk.Split(chrSeg, StringSplitOptions.RemoveEmptyEntries);
            // ################
            BinTree.classBinTree cCheck = new BinTree.classBinTree();
            for (int intLine = 0; intLine < arrLines.Length; intLine++)
            {
                string strLine = arrLines[intLine].Trim();
                List<string> strListSentences = new List<string>();
                if (strLine.Length > 0)
                {
                    if (strLine[0] == '"')
                    {
                        strListSentences.Add(strLine);
                    }
                    else
                    {
                        strListSentences.AddRange(strLine.Split(chrBust).ToArray());
                        strListSentences = strListSentences.Where(s => !string.IsNullOrWhiteSpace(s)).Distinct().ToList();
                    }
                    for (int intSentence = 0; intSentence < strListSentences.Count; intSentence++)
                    {
                        string strFind = classPolishTable.Key_FromSourceText(strListSentences[intSentence]);
                        object cMbl = strFind;
                        cCheck.Insert(ref cMbl, strFind);
                    }
                }
            }
            // ################
            // now check all the entries
            for (int intEntry = lstEntries.Count - 1; intEntry >= 0; )
            {
                try
                {
                    classPolishTableItem cEntry = lstEntries[intEntry];
                    if (cEntry != null)
                    {
                        string strFind = cEntry.Key;
                        object cResult = cCheck.Search(strFind);
                        if (cResult == null)
                        {
                            lstEntries.Remove(cEntry);
                            intEntry--;
                        }
                        else
                            intEntry--;
                    }
                    else
                        intEntry--;
                }
                catch (Exception)
                {
                }
            }
            // display the last one again
            if (grbPolishTable != null && grbPolishTable.Visible)
            {
                classPolishTableItem cFound = Search(strSearch);
                if (cFound != null && ((cEntryLoaded == null || cFound.SourceText != cEntryLoaded.SourceText)))
                {
                    groupboxPolishTable.Display(ref cFound);
                    groupboxPolishTable.DisplayHeading();
                }
            }
        }
        public static string Key_FromSourceText(string strText)
        {
            string SPACE = " ", DSPACE = "  ";
            string strCheck = strText;
            string strReturn = "";
            while (strText.Length > 0)
            {
                char c = strText[0];
                if (char.IsLetter(c))
                {
                    strReturn += c.ToString();
                }
                else
                {
                    strReturn += SPACE;
                }
                strText = strText.Substring(1);
            }
            while (strReturn.Contains(DSPACE))
                strReturn = strReturn.Replace(DSPACE, SPACE);
            return strReturn.Trim().ToLower();
        }
        public static void Entry_Save(classPolishTableItem cEntry)
        {
            Entry_Save(cEntry, cEntry.index);
        }
        public static void Entry_Save(classPolishTableItem cEntry, int intEntryIndex)
        {
            if (!lstEntries.Contains(cEntry))
            {
                lstEntries.Add(cEntry);
                Entries_Alphabetize();
            }
        }
        /// <summary>
        /// saves the forced capitalized words of cEntry
        /// </summary>
        /// <param name="cEntry"></param>
        private static void xNode_ForcedCap(ref XmlNode xCapWords, classPolishTableItem cEntry)
        {
            xCapWords.RemoveAll();
            string strCheck = cEntry.SourceText.ToUpper();
            for (int intCords = 0; intCords < cEntry.lstForcedCapitalized.Count; intCords++)
            {
                classPolishTableItem.classForcedCapitalized cCap = cEntry.lstForcedCapitalized[intCords];
                if (cCap != null)
                {
                    if (strCheck.Contains(cCap.Word.ToUpper()))
                    {
                        XmlNode xForcedCapWord_Entry = xDoc_Loaded.CreateElement("ForcedCapWord_Entry");
                        XmlElement xWord_Entry = xDoc_Loaded.CreateElement("Word");
                        xWord_Entry.InnerText = cCap.Word;
                        xForcedCapWord_Entry.AppendChild(xWord_Entry);
                        XmlElement xHasStatedPreference = xDoc_Loaded.CreateElement("UserHasStatedPreference");
                        xHasStatedPreference.InnerText = cCap.Force.ToString();
                        xForcedCapWord_Entry.AppendChild(xHasStatedPreference);
                        xCapWords.AppendChild(xForcedCapWord_Entry);
                    }
                }
            }
        }
    }
}
