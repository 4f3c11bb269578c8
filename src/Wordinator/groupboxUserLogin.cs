/*
 * A movable login panel that checks a password against a file and sets the shared user type on
 * formWordinator. If the file is missing, it is created holding strTestValue as plain text.
 * Changing the password overwrites the file with strTestValue encrypted under the new password.
 * Logging in decrypts the file with the entered password and succeeds only if the result equals
 * strTestValue. The layout depends on the user type: hacker, administrator and developer get the
 * change-password boxes, and every other type gets the single entry box. Two tickets on the shared
 * event controller drag the panel while the mouse is held and hide it after a delay.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Wordinator
{
    public class groupboxUserLogin : GroupBox
    {
        

        public Label lblPassword;
        public Label lblResponse;
        public Label lblChangePassword;
        public Label lblChangePassword_Reenter;
        /// <summary>
        /// Set by the constructor, so it refers to the most recently created panel.
        /// </summary>
        public static groupboxUserLogin instance;

        private static string _strFilename = "PassivePeriphrastic.txt";

        public static enuUserType eUserType 
        {
            get { return formWordinator.eUserType; }
            set{ formWordinator.eUserType = value; }
        }

        /// <summary>
        /// Resolved against the current working directory on each read, so the file used follows
        /// whatever that directory is at the time of the call.
        /// </summary>
        public static string strFilename
        {
            get { return Path.Combine(System.IO.Directory.GetCurrentDirectory(), _strFilename); }
        }

        /// <summary>
        /// Written unencrypted when no file exists, and encrypted under each new password when the
        /// password is changed.
        /// </summary>
        public const string strTestValue = "This is a valid Administrator Password";

        public classTxtEnterPassword cTxt_EnterPassword;
        public classTxtEnterPassword cTxt_ChangePassword_1;
        public classTxtEnterPassword cTxt_ChangePassword_2;

        public static classEventController cEventController
        {
            get { return formWordinator.cEventController; }
        }
        classEventController.classEventTicket cEventTicket_Disappear = null;
        classEventController.classEventTicket cEventTicket_Grab = null;

        public ToolTip toolTip = new ToolTip();

        /// <summary>
        /// The mouse offset inside the panel at the moment the button went down, used to keep that
        /// point under the cursor while dragging.
        /// </summary>
        Point ptGrab = new Point(); 

        public groupboxUserLogin()
        {
            instance = this;
            lblPassword = new Label();
            lblResponse = new Label();
            lblChangePassword = new Label();
            lblChangePassword_Reenter = new Label();
            SuspendLayout();
            // 
            // lblPassword
            // 
            lblPassword.AutoSize = true;
            lblPassword.Name = "lblPassword";
            lblPassword.TabIndex = 1;
            lblPassword.Text = "Password";
            // 
            // lblResponse
            // 
            lblResponse.AutoSize = true;
            lblResponse.Name = "lblResponse";
            lblResponse.TabIndex = 2;
            lblResponse.Text = "response";
            lblResponse.Visible = false;
            // 
            // lblChangePassword;
            // 
            lblChangePassword.AutoSize = true;
            lblChangePassword.Name = "lblChangePassword";
            lblChangePassword.TabIndex = 3;
            lblChangePassword.Text = "change password";
            // 
            // lblChangePassword_Reenter;
            // 
            lblChangePassword_Reenter.AutoSize = true;
            lblChangePassword_Reenter.Name = "lblChangePassword_Reenter";
            lblChangePassword_Reenter.TabIndex = 4;
            lblChangePassword_Reenter.Text = "re-enter password";
            // 
            // groupboxUserLogin
            // 
            ClientSize = new System.Drawing.Size(294, 157);
            Controls.Add(lblChangePassword_Reenter);
            Controls.Add(lblChangePassword);
            Controls.Add(lblResponse);
            Controls.Add(lblPassword);
            Name = "groupboxUserLogin";
            Text = "Administrator Login";

            // Each box gets its own Enter handler: login, reveal the second change box, or confirm
            // the change.
            cTxt_EnterPassword = new classTxtEnterPassword(TXT_EnterPassWord_Complete);
            cTxt_ChangePassword_1 = new classTxtEnterPassword(txt_ChangePassword_1);
            cTxt_ChangePassword_2 = new classTxtEnterPassword(txt_changePassword_2);            
            Controls.Add(cTxt_EnterPassword);
            Controls.Add(cTxt_ChangePassword_1);
            Controls.Add(cTxt_ChangePassword_2);

            BackColor = Color.White;
            // Ensures the password file exists before any login attempt.
            detectPasswordFile();

            lblPassword.Name = "groupboxUserLogin.lblPassword";
            lblResponse.Name = "groupboxUserLogin.lblResponse";
            lblChangePassword.Name = "groupboxUserLogin.lblChangePassword";
            lblChangePassword_Reenter.Name = "groupboxUserLogin.lblChangePassword_Reenter";
            cTxt_EnterPassword.Name = "groupboxUserLogin.cTxt_EnterPassword";
            cTxt_ChangePassword_1.Name = "groupboxUserLogin.cTxt_ChangePassword_1";
            cTxt_ChangePassword_2.Name = "groupboxUserLogin.cTxt_ChangePassword_2";

            // Copied into a local because a property cannot be passed by ref.
            classEventController cController = cEventController;

            cEventTicket_Disappear = new classEventController.classEventTicket(ref cController);
            // The disappear ticket runs TmrDisappear_Tick, which hides the panel, once
            // TXT_EnterPassWord_Complete reschedules it.
            cEventTicket_Disappear.Milliseconds_ConditionTestDelay = 2000;
            cEventTicket_Disappear.eventHandler = TmrDisappear_Tick;

            cEventTicket_Grab = new classEventController.classEventTicket(ref cController);
            // A short delay so the grab ticket repeatedly follows the mouse while it is
            // rescheduled.
            cEventTicket_Grab.Milliseconds_ConditionTestDelay = 200;
            cEventTicket_Grab.eventHandler = TmrGrab_Tick;

            VisibleChanged += groupboxUserLogin_VisibleChanged;

            MouseDown += GroupboxUserLogin_MouseDown;
            MouseUp += GroupboxUserLogin_MouseUp;
            LocationChanged += GroupboxUserLogin_LocationChanged;


            ResumeLayout(false);
            PerformLayout();

            // Layout is only partly applied here if the panel is not yet visible; it is repeated
            // when it becomes visible.
            placeObjects();
        }

        private void GroupboxUserLogin_LocationChanged(object sender, EventArgs e)
        {
        }

        private void TmrGrab_Tick(object sender, EventArgs e)
        {
            Point point = MousePosition;
            // Converts the screen mouse position into the main form's coordinates and removes the
            // grab offset, plus a fixed 35 vertically. E.g. mouse (500,300), form at (100,50),
            // grab (10,8) gives (390,207).
            Location = new Point(point.X - formWordinator.instance.Left - ptGrab.X, point.Y - formWordinator.instance.Top - ptGrab.Y - 35);
            // Rescheduling itself keeps the panel following the mouse until MouseUp calls quit.
            cEventTicket_Grab.Reschedule();
        }

        private void GroupboxUserLogin_MouseUp(object sender, MouseEventArgs e)
        {
            cEventTicket_Grab.quit();
        }

        private void GroupboxUserLogin_MouseDown(object sender, MouseEventArgs e)
        {
            ptGrab.X = e.X;
            ptGrab.Y = e.Y;
            System.Diagnostics.Debug.Print(ptGrab.X.ToString() + ", " + ptGrab.Y.ToString());
            cEventTicket_Grab.Reschedule();
        }

        /// <summary>
        /// Does not block; it only shows the panel and raises it above its siblings.
        /// </summary>
        public void ShowDialog()
        {
            Show();
            BringToFront();
        }

        private void TmrDisappear_Tick(object sender, EventArgs e)
        {
            Hide();
        }

        private void groupboxUserLogin_VisibleChanged(object sender, EventArgs e)
        {
            // On every show, all three password boxes are emptied, the layout is redone, and the
            // panel is centred in its parent. E.g. parent 800x600 and panel 300x100 gives location
            // (250,250).
            if (Visible)
            {
                cTxt_EnterPassword.Clear();
                cTxt_ChangePassword_1.Clear();
                cTxt_ChangePassword_2.Clear();
                placeObjects();
                Size size = Parent.Size;
                Location = new Point((size.Width - Width) / 2, (size.Height - Height) / 2);
            }
        }

        private void detectPasswordFile()
        {
            // An existing file is left untouched, keeping any password already set.
            if (!File.Exists(strFilename))
            {
                File.WriteAllText(strFilename, strTestValue);
            }
        }

        public void placeObjects()
        {
            BackColor = Color.BlueViolet;

            // Hacker, administrator and developer share the change-password layout; any other
            // value falls through to the login layout.
            switch (eUserType)
            {
                case enuUserType.hacker:
                case enuUserType.administrator:
                case enuUserType.developer:
                    placeObjects_Administrator();
                    return;
            }

            placeObjects_User();
        }

        private void placeObjects_Administrator()
        {
            BackColor = Color.Blue;
            ForeColor = Color.White;

            // Colours are set even while hidden, but positions are only applied once visible,
            // which VisibleChanged triggers.
            if (!Visible) return;

            cTxt_EnterPassword.Visible = false;

            lblPassword.Visible = true;
            lblPassword.Location = new Point(2, 15);

            lblChangePassword.Location = lblPassword.Location;
            lblChangePassword.Visible = true;

            // Both change boxes start right of the re-enter label, so they line up with each
            // other.
            lblChangePassword_Reenter.Left = lblChangePassword.Left = lblPassword.Left;

            cTxt_ChangePassword_1.Left = lblChangePassword_Reenter.Right + 5;
            cTxt_ChangePassword_2.Left = lblChangePassword_Reenter.Right + 5;
            cTxt_ChangePassword_1.Width = Width - cTxt_ChangePassword_1.Left - 25;
            // Both widths use the first box's Left, which equals the second's.
            cTxt_ChangePassword_2.Width = Width - cTxt_ChangePassword_1.Left - 25;
            cTxt_ChangePassword_1.Top = lblPassword.Top;
            lblChangePassword_Reenter.Top = cTxt_ChangePassword_1.Bottom;
            cTxt_ChangePassword_2.Top = cTxt_ChangePassword_1.Bottom;
            cTxt_ChangePassword_1.Visible = true;
            // The second box stays hidden until Enter is pressed in the first.
            cTxt_ChangePassword_2.Visible = false;

            lblResponse.Top = cTxt_ChangePassword_2.Bottom;

            // Sized to end just below the first box, so the second box's area is cut off.
            Height = cTxt_ChangePassword_1.Bottom + 5;
        }

        private void placeObjects_User()
        {
            BackColor = Color.DarkBlue;
            ForeColor = Color.Yellow;

            lblPassword.Location = new Point(2, 15);
            cTxt_EnterPassword.Left = lblPassword.Right + 5;
            cTxt_EnterPassword.Width = Width - cTxt_EnterPassword.Left - 25;
            cTxt_EnterPassword.Top = lblPassword.Top;
            cTxt_EnterPassword.Show();

            // Hides every change-password control so only the login box remains.
            lblResponse.Visible = lblChangePassword.Visible = lblChangePassword_Reenter.Visible = false;
            cTxt_ChangePassword_1.Visible = cTxt_ChangePassword_2.Visible = false;
            cTxt_EnterPassword.strPassword = "";

            lblResponse.Top = cTxt_EnterPassword.Bottom;

            Height = lblResponse.Bottom + 45;
        }

        void txt_ChangePassword_1(object sender, KeyEventArgs e)
        {
            // Enter in the first change box reveals the second, moves focus to it and grows the
            // panel to include it.
            cTxt_ChangePassword_2.Visible = lblChangePassword_Reenter.Visible = true;
            cTxt_ChangePassword_2.Focus();

            Height = cTxt_ChangePassword_2.Bottom + 5;
        }

        void txt_changePassword_2(object sender, KeyEventArgs e)
        {
            // The new password is stored only when both entries compare equal; a mismatch leaves
            // the file as it was. The panel hides either way.
            if (string.Compare(cTxt_ChangePassword_1.strPassword, cTxt_ChangePassword_2.strPassword) == 0)
            {
                string strPassword = cTxt_ChangePassword_2.strPassword;
                // The password is never stored itself; only strTestValue encrypted under it is
                // written.
                string s = classEncryption.Encrypt(strTestValue, strPassword);
                File.WriteAllText(strFilename, s);
                Message.Send("password changed",groupboxMessages.classMessage.enuMessageTypeNew.rtx,Color.Green,Color.Blue);
            }
            else
            {
                Message.Send("passwords don't match", groupboxMessages.classMessage.enuMessageTypeNew.rtx, Color.Red, Color.Black);
            }

            Height = lblResponse.Bottom + 5;
            Hide();
        }

        void TXT_EnterPassWord_Complete(object sender, KeyEventArgs e)
        {
            // Recreates the file if it was removed after construction.
            if (!File.Exists(strFilename))
            {
                File.WriteAllText(strFilename, strTestValue);
            }
            string key = cTxt_EnterPassword.strPassword;
            string s = File.ReadAllText(strFilename);
            string str2 = classEncryption.Decrypt(s, key);
            // Success requires the decryption with the entered key to reproduce strTestValue
            // exactly. A match sets the type to developer and a failure sets it to guest.
            if (string.Compare(str2, strTestValue) == 0)
            {
                eUserType = enuUserType.developer;
                Message.Send("You are logged in as " + eUserType.ToString(), groupboxMessages.classMessage.enuMessageTypeNew.rtx, Color.Gold, Color.Black);
                Hide();
            }
            else
            {
                eUserType = enuUserType.guest;
                string str3 = "invalid password";
                Message.Send(str3, groupboxMessages.classMessage.enuMessageTypeNew.rtx, Color.Red, Color.Black);
                Hide();
            }
            
            // Runs after Hide: positions and shows the response label, then reschedules the
            // disappear ticket, whose handler hides the panel after its delay.
            lblResponse.Location = new Point(lblPassword.Left, cTxt_ChangePassword_1.Bottom);
            lblResponse.Show();
            Height = lblResponse.Bottom + 5;
            cEventTicket_Disappear.Reschedule();
        }
    }
}
