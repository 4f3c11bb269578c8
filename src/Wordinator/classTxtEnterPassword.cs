/*
 * A TextBox that keeps the typed password in strPassword and only ever displays asterisks.
 * Pressing Enter passes the key to the handler given to the constructor.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace Wordinator
{
    public class classTxtEnterPassword : TextBox
    {
        public string strPassword = "";
        KeyEventHandler eHandler_EnterPressed = null;
        public classTxtEnterPassword(KeyEventHandler Handler_EnterPressed)
        {
            eHandler_EnterPressed = Handler_EnterPressed;
            KeyDown += TxtPassword_KeyDown;
        }

        public void Clear()
        {
            strPassword = Text = "";
        }

        void TxtPassword_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Back:
                    // Backspace drops the last stored character. The box's display is then rebuilt
                    // below from the shortened password.
                    if (strPassword.Length > 0) strPassword = strPassword.Substring(0, strPassword.Length - 1);
                    break;
                case Keys.Return:
                    eHandler_EnterPressed.Invoke(this, new KeyEventArgs(Keys.Return));
                    break;
                default:
                    // The key code is cast to char, so letters are stored in uppercase whatever
                    // the Shift state. Only codes found in this list are appended.
                    if ("ABCDEFGHIJKLMNOPQRSTUVWXYZ_0987654321!@#$%^&*()_+/?.>,<;:'[]}{ \\|".Contains((char)e.KeyValue))
                    {
                        strPassword += ((char)e.KeyValue).ToString();
                    }
                    // Every other key is suppressed so the box never inserts the character itself.
                    e.SuppressKeyPress = true;
                    break;
            }
            // Shows one asterisk per stored character, e.g. "AB1" shows "***", and keeps the caret
            // at the end.
            Text = "".PadRight(strPassword.Length, '*');
            SelectionStart = Text.Length;

        }

    }
}
