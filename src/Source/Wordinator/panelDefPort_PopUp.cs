/*
 * Shows a definition panel as a pop-up inside the main form; each visibility change resizes it to
 * 400 by 500 and places it beside the mouse within the form.
 */
using System;
using System.Windows.Forms;

namespace Wordinator
{
  public class panelDefPort_PopUp : panelDefinitionPort
  {
    public static panelDefPort_PopUp _instance;
    public static panelDefPort_PopUp instance { get { return _instance; } }

    public panelDefPort_PopUp()
    {
      _instance = this;
      Bar_PopUpAtLoadWord = false;
      formWordinator.instance.Controls.Add(this);
      this.Hide();
      this.VisibleChanged += PanelDefPort_PopUp_VisibleChanged;
    }

    #region events

    private void PanelDefPort_PopUp_VisibleChanged(object sender, EventArgs e)
    {
      var pos = Control.MousePosition;

      Size = new System.Drawing.Size(400, 500);

      var formWords = formWordinator.instance;

      int offset = 10;
      var pos2 = formWords.PointToClient(pos);
      var rect = new System.Drawing.Rectangle(pos2.X + offset, pos2.Y + offset, Width, Height);

      if (rect.Right > formWords.Width)
      {
        // If the panel would pass the right edge, it opens to the left of the cursor instead; with
        // the mouse at X 500 on an 800-wide form, 910 > 800, so X becomes 90.
        rect.X = pos2.X - rect.Width - offset;
      }

      if (rect.Left < 0) rect.X = 0;

      if (rect.Bottom > formWords.Height)
      {
        // Lifts the panel so its bottom sits offset pixels above the form's bottom edge.
        rect.Y = formWords.Height - rect.Height - offset;
      }

      Location = rect.Location;

      BringToFront();
    }

    #endregion events


  }
}
