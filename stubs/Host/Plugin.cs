// The example host, a stand-in for the Silverlight plug-in: it starts FlipFind.App, shows what is
// on screen as text, passes the user's typed clicks and runs the timers and the dispatcher's queue.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Host
{
    public class Plugin
    {
        Application app;

        public Plugin()
        {
            Deployment.Current = new Deployment();
            app = new FlipFind.App();
            Dispatcher.Invoke(app.OnStartup);
        }

        // runs one typed command; answers what is on screen after it, or null after quit
        public string Run(string command)
        {
            Dispatcher dispatcher = Deployment.Current.Dispatcher;
            // Queued work and due timers run only here and in Wait, when a command comes in; the
            // real plug-in runs them as they fall due, without input.
            dispatcher.RunDue();
            string[] words = command.Trim().Split(' ');
            ButtonBase button = words[0] == "click" && words.Length == 2 ? Find(words[1]) as ButtonBase : null;
            double seconds;
            if (words[0] == "quit")
            {
                Dispatcher.Invoke(app.OnExit);
                return null;
            }
            if (button != null)
                Dispatcher.Invoke(button.OnClick);
            else if (words[0] == "wait" && words.Length == 2 && double.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
                Wait(seconds);
            else
                return "? click NAME (a button on screen), wait SECONDS or quit\n";
            dispatcher.RunDue();
            return Screen();
        }

        // lets the time pass; the timers that fall due tick
        void Wait(double seconds)
        {
            Dispatcher dispatcher = Deployment.Current.Dispatcher;
            DateTime end = DateTime.UtcNow.AddSeconds(seconds);
            while (DateTime.UtcNow < end)
            {
                DateTime next = dispatcher.NextDue() ?? end;
                TimeSpan sleep = (next < end ? next : end) - DateTime.UtcNow;
                if (sleep > TimeSpan.Zero)
                    Thread.Sleep(sleep);
                dispatcher.RunDue();
            }
        }

        // the element of that name that takes the clicks: on the open dialog, else on the page
        public FrameworkElement Find(string name)
        {
            List<ChildWindow> open = app.OpenWindows;
            return Tree(open.Count > 0 ? open[open.Count - 1] : app.RootVisual).FirstOrDefault(e => e.Name == name);
        }

        static IEnumerable<FrameworkElement> Tree(FrameworkElement element)
        {
            return new[] { element }.Concat(element.VisualChildren().SelectMany(Tree));
        }

        // the page, then an open dialog: a line for each text block, the buttons side by side
        public string Screen()
        {
            StringBuilder screen = new StringBuilder();
            FrameworkElement previous = null;
            foreach (FrameworkElement element in Tree(app.RootVisual).Concat(app.OpenWindows.SelectMany(Tree)))
            {
                if (element is ChildWindow)
                    screen.Append("\n--- dialog ---");
                if (element is TextBlock && ((TextBlock)element).Text != "")
                    screen.Append("\n" + element.Name + ": " + ((TextBlock)element).Text);
                else if (element is CheckBox)
                    screen.Append("\n[" + element.Name + ": " + (((CheckBox)element).IsChecked.Value ? "[x] " : "[ ] ") + ((CheckBox)element).Content + "]");
                else if (element is ButtonBase)
                    screen.Append((previous is ButtonBase ? " " : "\n") + "[" + element.Name + ": " + ((ButtonBase)element).Content + "]");
                previous = element;
            }
            return screen.ToString().TrimStart('\n') + "\n";
        }

        public static void Main()
        {
            Plugin plugin = new Plugin();
            string screen = plugin.Screen();
            while (screen != null)
            {
                Console.Write(screen + "> ");
                screen = plugin.Run(Console.ReadLine() ?? "quit");
            }
        }
    }
}
