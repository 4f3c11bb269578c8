/*
 * Keeps a plain-text trash file and shows it in a small dialog. AppendFile adds entries and Empty
 * deletes the file. Both use FilenameAndDirectory, which points into the current project's root
 * or, with no project, the working directory. The dialog loads the file when it is constructed and
 * writes the box's text back when it closes. Size and location are kept in static fields, so a
 * reopened dialog gets the last placement, clamped to the primary screen on first activation.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.IO;

namespace Wordinator
{
    public class classRtxTrashBin
    {
        private static string strFilename = "RtxTrashBin.txt";
        private const string tagML_Divider = "<(]Divider[(>";

        public static void AppendFile(string strText)
        {
            // AppendAllText creates the file if it is missing. The leading "\n" puts each entry on
            // its own line, so a new file starts with an empty line.
            System.IO.File.AppendAllText(FilenameAndDirectory, "\n" + strText);
        }

        public static void Empty()
        {
            // Once the file is deleted, a dialog opened afterwards shows an empty box.
            if (System.IO.File.Exists(FilenameAndDirectory))
                System.IO.File.Delete(FilenameAndDirectory);
        }

        public static String FilenameAndDirectory
        {
            get
            {
                String strResult = "";
                // For example, with project root "C:\Proj" the path is "C:\Proj\RtxTrashBin.txt";
                // without a project it is the same name under the current directory.
                if (cProject != null)
                {
                    strResult = Path.Combine(cProject.RootDirectory, strFilename);
                }
                else strResult = Path.Combine(Directory.GetCurrentDirectory(), strFilename);
                return strResult;
            }
        }

        public static classProject cProject
        {
            get
            {
                return formWordinator.cProject;
            }
        }

        public static formWordinator frmWordinatory
        {
            get
            {
                return formWordinator.instance;
            }
        }

        public class RtxTrashBin_Dialog : Form
        {
            /// <summary>
            /// These are static, so the last size and location carry over to later dialog instances
            /// during the same run; they are not written to disk.
            /// </summary>
            public static Size szUserPreference = new Size(100, 300);
            public static Point ptLocationUserPreference = new Point(10, 10);
            TextBox txt = new TextBox();
            bool bolInit = false;

            // Constructor
            public RtxTrashBin_Dialog()
            {
                BackColor = Color.DarkBlue;
                ForeColor = Color.Yellow;
                Font = new Font("sans serif", 14);

                MaximizeBox = false;
                this.MinimizeBox = false;
                this.Icon = global::Wordinator.Properties.Resources.TrashBin;

                Controls.Add(txt);
                txt.Dock = DockStyle.Fill;
                txt.ScrollBars = ScrollBars.Vertical;
                txt.WordWrap = true;
                txt.Multiline = true;

                txt.KeyDown += Txt_KeyDown;
                txt.KeyUp += Txt_KeyUp;

                Text = "trash bin";

                Size = szUserPreference;
                Location = ptLocationUserPreference;

                // The text is read when the dialog is constructed, so entries appended while it is
                // open only appear after it is reopened.
                File_Load();

                this.FormClosing += RtxTrashBin_Dialog_FormClosing;
                Activated += RtxTrashBin_Dialog_Activated;

            }

            private void Txt_KeyUp(object sender, KeyEventArgs e)
            {

            }

            private void Txt_KeyDown(object sender, KeyEventArgs e)
            {
                // Navigation keys, Delete and Shift pass through, and every other key is
                // suppressed. Typing cannot add text, but Delete can remove it, and closing saves
                // that removal.
                switch (e.KeyCode)
                {
                    case System.Windows.Forms.Keys.Prior:
                    case System.Windows.Forms.Keys.Next:
                    case System.Windows.Forms.Keys.End:
                    case System.Windows.Forms.Keys.Home:
                    case System.Windows.Forms.Keys.Left:
                    case System.Windows.Forms.Keys.Up:
                    case System.Windows.Forms.Keys.Right:
                    case System.Windows.Forms.Keys.Down:
                    case System.Windows.Forms.Keys.Delete:
                    case System.Windows.Forms.Keys.Shift:
                        break;
                    case System.Windows.Forms.Keys.C:
                    case System.Windows.Forms.Keys.Z:
                        // With Modifiers equal to Control the inner test is true and the key
                        // passes, so Ctrl+C and Ctrl+Z work. Plain C or Z is suppressed.
                        if (!(e.Modifiers != System.Windows.Forms.Keys.Control
                            && e.Modifiers != Keys.ControlKey
                            && e.Modifiers != Keys.LControlKey)
                            || e.Modifiers == Keys.RControlKey) { }
                        else
                            e.SuppressKeyPress = true;
                        break;
                    default:
                        e.SuppressKeyPress = true;
                        break;
                }

            }

            private void RtxTrashBin_Dialog_FormClosing(object sender, FormClosingEventArgs e)
            {
                // The stored placement becomes the starting size and location of the next
                // instance.
                szUserPreference = Size;
                ptLocationUserPreference = Location;
                File_Save();
            }

            private void File_Load()
            {

                String filename = classRtxTrashBin.FilenameAndDirectory;

                using (RichTextBox rtx = new RichTextBox())
                {

                    if (System.IO.File.Exists(filename))
                    {
                        // Without a file the box stays empty.
                        txt.Text = System.IO.File.ReadAllText(filename);
                    }

                }

            }

            private void File_Save()
            {

                // WriteAllText replaces the whole file with the box's content.
                System.IO.File.WriteAllText(classRtxTrashBin.FilenameAndDirectory, txt.Text);

            }

            private void RtxTrashBin_Dialog_Activated(object sender, EventArgs e)
            {
                // The check runs only on the first activation of each instance.
                if (bolInit) return;

                Rectangle r = new Rectangle(ptLocationUserPreference, szUserPreference);
                if (r.Left < 0) r.X = 0;
                // For example, with a working width of 1920 and a stored X of 1900 and width 100,
                // Right is 2000, so X becomes 1920 minus the form's width.
                if (r.Right > Screen.PrimaryScreen.WorkingArea.Width) r.X =
                        Screen.PrimaryScreen.WorkingArea.Width - this.Width;
                if (r.Top < 0) r.Y = 0;
                if (r.Bottom > Screen.PrimaryScreen.WorkingArea.Height) r.Y =
                    Screen.PrimaryScreen.WorkingArea.Height - this.Height;

                Location = r.Location;
                bolInit = true;
            }
        }
    }
}
