using System;
using System.Windows.Forms;

namespace FileDialog_GUI
{
  /// <summary>
  /// This class overrides the file dialog to allow save operations.
  /// </summary>
  public class SaveFileDialog_GUI : FileDialog_GUI
  {
    /// <summary>
    /// Extension that will be added to the filename.
    /// </summary>
    public string DefaultExt
    {
      get { return strDefaultExt; }
      set { strDefaultExt = value; }
    }
    private string strDefaultExt = "";

    /// <summary>
    /// Constructor, preconfigures the dialog box.
    /// </summary>
    public SaveFileDialog_GUI() : base()
    {
      ConfirmText = "Save";
    }

    /// <summary>
    /// Retrieves the filename to save the file
    /// as.
    /// </summary>
    public override string FileName
    {
      // Get the filename.
      get {
        // If a file was selected...
        if (lstFiles.Count > 0)
        {
          // Grab the filename.
          string strTmp = lstFiles[0];

          // Look for an extension in case they
          // provide one within the name.
          int nExt = System.IO.Path.GetFileName(strTmp).IndexOf('.');
          // Only the name part is searched, so a dot in a folder name does not count, while any
          // dot in the name, even a leading one as in ".cfg", means no extension is added.
          if (nExt < 0)
          {
            // No extension found: add it.
            strTmp += "." + DefaultExt;
          }

          // Return the composed name.
          return strTmp;
        }
        else return txtInput.Text;
      }
    }

    /// <summary>
    /// Closes with OK only once a name is typed or a file chosen.
    /// </summary>
    public override void Confirm()
    {
      // Whitespace-only input counts as empty, so typing only spaces leaves the dialog open.
      if (FileName.Trim().Length > 0) base.Confirm();
    }
  }
}
