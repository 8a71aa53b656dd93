using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DormeMex;

// The windows of all tests share one display and one registry: the tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace AlviZo.Tests
{
    /// <summary>
    /// Runs a test's body the way the program runs: on an STA thread with WinForms' message
    /// pumping, and builds the main window behind the licence check.
    /// </summary>
    static class Ui
    {
        [ThreadStatic] static System.Collections.Generic.List<MainForm> openForms;
        static System.Collections.Generic.List<MainForm> forms { get { return openForms ?? (openForms = new System.Collections.Generic.List<MainForm>()); } }

        public static void Run(Action body)
        {
            Exception failure = null;
            var thread = new Thread(() =>
            {
                try { body(); }
                catch (Exception e) { failure = e; }
                finally
                {
                    // Tears the workspaces down as closing the window does, which releases the
                    // data server before Xvfb goes away.
                    foreach (var form in forms.Where(f => !f.IsDisposed))
                        Close(form);
                    forms.Clear();
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
            if (!thread.Join(TimeSpan.FromMinutes(2)))
                throw new TimeoutException("The test's window did not return (a dialog left open?)");
            if (failure != null)
                throw new Exception(failure.Message, failure);
        }

        /// <summary>
        /// The main window with a new, empty workspace, as MainForm_Shown builds it.
        /// </summary>
        public static MainForm NewMainForm()
        {
            var form = NewEmptyMainForm();
            form.CreateWorkspaceImpl(WspCreateType.New, null);
            Pump();
            return form;
        }

        /// <summary>
        /// The main window before any workspace, as its constructor leaves it.
        /// </summary>
        public static MainForm NewEmptyMainForm()
        {
            var form = new MainForm();
            forms.Add(form);
            return form;
        }

        /// <summary>
        /// Tears the workspace down as closing the window does, releasing the data server.
        /// </summary>
        public static void Close(MainForm form)
        {
            form.CloseWorkspace();
            form.Dispose();
        }

        /// <summary>
        /// Runs a command as its menu item or button does.
        /// </summary>
        public static void Do(MainForm form, DormeMex.commands.UICommandID id, object data = null)
        {
            var command = form.MainController.Commands.GetCommand(id);
            if (data == null)
                command.Do();
            else
                command.Do(data);
            Pump();
        }

        /// <summary>
        /// Runs a protected event method (OnKeyDown, OnMouseDown) as the window's messages do.
        /// </summary>
        public static void Raise(Control control, string method, EventArgs e)
        {
            control.GetType().GetMethod(method, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, new[] { e.GetType() }, null).Invoke(control, new object[] { e });
            Pump();
        }

        public static void Pump()
        {
            for (int i = 0; i < 5; i++)
                Application.DoEvents();
        }

        /// <summary>
        /// Runs action; the first modal window it opens is handed to answer, which must close it.
        /// Returns the window's text.
        /// </summary>
        public static string Answer(Action action, Action<Form> answer)
        {
            var before = Application.OpenForms.Cast<Form>().ToList();
            string seen = null;
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                var dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => !before.Contains(f) && f.Modal);
                if (dialog == null) return;
                timer.Stop();
                seen = dialog.Text + "|" + string.Join("|", dialog.Controls.Cast<Control>().Select(c => c.Text));
                answer(dialog);
            };
            timer.Start();
            action();
            timer.Stop();
            return seen;
        }
    }
}
