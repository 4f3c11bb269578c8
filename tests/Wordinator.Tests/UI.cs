using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Wordinator.Tests
{
    /// <summary>
    /// starts the program as its Main does, in a folder of its own, on a message-loop thread, and hands the tests' actions to that thread.
    /// Each program start runs in a fresh AppDomain (App.Run), so that the program's statics start clean, as in a new process.
    /// </summary>
    public static class UI
    {
        /// <summary>
        /// One program thread at a time. It is static per AppDomain, so each App.Run domain has its
        /// own.
        /// </summary>
        static Thread threadProgram = null;

        public static string NewFolder()
        {
            // The "N" format gives 32 hex digits with no dashes, one folder per call.
            string strFolder = Path.Combine(Path.GetTempPath(), "wordinator_tests_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(strFolder);
            return strFolder;
        }

        /// <summary>
        /// runs Program.Main with the folder as the current folder, and waits until the main window is up
        /// </summary>
        public static formWordinator Start(string strFolder)
        {
            // The program's files are read and written in the current folder. That folder is
            // process-wide, which is one reason tests run one at a time.
            Directory.SetCurrentDirectory(strFolder);
            MethodInfo miMain = typeof(formWordinator).Assembly.GetType("Wordinator.Program").GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic);
            threadProgram = new Thread(() => miMain.Invoke(null, null));
            // Windows Forms needs an STA thread. As a background thread, a hung program does not
            // keep the test process alive.
            threadProgram.SetApartmentState(ApartmentState.STA);
            threadProgram.IsBackground = true;
            threadProgram.Start();
            DateTime dtEnd = DateTime.Now.AddSeconds(60);
            // Invoke needs the handle, and bolInit marks the end of start-up.
            while (!(formWordinator.instance != null && formWordinator.instance.IsHandleCreated && formWordinator.bolInit))
            {
                // A dead thread means Main has ended or thrown.
                if (DateTime.Now > dtEnd || !threadProgram.IsAlive) throw new Exception("the main window did not open");
                Thread.Sleep(50);
            }
            // The result is not checked; after 20 s the start goes on regardless.
            WaitFor(() => formWordinator.instance.Visible && !formWordinator_Flash.instance.Visible, 20000);     // shown : the splash is gone
            return formWordinator.instance;
        }

        /// <summary>
        /// closes the main window as the user does, and waits for the program to end
        /// </summary>
        public static void Close()
        {
            Do(() => formWordinator.instance.Close());
            // The wait is up to 30 s, and its result is not checked.
            threadProgram.Join(30000);
        }

        /// <summary>
        /// after a failed test body : a program left running would stop its AppDomain from unloading
        /// </summary>
        internal static void CloseIfRunning()
        {
            if (threadProgram != null && threadProgram.IsAlive) Close();
        }

        public static void Do(Action act)
        {
            // Invoke blocks until act has run on the program's thread, and an exception thrown
            // there comes back to the caller.
            formWordinator.instance.Invoke(act);
        }

        public static T Do<T>(Func<T> fn)
        {
            return (T)formWordinator.instance.Invoke(fn);
        }

        /// <summary>
        /// lets the message loop (timers, event tickets) run until the condition holds or the time is out
        /// </summary>
        public static bool WaitFor(Func<bool> fnCondition, int msMax = 5000)
        {
            // The condition is tested on the program's thread; the 50 ms sleeps let its loop run
            // in between.
            DateTime dtEnd = DateTime.Now.AddMilliseconds(msMax);
            while (DateTime.Now < dtEnd)
            {
                if (Do(fnCondition)) return true;
                Thread.Sleep(50);
            }
            // One last check, so a condition met during the final sleep still counts.
            return Do(fnCondition);
        }

        public static void Wait(int ms)
        {
            Thread.Sleep(ms);
            // The empty Invoke returns only after the messages queued before it were handled.
            Do(() => { });
        }

        /// <summary>
        /// reads a field the program keeps private (a control the user sees, a ticket, a list)
        /// </summary>
        public static T Field<T>(object obj, string strName)
        {
            // Only the object's runtime type is searched, so a private field of a base class is
            // not found and GetField gives null. For a static field, obj is ignored.
            return (T)obj.GetType().GetField(strName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static).GetValue(obj);
        }

        /// <summary>
        /// raises a control's event as Windows Forms does for the user's action (OnClick, OnMouseMove, OnKeyDown ...)
        /// </summary>
        public static void Raise(Control ctl, string strOn, EventArgs e)
        {
            // The type's own method taking e's exact type is tried first, for example
            // OnMouseMove(MouseEventArgs); otherwise Control's method of that name is used.
            MethodInfo mi = ctl.GetType().GetMethod(strOn, BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { e.GetType() }, null)
                         ?? typeof(Control).GetMethod(strOn, BindingFlags.NonPublic | BindingFlags.Instance);
            mi.Invoke(ctl, new object[] { e });
        }

        /// <summary>
        /// keys typed in a control as the window system hands them over : key down, the character it makes, key up
        /// ('\b' Backspace, '\r' Enter, '-' the minus key, digits and letters)
        /// </summary>
        public static void TypeKeys(Control ctl, string strKeys)
        {
            MethodInfo mi = typeof(Control).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance);
            foreach (char c in strKeys)
            {
                // '-' maps to OemMinus. Other chars are upper-cased into a key code: 'a' gives 65,
                // which is Keys.A; '\r' gives 13, Keys.Return; '\b' gives 8, Keys.Back.
                IntPtr ptrKey = (IntPtr)(int)(c == '-' ? Keys.OemMinus : (Keys)char.ToUpper(c));
                foreach (int intMsg in new[] { 0x100, 0x102, 0x101 }) // WM_KEYDOWN, WM_CHAR, WM_KEYUP
                    mi.Invoke(ctl, new object[] { System.Windows.Forms.Message.Create(ctl.Handle, intMsg, intMsg == 0x102 ? (IntPtr)c : ptrKey, IntPtr.Zero) });
            }
        }
    }

    /// <summary>
    /// runs a static test body in a fresh AppDomain (the program keeps its state in statics, as a process does)
    /// </summary>
    public static class App
    {
        public static string Run(Func<string, string> fnBody, string strArg = null)
        {
            // A static body needs no object moved across domains; the runner finds it again by
            // type and method name.
            if (fnBody.Target != null) throw new ArgumentException("the body must be a static method");
            // Sharing the setup information lets the new domain resolve the same assemblies.
            AppDomain domain = AppDomain.CreateDomain("Wordinator run", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                // Runner lives in the new domain and is called through a proxy, so only strings
                // cross.
                Runner cRunner = (Runner)domain.CreateInstanceAndUnwrap(typeof(Runner).Assembly.FullName, typeof(Runner).FullName);
                string[] strResult = cRunner.Run(fnBody.Method.DeclaringType.AssemblyQualifiedName, fnBody.Method.Name, strArg);
                // Index 1 holds a failure's text, rethrown here as a plain Exception.
                if (strResult[1] != null) throw new Exception(strResult[1]);
                return strResult[0];
            }
            finally
            {
                // Unloading drops every static of the program run.
                AppDomain.Unload(domain);
            }
        }

        public class Runner : MarshalByRefObject
        {
            public string[] Run(string strType, string strMethod, string strArg)
            {
                MethodInfo mi = Type.GetType(strType).GetMethod(strMethod, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
                try
                {
                    return new string[] { (string)mi.Invoke(null, new object[] { strArg }), null };
                }
                catch (TargetInvocationException ex)
                {
                    // InnerException is the body's own exception; its text carries the message and
                    // stack.
                    return new string[] { null, ex.InnerException.ToString() };
                }
                finally
                {
                    // This runs even when the body failed, so no program keeps the domain from
                    // unloading.
                    UI.CloseIfRunning();
                }
            }
        }
    }
}
