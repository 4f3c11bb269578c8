using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Wordinator
{
    /// <summary>
    /// the "Back up Files" pseudo-folder of the Data tree : one child per &lt;Project&gt;_Backup_NN.rtf beside the
    /// project file, newest first (classBackUp_KeepText is its KeepText counterpart)
    /// </summary>
    public class classBackUp
    {
        private const string strBackupFileName_Base = "Backup_";

        static int[] _arrWidths = new int[] { 20, 200, 90, 90, 200, 300, 400, 500, 600 };
        /// <summary>
        /// column widths of the folder (kept by classStartup in formSave_BackupTabWidths.txt)
        /// </summary>
        public static int[] arrWidths
        {
            get { return _cNote != null ? _cNote.TabWidths : _arrWidths; }
            set
            {
                _arrWidths = value;
                if (_cNote != null && value != null) _cNote.TabWidths = value;
            }
        }

        static string strBackupFileName
        {
            get { return (formWordinator.cProject != null ? formWordinator.cProject.Name + "_" : "PROJECT_") + strBackupFileName_Base; }
        }

        static classNotesInfo _cNote = null;
        public static classNotesInfo cNote
        {
            get
            {
                if (_cNote == null)
                {
                    _cNote = new classNotesInfo("Back up Files");
                    _cNote.eNoteType = enuNoteType.Backup;
                    classNotesInfo.cRoot.ChildNodes_Add(ref _cNote);
                    if (_arrWidths != null) _cNote.TabWidths = _arrWidths;
                }

                while (_cNote.lstChildNotes.Count > 0)
                    _cNote.lstChildNotes[0].die();

                string strDirectory = classProject.Directory_ProjectFile;
                if (Directory.Exists(strDirectory))
                {
                    List<classFileCreateInfo> listFiles = Directory.GetFiles(strDirectory, strBackupFileName + "*.rtf")
                        .Select(strFile => new classFileCreateInfo(strFile, File.GetLastWriteTime(strFile)))
                        .OrderByDescending(fileInfo => fileInfo.dt.Ticks)
                        .ToList();
                    for (int i = 0; i < listFiles.Count; i++)
                    {
                        classFileCreateInfo f = listFiles[i];
                        classNotesInfo cFile = new classNotesInfo(Path.GetFileNameWithoutExtension(f.Path));
                        cFile.IAmA_BackUpNote = true;
                        cFile.File_Toggle = true;
                        cFile.Year = f.dt.Year;
                        cFile.Month = f.dt.Month;
                        cFile.Day = f.dt.Day;
                        cFile.Hour = f.dt.Hour;
                        cFile.Minute = f.dt.Minute;
                        cFile.Chapter = i;
                        cFile.eNoteType = enuNoteType.Backup;
                        _cNote.ChildNodes_Add(ref cFile);
                    }
                }
                return _cNote;
            }
        }
    }
}
