/*
 * End-to-end tests that start the app in a new folder, act on its window as a user would, and then
 * check the layout, the saved files and the messages. Each [Fact] hands a body method and a folder
 * to App.Run. The body calls UI.Start, reads or changes controls inside UI.Do lambdas, waits for
 * delayed results with UI.WaitFor, and calls UI.Close before it returns a string for the fact to
 * check. Some facts run the same body twice on one folder, so the second start sees the files the
 * first run wrote. Pointer actions are faked by raising handlers by name through Raise and by
 * setting the X11 driver's mouse state through reflection.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using static Wordinator.classTabPageManager;
using static Wordinator.Tests.UI;

namespace Wordinator.Tests
{
    public class ShellTests
    {
        /// <summary>
        /// builds one string for the whole workspace: for each column, its width, a colon, then the
        /// tab page texts of panel1 and panel2, with commas between pages, '/' between panels and '
        /// | ' between columns, followed by ' @ ' and the form's bounds; e.g. two columns could
        /// read '200:A,B/C | 200:D/E @ {...}'. Each panel's first control is cast to TabControl.
        /// </summary>
        static string Layout()
        {
            return UI.Do(() => string.Join(" | ", formWordinator.lstColumns.Select(grbColumn =>
                        grbColumn.Width + ":" + string.Join("/", new[] { grbColumn.spl.panel1, grbColumn.spl.panel2 }.Select(pnl =>
                            string.Join(",", ((TabControl)pnl.Controls[0]).TabPages.Cast<TabPage>().Select(tbPg => tbPg.Text))))))
                   + " @ " + formWordinator.instance.Bounds);
        }

        /// <summary>
        /// the layout is read between start and close, so the returned string shows the window
        /// while it was open.
        /// </summary>
        static string StartAndClose(string strFolder)
        {
            UI.Start(strFolder);
            string strLayout = Layout();
            UI.Close();
            return strLayout;
        }

        [Fact]
        public void Start_InAnEmptyFolder_PlacesEveryTabPage_AndTheNextStartKeepsTheLayout()
        {
            // a new folder has no saved layout, so the first start must place every page itself;
            // enum names starting with '_' are left out of the check.
            string strFolder = UI.NewFolder();
            string strFirst = App.Run(StartAndClose, strFolder);
            foreach (string strPage in Enum.GetNames(typeof(enuTabPages)).Where(str => !str.StartsWith("_")))
                Assert.Contains(strPage, strFirst);
            Assert.True(File.Exists(Path.Combine(strFolder, "tabLoadInfo.xml")));
            Assert.True(File.Exists(Path.Combine(strFolder, "formSave_SzLoc.txt")));

            // the second start on the same folder must give exactly the same string, bounds
            // included, so both layout files written by the first run are read back.
            Assert.Equal(strFirst, App.Run(StartAndClose, strFolder));
        }

        #region acting as the user : mouse button, pointer, events, F1
        /// <summary>
        /// the left mouse button as Mono's X11 driver sees it (Control.MouseButtons)
        /// </summary>
        static void LeftButton(bool bolDown)
        {
            // only the driver's static button state changes; no event is queued, and the pointer
            // position still comes from Cursor.Position.
            typeof(Control).Assembly.GetType("System.Windows.Forms.XplatUIX11").GetField("MouseState", BindingFlags.NonPublic | BindingFlags.Static)
                .SetValue(null, bolDown ? MouseButtons.Left : MouseButtons.None);
        }

        /// <summary>
        /// drags a tab page by its header and lets go at a point on the screen; gives the box that carried it.
        /// bolReleaseOnTheBox : X11 hands the release to the box under the mouse (as it does once the column the drag started in has gone)
        /// </summary>
        static ck_TabControl Drag(ck_TabPage tbPg, Func<Point> fnScreenTo, bool bolReleaseOnTheBox = false)
        {
            // set inside the lambda so that it can be returned once UI.Do has finished.
            ck_TabControl tbMover = null;
            UI.Do(() =>
            {
                tbPg.BringToFront();
                Raise(tbPg.Parent, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, 10, 8, 0));     // the pointer comes onto the tab
                LeftButton(true);
                // a second move, 10 pixels to the right with the left button down both in the
                // event args and in the driver state, is what must start the drag.
                Raise(tbPg.Parent, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, 20, 8, 0));
                // the parent is read again after the move because by then the page must have been
                // moved into the mover box.
                tbMover = (ck_TabControl)tbPg.Parent;
                Assert.True(tbMover.IAmMover);
                // the target point is computed here, on the UI thread, and the button is let go by
                // driver state alone; without bolReleaseOnTheBox no mouse-up is raised, so the app
                // has to notice the release by itself.
                Cursor.Position = fnScreenTo();
                LeftButton(false);
                if (bolReleaseOnTheBox) Raise(tbMover, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 20, 8, 0));
            });
            // the drag counts as over once the page's parent is no longer a mover box, whatever
            // then holds it, or nothing.
            Assert.True(UI.WaitFor(() => !(tbPg.Parent is ck_TabControl tbCtrl && tbCtrl.IAmMover)));
            // waits up to 10000 for the controller's private lstTickets to hold no ticket named
            // tagPageManager_MoveMove.
            if (bolReleaseOnTheBox)     // the box has had its last move
                Assert.True(UI.WaitFor(() => !Field<List<classEventController.classEventTicket>>(formWordinator.cEventController, "lstTickets").Any(cTicket => cTicket.Name == "tagPageManager_MoveMove"), 10000));
            // returned so that a test can check afterwards that the mover box is hidden.
            return tbMover;
        }

        static void F1()
        {
            // the key goes through ProcessCmdKey with an empty Message, the path a pressed key
            // takes, so no key event has to be queued.
            typeof(formWordinator).GetMethod("ProcessCmdKey", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(formWordinator.instance, new object[] { new System.Windows.Forms.Message(), Keys.F1 });
        }

        /// <summary>
        /// the control's window is on the screen (Mono's X11 window state, which a tab page's Visible does not always follow)
        /// </summary>
        static bool Shown(Control c)
        {
            // asks the X11 driver whether the handle's window is mapped; reading c.Handle creates
            // the handle if the control has none yet.
            return (bool)typeof(Control).Assembly.GetType("System.Windows.Forms.XplatUI").GetMethod("IsVisible", BindingFlags.NonPublic | BindingFlags.Static)
                .Invoke(null, new object[] { c.Handle });
        }

        static Point Screen(Control c, int intX, int intY)
        {
            return c.PointToScreen(new Point(intX, intY));
        }

        internal static bool Logged(string strMessage)
        {
            // a line passes when it ends with ':' plus the message, so whatever comes before the
            // colon is ignored, and a line in any ListBox of the messages group box counts; false
            // means it never showed before WaitFor gave up.
            return UI.WaitFor(() => groupboxMessages.instance.Controls.OfType<ListBox>().Any(lbx => lbx.Items.Cast<object>().Any(o => o.ToString().EndsWith(":" + strMessage))));
        }
        #endregion

        /// <summary>
        /// moves the Memory Restore page to another column, to the left edge twice and onto the
        /// trash bin, checking the columns after each drop; it returns null because the fact only
        /// needs it to finish without throwing.
        /// </summary>
        static string DragBody(string strFolder)
        {
            UI.Start(strFolder);
            ck_TabPage tbPg = ck_TabPage.tbPg_Memory_Restore;
            ck_TabControl tbCtrl_Source = UI.Do(() => (ck_TabControl)tbPg.Parent);
            ck_TabControl tbCtrl_Target = UI.Do(() => formWordinator.lstColumns[1].tbCtrl_Panel2);

            // the drop point is 10 pixels in from the target's right edge and 8 down, in its tab
            // header row.
            Drag(tbPg, () => Screen(tbCtrl_Target, tbCtrl_Target.Width - 10, 8));
            UI.Do(() =>
            {
                Assert.Same(tbCtrl_Target, tbPg.Parent);
                Assert.True(tbCtrl_Source.SelectedTab.Visible);     // the page left in front is shown
            });

            // the first column's width is kept from before the drop at the left edge, to check how
            // that drop splits it.
            int intWidth = UI.Do(() => formWordinator.lstColumns[0].Width);
            // x = 2 is at the form's left edge; the drop there must give a fourth column at index
            // 0, and the two front columns share the old width in halves, e.g. 401 gives 200 and
            // 200 by integer division.
            Drag(tbPg, () => Screen(formWordinator.instance, 2, 300));
            UI.Do(() =>
            {
                Assert.Equal(4, formWordinator.lstColumns.Count);
                Assert.Same(tbPg, formWordinator.lstColumns[0].tbCtrl_Panel1.TabPages[0]);
                Assert.Equal(intWidth / 2, formWordinator.lstColumns[0].Width);
                Assert.Equal(intWidth / 2, formWordinator.lstColumns[1].Width);
            });

            // the new column's only page to the left edge again : the column goes at once, and one new column takes the page
            Drag(tbPg, () => Screen(formWordinator.instance, 2, 300), true);
            UI.Do(() =>
            {
                Assert.Equal(4, formWordinator.lstColumns.Count);
                Assert.Same(tbPg, formWordinator.lstColumns[0].tbCtrl_Panel1.TabPages[0]);
            });

            // the new column's only page onto the trash bin : the column goes at once
            ck_TabControl tbMover = Drag(tbPg, () => Screen(picturebox_TrashBin.instance, 5, 5), true);
            UI.Do(() =>
            {
                // back to three columns, with the mover box hidden.
                Assert.Equal(3, formWordinator.lstColumns.Count);
                Assert.False(tbMover.Visible);
            });
            Drag(ck_TabPage.tbPgKeyboard, () => Screen(tbCtrl_Source, 20, 8));      // dragging still starts
            UI.Close();
            return null;
        }

        [Fact]
        public void Workspace_DraggingATab_ToAnotherColumn_AndToTheLeftEdge_MakesANewColumn_WhoseLastPageTrashedLeavesNoBox()
        {
            App.Run(DragBody, UI.NewFolder());
        }

        /// <summary>
        /// shrinks column 0 to 45 so that a drop near its right edge has no room for a new column,
        /// then checks that the page returns to the same box, index, selection and mapped window.
        /// It then drags a column's only page to the left edge twice and checks that the same
        /// column object comes back. The saved tabLoadInfo.xml is returned for the fact.
        /// </summary>
        static string NoRoomBody(string strFolder)
        {
            UI.Start(strFolder);
            ck_TabPage tbPg = ck_TabPage.tbPg_Debugger;
            ck_TabControl tbCtrl = UI.Do(() => (ck_TabControl)tbPg.Parent);
            int intIndex = UI.Do(() => tbCtrl.TabPages.IndexOf(tbPg));
            groupboxColumn col0 = UI.Do(() => formWordinator.lstColumns[0]);
            UI.Do(() =>
            {
                // refitColumns is called after the width is set so the workspace takes the new
                // width before the drop at Width - 2 = 43.
                col0.Width = 45;
                groupboxColumn.refitColumns();
            });

            ck_TabControl tbMover = Drag(tbPg, () => Screen(col0, col0.Width - 2, 300));
            Assert.True(Logged("not enough room to put one there - try somewhere else"));
            UI.Do(() =>
            {
                Assert.False(tbMover.Visible);
                Assert.Equal(3, formWordinator.lstColumns.Count);
                Assert.Same(tbCtrl, tbPg.Parent);
                Assert.Equal(intIndex, tbCtrl.TabPages.IndexOf(tbPg));
                Assert.Same(tbPg, tbCtrl.SelectedTab);
                Assert.True(Shown(tbPg));
            });

            // a column's only page : it comes back with its column
            ck_TabPage tbPg_Only = ck_TabPage.tbPg_Words_Never_Searched;
            // col0 is widened to 100 and refitted before the next drags.
            UI.Do(() => { col0.Width = 100; groupboxColumn.refitColumns(); });
            // the first drop at the left edge makes a new column whose only page is tbPg_Only;
            // that column is kept in colOnly.
            Drag(tbPg_Only, () => Screen(formWordinator.instance, 2, 300));
            groupboxColumn colOnly = UI.Do(() => formWordinator.lstColumns[0]);
            // the second drop there, released on the box, must bring back colOnly itself at index
            // 0 rather than add a fifth column.
            Drag(tbPg_Only, () => Screen(formWordinator.instance, 2, 300), true);
            UI.Do(() =>
            {
                Assert.Equal(4, formWordinator.lstColumns.Count);
                Assert.Same(colOnly, formWordinator.lstColumns[0]);
                Assert.Same(tbPg_Only, colOnly.tbCtrl_Panel1.SelectedTab);
                Assert.True(colOnly.Visible && Shown(tbPg_Only));
            });
            // dropped in the debugger page's old box, then checked to have landed there.
            Drag(tbPg_Only, () => Screen(tbCtrl, 20, 8));      // dragging it still starts
            UI.Do(() => Assert.Same(tbCtrl, tbPg_Only.Parent));
            UI.Close();
            // read only after Close, so the check sees the file as it is once the app has closed.
            return File.ReadAllText(Path.Combine(strFolder, "tabLoadInfo.xml"));
        }

        [Fact]
        public void Workspace_ATabDroppedWhereThereIsNoRoomForANewColumn_StaysWhereItWas()
        {
            // the saved layout must still name the page that was moved last.
            Assert.Contains("<Words_Never_Searched>", App.Run(NoRoomBody, UI.NewFolder()));
        }

        /// <summary>
        /// the rhymish page dropped on the trash bin loses its parent, its feature box is unchecked
        /// and the log says how to bring it back; checking the box again in the options opened by
        /// F1 must put the page back in its old box, in front.
        /// </summary>
        static string TrashBinBody(string strFolder)
        {
            UI.Start(strFolder);
            ck_TabPage tbPg = ck_TabPage.tbPg_Rhymish;
            ck_TabControl tbCtrl = UI.Do(() => (ck_TabControl)tbPg.Parent);

            Drag(tbPg, () => Screen(picturebox_TrashBin.instance, 5, 5));
            UI.Do(() =>
            {
                Assert.Null(tbPg.Parent);
                // the feature list's items are indexed by the enum value cast to int.
                Assert.False(groupboxOptions_Features.chxTbPg.GetItemChecked((int)enuTabPages.rhymish));
            });
            Assert.True(Logged("bring back the rhymish feature using F1 - Options - Features "));

            UI.Do(() =>
            {
                F1();
                Assert.True(formWordinator.grbOptions.Visible);
                // the asserts right after this sit in the same UI.Do, so the page has to be back
                // as soon as the item is checked.
                groupboxOptions_Features.chxTbPg.SetItemChecked((int)enuTabPages.rhymish, true);
                Assert.Same(tbCtrl, tbPg.Parent);
                Assert.Same(tbPg, tbCtrl.SelectedTab);
            });
            UI.Close();
            return null;
        }

        [Fact]
        public void Workspace_ATabDroppedOnTheTrashBin_Leaves_AndOptionsFeaturesBringsItBack()
        {
            App.Run(TrashBinBody, UI.NewFolder());
        }

        /// <summary>
        /// double-clicking the keyboard page's tab moves the page into another box the size of the
        /// form's client area, and double-clicking that box puts it back and hides it. Then the Map
        /// page is let go on column 1's splitter panel and must go to the first entry of
        /// ck_TabControl.lstControls.
        /// </summary>
        static string ZoomBody(string strFolder)
        {
            UI.Start(strFolder);
            ck_TabPage tbPg = ck_TabPage.tbPgKeyboard;
            UI.Do(() =>
            {
                ck_TabControl tbCtrl = (ck_TabControl)tbPg.Parent;
                tbPg.BringToFront();
                Raise(tbCtrl, "OnMouseDoubleClick", new MouseEventArgs(MouseButtons.Left, 2, 20, 8, 0));

                Control tbZoom = tbPg.Parent;
                Assert.NotSame(tbCtrl, tbZoom);
                Assert.True(tbZoom.Visible && Shown(tbPg));
                Assert.Equal(formWordinator.instance.ClientSize, tbZoom.Size);

                Raise(tbZoom, "OnMouseDoubleClick", new MouseEventArgs(MouseButtons.Left, 2, 20, 8, 0));
                Assert.Same(tbCtrl, tbPg.Parent);
                Assert.False(tbZoom.Visible);
                Assert.True(tbCtrl.SelectedTab.Visible);    // the page left in front is shown
            });

            // after a zoom, a page let go where no tab control is goes to the first one, not into the hidden zoom
            ck_TabPage tbPg_Map = ck_TabPage.tbPg_Map;
            // the point is 100 in and halfway down column 1's splitter panel, computed when Drag
            // calls the function on the UI thread.
            Drag(tbPg_Map, () => Screen(formWordinator.lstColumns[1].spl, 100, (int)(formWordinator.lstColumns[1].spl.Height * 0.5f)));
            UI.Do(() => Assert.Same(ck_TabControl.lstControls[0], tbPg_Map.Parent));
            UI.Close();
            return null;
        }

        [Fact]
        public void Workspace_DoubleClickingATab_ZoomsItToTheWholeWindow_AndBack()
        {
            App.Run(ZoomBody, UI.NewFolder());
        }

        /// <summary>
        /// runs twice on one folder: the first run has no tabLoadInfo.xml, drags the grab bar and
        /// the splitter, and returns 'col0 width,col1 width,splitter'; the second finds the file
        /// and returns the same three values as restored at start, for the fact to compare.
        /// </summary>
        static string ResizeBody(string strFolder)
        {
            bool bolRestart = File.Exists(Path.Combine(strFolder, "tabLoadInfo.xml"));
            UI.Start(strFolder);
            if (bolRestart)
            {
                string strRestored = UI.Do(() => formWordinator.lstColumns[0].Width + "," + formWordinator.lstColumns[1].Width + "," + formWordinator.lstColumns[0].spl.SplitterDistance);
                UI.Close();
                return strRestored;
            }

            groupboxColumn col0 = UI.Do(() => formWordinator.lstColumns[0]), col1 = UI.Do(() => formWordinator.lstColumns[1]);
            int intWidths = UI.Do(() => col0.Width + col1.Width);
            UI.Do(() =>
            {
                // a mouse-down on the column's first Label starts the grab; from then on the
                // widths follow Cursor.Position without any mouse-move events.
                Raise(col0.Controls.OfType<Label>().First(), "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 2, 100, 0));
                Cursor.Position = Screen(col0, 300, 100);
            });
            // the pair keeps its sum: col0 at 300 leaves col1 with intWidths - 300.
            Assert.True(UI.WaitFor(() => col0.Width == 300 && col1.Width == intWidths - 300));
            // the pointer 200 past both columns must stop col1 at intWidth_Min, with col0 taking
            // the rest; e.g. if the sum were 600 and the minimum 50, that gives 550 and 50.
            UI.Do(() => Cursor.Position = Screen(col0, intWidths + 200, 100));
            Assert.True(UI.WaitFor(() => col1.Width == groupboxColumn.intWidth_Min && col0.Width == intWidths - groupboxColumn.intWidth_Min));
            UI.Do(() =>
            {
                // after the mouse-up the pointer moves back to 200; once the grab ticket is no
                // longer Valid, col0 must keep its clamped width, so moves after the release are
                // ignored.
                Raise(col0.Controls.OfType<Label>().First(), "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 2, 100, 0));
                Cursor.Position = Screen(col0, 200, 100);
            });
            Assert.True(UI.WaitFor(() => !Field<classEventController.classEventTicket>(col0, "cEventTicket_Grab").Valid, 10000));     // the grab has stopped
            Assert.Equal(intWidths - groupboxColumn.intWidth_Min, UI.Do(() => col0.Width));

            panelVSplitter spl = col0.spl;
            UI.Do(() =>
            {
                Raise(spl.Controls.OfType<Label>().First(), "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 50, 4, 0));
                Cursor.Position = Screen(spl, 50, spl.Height / 4);
            });
            // SplitterDistance is a fraction of the height: a pointer at a quarter must give 0.25
            // within 0.01, with panel1 less than half of panel2.
            Assert.True(UI.WaitFor(() => Math.Abs(spl.SplitterDistance - 0.25f) < 0.01f && spl.panel1.Height < spl.panel2.Height / 2));
            // a point 100 above the splitter must clamp the fraction to 0.
            UI.Do(() => Cursor.Position = Screen(spl, 50, -100));
            Assert.True(UI.WaitFor(() => spl.SplitterDistance == 0f));
            UI.Do(() =>
            {
                Raise(spl.Controls.OfType<Label>().First(), "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 50, 4, 0));
                Cursor.Position = Screen(spl, 50, spl.Height / 3);
            });
            Assert.True(UI.WaitFor(() => !Field<classEventController.classEventTicket>(spl, "cEventTiclet_Grab").Valid, 10000));     // the grab has stopped
            // joined as width,width,fraction; the fact expects the string to end with ',' +
            // intWidth_Min + ',0'.
            string strLayout = UI.Do(() => col0.Width + "," + col1.Width + "," + spl.SplitterDistance);
            UI.Close();
            return strLayout;
        }

        [Fact]
        public void Workspace_TheGrabBarAndTheSplitter_Resize_WithinTheirLimits_KeptAtTheNextStart()
        {
            string strFolder = UI.NewFolder();
            string strLayout = App.Run(ResizeBody, strFolder);
            Assert.EndsWith("," + groupboxColumn.intWidth_Min + ",0", strLayout);
            Assert.Equal(strLayout, App.Run(ResizeBody, strFolder));
        }

        /// <summary>
        /// a plain Send must be listed in the scroll; the Form type must be listed as well and
        /// shown as the caption, which must then go back to Title, each within 5000, while the
        /// group box text stays 'Message Scroll'.
        /// </summary>
        static string MessagesBody(string strFolder)
        {
            UI.Start(strFolder);
            UI.Do(() => global::Message.Send("a note to the log"));
            Assert.True(Logged("a note to the log"));

            UI.Do(() => global::Message.Send("a note to the caption", groupboxMessages.classMessage.enuMessageTypeNew.Form));
            Assert.True(Logged("a note to the caption"));
            Assert.True(UI.WaitFor(() => formWordinator.instance.Text == "a note to the caption", 5000));
            Assert.True(UI.WaitFor(() => formWordinator.instance.Text == formWordinator.instance.Title, 5000));
            Assert.Equal("Message Scroll", UI.Do(() => groupboxMessages.instance.Text));
            UI.Close();
            return null;
        }

        [Fact]
        public void Messages_AreListedInTheMessageScroll_AndTheFormType_PassesThroughTheCaption()
        {
            App.Run(MessagesBody, UI.NewFolder());
        }

        static void TypeIn(Control txt, string strKeys)
        {
            // each char is cast straight to Keys, so only upper-case letters and digits give the
            // key of the same name, their Keys values being their char codes; an empty string
            // sends only the Return below.
            foreach (char c in strKeys) Raise(txt, "OnKeyDown", new KeyEventArgs((Keys)c));
            Raise(txt, "OnKeyDown", new KeyEventArgs(Keys.Return));
        }

        /// <summary>
        /// F1, Login, then the password (or, logged in, the new password twice)
        /// </summary>
        static void Login(params string[] strPasswords)
        {
            // eUserType at the time picks the fields: a guest types into the one password field,
            // anyone else into the two change fields, so a logged-in call needs two entries. The
            // login box must be hidden after the last Return.
            UI.Do(() =>
            {
                F1();
                formWordinator.grbOptions.Controls.OfType<Button>().First(btn => btn.Text == "Login").PerformClick();
                groupboxUserLogin grbLogin = groupboxUserLogin.instance;
                Assert.True(grbLogin.Visible);
                if (formWordinator.eUserType == enuUserType.guest) TypeIn(grbLogin.cTxt_EnterPassword, strPasswords[0]);
                else
                {
                    TypeIn(grbLogin.cTxt_ChangePassword_1, strPasswords[0]);
                    TypeIn(grbLogin.cTxt_ChangePassword_2, strPasswords[1]);
                }
                Assert.False(grbLogin.Visible);
            });
        }

        static string LoginBody(string strFolder)
        {
            // the first run has no PassivePeriphrastic.txt: the empty password logs in as
            // developer, then the password is changed twice; the second run must leave a guest
            // after a wrong password and log in with the last one set.
            bool bolFirstStart = !File.Exists(Path.Combine(strFolder, "PassivePeriphrastic.txt"));
            UI.Start(strFolder);
            if (bolFirstStart)
            {
                Login("");
                Assert.Equal(enuUserType.developer, formWordinator.eUserType);
                Assert.True(Logged("You are logged in as developer"));
                Login("KEY9", "KEY9");
                Login("ABC", "ABC");        // a second change in the session
                Assert.True(Logged("password changed"));
            }
            else
            {
                Login("XYZ");
                Assert.Equal(enuUserType.guest, formWordinator.eUserType);
                Assert.True(Logged("invalid password"));
                Login("ABC");
                Assert.Equal(enuUserType.developer, formWordinator.eUserType);
            }
            UI.Close();
            return File.ReadAllText(Path.Combine(strFolder, "PassivePeriphrastic.txt"));
        }

        [Fact]
        public void Login_FirstWithTheEmptyPassword_ChangeIt_ThenTheNewOneLogsIn_AndAWrongOneLeavesAGuest()
        {
            string strFolder = UI.NewFolder();
            // after the first run the file must hold strTestValue encrypted with the password set
            // last.
            Assert.Equal(classEncryption.Encrypt(groupboxUserLogin.strTestValue, "ABC"), App.Run(LoginBody, strFolder));
            // the second run is checked only by its own asserts.
            App.Run(LoginBody, strFolder);
        }

        static string OptionsBody(string strFolder)
        {
            UI.Start(strFolder);
            UI.Do(() =>
            {
                F1();
                Assert.True(formWordinator.grbOptions.Visible);
                // setting the second NumericUpDown to 7 and pressing F1 again closes the options,
                // after which the backup ticket must wait 7 * 60 * 1000 = 420000 ms.
                formWordinator.grbOptions.Controls.OfType<NumericUpDown>().ElementAt(1).Value = 7;     // backup every (minutes)
                F1();
                Assert.False(formWordinator.grbOptions.Visible);

                classEventController.classEventTicket cTicket = Field<classEventController.classEventTicket>(classBackUp_KeepText.instance, "cEventTicket_Backup");
                Assert.Equal(7 * 60 * 1000, cTicket.Milliseconds_ConditionTestDelay);
                // Ticks is read as a due time in DateTime ticks, which must lie between 6.9 and 7
                // minutes ahead; the lower bound allows for time that has passed since the value
                // was set.
                Assert.InRange(new TimeSpan(cTicket.Ticks - DateTime.Now.Ticks).TotalMinutes, 6.9, 7);
            });
            UI.Close();
            return null;
        }

        [Fact]
        public void Options_F1ShowsThem_AndTheKeepTextBackups_FollowItsBackupPeriod()
        {
            App.Run(OptionsBody, UI.NewFolder());
        }
    }
}
