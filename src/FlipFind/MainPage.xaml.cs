/*
 * A start screen where a timer swaps the heading between two titles at random intervals, a check
 * box sets whether the cheat grid is allowed, and the play button replaces the content with
 * Level0, passing that choice on.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace FlipFind
{
    public partial class MainPage : UserControl
    {
        bool allowcheat = false;
        bool toggle = false;

        DispatcherTimer dt = new DispatcherTimer();

        public MainPage()
        {
            InitializeComponent();

            this.Loaded += new RoutedEventHandler(MainPage_Loaded);
        }

        void dt_Tick(object sender, EventArgs e)
        {
            if (toggle)
            {
                txthead.Text = "Flip-N-Find";
                toggle = false;
            }
            else
            {
                txthead.Text = "Find-N-Flip";
                toggle = true;
            }
            dt.Stop();

            // Next(1,6) excludes 6, so the next swap comes after 1 to 5 whole seconds; the timer
            // is stopped first so the new interval counts from now.
            Random r = new Random(DateTime.Now.Millisecond);
            int rnd = r.Next(1,6);

            //start again
            dt.Interval = new TimeSpan(0, 0, rnd);
            dt.Start();
        }

        void MainPage_Loaded(object sender, RoutedEventArgs e)
        {
            // The first swap comes after 5 seconds.
            dt.Interval = new TimeSpan(0, 0, 5);
            dt.Tick += new EventHandler(dt_Tick);
            dt.Start();
        }

        private void chkenablecheat_Checked(object sender, RoutedEventArgs e)
        {
            allowcheat = chkenablecheat.IsChecked.Value;
        }

        private void btnplay_Click(object sender, RoutedEventArgs e)
        {
            this.Content = new Level0(allowcheat);
        }

    }

}
