/*
 * Runs a scheduler on the Windows Forms UI thread. Callers get tickets that hold a due time in
 * DateTime ticks, an event handler or key command, an optional condition and a retry or repeat
 * delay. Setting a ticket's Ticks puts it in the shared static queue, marks the queue for sorting
 * and starts the 25 ms timer. Each timer pass pops every due ticket from the front of the queue
 * and runs it, then re-queues it if it auto-repeats, or queues its FSM successor. The pass then
 * throttles editor repaints and re-sorts the queue, and a separate 10 s timer rebuilds the main
 * timer when it has stopped ticking.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Drawing;

namespace Wordinator
{
	public class classEventController
	{
		/// <summary>
		/// DateTime ticks are 100 ns long, so there are 10,000 per millisecond; every delay given
		/// in ms is multiplied by this.
		/// </summary>
		public const long lngTicksPerMilliSecond = 10_000;

		/// <summary>
		/// Pending tickets shared by all controllers. ReorderTickets keeps them in ascending Ticks
		/// order, and timer_Tick only ever checks the front of the list.
		/// </summary>
		static List<classEventTicket> lstTickets = new List<classEventTicket>();
		private static System.Windows.Forms.Timer timer = null;
		private classEventController cMyRef = null;
		private object _tag = null;
		private classEventTicket _cTicketBeingHandled = null;
		/// <summary>
		/// Stamped on every pass of timer_Tick, and compared against by the restart timer.
		/// </summary>
		private static DateTime dt_LastTick = DateTime.Now;
		private static Semaphore semTimer = new Semaphore(1, 1);

		public classEventController()
		{
			// Kept so it can be passed to each ticket, which reports its Ticks changes back
			// through it.
			cMyRef = this;
			timer_Init();
			tmrTimer_RestartTimer.Interval = 10_000;
			tmrTimer_RestartTimer.Tick += TmrTimer_RestartTimer_Tick;
			tmrTimer_RestartTimer.Enabled = true;
		}
		static System.Windows.Forms.Timer tmrTimer_RestartTimer = new System.Windows.Forms.Timer();

		private void TmrTimer_RestartTimer_Tick(object sender, EventArgs e)
		{
			// A gap of more than 10 s triggers a rebuild. This also happens while the queue is
			// empty, because the timer is then disabled and stops stamping dt_LastTick; the
			// rebuilt timer stays off until a ticket is queued.
			if (DateTime.Now.Subtract(dt_LastTick).TotalMilliseconds > 10_000)
			{
				timer_Init();
			}
		}

		/// <summary>
		/// Disposes the shared timer and replaces it with a new 25 ms one, which is enabled only
		/// when tickets are waiting. It runs from the constructor and from the restart check.
		/// </summary>
		private void timer_Init()
		{
			if (formWordinator.eUserType == enuUserType.developer)
			{
				string strMessage = "timer crashed ";
				if (cTicketBeingHandled != null)
				{
					strMessage += "(" + cTicketBeingHandled.Name + ")";
				}
				Message.Send(strMessage, groupboxMessages.classMessage.enuMessageTypeNew.RtxAndForm, Color.Red, Color.Blue);
			}

			if (timer != null)
			{
				timer.Enabled = false;
				timer.Dispose();
			}

			timer = new System.Windows.Forms.Timer();
			timer.Interval = 25;
			timer.Tick += timer_Tick;
			timer.Disposed += Timer_Disposed;
			timer.Enabled = lstTickets.Count > 0;
		}

		private void Timer_Disposed(object sender, EventArgs e)
		{
			if (!formWordinator.bolClosing)
			{
			}
		}

		public object Tag
		{
			get { return _tag; }
			set { _tag = value; }
		}

		/// <summary>
		/// Schedules a one-shot handler and stores the same delay as the repeat interval, so
		/// setting AutoRepeat later repeats at that period. For example, 500 ms gives Ticks = now +
		/// 5,000,000 and a repeat delay of 5,000,000 ticks.
		/// </summary>
		public classEventTicket Ticket(string Name, long lngMilliseconds_Delay, EventHandler eventHandler)
		{
			return Init(Name, lngMilliseconds_Delay, eventHandler, null, lngMilliseconds_Delay);
		}

		/// <summary>
		/// The condition is tested when the ticket comes due; while it returns false, the ticket is
		/// retried every lngMillisecondsCondition_RetryDelay ms.
		/// </summary>
		public classEventTicket Ticket(string Name, long lngMilliseconds_Delay, EventHandler eventHandler, DelegateCondition condition, long lngMillisecondsCondition_RetryDelay)
		{
			return Init(Name, lngMilliseconds_Delay, eventHandler, condition, lngMillisecondsCondition_RetryDelay);
		}

		private classEventTicket Init
			(string Name, long lngMilliseconds_Delay, EventHandler eventHandler, DelegateCondition condition, long lngMillisecondsCondition_RetryDelay)
		{
			classEventTicket ticket = new classEventTicket(ref cMyRef, Name);
			// Assigning Ticks runs EventTicks_Changed, which adds the ticket to the queue, so the
			// ticket is live from this line on.
			ticket.Ticks = DateTime.Now.Ticks + lngMilliseconds_Delay * lngTicksPerMilliSecond;
			ticket.eventHandler = eventHandler;
			ticket.Condition = condition;
			ticket.Ticks_ConditionTestDelay = lngMillisecondsCondition_RetryDelay * lngTicksPerMilliSecond;
			timer.Enabled = true;
			return ticket;
		}

		/// <summary>
		/// The ticket timer_Tick is handling or handled last; it is not cleared after a pass.
		/// </summary>
		public classEventTicket cTicket
		{
			get { return cTicketBeingHandled; }
		}

		public delegate void Delegate_Method(object obj);
		public delegate bool DelegateCondition();

		private classEventTicket cTicketBeingHandled
		{
			get { return _cTicketBeingHandled; }
			set
			{
				if (_cTicketBeingHandled != value)
				{
					_cTicketBeingHandled = value;
				}
			}
		}

		static int _intGraphicsRefreshLoopCounter = 0;

		/// <summary>
		/// Advances a counter that cycles 1..39 and then 0, once per pass, and returns true on
		/// multiples of 4: at 4, 8, … 36 and 0, so every fourth pass. It must run before
		/// GraphicsRefresh_Unfocused, which reads the counter without moving it.
		/// </summary>
		static bool GraphicsRefresh_FocusedRtx()
		{
			int intAdd = 4;
			int intMax = 4 * 10;

			_intGraphicsRefreshLoopCounter++;
			if (_intGraphicsRefreshLoopCounter >= intMax) _intGraphicsRefreshLoopCounter = 0;

			return _intGraphicsRefreshLoopCounter % intAdd == 0;
		}

		/// <summary>
		/// True only when the counter has wrapped to 0, which is once every 40 passes; such a pass
		/// is always also a focused-refresh pass.
		/// </summary>
		static bool GraphicsRefresh_Unfocused()
		{
			return _intGraphicsRefreshLoopCounter == 0;
		}

		/// <summary>
		/// The timer is disabled while a pass works, so a slow handler can't re-enter, and it is
		/// re-enabled at the end only if tickets remain. The early return below leaves it disabled
		/// until a ticket is queued or the restart check rebuilds it.
		/// </summary>
		void timer_Tick(object sender, EventArgs e)
		{
			bool bolDebugEventLoopTiming = formWordinator.Debug;
			DateTime dtStart = DateTime.Now;
			DateTime dtEnd = DateTime.Now;
			if (bolDebugEventLoopTiming)
			{
				dtStart = DateTime.Now;
			}
			dt_LastTick = DateTime.Now;
			System.Windows.Forms.Timer tmrMyRuntimeTimer = (System.Windows.Forms.Timer)sender;
			tmrMyRuntimeTimer.Enabled = false;
			if (formWordinator.instance == null || formWordinator.instance.Disposing) return;
			try
			{
				DateTime dtNow = DateTime.Now;
				foreach (panelEditor pnlEditor in panelEditor.lst) pnlEditor.NeedsRefresh = false;
lstTickets = lstTickets.Distinct().ToList();		// debug eliminating repeated tickets caused by "Reschedule()"
				TimeSpan cSlowestTimeSpan = new TimeSpan();
				classEventTicket cSlowestTicket = null;
				// Stops at the first ticket not yet due, so it depends on the list being sorted by
				// Ticks.
				while ((lstTickets.Count > 0) && (lstTickets[0].Ticks < dtNow.Ticks))
				{
					try
					{
						cTicketBeingHandled = lstTickets[0];
						// The ticket leaves the queue here and returns only if its Ticks is set
						// again, so its Valid is false inside its own handler.
						lstTickets.RemoveAt(0);
					}
					catch (Exception) { }

					// A quit ticket is dropped without running, but the rescheduling step below
					// still runs for it.
					if (!cTicketBeingHandled.Quit)
					{
						if (bolDebugEventLoopTiming) dtStart = DateTime.Now;
						try
						{
							cTicketBeingHandled.ExecuteEvent();
						}
						catch (Exception) { }
						try
						{
							if (bolDebugEventLoopTiming)
							{
								dtEnd = DateTime.Now;
								TimeSpan cCurrentTimeSpan = dtEnd.Subtract(dtStart);
								if (cCurrentTimeSpan.Ticks > cSlowestTimeSpan.Ticks)
								{
									cSlowestTimeSpan = cCurrentTimeSpan;
									cSlowestTicket = cTicketBeingHandled;
								}
							}
						}
						catch (Exception) { }
					}

					try
					{
						// This runs whether or not the event ran or its condition held. A
						// non-repeating ticket hands off instead to its FSM successor, which is
						// queued after the successor's own delay.
						if (cTicketBeingHandled.AutoRepeat) cTicketBeingHandled.Reschedule();
						else if (cTicketBeingHandled.EventTicket_FSM_Next != null)
						{
							cTicketBeingHandled.EventTicket_FSM_Next.Reschedule();
						}
					}
					catch (Exception) { }
				}
				if (bolDebugEventLoopTiming)
				{
					if (cSlowestTicket != null)
					{
						System.Diagnostics.Debug.Print(DateTime.Now.ToLongTimeString() + " (" + cSlowestTicket.Name + " : " + cSlowestTimeSpan.TotalMilliseconds.ToString("0.0") + ")");
					}
				}

				try
				{
					bool bolFocusedRtxNeedsRefreshing = GraphicsRefresh_FocusedRtx();
					bool bolUnfocusedRtxNeedsRefreshing = GraphicsRefresh_Unfocused();
					if (bolFocusedRtxNeedsRefreshing)
					{
						if (pnlFocused != null)
						{
							// Repaints every fourth pass while the text box is focused or
							// animating; otherwise only on the every-40th pass.
							if (pnlFocused.rtx.Focused || pnlFocused.rtx.lstAnimations.Count > 0 || bolUnfocusedRtxNeedsRefreshing)
							{
								pnlFocused.Graphics_Refresh();
							}
						}

						if (panelEditor_PopUp.instance != null && panelEditor_PopUp.instance.Visible)
						{
							panelEditor_PopUp.instance.Graphics_Refresh();
						}

						if (pnlPolishTableEditor != null && pnlPolishTableEditor.Visible)
						{
							if (pnlPolishTableEditor.rtx.Focused || pnlPolishTableEditor.rtx.lstAnimations.Count > 0 || bolUnfocusedRtxNeedsRefreshing) pnlPolishTableEditor.Graphics_Refresh();
						}
					}
				}
				catch (Exception) { }

				try
				{
					// Sorts tickets queued or re-timed during this pass, so the next pass's
					// front-of-list check holds.
					ReorderTickets();
				}
				catch (Exception) { }
			}
			catch (Exception errorException)
			{
				System.Diagnostics.Debug.Print(errorException.Message);
			}
			timer.Enabled = lstTickets.Count > 0;
		}

		static panelEditor pnlPolishTableEditor { get { return groupboxPolishTable.pnlEditor; } }
		public static panelEditor pnlFocused { get { return formWordinator.pnlEditor_Focused; } }

		/// <summary>
		/// Acts only when a Ticks change has flagged the queue. OrderBy is a stable sort, so
		/// tickets with equal Ticks keep their queue order.
		/// </summary>
		private static void ReorderTickets()
		{
			if (!TicketsNeedReordering) return;
			lstTickets.RemoveAll(item => item == null);

			// Reorder:  We want lstTickets to be sorted by the .Ticks value
			IEnumerable<classEventTicket> AsEnum = lstTickets.OrderBy(ticket => ticket.Ticks);
			lstTickets = AsEnum.ToList();

			TicketsNeedReordering = false;
		}

		private static bool bolTicketsNeedReordering = false;
		public static bool TicketsNeedReordering
		{
			set { bolTicketsNeedReordering = value; }
			get { return bolTicketsNeedReordering; }
		}

		/// <summary>
		/// Called on every Ticks assignment. classEventTicket doesn't override Equals, so Contains
		/// matches by reference and a ticket is queued at most once here.
		/// </summary>
		private void EventTicks_Changed(object sender, EventArgs e)
		{
			classEventTicket cTicket = (classEventTicket)sender;

			if (!lstTickets.Contains(cTicket))
			{
				lstTickets.Add(cTicket);
			}

			TicketsNeedReordering = true;
			timer.Enabled = true;
		}

		/// <summary>
		/// A scheduled unit of work bound to the controller that created it, holding the due time,
		/// the retry or repeat delay, and either a key command or an event handler.
		/// </summary>
		public class classEventTicket
		{
			static int intID_Counter = 0;
			public classEventTicket EventTicket_FSM_Next
			{
				get { return _EventTicket_FSM_Next; }
				set { _EventTicket_FSM_Next = value; }
			}   private classEventTicket _EventTicket_FSM_Next = null;

			private classEventController cEventController = null;
			private EventHandler _eventHandler = null;
			private DelegateCondition _Condition = null;
			private bool bolAutoRepeat = false;
			private string strName = "";
			/// <summary>
			/// IDs come from a static counter shared by all tickets, starting at 0.
			/// </summary>
			private int _intID = intID_Counter++;
			public class classKeyCommand
			{
				public bool bolShift = false;
				public bool bolCtrl = false;
				public bool bolAlt = false;
				public panelKeyboard.classKey cKeyboard = null;
				public panelEditor pnlEditor = null;

				public classKeyCommand(ref panelEditor pnlEditor, panelKeyboard.classKey cKeyboard)
				{
					Init(ref pnlEditor, cKeyboard, false, false, false);
				}

				/// <summary>
				/// The modifiers come in Shift, Alt, Ctrl order, matching the KeyStroke_Send call,
				/// not the field order.
				/// </summary>
				public classKeyCommand(ref panelEditor pnlEditor, panelKeyboard.classKey cKeyboard, bool bolShift, bool bolAlt, bool bolCtrl)
				{
					Init(ref pnlEditor, cKeyboard, bolShift, bolAlt, bolCtrl);
				}

				void Init(ref panelEditor pnlEditor, panelKeyboard.classKey cKeyboard, bool bolShift, bool bolAlt, bool bolCtrl)
				{
					this.pnlEditor = pnlEditor;
					this.cKeyboard = cKeyboard;
					this.bolShift = bolShift;
					this.bolAlt = bolAlt;
					this.bolCtrl = bolCtrl;
				}
			}

			public classKeyCommand _KeyCommand = null;
			private object _tag = null;
			private bool bolQuit = false;
			private bool bolDieAfterExecution = false;
			private long lngTicks = 0;
			private long lngTicks_ConditionTestDelay = 0;

			public classEventTicket(ref classEventController cEventController, string Name)
			{
				this.cEventController = cEventController;
				this.Name = Name;
			}

			public classEventTicket(ref classEventController cEventController)
			{
				this.cEventController = cEventController;
				Name = ID.ToString();
			}

			public EventHandler eventHandler
			{
				get { return _eventHandler; }
				set { _eventHandler = value; }
			}

			public bool Valid { get { return lstTickets.Contains(this); } }

			public DelegateCondition Condition
			{
				get { return _Condition; }
				set { _Condition = value; }
			}


			/// <summary>
			/// Turning it off marks the ticket quit, so its queued run is skipped; turning it on
			/// queues it at now + Ticks_ConditionTestDelay.
			/// </summary>
			public bool AutoRepeat
			{
				get { return bolAutoRepeat; }
				set
				{
					if (bolAutoRepeat != value)
					{
						bolAutoRepeat = value;
						if (!bolAutoRepeat) Quit = true;
						else Reschedule();
					}
				}
			}

			/// <summary>
			/// A failing condition re-queues the ticket after the retry delay instead of running
			/// it. A key command takes precedence over the handler, and exceptions from either are
			/// swallowed.
			/// </summary>
			public void ExecuteEvent()
			{
				if (Quit) return;

				if (Condition != null)
				{
					if (!Condition())
					{
						Reschedule();
						return;
					}
				}
				if (cKeyCommand != null)
				{
					try
					{
						cKeyCommand.pnlEditor.KeyStroke_Send(cKeyCommand.cKeyboard, cKeyCommand.bolShift, cKeyCommand.bolAlt, cKeyCommand.bolCtrl);
					}
					catch (Exception) { }
				}
				else
				{
					try
					{
						eventHandler(this, new EventArgs());
					}
					catch (Exception) { }
				}
			}

			public void Reschedule()
			{
				if (this == classDebug.instance.cEventTicket)
				{
				}
				if (Ticks_ConditionTestDelay == 0) Ticks_ConditionTestDelay = Ticks_ConditionTestDelay;		// debug only
				// Setting Ticks re-queues the ticket; with a zero delay it is due on the next
				// pass.
				Ticks = DateTime.Now.Ticks + Ticks_ConditionTestDelay;
				// Rescheduling therefore revives a ticket that was quit.
				Quit = false;
			}

			public string Name
			{
				get { return strName; }
				set { strName = value; }
			}

			public int ID
			{
				get { return _intID; }
			}

			public classKeyCommand cKeyCommand
			{
				get { return _KeyCommand; }
				set { _KeyCommand = value; }
			}

			public object Tag
			{
				get { return _tag; }
				set { _tag = value; }
			}

			public bool Quit
			{
				get { return bolQuit; }
				set
				{
					bolQuit = value;
				}
			}

			public bool DieAfterExecution
			{
				get { return bolDieAfterExecution; }
				set { bolDieAfterExecution = value; }
			}

			/// <summary>
			/// Quit is set directly because the AutoRepeat setter acts only on a change. The ticket
			/// stays queued and is skipped when it comes due.
			/// </summary>
			public void quit()
			{
				Quit = true;
				AutoRepeat = false;
			}

			/// <summary>
			/// Every assignment, even of the same value, makes the controller queue and re-sort the
			/// ticket.
			/// </summary>
			public long Ticks
			{
				get { return lngTicks; }
				set
				{
					lngTicks = value;
					cEventController.EventTicks_Changed(this, new EventArgs());
				}
			}

			public long Ticks_ConditionTestDelay
			{
				get { return lngTicks_ConditionTestDelay; }
				set
				{
					lngTicks_ConditionTestDelay = value;
				}
			}

			/// <summary>
			/// Integer division truncates, so 12,345 ticks read back as 1 ms.
			/// </summary>
			public long Milliseconds_ConditionTestDelay
			{
				get { return lngTicks_ConditionTestDelay / lngTicksPerMilliSecond; }
				set
				{
					lngTicks_ConditionTestDelay = lngTicksPerMilliSecond * value;
				}
			}
		}
	}
}
