/*
 * Periodically backs up the polish table editor's text into rotating, numbered RTF files beside
 * the current document, and shows the newest of those files as child notes under a backup note in
 * the notes tree. The constructor registers an event ticket whose handler runs the backup, prunes
 * old files, picks the next two-digit index, writes the file and then reschedules itself. The
 * static cNote property builds the backup note lazily and rebuilds its children from disk whenever
 * the shared bolNeedsRefresh flag is set. The tick handler sets that flag after each write, so the
 * next read of cNote reloads the listing.
 */
using System.IO;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using System.Linq;
using System.Windows.Forms;
using Wordinator;

namespace Wordinator
{
    public class classBackUp_KeepText
    {
        /// <summary>
        /// Set by the constructor, so it holds the most recently constructed backer.
        /// </summary>
        public static classBackUp_KeepText instance = null;
        public const string tagNoteTitle_Open = "[NT_]";
        public const string tagNoteTitle_Close = "[_NT]";


        #region properties
        private const string strBackupFileName_Base = "BackupKeepText_";
        /// <summary>
        /// With a project that has a current title, the project name is the prefix (a project named
        /// "Novel" gives "Novel_BackupKeepText_"); otherwise the prefix is "PROJECT_". Files are
        /// matched and named with this prefix plus a two-digit index.
        /// </summary>
        public static string strBackupFileName
        { 
            get { return ((cProject != null && cProject.Title_Current != null ) ? cProject.Name + "_" : "PROJECT_") + strBackupFileName_Base; }
        }
        /// <summary>
        /// Cuts the file name off PathAndFilename at its last occurrence, so the trailing separator
        /// is kept and a file name can be appended directly. Without a file name it returns an
        /// empty string, and the Directory.Exists checks then skip all listing.
        /// </summary>
        private static string strBackupDirectory
        {
            get
            {
                string s = Path.GetFileName(formWordinator.instance.PathAndFilename);
                if (s.Length > 0)
                {
                    int i = formWordinator.instance.PathAndFilename.LastIndexOf(s);
                    string path = formWordinator.instance.PathAndFilename.Substring(0,i);

                    return path;
                }
                else
                    return "";
            }
        }

        /// <summary>
        /// Shared between cNote and the tick handler: when true, the next read of cNote rebuilds
        /// the backup child notes from disk.
        /// </summary>
        private static bool bolNeedsRefresh = false;
        private static int[] _arrWidths = null;
        /// <summary>
        /// Applied as the note's tab widths only when the note is first created, so later
        /// assignments do not reach an existing note.
        /// </summary>
        public static int[] arrWidths
        {
            get { return  _arrWidths; }
            set { _arrWidths = value; }
        }

        private static classNotesInfo _cNote = null;
        public static classNotesInfo cNote
        {
            get
            {
                if(_cNote == null)
                {
                    _cNote = new classNotesInfo("Back up KeepText Files");
                    _cNote.eNoteType = enuNoteType.Backup;
                    // Removing and re-adding the note puts it at the end of the root's child list.
                    classNotesInfo.cRoot.ChildNodes_Add(ref _cNote);
                    classNotesInfo.cRoot.lstChildNotes.Remove(_cNote);
                    classNotesInfo.cRoot.lstChildNotes.Add(_cNote);
                    if (arrWidths != null)
                        _cNote.TabWidths = arrWidths;
                    bolNeedsRefresh = true;
                }
                if (bolNeedsRefresh)
                {
                    // Old children are detached and killed before the file list is reloaded.
                    while (_cNote.lstChildNotes.Count > 0)
                    {
                        classNotesInfo c = _cNote.lstChildNotes[0];
                        _cNote.lstChildNotes.Remove(c);
                        c.die();
                    }
                    string strFile = formWordinator.instance.PathAndFilename;
                    string strExt = Path.GetExtension(strFile);

                    if (Directory.Exists(strBackupDirectory))
                    {
                        string[] strL = Directory.GetFiles(strBackupDirectory, strBackupFileName + "*.rtf");
                        List<classFileCreateInfo> listFiles = new List<classFileCreateInfo>();
                        for (int i = 0; i < strL.Length; i++)
                        {
                            DateTime dt = File.GetLastWriteTime(strL[i]);
                            classFileCreateInfo c = new classFileCreateInfo(strL[i], dt);
                            listFiles.Add(c);
                        }
                        // Newest first, so the cap below keeps the most recent files and Chapter
                        // records each file's age rank, with 0 as the newest.
                        var sorted = listFiles.OrderByDescending(fileInfo => fileInfo.dt.Ticks);
                        listFiles = sorted.ToList();
                        for (int i = 0; i < listFiles.Count && i < formWordinator.grbOptions.Integer_Backup_Files_Total_Number; i++)
                        {
                            classFileCreateInfo f = listFiles[i];
                            string s1 = f.Path;
                            strExt = Path.GetExtension(s1);
                            // Strips the extension, so "X_03.rtf" is shown as the note named
                            // "X_03".
                            s1 = s1.Length > strExt.Length ? s1.Substring(0, s1.Length - strExt.Length) : s1;
                            string strName = Path.GetFileName(s1);
                            classNotesInfo cFile = new classNotesInfo(strName);
                            cFile.IAmA_BackUpNote = true;
                            cFile.File_Toggle = true;
                            cFile.Day = f.dt.Day;
                            cFile.Month = f.dt.Month;
                            cFile.Year = f.dt.Year;
                            cFile.Hour = f.dt.Hour;
                            cFile.Minute = f.dt.Minute;
                            cFile.Chapter = i;
                            cFile.eNoteType = enuNoteType.Backup;
                            cFile.POV = "";
                            _cNote.ChildNodes_Add(ref cFile);
                        }
                        // The flag is cleared only when the directory exists, so a missing
                        // directory makes every later read try the reload again.
                        bolNeedsRefresh = false;
                    }

                }
                return _cNote;
            }
        }

        public static classProject cProject
        {
            get { return formWordinator.cProject; }
            set { formWordinator.cProject = value; }
        }

        #endregion

        #region Time

        public classBackUp_KeepText()
        {
            instance = this;
            classEventController cEventController = Wordinator.formWordinator.cEventController;
            cEventTicket_Backup = new classEventController.classEventTicket(ref cEventController, "BackUp");
            // The option is in minutes. For example, 5 becomes 5 * 60 * 1000 = 300000 ms before
            // the ticket fires.
            cEventTicket_Backup.Milliseconds_ConditionTestDelay = grbOptions.Integer_Backup_Time_Periods * 60 * 1000;
            cEventTicket_Backup.eventHandler = new EventHandler(tmrBackUp_KeepText_Tick);
            cEventTicket_Backup.Reschedule();
        }
        /// <summary>
        /// Reapplies the interval after the backup-period option changes and restarts the wait.
        /// </summary>
        public void Timer_Delay_Set()
        {
            cEventTicket_Backup.Milliseconds_ConditionTestDelay = grbOptions.Integer_Backup_Time_Periods * 60 * 1000;
            cEventTicket_Backup.Reschedule();
        }
        private groupboxOptions grbOptions
        {
            get { return formWordinator.grbOptions; }
        }

        /// <summary>
        /// The editor whose text is backed up. While it is null, each tick does nothing but
        /// reschedule.
        /// </summary>
        public static panelEditor pnlEditor_PolishTable
        { get { return groupboxPolishTable.pnlEditor; } }
        private classEventController.classEventTicket cEventTicket_Backup = null;
        
        /// <summary>
        /// Runs on each ticket firing. It writes one backup, keeps the total number of files within
        /// the configured count, and always reschedules at the end so the cycle continues.
        /// </summary>
        public void tmrBackUp_KeepText_Tick(object sender, EventArgs e)
        {
            if (pnlEditor_PolishTable != null)
            {
                classPolishTable.BackUp();
                bolNeedsRefresh = true;
                string name = strBackupDirectory + strBackupFileName;
                string[] strFile;

                strFile = Directory.Exists(strBackupDirectory) ? Directory.GetFiles(strBackupDirectory, strBackupFileName + "*.rtf") : new string[0];

                int i = strFile.Length;
                int total = formWordinator.grbOptions.Integer_Backup_Files_Total_Number;

                // Alphabetizing first means files with equal write times stay in name order,
                // because the stable OrderBy on date keeps their relative order.
                List<string> listFiles = StringLibrary.classStringLibrary.Alphabetize_Words(strFile.ToList());
                List<classFileCreateInfo> listOFiles = new List<classFileCreateInfo>();
                for (int j = 0; j < listFiles.Count; j++)
                    listOFiles.Add(new classFileCreateInfo(listFiles[j], File.GetLastWriteTime(listFiles[j])));
                var sorted = listOFiles.OrderBy(fileInfo => fileInfo.dt);
                listOFiles = sorted.ToList();
                // Deletes the oldest files until total-1 remain, leaving room for the new one.
                // With total 10 and 12 files, the 3 oldest are removed.
                while (listOFiles.Count > total-1)
                {
                    if (File.Exists(listOFiles[0].Path))
                        File.Delete(listOFiles[0].Path);
                    listOFiles.RemoveAt(0);
                }
                i = 0;
                if (listOFiles.Count > 0)
                {
                    // The next index follows the newest remaining file. Its two characters after
                    // the prefix are parsed and wrapped by total: "07" with total 10 gives 08, and
                    // "09" gives 0. Unparsable characters fall back to 0.
                    classFileCreateInfo f = listOFiles[listOFiles.Count - 1];
                    if (f.Path.Length > name.Length + 2)
                    {
                        string strIndex = f.Path.Substring(name.Length,2);
                        try
                        {
                            i = (1 + Convert.ToInt32(strIndex)) % total;
                        }
                        catch (Exception)
                        {
                            i = 0;
                        }
                    }
                }
                string strFilePath = name + i.ToString("00") + ".rtf";

                try
                {
                    using (RichTextBox tx = new RichTextBox())
                    {
                        tx.Rtf = pnlEditor_PolishTable.rtx.Rtf;
                        // Drops all text before the first newline followed by a dash. If there is
                        // none, the whole text is removed.
                        int index = tx.Text.IndexOf("\n-");
                        tx.Select(0, index >= 0 ? index : tx.Text.Length);
                        tx.SelectedText = "";
                        DateTime dt = DateTime.Now;
                        string time = dt.TimeOfDay.ToString();
                        // TimeOfDay prints hours:minutes:seconds with an optional fraction.
                        // Splitting on ':' and '.' and taking the first three parts keeps only
                        // hh:mm:ss.
                        string[] strTime = time.Split(new Char[] { ':', '.' });
                        string strTime1 = strTime[0] + ":" + strTime[1] + ":" + strTime[2];
                        string strTitle = "BackupKeepText : ";
                        // The header is a title line followed by year/MM/dd, a tab and the time,
                        // placed before the kept text.
                        string strInsert = strTitle + "\r\n" + dt.Year.ToString("") + "/" + dt.Month.ToString("00") + "/" + dt.Day.ToString("00") + "\t" + strTime1 + "\r\n";
                        tx.Select(0, 0);
                        tx.SelectedText = strInsert;
                        // Formats the header but not its final line break, so the copied body
                        // keeps its own formatting.
                        tx.Select(0, strInsert.Length - 2);
                        tx.SelectionAlignment = HorizontalAlignment.Left;
                        tx.SelectionIndent = 0;
                        tx.SelectionFont = new Font ( "courier", 10);
                        tx.SelectionBackColor = Color.LightGray;
                        tx.SelectionColor = Color.Black;
                        tx.SelectionFont = new Font ( "Arial", 12, FontStyle.Underline | FontStyle.Bold );

                        tx.SaveFile(strFilePath);
                    }
                }
                catch (Exception) { }

                bolNeedsRefresh = true;
                // Reading cNote here triggers the pending reload, and the explorer buttons are
                // rebuilt only when the explorer is showing the backup note.
                if (panelFileExplorer.panelSPFileExplorer.cParent == cNote)
                {
                    panelFileExplorer.panelSPFileExplorer.instance.Buttons_Rebuild();
                }
            }
            cEventTicket_Backup.Reschedule();
        }
        public static groupboxFileExplorer grbNotes
        {
            get { return groupboxFileExplorer.instance; }
        }
        #endregion
    }
}
