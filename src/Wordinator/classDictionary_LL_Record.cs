namespace Wordinator
{
    /// <summary>
    /// One hit of a dictionary search: the entry file (8-character name, no extension) and the heading it was found under.
    /// </summary>
    public class classDictionary_LL_Record
    {
        public string FileName = "";
        public string strHeading = "";

        public classDictionary_LL_Record(string strFileName, string strHeading)
        {
            FileName = strFileName;
            this.strHeading = strHeading;
        }
    }
}
