/*
 * Options box, hidden until F1 shows it centred on its parent. It holds the backup file count and
 * interval, the word-suggestion switch and the login button. It also holds the features box and
 * the shared dictionary selection box. Other code reads the settings through the Integer and
 * Toggle properties. Changing the interval makes classBackUp_KeepText recompute its timer delay.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Wordinator
{
    /// <summary>
    /// options panel : F1 shows/hides it
    /// </summary>
    public class groupboxOptions : GroupBox
    {
        public static groupboxOptions instance = null;

        Label lblBackup_Files_Total_Number = new Label();
        NumericUpDown nudBackup_Files_Total_Number = new NumericUpDown();
        Label lblBackup_Time_Periods = new Label();
        NumericUpDown nudBackup_Time_Periods = new NumericUpDown();
        CheckBox chkWord_Suggestion = new CheckBox();
        Button btnLogin = new Button();
        public groupboxOptions_Features grbFeatures = new groupboxOptions_Features();

        public groupboxOptions()
        {
            instance = this;
            Text = "Options (F1)";
            Font = new Font("Arial", 9);
            BackColor = Color.LightSteelBlue;
            Size = new Size(420, 480);

            lblBackup_Files_Total_Number.Text = "backup files kept";
            nudBackup_Files_Total_Number.Minimum = 2;
            nudBackup_Files_Total_Number.Maximum = 99;
            // Spinners accept 2 to 99 files and 1 to 240 minutes; their defaults are 10 and 5.
            nudBackup_Files_Total_Number.Value = 10;

            lblBackup_Time_Periods.Text = "backup every (minutes)";
            nudBackup_Time_Periods.Minimum = 1;
            nudBackup_Time_Periods.Maximum = 240;
            nudBackup_Time_Periods.Value = 5;
            // Subscribed after the default Value is set, so no handler runs before
            // classBackUp_KeepText exists; formWordinator creates it well after this box.
            nudBackup_Time_Periods.ValueChanged += NudBackup_Time_Periods_ValueChanged;

            chkWord_Suggestion.Text = "word suggestion";
            chkWord_Suggestion.Checked = true;

            btnLogin.Text = "Login";
            btnLogin.Click += BtnLogin_Click;

            Controls.Add(lblBackup_Files_Total_Number);
            Controls.Add(nudBackup_Files_Total_Number);
            Controls.Add(lblBackup_Time_Periods);
            Controls.Add(nudBackup_Time_Periods);
            Controls.Add(chkWord_Suggestion);
            Controls.Add(btnLogin);
            Controls.Add(grbFeatures);
            Controls.Add(groupboxDictionarySelection.instance);     // the dictionaries each Ctrl+Shift+letter looks up, and how

            // Starts hidden, so the first F1 shows it.
            Hide();
            placeObjects();
        }

        #region options
        public int Integer_Backup_Files_Total_Number
        {
            get { return (int)nudBackup_Files_Total_Number.Value; }
            // NumericUpDown throws ArgumentOutOfRangeException for a value outside 2 to 99.
            set { nudBackup_Files_Total_Number.Value = value; }
        }

        /// <summary>
        /// minutes between KeepText backups
        /// </summary>
        public int Integer_Backup_Time_Periods
        {
            get { return (int)nudBackup_Time_Periods.Value; }
        }

        public bool Toggle_Word_Suggestion
        {
            get { return chkWord_Suggestion.Checked; }
        }
        #endregion

        #region event handlers
        private void NudBackup_Time_Periods_ValueChanged(object sender, EventArgs e)
        {
            // Needs classBackUp_KeepText.instance, which is built during start-up after this box.
            classBackUp_KeepText.instance.Timer_Delay_Set();
        }

        private void BtnLogin_Click(object sender, EventArgs e)
        {
            // The options box is hidden before the login dialog opens; ShowDialog blocks until
            // that dialog closes.
            Hide();
            groupboxUserLogin.instance.ShowDialog();
        }
        #endregion

        /// <summary>
        /// F1 : show the options in the middle of the window or hide them
        /// </summary>
        public void Toggle()
        {
            if (Visible)
            {
                Hide();
                return;
            }
            // Re-centred every time it is shown. Example: a 1024x768 parent and a 420x480 box give
            // (302,144).
            if (Parent != null) Location = new Point((Parent.ClientSize.Width - Width) / 2, (Parent.ClientSize.Height - Height) / 2);
            Show();
            // Brought in front of the columns so it is drawn over them.
            BringToFront();
        }

        void placeObjects()
        {
            // Rows are 28 pixels apart, and labels sit 3 pixels lower than their spinners to line
            // up with the spinner text.
            int intLeft = 8, intTop = 22, intRow = 28;
            lblBackup_Files_Total_Number.SetBounds(intLeft, intTop + 3, 150, 20);
            nudBackup_Files_Total_Number.SetBounds(intLeft + 150, intTop, 50, 22);
            lblBackup_Time_Periods.SetBounds(intLeft, intTop + intRow + 3, 150, 20);
            nudBackup_Time_Periods.SetBounds(intLeft + 150, intTop + intRow, 50, 22);
            chkWord_Suggestion.SetBounds(intLeft, intTop + 2 * intRow, 200, 22);
            btnLogin.SetBounds(intLeft, intTop + 3 * intRow + 4, 80, 26);
            // The features box fills the right side above y = 330. At the 420 width it is 194 wide
            // and 308 high.
            grbFeatures.SetBounds(intLeft + 210, intTop - 8, Width - intLeft - 218, 330 - intTop);
            // The dictionary selection fills the rest below y = 330, which is 404x144 at the
            // default size.
            groupboxDictionarySelection.instance.SetBounds(intLeft, 330, Width - 2 * intLeft, Height - 330 - 6);
        }
    }
}
