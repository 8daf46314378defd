// RevitHost: answers the modal dialogs and message boxes an add-in opens, as the person at Revit
// would. A WinForms timer ticks inside the dialog's own modal loop, finds the open form, hands it
// to the current handler, and the handler fills it and presses its button. It also does the
// window manager's part, which Xvfb lacks: each form shown, on any thread, is activated; and it
// keeps Mono's one stack of modal windows, shared by all threads, safe for a second UI thread.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace RevitHost
{
    public static class DialogDriver
    {
        [ThreadStatic] private static Timer s_timer;
        private static System.Threading.Thread s_windowManager;
        private static readonly HashSet<Form> s_handled = new HashSet<Form>();

        /// <summary>Called once for each modal form that opens; null leaves forms alone.</summary>
        public static Action<Form> Handler { get; set; }

        /// <summary>Starts the timer on the calling (UI) thread, once a thread.</summary>
        public static void Start()
        {
            if (s_windowManager == null)
            {
                s_windowManager = new System.Threading.Thread(ActivateShownForms) { IsBackground = true };
                s_windowManager.Start();
            }
            if (s_timer != null) return;
            s_timer = new Timer { Interval = 50 };
            s_timer.Tick += (s, e) => Poll();
            s_timer.Start();
            FieldInfo modal = typeof(Form).Assembly.GetType("System.Windows.Forms.XplatUIX11").GetField("ModalWindows", BindingFlags.NonPublic | BindingFlags.Static);
            if (modal.GetValue(null) != null && !(modal.GetValue(null) is ModalStack))
            {
                modal.SetValue(null, new ModalStack((Stack)modal.GetValue(null)));
            }
        }

        /// <summary>
        /// The modal windows of all threads (a progress bar's thread and the command's), one lock for
        /// all: Mono's X11 driver closes a modal window by Contains, Pop, Count and Peek one after the
        /// other, so here Pop takes out the window that the same thread's Contains found, and Peek
        /// of an emptied stack gives no window.
        /// </summary>
        private class ModalStack : Stack
        {
            [ThreadStatic] private static object s_closing;

            public ModalStack(Stack windows) : base(Enumerable.Reverse(windows.ToArray()).ToArray()) { }

            public override int Count { get { lock (this) return base.Count; } }

            public override void Push(object obj) { lock (this) base.Push(obj); }

            public override bool Contains(object obj)
            {
                lock (this)
                {
                    s_closing = obj;
                    return base.Contains(obj);
                }
            }

            public override object Pop()
            {
                lock (this)
                {
                    List<object> windows = new List<object>(base.ToArray());
                    windows.Remove(s_closing);
                    base.Clear();
                    for (int i = windows.Count - 1; i >= 0; i--) base.Push(windows[i]);
                    return s_closing;
                }
            }

            public override object Peek() { lock (this) return base.Count > 0 ? base.Peek() : IntPtr.Zero; }
        }

        /// <summary>Raises Activated once for each form shown, on the form's own thread.</summary>
        private static void ActivateShownForms()
        {
            MethodInfo onActivated = typeof(Form).GetMethod("OnActivated", BindingFlags.NonPublic | BindingFlags.Instance);
            HashSet<Form> seen = new HashSet<Form>();
            while (true)
            {
                System.Threading.Thread.Sleep(50);
                List<Form> open = OpenForms();
                if (open == null) continue;
                seen.RemoveWhere(f => f.IsDisposed);
                foreach (Form form in open)
                {
                    if (form.IsHandleCreated && form.Visible && seen.Add(form))
                    {
                        form.BeginInvoke(new MethodInvoker(() => onActivated.Invoke(form, new object[] { EventArgs.Empty })));
                    }
                }
            }
        }

        private static void Poll()
        {
            if (Handler == null) return;
            List<Form> open = OpenForms();
            if (open == null) return;
            s_handled.RemoveWhere(f => f.IsDisposed || !open.Contains(f));
            foreach (Form form in open)
            {
                // a form of another thread (a progress bar shown while the command works) is not answered
                if (!form.Visible || !form.Modal || form.InvokeRequired || s_handled.Contains(form)) continue;
                s_handled.Add(form);
                Handler(form);
            }
        }

        /// <summary>The open forms of all threads; null when another thread opened or closed one meanwhile.</summary>
        private static List<Form> OpenForms()
        {
            try
            {
                return Application.OpenForms.Cast<Form>().ToList();
            }
            catch (InvalidOperationException)
            {
                return null;
            }
        }

        /// <summary>True for the form that MessageBox.Show opens.</summary>
        public static bool IsMessageBox(Form form)
        {
            return form.GetType().FullName == "System.Windows.Forms.MessageBox+MessageBoxForm";
        }

        /// <summary>The text a message box shows.</summary>
        public static string MessageBoxText(Form form)
        {
            FieldInfo field = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
            return field == null ? form.Text : (string)field.GetValue(form);
        }

        /// <summary>Presses the message box button that gives one of the results, in the order given.</summary>
        public static DialogResult Press(Form form, params DialogResult[] wanted)
        {
            FieldInfo field = form.GetType().GetField("buttons", BindingFlags.NonPublic | BindingFlags.Instance);
            Button[] buttons = field == null ? new Button[0] : (Button[])field.GetValue(form);
            foreach (DialogResult result in wanted)
            {
                foreach (Button button in buttons)
                {
                    // Mono's message box buttons carry no DialogResult: their text names it.
                    if (button != null && (button.DialogResult == result || button.Text.Replace("&", "") == result.ToString()))
                    {
                        button.PerformClick();
                        return result;
                    }
                }
            }
            form.DialogResult = DialogResult.Cancel;
            form.Close();
            return DialogResult.Cancel;
        }

        /// <summary>Every control of a form, depth first.</summary>
        public static IEnumerable<Control> Controls(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                yield return child;
                foreach (Control grandChild in Controls(child)) yield return grandChild;
            }
        }
    }
}
