/*
 * Checks the integer input form, the X/Y integer panel and the string encryption helper by driving
 * their text boxes and key events directly. Each form is built in a using block, so it is disposed
 * even when an assertion fails.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ObdeRen;
using Wordinator;
using Xunit;

namespace Wordinator.Tests
{
    public class InputDialogTests
    {
        [Fact]
        public void GetInteger_GivesBackTheNumberTyped_AndRefusesOtherCharacters()
        {
            using (form_GetInteger frm = new form_GetInteger("Number", 7))
            {
                int intCompleted = 0;
                frm._eventCompleted = (s, e) => intCompleted++;
                TextBox txt = (TextBox)frm.Controls[0];
                Assert.Equal("7", txt.Text);

                // Text set directly is filtered too: the letter is dropped and 42 remains.
                txt.Text = "4x2";
                Assert.Equal("42", txt.Text);
                // Return raises completion once, and Value is parsed from the filtered text.
                UI.Raise(txt, "OnKeyDown", new KeyEventArgs(Keys.Return));
                Assert.Equal(1, intCompleted);
                Assert.Equal(42, frm.Value);
            }
        }

        [Fact]
        public void NumberInputs_TakeTheNumberTypedAfterClearing_AndANegativeOne()
        {
            using (form_GetInteger frm = new form_GetInteger("Number", 5))
            {
                string strCompleted = "";
                frm._eventCompleted = (s, e) => strCompleted += frm.Value + ";";
                frm.Show();
                TextBox txt = (TextBox)frm.Controls[0];
                // SelectAll makes the typed keys replace the whole text, so Backspace clears it
                // and 7 stands alone; a leading minus is accepted, giving -12.
                txt.SelectAll();
                UI.TypeKeys(txt, "\b7\r");
                txt.SelectAll();
                UI.TypeKeys(txt, "-12\r");
                Assert.Equal("7;-12;", strCompleted);
            }

            using (Form frmHost = new Form())
            {
                panel_Cartesian_Integer_Input pnlXY = new panel_Cartesian_Integer_Input() { Title = "Point" };
                frmHost.Controls.Add(pnlXY);
                frmHost.Show();
                TextBox txtX = (TextBox)pnlXY.Controls[4], txtY = (TextBox)pnlXY.Controls[5];
                // The caret goes to the end, so the typed digits follow any text already there.
                txtX.Select(txtX.TextLength, 0);
                UI.TypeKeys(txtX, "25");
                Assert.Equal(25, pnlXY.X);
                txtX.SelectAll();
                UI.TypeKeys(txtX, "\b7");
                txtY.SelectAll();
                UI.TypeKeys(txtY, "-3");
                Assert.Equal(new Point(7, -3), new Point(pnlXY.X, pnlXY.Y));
                Assert.True(txtY.Width >= TextRenderer.MeasureText(txtY.Text, txtY.Font).Width, "the number typed is shown whole");
            }
        }

        [Fact]
        public void Encryption_DecryptsWithTheSamePasswordOnly()
        {
            string strPlain = "This is a valid Administrator Password";
            string strCipher = classEncryption.Encrypt(strPlain, "s3cret");
            Assert.NotEqual(strPlain, strCipher);
            Assert.Equal(strPlain, classEncryption.Decrypt(strCipher, "s3cret"));
            // A different password does not give the plain text back.
            Assert.NotEqual(strPlain, classEncryption.Decrypt(strCipher, "other"));
            // An empty password leaves the input unchanged.
            Assert.Equal(strPlain, classEncryption.Encrypt(strPlain, ""));
        }
    }
}
