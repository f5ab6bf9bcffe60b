using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using TORMETO.UITools;

namespace PayHost
{
    /// <summary>
    /// Plays the person at the screen: on a UI thread of its own, it waits for each expected window to come to the front
    /// (the last visible form: a modal dialog comes after its owner) and does what the step says (fills controls, clicks). Message boxes are recorded,
    /// not shown; the script answers the questions. A step that waits too long ends the run.
    /// </summary>
    public sealed class UiScript
    {
        private static readonly Dictionary<Thread, UiScript> s_Scripts = new Dictionary<Thread, UiScript>();
        private readonly Queue<(string FormName, string Title, Action<Form> Act, bool Optional)> m_Steps = new Queue<(string, string, Action<Form>, bool)>();
        private readonly Func<string, bool> m_Answer;
        private readonly List<string> m_Log = new List<string>();
        private DateTime m_LastProgress;
        private Form m_Candidate;
        private int m_CandidateForms;
        private DateTime m_CandidateSince;

        /// <param name="answer">The answer to a question by its text.</param>
        public UiScript(Func<string, bool> answer)
        {
            m_Answer = answer;
        }

        /// <summary>Messages shown and steps done, in order.</summary>
        public IReadOnlyList<string> Log => m_Log;

        /// <summary>What stopped the run (a step waited too long, or an exception), or null.</summary>
        public string Failure { get; private set; }

        /// <summary>Adds a step for the form of that type name (and that title, when given); an optional one may not come when the window closes.</summary>
        public UiScript Then(string formName, Action<Form> act, string title = null, bool optional = false)
        {
            m_Steps.Enqueue((formName, title, act, optional));
            return this;
        }

        /// <summary>Runs <paramref name="start"/> (which shows the first window) on a new STA thread with the steps, and waits for it.</summary>
        public void Run(Action start)
        {
            var thread = new Thread(() =>
            {
                lock (s_Scripts)
                {
                    s_Scripts[Thread.CurrentThread] = this;
                }
                MessageBoxRecord.ThreadAnswer = m_Answer;
                EventHandler<ShownMessageEventArgs> record = (s, e) =>
                {
                    if (s_Scripts.TryGetValue(Thread.CurrentThread, out var script) && script == this)
                    {
                        m_Log.Add("[" + e.Kind + "] " + e.Text.Replace("\r\n", " ").Replace("\n", " "));
                    }
                };
                MessageBoxRecord.Shown += record;
                var timer = new System.Windows.Forms.Timer { Interval = 50 };
                timer.Tick += Tick;
                m_LastProgress = DateTime.Now;
                timer.Start();
                try
                {
                    start();
                }
                catch (Exception ex)
                {
                    Failure = ex.ToString();
                }
                finally
                {
                    timer.Stop();
                    MessageBoxRecord.Shown -= record;
                    lock (s_Scripts)
                    {
                        s_Scripts.Remove(Thread.CurrentThread);
                    }
                }
                if (Failure == null && m_Steps.Any(step => !step.Optional))
                {
                    Failure = "the window closed before the step for " + m_Steps.First(step => !step.Optional).FormName;
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();
        }

        private void Tick(object sender, EventArgs e)
        {
            var forms = Application.OpenForms.Cast<Form>().Where(f => f.Visible).ToList();
            var top = forms.LastOrDefault();
            if (top == null)
            {
                return;
            }
            var step = m_Steps.FirstOrDefault();
            // the window must have stayed in front (with no window opened or closed) for a moment: a person waits for it
            if (top != m_Candidate || forms.Count != m_CandidateForms)
            {
                m_Candidate = top;
                m_CandidateForms = forms.Count;
                m_CandidateSince = DateTime.Now;
                return;
            }
            if ((DateTime.Now - m_CandidateSince).TotalMilliseconds >= 300 && top.GetType().Name == step.FormName && (step.Title == null || top.Text == step.Title))
            {
                m_Candidate = null;
                m_Steps.Dequeue();
                m_LastProgress = DateTime.Now;
                top.BeginInvoke(new Action(() =>
                {
                    try
                    {
                        step.Act(top);
                    }
                    catch (Exception ex)
                    {
                        // the code's exception under a click (made through reflection) ends the run with the code's own message
                        var error = ex is TargetInvocationException && ex.InnerException != null ? ex.InnerException : ex;
                        Fail("step " + step.FormName + ": " + error.GetType().Name + ": " + error.Message);
                    }
                }));
            }
            else if (Failure != null || (DateTime.Now - m_LastProgress).TotalSeconds > 60)
            {
                // a window nobody answers (no step is left for it) is closed after the timeout, at once when the run failed already
                Fail("timed out waiting for " + (step.FormName ?? "no step") + " (front: " + top.GetType().Name + " " + top.Text + ")");
            }
        }

        private void Fail(string failure)
        {
            Failure = Failure ?? failure;
            m_Steps.Clear();
            foreach (var form in Application.OpenForms.Cast<Form>().Reverse().ToList())
            {
                form.Close();
            }
        }

        /// <summary>A field (control) of a form or control by its name.</summary>
        public static T Field<T>(object owner, string name)
        {
            var type = owner.GetType();
            while (type != null)
            {
                var field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (field != null)
                {
                    return (T)field.GetValue(owner);
                }
                var property = type.GetProperty(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (property != null)
                {
                    return (T)property.GetValue(owner);
                }
                type = type.BaseType;
            }
            throw new MissingMemberException(owner.GetType().Name, name);
        }

        /// <summary>Sets the text of a named control (a text box, a labeled text box).</summary>
        public static void SetText(Form form, string name, string text)
        {
            Field<Control>(form, name).Text = text;
        }

        /// <summary>Sets the path of a named path box.</summary>
        public static void SetPath(Form form, string name, string path)
        {
            var control = Field<Control>(form, name);
            control.GetType().GetProperty("PathText").SetValue(control, path);
        }

        /// <summary>Clicks the OK button of a dialog.</summary>
        public static void ClickOk(Form form)
        {
            Field<Button>(form, "ButtonOK").PerformClick();
        }

        /// <summary>Clicks a button through its own click event, also when its page is not in front (PerformClick skips a button that can't take the focus).</summary>
        public static void Click(Button button)
        {
            typeof(Button).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(button, new object[] { EventArgs.Empty });
        }

        /// <summary>Saves a picture of the form (what a person sees) as PNG.</summary>
        public static void Screenshot(Form form, string path)
        {
            form.Refresh();
            Application.DoEvents();
            var bounds = form.Bounds;
            using (var bitmap = new Bitmap(bounds.Width, bounds.Height))
            {
                using (var graphics = Graphics.FromImage(bitmap))
                {
                    graphics.CopyFromScreen(bounds.Location, Point.Empty, bounds.Size);
                }
                bitmap.Save(path, ImageFormat.Png);
            }
        }
    }
}
