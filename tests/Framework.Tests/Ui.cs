/*
 * A single STA background thread, started in the static constructor, runs queued actions one at a
 * time. Run queues a test body, blocks the caller until the body ends and rethrows any exception
 * with its original stack. PumpUntil and WhenShown are meant for code already on that thread:
 * PumpUntil pumps messages until a condition holds or 20 seconds pass, and WhenShown uses a
 * Windows Forms timer to catch a modal form. Tests in the assembly run one after another, so they
 * share this thread and the static SQL dictionary in turn.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using Host;
using Quest.Toad.Db;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Framework.Tests
{
    /// <summary>
    /// Runs test bodies on one UI thread, as the hosting program runs the framework.
    /// </summary>
    internal static class Ui
    {
        /// <summary>
        /// Actions run in the order they are added, and each ends before the next starts.
        /// </summary>
        private static readonly BlockingCollection<Action> ms_queue = new BlockingCollection<Action>();

        static Ui()
        {
            // The loop waits for new actions for as long as the process lives, since nothing here
            // completes the queue.
            Thread thread = new Thread(() =>
            {
                foreach (Action action in ms_queue.GetConsumingEnumerable())
                {
                    action();
                }
            });
            // A background thread does not keep the test process alive after the tests end.
            thread.IsBackground = true;
            // Windows Forms needs a single-threaded apartment for forms and dialogs, and the state
            // must be set before Start.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }

        public static void Run(Action body)
        {
            // Set inside the queued action and read only after done.Wait returns.
            ExceptionDispatchInfo error = null;
            using (ManualResetEventSlim done = new ManualResetEventSlim())
            {
                // Run must not be called from the UI thread itself: that thread would wait on done
                // for an action queued behind it that can never run.
                ms_queue.Add(() =>
                {
                    try
                    {
                        body();
                    }
                    catch (Exception e)
                    {
                        error = ExceptionDispatchInfo.Capture(e);
                    }
                    finally
                    {
                        // Set in finally, so the caller is released even when the body throws.
                        done.Set();
                    }
                });
                done.Wait();
            }
            if (error != null)
            {
                // Rethrowing through ExceptionDispatchInfo keeps the stack trace from the UI
                // thread.
                error.Throw();
            }
        }

        /// <summary>
        /// Runs the message loop until the condition holds.
        /// </summary>
        public static void PumpUntil(Func<bool> condition)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition())
            {
                // Fails the test with "timed out" if the condition is still false after 20
                // seconds.
                Assert.True(watch.Elapsed < TimeSpan.FromSeconds(20), "timed out");
                // DoEvents only pumps the calling thread's messages, so this must run on the UI
                // thread.
                Application.DoEvents();
                Thread.Sleep(5);
            }
        }

        /// <summary>
        /// Calls act with the modal form of type T once it shows, from the message loop that the
        /// dialog runs.
        /// </summary>
        public static void WhenShown<T>(Action<T> act) where T : Form
        {
            // A Windows Forms timer ticks on the thread that created it, inside whatever message
            // loop is running there. Called on the UI thread just before ShowDialog, it ticks
            // inside the dialog's modal loop.
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (sender, e) =>
            {
                // Picks the first visible modal form of type T and skips hidden or modeless ones.
                T form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible && f.Modal);
                if (form != null)
                {
                    // The timer is disposed before act runs, so later ticks cannot call act again.
                    timer.Dispose();
                    act(form);
                }
            };
            timer.Start();
        }

        public static Connection NewConnection(string name, string sqlType, string version, params string[] categories)
        {
            // The short and long names are derived from name, and every connection gets the
            // "Development" category.
            return new Connection(name, sqlType, version, categories, name + " short", name + " long", new ConnectionCategory("Development"));
        }

        public static MainWindow NewHost(IConnection connection)
        {
            MainWindow main = new MainWindow(connection);
            main.Show();
            // Pending messages from showing the window are handled before the test uses it.
            Application.DoEvents();
            return main;
        }
    }
}
