/*
 * Describes one search hit: the file name, the dictionary it belongs to, and the found text with
 * an optional prefix and suffix. Two groups of constructors lead into overloaded Init methods. One
 * reads the file name and heading from a dictionary linked-list record; the other takes them as
 * strings. Setting Find raises _eventSearchChanged, but that field is still null while a
 * constructor runs, so Init never fires it.
 */
using System;
using System.Net.WebSockets;
using System.Runtime.Remoting.Messaging;
using StringLibrary;

using System.Windows.Forms;

namespace Wordinator {
  public class classSearchResult {
    public string strFileName = "";
    private string str_Prefix = "";
    private string str_Suffix = "";
    private string str_Find = "";
    private string strWordSearched = "";
    public classDictionary cDictionary;
    public classFileContent cFileContent;

    public EventHandler _eventSearchChanged = null;

    /// <summary>
    /// Joins the non-empty parts with " + ". For example, Prefix "a", Find "b" and an empty Suffix
    /// give "a + b". An empty Find with Prefix "a" still gives "a + ".
    /// </summary>
    public string Heading {
      get {
        string strHeading = "";
        if (Prefix.Length > 0) strHeading = Prefix + " + ";
        strHeading += Find;
        if (Suffix.Length > 0) strHeading += " + " + Suffix;

        return strHeading;
      }
    }

    public string Prefix {
      get { return str_Prefix; }
      set {
        str_Prefix = value;
      }
    }

    public string Suffix {
      get { return str_Suffix; }
      set { str_Suffix = value; }
    }

    public string Find {
      get { return str_Find; }
      set {
        str_Find = value;
        // Fires on every assignment, even when the new value equals the old one.
        if (_eventSearchChanged != null) _eventSearchChanged(this, new EventArgs()); // Raise This Even Type.
      }
    }

    public string WordSearched {
      get { return strWordSearched; }
      set { strWordSearched = value; }
    }
    
    public classSearchResult(ref classDictionary cDictionary, ref classDictionary_LL_Record cLL) {
      Init(ref cDictionary, ref cLL, "", "");
    }

    public classSearchResult(ref classDictionary cDictionary, ref classDictionary_LL_Record cLL, string strPrefix, string strSuffix) {
      Init(ref cDictionary, ref cLL, strPrefix, strSuffix);
    }
    
    /// <summary>
    /// A null record leaves both the file name and Find empty instead of throwing.
    /// </summary>
    private void Init(ref classDictionary dictionary, ref classDictionary_LL_Record cLL, string strPrefix, string strSuffix) {
      cDictionary = dictionary;
      strFileName = (cLL!=null?cLL.FileName:"");
      Prefix = strPrefix;
      Suffix = strSuffix;
      Find = (cLL != null ? cLL.strHeading : "");
    }

    public classSearchResult(ref classDictionary cDictionary, string strFilename) {
      Init(ref cDictionary, strFilename, "", "", "");
    }

    public classSearchResult(ref classDictionary cDictionary, string strFilename, string strHeading) {
      Init(ref cDictionary, strFilename, strHeading, "", "");
    }

    public classSearchResult(ref classDictionary cDictionary, string strFilename, string strHeading, string strPrefix, string strSuffix) {
      Init(ref cDictionary, strFilename, strHeading, strPrefix, strSuffix);
    }

    private void Init(ref classDictionary cDictionary, string strFilename, string strHeading, string strPrefix, string strSuffix) {
      strFileName = strFilename;
      this.cDictionary = cDictionary;
      Prefix = strPrefix;
      Suffix = strSuffix;
      Find = strHeading;
    }

    /// <summary>
    /// Builds a new result from the same dictionary reference and the four strings. WordSearched,
    /// cFileContent and any event subscriber are not carried over to the copy.
    /// </summary>
    public classSearchResult Copy() {
      classDictionary _cDictionary = cDictionary;
      string _strFileName = strFileName;
      string _Find = Find;
      string _Prefix = Prefix;
      string _Suffix = Suffix;
      classSearchResult cSR = new classSearchResult(ref cDictionary, _strFileName, _Find, _Prefix, _Suffix);
      return cSR;
    }
  }
}
