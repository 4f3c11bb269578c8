/*
 * Copies clipboard content into editors as it appears. Each editor owns one instance kept in a
 * static list, and a single shared event ticket polls the clipboard for all of them. On each tick,
 * text is inserted at every enabled editor's caret wrapped in the static Prefix and Postfix, rich
 * text and images are inserted as they are, and the clipboard is then cleared so the same content
 * is not inserted twice. The ticket is rescheduled only while some instance is enabled, and all
 * cutters are switched off once no copy arrives within the auto shut-off delay. A nested group box
 * edits Prefix and Postfix with a live sample.
 */
using ObdeRen;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using static Wordinator.panelEditor;

namespace Wordinator {
	public class classCopyCutter {
		private panelEditor _pnlEditor = null;

		private static enuAutoShutOffDelay _eAutoShutOffDelay = enuAutoShutOffDelay.Minutes_Five;
		public static enuAutoShutOffDelay eAutoShutOffDelay {
			get { return _eAutoShutOffDelay; }
			set { _eAutoShutOffDelay = value; }
		}

		public enum enuAutoShutOffDelay { Minutes_One, Minutes_Five, Minutes_Fifteen, Minutes_Thirty, Minutes_Sixty, Never };



		/// <summary>
		/// Options panel for Prefix and Postfix, hidden until ShowOptions is called. Edits stay in
		/// the text boxes until Ok copies them to the static properties. Cancel only hides the
		/// panel, and the next ShowOptions reloads the stored values.
		/// </summary>
		public class groupboxPrefixPostfix_Set : GroupBox {
			public static groupboxPrefixPostfix_Set instance = null;

			Label lblPrefix = new Label();
			TextBox txtPrefix = new TextBox();

			Label lblPostFix = new Label();
			TextBox txtPostfix = new TextBox();

			Label lblSample = new Label();
			TextBox txtSample = new TextBox();

			classLabelButton btnOk = new classLabelButton();
			classLabelButton btnCancel = new classLabelButton();

			public groupboxPrefixPostfix_Set() {
				Hide();

				Controls.Add(lblPrefix);
				lblPrefix.AutoSize = true;
				lblPrefix.Text = "Prefix";

				Controls.Add(txtPrefix);
				txtPrefix.Multiline = true;
				txtPrefix.TextChanged += Txt_TextChanged;

				Controls.Add(lblPostFix);
				lblPostFix.AutoSize = true;
				lblPostFix.Text = "Postfix";

				Controls.Add(txtPostfix);
				txtPostfix.Multiline = true;
				txtPostfix.TextChanged += Txt_TextChanged;

				Controls.Add(lblSample);
				lblSample.AutoSize = true;
				lblSample.Text    = "Sample text";

				Controls.Add(txtSample);
				txtSample.Multiline = true;
				txtSample.Enabled = false;


				btnOk.Text = "Ok";
				btnOk.AutoSize = true;
				btnOk.Font = new System.Drawing.Font("arial", 8);
				btnOk.Click += BtnOk_Click;
				Controls.Add(btnOk);

				btnCancel.Text = "Cancel";
				btnCancel.AutoSize = true;
				btnCancel.Font = new System.Drawing.Font("arial", 8);
				btnCancel.Click += BtnCancel_Click;
				Controls.Add(btnCancel);

				SizeChanged += GroupboxPrefixPostfix_Set_SizeChanged;
			}

			private void GroupboxPrefixPostfix_Set_SizeChanged(object sender, EventArgs e) {
				placeObjects();
			}

			/// <summary>
			/// Lays out the panel from its current size. Ok sits in the bottom-right corner with
			/// Cancel to its left, the prefix box fills the upper left area, the postfix box starts
			/// at the vertical midpoint, and the sample box spans the right half down to the
			/// buttons. Runs on resize, on show and on every text edit.
			/// </summary>
			public void placeObjects() {
				btnOk.Location = new System.Drawing.Point(Width - 5 - btnOk.Width, Height - 5 - btnOk.Height);
				btnCancel.Location = new System.Drawing.Point(btnOk.Left - btnCancel.Width, btnOk.Top);

				lblPrefix.Location = new System.Drawing.Point(5, 15);
				lblSample.Location = new System.Drawing.Point(Width/2, lblPrefix.Top);
				lblPostFix.Location = new System.Drawing.Point(lblPrefix.Left, Height/2 );

				txtSample.Location = new System.Drawing.Point(lblSample.Left, lblSample.Bottom);
				txtSample.Width = btnOk.Right - txtSample.Left;
				txtSample.Height = btnOk.Top - txtSample.Top;

				txtPrefix.Location = new System.Drawing.Point(lblPrefix.Left, lblPrefix.Bottom);
				txtPrefix.Width = lblSample.Left - txtPrefix.Left;
				txtPrefix.Height = lblPostFix.Top - txtPrefix.Top;

				txtPostfix.Location = new System.Drawing.Point(lblPostFix.Left, lblPostFix.Bottom);
				txtPostfix.Width = txtPrefix.Width;
				txtPostfix.Height = txtSample.Bottom - txtPostfix.Top;

				btnOk.BringToFront();
				btnCancel.BringToFront();

			}
			public void ShowOptions() {
				placeObjects();
				txtPrefix.Text = Prefix;
				txtPostfix.Text = Postfix;
				Show();
				BringToFront();
			}

			private void Txt_TextChanged(object sender, EventArgs e) {
				// With the default prefix "\r\n-" and an empty postfix, the sample shows the
				// placeholder on a new line after a dash.
				txtSample.Text = txtPrefix.Text + "<Sample Copy Cutter Input>" + txtPostfix.Text;

				placeObjects();
			}
			private void BtnOk_Click(object sender, EventArgs e) {
				Prefix = txtPrefix.Text;
				Postfix = txtPostfix.Text;
				this.Hide();
			}
			private void BtnCancel_Click(object sender, EventArgs e) {
				this.Hide();
			}
		}
		public RichTextBox rtx
		{
			get
			{
				if (pnlEditor != null) return pnlEditor.rtx;
				return null;
			}
		}
		private panelEditor pnlEditor
		{
			get
			{
				return _pnlEditor;
			}
		}

		private static string strPrefix = "\r\n-";
		/// <summary>
		/// The default prefix starts each inserted clip on a new line beginning with '-'. Setting
		/// it empties the cached RTF form, which PreFix_Rtf rebuilds on next use; Postfix and
		/// PostFix_Rtf work the same way.
		/// </summary>
		public static string Prefix { get => strPrefix; set { strPrefix = value; strPreFix_Rtf = "";  } }

		private static string strPreFix_Rtf = "";
		private static string PreFix_Rtf {
			get {
				if (strPreFix_Rtf.Length == 0) {
					using (RichTextBox rtx = new System.Windows.Forms.RichTextBox()) {
						rtx.Text = Prefix;
						strPreFix_Rtf = rtx.Rtf;
					}
				}
				return strPreFix_Rtf;
			}
		}

		private static string strPostfix = "";
		public static string Postfix { get => strPostfix; set { strPostfix = value; strPostFix_Rtf = ""; } }

		private static string strPostFix_Rtf = "";
		private static string PostFix_Rtf {
			get {
				if (strPostFix_Rtf.Length == 0) {
					using (RichTextBox rtx = new System.Windows.Forms.RichTextBox()) {
						rtx.Text = Postfix;
						strPostFix_Rtf = rtx.Rtf;
					}
				}
				return strPostFix_Rtf;
			}
		}
		public static classEventController cEventController {
			get {
				return formWordinator.cEventController;
			}
		}

		public static bool Enabled_Public {
			get {
				foreach (classCopyCutter c in lst)
					if (c.Enabled) return (true);
				return (false);
			}
		}

		bool bolEnabled = false;

		/// <summary>
		/// Turning a cutter on or off clears the clipboard first, so content copied before enabling
		/// is never inserted. Enabling also reschedules the shared ticket and restarts the shut-off
		/// timer from now. Setting the current value again does nothing.
		/// </summary>
		public bool Enabled {
			get
			{
				return bolEnabled;
			}
			set
			{
				if (bolEnabled == value)
					return;
				Clipboard.Clear();
				bolEnabled = value;
				if (bolEnabled)
				{
					cEventTicket_CopyCutter.Reschedule();
					dtMostRecentCopy = DateTime.Now;
				}
			}
		}
		/// <summary>
		/// Removes this editor from polling. The shared ticket is kept, and it stops being
		/// rescheduled after a tick that finds no enabled instance.
		/// </summary>
		public void Die() {
			lst.Remove(this);
		}

		/// <summary>
		/// Registers this editor. The first instance also creates the shared ticket that calls
		/// TmrCopyCutter_Tick, with a 1000 ms condition test delay.
		/// </summary>
		public classCopyCutter(ref panelEditor pnlEditor) {
			lst.Add(this);
			_pnlEditor = pnlEditor;
			if (cEventTicket_CopyCutter == null) {
				classEventController cEvents = cEventController;
				cEventTicket_CopyCutter = new classEventController.classEventTicket(ref cEvents, "CopyCutter");
				cEventTicket_CopyCutter.Milliseconds_ConditionTestDelay = 1000;
				cEventTicket_CopyCutter.eventHandler = new EventHandler(TmrCopyCutter_Tick);
			}
		}


		

		public static List<classCopyCutter> lst = new List<classCopyCutter>();
		/// <summary>
		/// Time of the last insert or enable, shared by all instances; the auto shut-off delay is
		/// measured from it.
		/// </summary>
		private static DateTime dtMostRecentCopy = DateTime.Now;
		private static classEventController.classEventTicket cEventTicket_CopyCutter = null;

		private static string strTextInClipBoard_Previous = "";
		public static string TextInClipBoard_Previous {
			get {
				return strTextInClipBoard_Previous;
			}
			set {
				strTextInClipBoard_Previous = value;
			}
		}

		private static bool _bolDisableOnce = false;
		public static bool DisableOnce {
			get {
				return _bolDisableOnce;
			}
			set {
				_bolDisableOnce = value;
			}
		}



		/// <summary>
		/// The delay check comes first. With Minutes_Five the limit is 300 seconds, so 301 seconds
		/// after the last copy every editor's toggle is switched off. The tick then returns before
		/// clearing the clipboard or rescheduling. Otherwise only one kind of content is handled
		/// per tick, checked in the order text, RTF, image.
		/// </summary>
		private static void TmrCopyCutter_Tick(object sender, EventArgs e) {
			DateTime time_dtNow = DateTime.Now;
			// do we shut off the copy cutter?

			if (eAutoShutOffDelay != enuAutoShutOffDelay.Never) {
				TimeSpan tsElapsed = time_dtNow.Subtract(dtMostRecentCopy);
				double dblSecondsToWait = 0;
				double dblSecondsPerMinute = 60;
				switch (eAutoShutOffDelay) {
					case enuAutoShutOffDelay.Minutes_One:
						dblSecondsToWait = dblSecondsPerMinute * 1;
						break;
					case enuAutoShutOffDelay.Minutes_Five:
						dblSecondsToWait = dblSecondsPerMinute * 5;
						break;
					case enuAutoShutOffDelay.Minutes_Fifteen:
						dblSecondsToWait = dblSecondsPerMinute * 15;
						break;
					case enuAutoShutOffDelay.Minutes_Thirty:
						dblSecondsToWait = dblSecondsPerMinute * 30;
						break;
					case enuAutoShutOffDelay.Minutes_Sixty:
						dblSecondsToWait = dblSecondsPerMinute * 60;
						break;
				}

				if (tsElapsed.TotalSeconds > dblSecondsToWait) {
					foreach (classCopyCutter c in lst) {
						c.pnlEditor.ToolBar.btnCopyCutter_Toggle.Toggle_Off();
					}
					return;
				}
			}


			// Every enabled editor gets the same clip, because the clipboard is cleared only after
			// all of them are served.
			if (Clipboard.ContainsText()) {
				for (int i = 0; i < lst.Count; i++) {
					classCopyCutter cCC = lst[i];
					panelEditor pnlEditor = cCC.pnlEditor;

					if (pnlEditor.cCopyCutter.Enabled) {
						RichTextBox rtx = pnlEditor.rtx;
						string strTextInClipBoard = Clipboard.GetText();
						if (strTextInClipBoard.Length > 0) {
							if (rtx != null) {
								rtx.SelectedText = Prefix + Clipboard.GetText() + Postfix;
								rtx.ScrollToCaret();
							}
							TextInClipBoard_Previous = strTextInClipBoard;
							dtMostRecentCopy = time_dtNow;
							pnlEditor.ToolBar.btnCopyCutter_Toggle.Flash();
						}
					}
				}
			}
			else if (Clipboard.ContainsData(DataFormats.Rtf)) {
				for (int i = 0; i < lst.Count; i++) {
					classCopyCutter cCC = lst[i];
					panelEditor pnlEditor = cCC.pnlEditor;

					if (pnlEditor.cCopyCutter.Enabled) {
						RichTextBox rtx = pnlEditor.rtx;

						string strTextInClipBoard = (string)Clipboard.GetData(DataFormats.Rtf);

						if (strTextInClipBoard.Length > 0) {
							try {
								rtx.SelectedRtf = strTextInClipBoard;
							}
							catch (Exception ex) { }
							TextInClipBoard_Previous = strTextInClipBoard;
							dtMostRecentCopy = time_dtNow;
							pnlEditor.ToolBar.btnCopyCutter_Toggle.Flash();
						}
						dtMostRecentCopy = time_dtNow;
						pnlEditor.ToolBar.btnCopyCutter_Toggle.Flash();
					}
				}
			}
			else if (Clipboard.ContainsImage()) {
				for (int i = 0; i < lst.Count; i++) {
					classCopyCutter cCC = lst[i];
					panelEditor pnlEditor = cCC.pnlEditor;

					if (pnlEditor.cCopyCutter.Enabled) {
						RichTextBox rtx = pnlEditor.rtx;

						System.Drawing.Bitmap img = (System.Drawing.Bitmap)Clipboard.GetImage();
						pnlEditor.InsertImage(img);

						rtx.ScrollToCaret();
						dtMostRecentCopy = time_dtNow;
						pnlEditor.ToolBar.btnCopyCutter_Toggle.Flash();
					}
				}
			}

			// Clearing marks the content as consumed; without this, the same clip would be
			// inserted again on the next tick.
			Clipboard.Clear();

			// The ticket runs again only while some cutter is enabled.
			if (Enabled_Public) cEventTicket_CopyCutter.Reschedule();
		}
	}
}
