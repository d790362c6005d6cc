// Stand-in for the Silverlight runtime: the one UI thread's queue and timers. The example host
// runs them on its own thread, in real time.
using System.Collections.Generic;
using System.Linq;

namespace System.Windows.Threading
{
    public class Dispatcher
    {
        Queue<Action> queue = new Queue<Action>();
        internal List<DispatcherTimer> Timers = new List<DispatcherTimer>();

        /// <summary>
        /// Runs nothing by itself: queued work waits for the host's next RunDue, where
        /// Silverlight's own loop runs it soon after.
        /// </summary>
        public void BeginInvoke(Action a)
        {
            queue.Enqueue(a);
        }

        // runs the queued delegates and ticks the timers that are due
        internal void RunDue()
        {
            while (true)
            {
                if (queue.Count > 0)
                {
                    Invoke(queue.Dequeue());
                    continue;
                }
                DispatcherTimer timer = Timers.Where(t => t.Due <= DateTime.UtcNow).OrderBy(t => t.Due).FirstOrDefault();
                if (timer == null)
                    return;
                timer.Due = DateTime.UtcNow + timer.Interval;
                Invoke(timer.OnTick);
            }
        }

        internal DateTime? NextDue()
        {
            if (Timers.Count == 0)
                return null;
            return Timers.Min(t => t.Due);
        }

        // runs a handler as the plug-in does: what escapes it goes to Application.UnhandledException
        internal static void Invoke(Action handler)
        {
            try
            {
                handler();
            }
            catch (Exception ex)
            {
                ApplicationUnhandledExceptionEventArgs e = new ApplicationUnhandledExceptionEventArgs(ex);
                Application.Current.OnUnhandledException(e);
                if (!e.Handled)
                    throw;
            }
        }
    }

    public class DispatcherTimer
    {
        internal DateTime Due;

        public TimeSpan Interval { get; set; }

        public event EventHandler Tick;

        public void Start()
        {
            Due = DateTime.UtcNow + Interval;
            List<DispatcherTimer> timers = Deployment.Current.Dispatcher.Timers;
            if (!timers.Contains(this))
                timers.Add(this);
        }

        public void Stop()
        {
            Deployment.Current.Dispatcher.Timers.Remove(this);
        }

        internal void OnTick()
        {
            if (Tick != null)
                Tick(this, EventArgs.Empty);
        }
    }
}
