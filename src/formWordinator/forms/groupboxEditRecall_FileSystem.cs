/*
 * Stores Edit Recall entries for one note at a time as XML files in an EditRecallFiles folder
 * under the project root. Each file is named by the note's title, an underscore and a six-digit
 * file number, and holds up to 1000 entries under root/list. Entry index n lives in file n / 1000
 * at position n % 1000, and NumEntries, Entry_ByIndex and the binary search in
 * EntryIndex_ByDateTime all rest on that layout. Only one XmlDocument is kept in memory; xDoc_Load
 * and xDoc_LoadLast save it first when bolXDocNotSaved is set, then switch files. Setting
 * cNoteLoaded rescans the folder, and Entry_Append adds to the last file, opening the next one
 * when it is full.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
namespace Wordinator
{
    /// <summary>
    /// Static throughout: one loaded note, one file list and one cached document are shared by
    /// every caller.
    /// </summary>
    public class classEditRecall_FileSystem
    {
        public const string EditRecallExtension_OLD = ".RtfAnimation";
        public const string EditRecallExtension = ".EditRecall";
        /// <summary>
        /// Full paths of the loaded note's files, kept sorted so that the last one is the file
        /// being appended to.
        /// </summary>
        static List<string> lstFilenames = new List<string>();

        /// <summary>
        /// Entry count of the last file; combined with the file count it gives NumEntries.
        /// </summary>
        private static int intNumEntriesInLastFile = 0;
        /// <summary>
        /// Cap per file, and also the divisor that maps an entry index to its file number.
        /// </summary>
        private static int intNumEntriesPerFile = 1000;
        private static classEventController.classEventTicket cEventTicket_RebuildOldFiles = null;

        private static XmlDocument _xDoc_Loaded = new XmlDocument();
        public static XmlDocument xDoc_Loaded
        {
            get
            {
                if (_xDoc_Loaded == null) _xDoc_Loaded = new XmlDocument();
                return _xDoc_Loaded;
            }
        }

        /// <summary>
        /// Public field behind cNoteLoaded; writing it directly skips the rescan and messaging in
        /// the setter.
        /// </summary>
        public static classNotesInfo _cNoteLoaded = null;
        /// <summary>
        /// Path of the file currently held in xDoc_Loaded; xDoc_Save writes to it.
        /// </summary>
        private static string _strDocLoaded = "";
        /// <summary>
        /// Set after an append that has not yet reached disk.
        /// </summary>
        private static bool _bolXDocNotSaved = false;


        public static classProject cProject
        {
            get
            {
                return formWordinator.cProject;
            }
        }

        public static groupboxEditRecall grbEditRecall
        {
            get
            {
                return groupboxEditRecall.instance;
            }
        }

        /// <summary>
        /// Renames the EditRecall files of the edited note after its
        /// title has changed.
        /// </summary>
        /// <param name="strOldTitle"></param>
        public static void Note_TitleChanged(string strOldTitle)
        {
            classNotesInfo cNoteEdit = groupboxFileExplorer.NoteEdit;
            if (cNoteEdit == null) return;

            // Saves pending entries first, so the copies below include them. Each matching file is
            // copied to the new title, and the old file is deleted only once the copy exists. For
            // example, Draft_000003.EditRecall becomes NewTitle_000003.EditRecall, keeping the
            // part after the old title. Any exception ends the loop and is swallowed.
            try
            {
                xDoc_Save();
                string strOldName = Filename_Base(strOldTitle);

                string strSearchPattern = strOldTitle.Trim() + "_??????" + ".EditRecall";
                string[] astrFilenames_Local =
                    System.IO.Directory.GetFiles(DirectoryEditRecallFiles, strSearchPattern);

                for (int ctr = 0; ctr < astrFilenames_Local.Length; ctr++)
                {
                    string strFilenameOld = astrFilenames_Local[ctr];
                    if (System.IO.File.Exists(strFilenameOld))
                    {
                        string strReplaceIt = DirectoryEditRecallFiles + cNoteEdit.Title.Trim() +
                            System.IO.Path.GetFileName(strFilenameOld).Substring(strOldTitle.Trim().Length);
                        // File.Copy without the overwrite flag fails when the target exists, so a
                        // file already under the new name is removed first.
                        if (System.IO.File.Exists(strReplaceIt)) System.IO.File.Delete(strReplaceIt);

                        System.IO.File.Copy(strFilenameOld, strReplaceIt);
                        if (System.IO.File.Exists(strReplaceIt))
                        {
                            System.IO.File.Delete(strFilenameOld);
                        }
                    }
                }
                // Rescans so that the list holds the renamed paths.
                NoteLoad_FileNames();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Creates the folder on any access where it is missing. The path ends with a separator, so
        /// a title can be appended directly.
        /// </summary>
        public static string DirectoryEditRecallFiles
        {
            get
            {
                string strDirectory = System.IO.Path.Combine(cProject.RootDirectory, "EditRecallFiles") + System.IO.Path.DirectorySeparatorChar;
                if (System.IO.Directory.Exists(strDirectory) == false)
                {
                    System.IO.Directory.CreateDirectory(strDirectory);
                }
                return strDirectory;
            }
        }
        /// <summary>
        /// Prefix for the loaded note's files. With no project or note, or with the note's
        /// File_Toggle off, it returns a fixed path in the working directory instead of a
        /// title-based prefix.
        /// </summary>
        private static string Filename_Base()
        {
            if (!(cProject != null && cNoteLoaded != null) ||
                    cNoteLoaded.File_Toggle == false)
                return System.IO.Directory.GetCurrentDirectory() + "\\EditRecallFiles" + ".EditRecall";
            else
            {

                string str = Filename_Base(cNoteLoaded.Title);
                return str;
            }
        }
        /// <summary>
        /// Example: the title " Draft " gives the folder path followed by Draft_, and
        /// Filename_ByEntry then adds the file number and extension.
        /// </summary>
        private static string Filename_Base(string Title)
        {
            string DirectoryEditRecallFiles_local = DirectoryEditRecallFiles;
            return DirectoryEditRecallFiles_local + Title.Trim() + "_";
        }
        private static int NumEntriesInLastFile
        {
            get
            {
                return intNumEntriesInLastFile;
            }
            set
            {
                intNumEntriesInLastFile = value;
            }
        }
        /// <summary>
        /// Counts every file but the last as full. Example: three files with 250 entries in the
        /// last give 2 * 1000 + 250 = 2250. Reading Filenames may first rescan the folder.
        /// </summary>
        public static int NumEntries
        {
            get
            {
                int intNumEntries = 0;
                List<string> lst = Filenames;

                if (lst.Count > 0)
                {
                    intNumEntries += (lst.Count - 1) * NumEntriesPerFile;
                }


                intNumEntries += NumEntriesInLastFile;
                return intNumEntries;
            }
        }
        public static int NumEntriesPerFile
        {
            get
            {
                return intNumEntriesPerFile;
            }
        }
        static System.Windows.Forms.ProgressBar probar
        {
            get
            {
                return groupboxEditRecall.probar;
            }
        }

        /// <summary>
        /// Starts true, so the first read of Filenames scans the folder.
        /// </summary>
        private static bool _bolFilenames_NeedRefresh = true;

        private static bool Filenames_NeedRefresh
        {
            get
            {
                return _bolFilenames_NeedRefresh;
            }
            set
            {
                _bolFilenames_NeedRefresh = value;
            }
        }

        private static bool _bolNoteLoaded = false;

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
        /// Rescans the folder on the first read after Filenames_NeedRefresh is set, then returns
        /// the cached list.
        /// </summary>
        private static List<string> Filenames
        {
            get
            {
                if (Filenames_NeedRefresh)
                {
                    Filenames_NeedRefresh = false;
                    NoteLoad_FileNames();
                }
                return lstFilenames;


            }
        }
        /// <summary>
        /// While set, changes to cNoteLoaded are ignored.
        /// </summary>
        static bool bolMovingOldFiles = false;
        /// <summary>
        /// Lists the loaded note's files and loads the last one to learn how many entries it holds.
        /// With no note loaded, only bolNoteLoaded is cleared and the list is left as it was.
        /// </summary>
        private static void NoteLoad_FileNames()
        {
            string strFilenameBase = Filename_Base();

            bolNoteLoaded = false;
            if (cNoteLoaded != null)
            {
                string strNoteTitle = cNoteLoaded.Title.Trim();
                string strExtension = EditRecallExtension;

                // The wildcard also matches titles that merely begin with this one, such as Draft2
                // for Draft.
                List<string> lstFilenames2 = System.IO.Directory.GetFiles(DirectoryEditRecallFiles, strNoteTitle + "*" + strExtension).ToList();


                lstFilenames2.RemoveAll(item => item == null);


                string strFilenameCheck = Filename_ByEntry(0);
                int intLengthRequired = strFilenameCheck.Length;
                // Keeping only names as long as file 0's name drops matches whose remainder after
                // the title differs in length from an underscore plus six digits.
                var result = lstFilenames2.OrderBy(filename => filename.Length).
                    Where(filename => (filename.Length == intLengthRequired));


                lstFilenames2 = result.ToList();


                lstFilenames.Clear();
                lstFilenames.AddRange(lstFilenames2);
                // Zero-padded numbers make the default sort put the files in numeric order.
                lstFilenames.Sort();

                if (lstFilenames.Count > 0)
                {
                    string strDocumentLastLoaded = lstFilenames[lstFilenames.Count - 1];
                    // xDoc_Load saves any pending entries before the last file replaces the cached
                    // document.
                    xDoc_Load(strDocumentLastLoaded);
                    NumEntriesInLastFile = xDocLoaded_NumEntries;
                }
                else
                    NumEntriesInLastFile = 0;
                bolNoteLoaded = true;
            }
        }
        /// <summary>
        /// Counts the children of the first node under the document's first node, which are the
        /// Entry elements under root/list in files built by xDoc_LoadLast.
        /// </summary>
        private static int xDocLoaded_NumEntries
        {
            get
            {
                // Let's extract the number of entries placed into the .XML ...
                if (xDoc_Loaded != null && xDoc_Loaded.FirstChild != null)
                {
                    XmlNode cXmlRootNode_Test = xDoc_Loaded.FirstChild;
                    XmlNode cXmlListParent_Test = cXmlRootNode_Test.FirstChild;


                    return cXmlListParent_Test.ChildNodes.Count;
                }
                return 0;
            }
        }
        /// <summary>
        /// The setter is ignored while a project is loading or old files are being moved, and when
        /// the same note is set again. A change updates classBT_EditRecall, rescans the files and
        /// hands the note to the groupbox. When recording is on and the note is in the project's
        /// recall list, it also posts a message.
        /// </summary>
        public static classNotesInfo cNoteLoaded
        {
            get
            {
                return _cNoteLoaded;
            }
            set
            {



                if (classProject.Loading) return;
                if (bolMovingOldFiles) return;
                if (_cNoteLoaded != value)
                {
                    _cNoteLoaded = value;
                    classBT_EditRecall.cNoteLoaded = value;
                    NoteLoad_FileNames();
                    if (_cNoteLoaded != null) grbEditRecall.loadNote(ref _cNoteLoaded);

                    if (classEditRecall_Capture.Toggle)
                    {
                        if (cNoteLoaded != null && cNoteLoaded.IAmInProjectNoteRecallList == true)
                        {
                            Message.Send("Edit Recall is recording \"" + cNoteLoaded.Title + "\"", groupboxMessages.classMessage.enuMessageTypeNew.rtx, System.Drawing.Color.Red, System.Drawing.Color.Blue);
                        }
                        else
                        {
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Loads the file that holds the entry and reads its children by position: DateTime,
        /// StartIndex, Rtf and IsPolishTable_Source, then optional leading and trailing text, in
        /// the order Entry_Append writes them. Example: index 2345 reads child 345 of file 000002.
        /// Returns null when the file is missing or the position is past its last entry.
        /// </summary>
        public static classEditRecall_Capture.classEditRecall_Entry Entry_ByIndex(int intEntryIndex)
        {
            string filenameTest = Filename_ByEntry(intEntryIndex);
            int intIndexInFile = intEntryIndex % intNumEntriesPerFile;



            // This may save the pending document and swap the cached one, so reads move the
            // current file away from the last one; xDoc_LoadLast switches back before an append.
            if (xDoc_Load(filenameTest))
            {
                if (xDoc_Loaded != null && xDoc_Loaded.FirstChild != null)
                {
                    XmlNode cXmlRootNode_Test = xDoc_Loaded.FirstChild;
                    XmlNode cXmlListParent_Test = cXmlRootNode_Test.FirstChild;
                    if (intIndexInFile >= 0 && intIndexInFile < cXmlListParent_Test.ChildNodes.Count)
                    {
                        XmlNode cEntryNode_SpecificEntry = cXmlListParent_Test.ChildNodes[intIndexInFile];

                        XmlNode cEntryNode_DateTime = cEntryNode_SpecificEntry.FirstChild;
                        XmlNode cEntryNode_SelectionStart = cEntryNode_DateTime.NextSibling;
                        XmlNode cEntryNode_Rtf = cEntryNode_SelectionStart.NextSibling;
                        XmlNode cEntryNode_IsPolishtableSource = cEntryNode_Rtf.NextSibling;

                        // EditRecall has some additional bookends to allow users to
                        // edit Content Recall....
                        XmlNode cEntryNode_Text_Leading = cEntryNode_IsPolishtableSource != null ? cEntryNode_IsPolishtableSource.NextSibling : null;
                        XmlNode cEntryNode_Text_Trailing = cEntryNode_Text_Leading != null ? cEntryNode_Text_Leading.NextSibling : null;


                        int intSelectionStart = Convert.ToInt32(cEntryNode_SelectionStart.InnerText);
                        string strContent = cEntryNode_Rtf.InnerText;
                        // Entry_Append stores bool.ToString(), so only the text True marks a
                        // polish-table entry. Files without this node give false.
                        bool bolIsPolishTableSource =
                            cEntryNode_IsPolishtableSource != null &&
                            string.Compare(cEntryNode_IsPolishtableSource.InnerText,
                            true.ToString()) == 0;
                        classEditRecall_Capture.classEditRecall_Entry cResult = new classEditRecall_Capture.classEditRecall_Entry(strContent, intSelectionStart, bolIsPolishTableSource);

                        // Now parse the date values
                        string strTest = "";
                        string strDateTime = cEntryNode_DateTime.InnerText;
                        bool bolDateTimeParsed = false;

                        // This might work for both "old style" and "new style" date time.
                        string[] astrFormats = { "YYYYMMDDhhmmss", "YYYY/MM/DD-hh:mm:ss (7087)" };
                        for (int ctr = 0; ctr < astrFormats.Length; ctr++)
                        {
                            strTest = astrFormats[ctr];

                            try
                            {
                                // The range-checked setters keep the constructor's current-time
                                // value for any component out of range, such as a parsed month of
                                // 13.
                                cResult.year = Convert.ToInt32(strDateTime.Substring(strTest.IndexOf("YYYY"), 4));
                                cResult.month = Convert.ToInt32(strDateTime.Substring(strTest.IndexOf("MM"), 2));
                                cResult.day = Convert.ToInt32(strDateTime.Substring(strTest.IndexOf("DD"), 2));
                                cResult.hour = Convert.ToInt32(strDateTime.Substring(strTest.IndexOf("hh"), 2));
                                cResult.minute = Convert.ToInt32(strDateTime.Substring(strTest.IndexOf("mm"), 2));
                                cResult.second = Convert.ToInt32(strDateTime.Substring(strTest.IndexOf("ss"), 2));
                            }
                            catch (Exception) { continue; }

                            bolDateTimeParsed = true;
                            break;
                        }
                        // Third layout: the month name, then day, year and time at this template's
                        // fixed offsets. An unknown month name gives IndexOf -1 plus 1, so month
                        // 0, which the setter accepts.
                        if (bolDateTimeParsed == false)
                        {
                            // September 18, 2023 12:28:29.348
                            strTest = "September DD, YYYY _ hh:mm:ss ";
                            try
                            {
                                cResult.year = Convert.ToInt32(strDateTime.Substring(strTest.IndexOf("YYYY"), 4));
                                cResult.day = Convert.ToInt32(strDateTime.Substring(strTest.IndexOf("DD"), 2));
                                cResult.hour = Convert.ToInt32(strDateTime.Substring(strTest.IndexOf("hh"), 2));
                                cResult.minute = Convert.ToInt32(strDateTime.Substring(strTest.IndexOf("mm"), 2));
                                cResult.second = Convert.ToInt32(strDateTime.Substring(strTest.IndexOf("ss"), 2));
                                string[] astrMonths = { "January", "February", "March", "April", "May", "June", "July", "August", "September", "October", "November", "December" };
                                List<string> lstMonths = new List<string>();

                                lstMonths.AddRange(astrMonths.ToList());

                                string strMonth = strDateTime.Substring(0, strTest.IndexOf("DD")).Trim();

                                cResult.month = (lstMonths.IndexOf(strMonth) + 1);
                            }
                            catch (Exception)
                            {
                                // Any failure in the third layout sets fixed constant values.
                                cResult.year = 2023;
                                cResult.month = 9;
                                cResult.day = 18;
                                cResult.hour = 12;
                                cResult.minute = 28;
                                cResult.second = 29;
                            }
                        }

                        if (cEntryNode_Text_Leading != null)
                        {
                            cResult.Text_Leading = cEntryNode_Text_Leading.InnerText;
                        }
                        if (cEntryNode_Text_Trailing != null)
                        {
                            cResult.Text_Trailing = cEntryNode_Text_Trailing.InnerText;
                        }
                        return cResult;

                    }
                }
            }
            else
            {
                // bolMessageDelivered only records that a miss happened; the message below is sent
                // for every missing file.
                if (bolMessageDelivered == false)
                {
                    bolMessageDelivered = true;


                }
                Message.Send("------------------classEditRecall_FileSystem.Entry_ByIndex(): " + bolMessageDelivered.ToString());
            }
            return null;

        }
        /// <summary>
        /// Builds the same 14-digit form as DateTimeStamp_Storage, so the search compares like with
        /// like.
        /// </summary>
        public static int Entry_ByDateTime(DateTime dt)
        {
            string strDateTime = dt.Year.ToString("0000") +
                                dt.Month.ToString("00") +
                                dt.Day.ToString("00") +
                                dt.Hour.ToString("00") +
                                dt.Minute.ToString("00") +
                                dt.Second.ToString("00");
            return EntryIndex_ByDateTime(strDateTime);
        }
        /// <summary>
        /// Lower-bound binary search over all entries, where ordinal comparison of fixed-width
        /// digit strings follows time order. Example with 2500 entries: it probes 1250, then 625 or
        /// 1875, for about 12 reads in all. An entry that cannot be read counts as not earlier,
        /// which moves the upper bound down. Returns 0 when there are no entries.
        /// </summary>
        public static int EntryIndex_ByDateTime(string strDateTimeStamp)
        {
            if (NumEntries == 0) return 0;
            //
            // Ok, let's do this with a binary search...
            //
            // (the first entry stamped at or after strDateTimeStamp, NumEntries when there is none)
            int intLow = 0;
            int intHigh = NumEntries;
            while (intLow < intHigh)
            {
                int intHalf = (intLow + intHigh) / 2;
                classEditRecall_Capture.classEditRecall_Entry cEntry = Entry_ByIndex(intHalf);
                if (cEntry != null && String.CompareOrdinal(cEntry.DateTimeStamp_Storage, strDateTimeStamp) < 0)
                    intLow = intHalf + 1;
                else
                    intHigh = intHalf;
            }
            return intLow;

        }


        /// <summary>
        /// Example: entry 2345 with the prefix ending in Draft_ gives a file name ending in
        /// Draft_000002.EditRecall.
        /// </summary>
        private static string Filename_ByEntry(int intEntry)
        {
            string strCount = "000000";

            string strFilename = Filename_Base() + (intEntry / intNumEntriesPerFile).ToString(strCount);
            strFilename = strFilename.Trim() + EditRecallExtension;
            return strFilename;
        }


        /// <summary>
        /// The next file number equals the file count; for example, files 000000 to 000002 give
        /// 000003.
        /// </summary>
        private static string Filename_NextAvailable()
        {
            return Filename_ByEntry(intNumEntriesPerFile * Filenames.Count);

        }

        private static void xDoc_LoadLast()
        {
            //
            // Opens the last file of the note, creating the first one if none exists.
            //

            string filenameLocal = "";
            //
            // Step one: load the last in the Filenames list (if the Filenames list is more than zero)...
            //
            if (lstFilenames.Count == 0)
            {
                // First file for the note: an empty root/list document is written to disk before
                // anything is appended.
                string filenameNew = Filename_ByEntry(0);

                string strDirectory = System.IO.Path.GetDirectoryName(filenameNew);
                if (System.IO.Directory.Exists(strDirectory) == false)
                {
                    System.IO.Directory.CreateDirectory(strDirectory);
                }
                //
                // Each file will contain a list of up to 1000 entries...
                System.Xml.XmlDocument xDoc_local = new System.Xml.XmlDocument();

                XmlElement cXmlRootNode = xDoc_local.CreateElement("root");
                xDoc_local.AppendChild(cXmlRootNode);

                //
                // Establish the parent node which will contain all of the entries...
                //
                XmlElement cXmlListParent = xDoc_local.CreateElement("list");
                cXmlRootNode.AppendChild(cXmlListParent);


                xDoc_local.AppendChild(cXmlRootNode);
                xDoc_local.Save(filenameNew);
                // Pending entries still belong to the old strDocLoaded, so they are saved before
                // strDocLoaded moves to the new file.
                if (bolXDocNotSaved) xDoc_Save();
                strDocLoaded = filenameNew;
                lstFilenames.Add(strDocLoaded);
                xDoc_Loaded.Load(strDocLoaded);
            }
            lstFilenames.Sort();


            filenameLocal = lstFilenames[lstFilenames.Count - 1];

            // Ok, we've got it...
            if (System.IO.File.Exists(filenameLocal))
            {
                // Saves before switching, so unsaved entries are not lost when the cached document
                // is reloaded.
                if (bolXDocNotSaved)
                {
                    // Save it and reload it...
                    xDoc_Save();
                }
                // This file is already cached, so the in-memory document is kept, since it may
                // hold entries not yet on disk.
                if (string.Compare(filenameLocal, strDocLoaded) == 0) return;
                xDoc_Loaded.Load(filenameLocal);
                strDocLoaded = filenameLocal;



            }
        }
        /// <summary>
        /// Writes the cached document to strDocLoaded when it has content. On failure a message is
        /// sent and the unsaved flag stays set, so a later switch tries again.
        /// </summary>
        public static void xDoc_Save()
        {
            if (xDoc_Loaded.FirstChild != null)
            {
                try
                {
                    xDoc_Loaded.Save(strDocLoaded);
                }
                catch (Exception)
                {
                    Message.Send("Edit Recall could not save " + strDocLoaded);
                    return;
                }
            }
            bolXDocNotSaved = false;
        }
        /// <summary>
        /// Appends one entry to the last file in memory and marks it unsaved. It reaches disk on
        /// the next xDoc_Save, which loading another file or a title change also triggers.
        /// </summary>
        public static void Entry_Append(classEditRecall_Capture.classEditRecall_Entry cEntry)

        {
            //
            // Alright, this is the new routine for Appending edits.  Edits occur slowly, at first...
            // just a pokey in, a couple of back spaces, you know how people type...
            //

            XmlNode cXmlRootNode;
            XmlNode cXmlListParent;
            while (true)
            {
                // ok, let's append it to the file working...
                xDoc_LoadLast();

                // Now, append to this file - and check if its cap is reached.
                cXmlRootNode = xDoc_Loaded.FirstChild;
                cXmlListParent = cXmlRootNode.FirstChild;
                if (cXmlListParent.ChildNodes.Count < intNumEntriesPerFile)
                {
                    break;
                }
                // The file is full: its entries are saved, the in-memory list is emptied, and the
                // document is saved under the next file name, so the new file starts empty on
                // disk. Example: when file 000000 holds 1000 entries, 000001 is created, and the
                // next pass finds it last, already loaded and empty.
                xDoc_Save();
                cXmlListParent.RemoveAll();
                strDocLoaded = Filename_NextAvailable();
                lstFilenames.Add(strDocLoaded);
                Filenames_NeedRefresh = true;
                xDoc_Save();
            }



            // The order of the child elements must match the positional reads in Entry_ByIndex.
            XmlNode cXmlTopEntry = xDoc_Loaded.CreateElement("Entry");

            XmlElement cItemDT = xDoc_Loaded.CreateElement("DateTime");
            cItemDT.InnerText = cEntry.DateTimeStamp_Storage;
            cXmlTopEntry.AppendChild(cItemDT);


            XmlElement cItemSI = xDoc_Loaded.CreateElement("StartIndex");
            cItemSI.InnerText = cEntry.SelectionStart.ToString();
            cXmlTopEntry.AppendChild(cItemSI);

            XmlElement cItemRt = xDoc_Loaded.CreateElement("Rtf");
            cItemRt.InnerText = cEntry.Rtf;
            cXmlTopEntry.AppendChild(cItemRt);



            XmlElement cItemIsPolishTable_Source = xDoc_Loaded.CreateElement("IsPolishTable_Source");
            cItemIsPolishTable_Source.InnerText = cEntry.IsPolishTableSourced.ToString();
            cXmlTopEntry.AppendChild(cItemIsPolishTable_Source);

            XmlElement cItemLeading_Rtf = xDoc_Loaded.CreateElement("Leading_Rtf");
            // The leading and trailing text come from panelEditor at append time, not from the
            // entry passed in.
            cItemLeading_Rtf.InnerText = panelEditor.EditRecall_Leading_Rtf();
            cXmlTopEntry.AppendChild(cItemLeading_Rtf);

            XmlElement cItemTrailing_Rtf = xDoc_Loaded.CreateElement("Trailing_Rtf");
            cItemTrailing_Rtf.InnerText = panelEditor.EditRecall_Trailing_Rtf();
            cXmlTopEntry.AppendChild(cItemTrailing_Rtf);

            cXmlListParent.AppendChild(cXmlTopEntry);
            NumEntriesInLastFile = cXmlListParent.ChildNodes.Count;


            // Backup every tenth entry.
            if (NumEntriesInLastFile % 10 == 0)
            {

                // Copies the file on disk, which holds what was last saved rather than the entry
                // just added in memory. The name is built from NumEntries; for example, one file
                // with 20 entries gives file 000000. Copy failures are ignored.
                string strFilenameLocal = Filename_ByEntry(NumEntries);

                // Deleted first because File.Copy without the overwrite flag refuses an existing
                // target.
                if (System.IO.File.Exists(BackupFilename)) System.IO.File.Delete(BackupFilename);
                try
                {
                    System.IO.File.Copy(strFilenameLocal, BackupFilename);
                }
                catch (Exception)
                {
                }


            }
            bolXDocNotSaved = true;
        }

        /// <summary>
        /// One shared backup file in the folder, not one per note.
        /// </summary>
        private static string BackupFilename
        {
            get
            {
                return DirectoryEditRecallFiles + "backup" + ".editRecall";
            }
        }

        private static string strDocLoaded { get => _strDocLoaded; set => _strDocLoaded = value; }

        private static bool bolXDocNotSaved { get => _bolXDocNotSaved; set => _bolXDocNotSaved = value; }

        /// <summary>
        /// Switches the cached document to the named file, saving pending entries first. Returns
        /// true without rereading when the file is already loaded, and true for an existing file
        /// even if parsing throws. Returns false only for a missing file.
        /// </summary>
        private static bool xDoc_Load(string strFilename)
        {
            strFilename = strFilename.Trim();
            if (string.Compare(strFilename, strDocLoaded) != 0)
            {
                if (bolXDocNotSaved)
                {
                    // Save it and reload it...
                    xDoc_Save();
                }
                if (System.IO.File.Exists(strFilename))
                {
                    try
                    {
                        xDoc_Loaded.Load(strFilename);
                    }
                    catch (Exception)
                    {
                    }
                    strDocLoaded = strFilename;

                    return true;
                }
                else
                    return false;
            }
            return true;
        }


        private static System.Windows.Forms.RichTextBox rtxTextXmlContentForRtf = new System.Windows.Forms.RichTextBox();

        /// <summary>
        /// Set by the first missing file in Entry_ByIndex; nothing here resets it.
        /// </summary>
        private static bool bolMessageDelivered = false;
    }
}
