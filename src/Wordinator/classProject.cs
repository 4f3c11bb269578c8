/*
 * Loads the notes tree from a project XML file and saves it back. Load builds the instance and has
 * Note_Read fill classNotesInfo.cRoot recursively from the first Note element. It then moves
 * pseudo-notes to the end of the root's children and installs the project as
 * formWordinator.cProject. Save first has every note in classNotesInfo.lst save its file, then
 * writes the tree through the recursive Note_Write, which leaves out pseudo-notes. Both paths
 * share cNoteProject_Recall, which Note_Read sets from a ProjectRecall attribute and Note_Write
 * turns back into one.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;

namespace Wordinator
{
    /// <summary>
    /// the project : the notes tree kept in one XML file (formWordinator.PathAndFilename, "*.WordinatorProject").
    /// its folder is the project's RootDirectory, where the notes' .rtf files live.
    /// </summary>
    public class classProject
    {
        #region Statics
        /// <summary>
        /// Load falls back to the root only while this is null, so a note kept from an earlier load
        /// stays unless the new file marks one.
        /// </summary>
        public static classNotesInfo cNoteProject_Recall = null;

        /// <summary>
        /// True only while the XML is read into the tree; callers read it through Loading.
        /// </summary>
        static bool _bolLoading = false;
        public static bool Loading
        {
            get { return _bolLoading; }
        }
        #endregion

        #region Properties
        string strPathAndFilename = "";
        public string PathAndFilename
        {
            get { return strPathAndFilename; }
        }
        public string Name
        {
            get { return Path.GetFileNameWithoutExtension(strPathAndFilename); }
        }
        /// <summary>
        /// folder of the project file, without a separator at the end
        /// </summary>
        public string RootDirectory
        {
            get { return Path.GetDirectoryName(strPathAndFilename); }
        }
        public string Title_Current
        {
            get { return Name; }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Private, so instances come only from Load; a relative path is made absolute against the
        /// current directory.
        /// </summary>
        classProject(string PathAndFilename)
        {
            strPathAndFilename = Path.GetFullPath(PathAndFilename);
        }
        #endregion

        #region Load
        /// <summary>
        /// reads the notes tree into classNotesInfo.cRoot (an empty project when the file does not exist),
        /// makes it formWordinator.cProject and shows the project note in the Data tree
        /// </summary>
        public static void Load(string PathAndFilename)
        {
            classProject cProject = new classProject(PathAndFilename);
            classNotesInfo cRoot = classNotesInfo.cRoot;

            _bolLoading = true;
            // When the file is missing, nothing is read and the root keeps whatever children it
            // already holds.
            if (File.Exists(cProject.PathAndFilename))
            {
                XmlDocument xDoc = new XmlDocument();
                xDoc.Load(cProject.PathAndFilename);
                // DocumentElement["Note"] is the first child element named Note; the root
                // element's name and Version are not checked.
                Note_Read(xDoc.DocumentElement["Note"], cRoot);
            }
            _bolLoading = false;

            // pseudo-folders go after the project's notes
            List<classNotesInfo> lstPseudo = cRoot.lstChildNotes.FindAll(c => c.IAmPseudoNote);
            for (int i = 0; i < lstPseudo.Count; i++)
            {
                cRoot.lstChildNotes.Remove(lstPseudo[i]);
                cRoot.lstChildNotes.Add(lstPseudo[i]);
            }

            if (cNoteProject_Recall == null) cNoteProject_Recall = cRoot;

            formWordinator.cProject = cProject;
            groupboxFileExplorer.panelSPFileExplorer_Controls.ParentNote_Set();
        }

        /// <summary>
        /// the note's fields, then its children
        /// </summary>
        static void Note_Read(XmlElement xNote, classNotesInfo cNote)
        {
            // Each attribute falls back to its default when missing; Int_Get also falls back when
            // the value does not parse.
            cNote.POV = Attribute_Get(xNote, "POV", "");
            cNote.Chapter = Int_Get(xNote, "Chapter", 0);
            cNote.Year = Int_Get(xNote, "Year", 0);
            cNote.Month = Int_Get(xNote, "Month", 0);
            cNote.Day = Int_Get(xNote, "Day", 0);
            cNote.Hour = Int_Get(xNote, "Hour", 0);
            cNote.Minute = Int_Get(xNote, "Minute", 0);
            cNote.Completion_Level = Int_Get(xNote, "Completion_Level", 0);
            // NoteType and OrderBy default to the note's current values, so a missing attribute
            // keeps what the note already has.
            cNote.eNoteType = (enuNoteType)Int_Get(xNote, "NoteType", (int)cNote.eNoteType);
            cNote.eOrderBy = (enuNotesButtons)Int_Get(xNote, "OrderBy", (int)cNote.eOrderBy);
            cNote.eRtxButton_Format = (panelEditor.enuRtxMouseActionButton_Format)Int_Get(xNote, "RtxButton_Format", 0);
            // Only the exact text "True" sets the flag, which is what Note_Write writes.
            cNote.File_Toggle = Attribute_Get(xNote, "File_Toggle", "False") == "True";
            cNote.SubPath = Attribute_Get(xNote, "SubPath", "");
            string strFilename = Attribute_Get(xNote, "Filename", "");
            // Applied only when non-empty, matching Note_Write, which writes Filename only when
            // Filename_Explicit is not null.
            if (strFilename.Length > 0) cNote.Filename = strFilename;

            // "120~80~200" gives {120, 80, 200}, parsed with the invariant culture; int.Parse
            // throws on a bad value, which ends Load.
            if (xNote.HasAttribute("TabWidths"))
                cNote.TabWidths = Array.ConvertAll(xNote.GetAttribute("TabWidths").Split('~'), str => int.Parse(str, CultureInfo.InvariantCulture));

            // "True~False" sets the first two flags; values past the array's length are ignored,
            // and flags without a value keep their current setting.
            string[] strNovelFormatting = Attribute_Get(xNote, "NovelFormatting", "").Split(new char[] { '~' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < strNovelFormatting.Length && i < cNote.lstNovelFormattingInfo.Length; i++)
                cNote.lstNovelFormattingInfo[i] = strNovelFormatting[i] == "True";

            XmlElement xRtf = xNote["Rtf"];
            // Relies on File_Toggle having been read above; mirrors Note_Write, which writes Rtf
            // only when File_Toggle is off.
            if (xRtf != null && !cNote.File_Toggle) cNote.Rtf = xRtf.InnerText;

            // When several notes carry the mark, the last one read wins.
            if (Attribute_Get(xNote, "ProjectRecall", "False") == "True") cNoteProject_Recall = cNote;

            // SelectNodes("Note") returns only direct children, in document order; each child is
            // attached to its parent before its own fields and subtree are read.
            foreach (XmlElement xChild in xNote.SelectNodes("Note"))
            {
                classNotesInfo cChild = new classNotesInfo(xChild.GetAttribute("Title"));
                cNote.ChildNodes_Add(ref cChild);
                Note_Read(xChild, cChild);
            }
        }

        static string Attribute_Get(XmlElement xNote, string strName, string strDefault)
        {
            // GetAttribute alone would return "" for a missing attribute; HasAttribute lets each
            // caller choose its own default.
            return xNote.HasAttribute(strName) ? xNote.GetAttribute(strName) : strDefault;
        }
        static int Int_Get(XmlElement xNote, string strName, int intDefault)
        {
            int intValue;
            // "12" gives 12, while "" or "abc" gives intDefault.
            return int.TryParse(Attribute_Get(xNote, strName, ""), NumberStyles.Integer, CultureInfo.InvariantCulture, out intValue) ? intValue : intDefault;
        }
        #endregion

        #region Save
        /// <summary>
        /// writes the open editors' files and the notes tree (without backup and search-results folders) to the project file
        /// </summary>
        public void Save()
        {
            // Note files are written before the XML, so the project file is saved last.
            for (int i = 0; i < classNotesInfo.lst.Count; i++)
                classNotesInfo.lst[i].File_Save();

            XmlDocument xDoc = new XmlDocument();
            xDoc.AppendChild(xDoc.CreateXmlDeclaration("1.0", "utf-8", null));
            XmlElement xProject = xDoc.CreateElement("WordinatorProject");
            xProject.SetAttribute("Version", "1");
            xDoc.AppendChild(xProject);
            xProject.AppendChild(Note_Write(xDoc, classNotesInfo.cRoot));
            // Replaces any existing file at PathAndFilename.
            xDoc.Save(PathAndFilename);
        }

        static XmlElement Note_Write(XmlDocument xDoc, classNotesInfo cNote)
        {
            XmlElement xNote = xDoc.CreateElement("Note");
            xNote.SetAttribute("Title", cNote.Title);
            xNote.SetAttribute("POV", cNote.POV);
            xNote.SetAttribute("Chapter", cNote.Chapter.ToString(CultureInfo.InvariantCulture));
            xNote.SetAttribute("Year", cNote.Year.ToString(CultureInfo.InvariantCulture));
            xNote.SetAttribute("Month", cNote.Month.ToString(CultureInfo.InvariantCulture));
            xNote.SetAttribute("Day", cNote.Day.ToString(CultureInfo.InvariantCulture));
            xNote.SetAttribute("Hour", cNote.Hour.ToString(CultureInfo.InvariantCulture));
            xNote.SetAttribute("Minute", cNote.Minute.ToString(CultureInfo.InvariantCulture));
            xNote.SetAttribute("Completion_Level", cNote.Completion_Level.ToString(CultureInfo.InvariantCulture));
            xNote.SetAttribute("NoteType", ((int)cNote.eNoteType).ToString(CultureInfo.InvariantCulture));
            xNote.SetAttribute("OrderBy", ((int)cNote.eOrderBy).ToString(CultureInfo.InvariantCulture));
            xNote.SetAttribute("RtxButton_Format", ((int)cNote.eRtxButton_Format).ToString(CultureInfo.InvariantCulture));
            xNote.SetAttribute("File_Toggle", cNote.File_Toggle ? "True" : "False");
            xNote.SetAttribute("SubPath", cNote.SubPath);
            if (cNote.Filename_Explicit != null) xNote.SetAttribute("Filename", cNote.Filename_Explicit);

            // Joined with '~', the separator that Note_Read splits on.
            xNote.SetAttribute("TabWidths", string.Join("~", cNote.TabWidths));
            xNote.SetAttribute("NovelFormatting", string.Join("~", cNote.lstNovelFormattingInfo));

            // A reference comparison, so exactly one written note can carry the mark.
            if (cNote == cNoteProject_Recall) xNote.SetAttribute("ProjectRecall", "True");

            if (!cNote.File_Toggle)
            {
                string strRtf = cNote.Rtf;
                // An empty Rtf writes no element, and Note_Read then leaves the note's Rtf as it
                // was.
                if (strRtf.Length > 0)
                {
                    XmlElement xRtf = xDoc.CreateElement("Rtf");
                    xRtf.InnerText = strRtf;
                    xNote.AppendChild(xRtf);
                }
            }

            for (int i = 0; i < cNote.lstChildNotes.Count; i++)
            {
                classNotesInfo cChild = cNote.lstChildNotes[i];
                // Pseudo-notes and everything under them are never written; classBackUp.cNote and
                // classNoteSearch.NoteInfo create them again when first used.
                if (cChild.IAmPseudoNote) continue;
                xNote.AppendChild(Note_Write(xDoc, cChild));
            }
            return xNote;
        }
        #endregion
    }
}
