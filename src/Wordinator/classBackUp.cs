namespace Wordinator
{
    /// <summary>
    /// the "Back up Files" pseudo-folder of the Data tree (classBackUp_KeepText is its KeepText counterpart)
    /// </summary>
    public class classBackUp
    {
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
                }
                return _cNote;
            }
        }

        /// <summary>
        /// column widths of the folder (kept by classStartup in formSave_BackupTabWidths.txt)
        /// </summary>
        public static int[] arrWidths
        {
            get { return cNote.TabWidths; }
            set { cNote.TabWidths = value; }
        }
    }
}
