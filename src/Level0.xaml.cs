/*
 * Runs a memory pairs game on a msize by msize grid of buttons named b1, b2 and so on, where each
 * button hides a number that appears on exactly two buttons. On load, LoadPosition supplies a
 * value list and a shuffled order, and button bN hides _lst[_nos[N-1]]. HandleClick reveals a
 * face-down button and records its value in clickedno and the button in clickedbutt. After each
 * second reveal it either keeps a matching pair face up or starts a one-second timer that turns
 * the pending buttons back. When every button is face up and none is pending, the shared dialog
 * offers Level1 with the running totals.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Collections.Generic;

namespace FlipFind
{
    public partial class Level0 : Page
    {
        /// <summary>
        /// The grid has msize*msize cells, and an even size keeps that count even, which
        /// LoadPosition needs in order to fill every cell with pairs.
        /// </summary>
        int msize = 2; // must be an EVEN number
        int[,] matrix;
        List<int> _lst = new List<int>();
        List<int> _nos = new List<int>();

        /// <summary>
        /// Buttons revealed but not yet settled: a matched pair is removed from the end, and
        /// dt_Tick turns back whatever is left.
        /// </summary>
        List<Button> clickedbutt = new List<Button>();
        Button[] clickedbut = new Button[2];
        /// <summary>
        /// Values of the first and second reveal of the current pair; 0 marks an empty slot, since
        /// card values start at 1.
        /// </summary>
        int[] clickedno = new int[2];

        /// <summary>
        /// Index of the next clickedno slot: 0 before a pair, 1 after the first reveal, 2 once the
        /// pair is complete.
        /// </summary>
        int clickcnt = 0;
        int totclicks = 0, success = 0, failed = 0;
        bool allowcheat = false;

        /// <summary>
        /// One dialog serves both the win message and the give-up question, and
        /// ChildConfirmationType tells cw_Closed which one was answered.
        /// </summary>
        ChildWindow1 cw = new ChildWindow1();

        public Level0()
        {
            InitializeComponent();
            matrix = new int[msize, msize];
            this.Loaded += new RoutedEventHandler(Level0_Loaded);
            cw.Closed += new EventHandler(cw_Closed);
        }

        public Level0(bool allowcheat)
        {
            InitializeComponent();
            this.allowcheat = allowcheat;
            matrix = new int[msize, msize];
            this.Loaded += new RoutedEventHandler(Level0_Loaded);
            cw.Closed += new EventHandler(cw_Closed);
        }

        void Level0_Loaded(object sender, RoutedEventArgs e)
        {
            // With msize 2 this asks for 4 cells, so the values are 1 and 2, each placed twice.
            LoadPosition lp = new LoadPosition(1, msize * msize);
            _lst = lp.GetPopList();
            _nos = lp.GetSeqList();


            // load the values in matrix
            int pos = 0;
            for (int i = 0; i < msize; i++)
            {
                for (int j = 0; j < msize; j++)
                {
                    // Cell pos takes the value at the shuffled index _nos[pos]; for example, with
                    // _nos [2,0,3,1] and _lst [1,2,2,1], row 0 is 2,1 and row 1 is 1,2.
                    // HandleClick uses the same lookup, so button b(pos+1) shows cell pos.
                    matrix[i, j] = _lst[_nos[pos]];
                    pos++;
                }
            }

            for (int i = 0; i < msize; i++)
            {
                for (int j = 0; j < msize; j++)
                {
                    result.Text += matrix[i, j].ToString().PadLeft(10);
                }
                result.Text += "\n";
            }

            // The grid text is built first and then replaced, so without cheat mode the layout is
            // never shown.
            if (!allowcheat) result.Text = "Cheat is disabled !";

        }

        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {

        }

        void HandleClick(object sender, RoutedEventArgs e)
        {
            StopSound();
            beep3.Play();
            Button b = (Button)sender;
            int i = 1;
            int no = -11;
            // Searches for the index whose name matches the sender, and the break ends the search
            // once a face-down button is handled; a click on a face-up button changes only the
            // counters.
            for (i = 1; i <= msize * msize; i++)
            {
                if (b.Name == ("b" + i))
                {
                    if (b.Content.ToString() == "x")  // if button is not already clicked before
                    {
                        // A match leaves clickcnt at 2, so the next reveal starts a new pair here.
                        // If a mismatch is still waiting on its timer, the old buttons remain in
                        // clickedbutt, and that timer turns this one back too.
                        if (clickcnt > 1)
                        {
                            clickcnt = 0;
                            clickedno[1] = 0;
                        }
                        no = _lst[_nos[i - 1]];
                        clickedno[clickcnt] = no;
                        clickedbutt.Add(b);
                        clickcnt++;

                        b.Content = no.ToString();

                        // On a first reveal, clickedno[1] is still 0, so the check fails, and
                        // because clickcnt is 1, nothing is turned back.
                        if (PerformCheck()) // 2 successive consequitive flips
                        {
                            success++;
                            if (clickedbutt.Count >= 2)
                            {
                                // The matched pair is the last two entries, so removing them keeps
                                // those buttons face up when a pending timer clears the list.
                                clickedbutt.RemoveAt(clickedbutt.Count - 1);
                                clickedbutt.RemoveAt(clickedbutt.Count - 1);
                            }
                            // do not revert back

                            StopSound();
                            beep1.Play();
                        }
                        else
                        {
                            // Only a second reveal that differs from the first counts as a
                            // failure.
                            if (clickcnt > 1)
                                RevertBack(no);
                        }

                        break;
                    }
                }
            }

            // totclicks counts every click on a grid button, including clicks on buttons already
            // face up.
            txttotclick.Text = (totclicks += 1).ToString();
            txtsuccess.Text = success.ToString();
            txtfailed.Text = failed.ToString();
            txttotflips.Text = totclicks.ToString();
            txttotsuccess.Text = success.ToString();
            txttotfailed.Text = failed.ToString();

            if (CheckWin())
            {
                // show the completion message after a second
                System.Windows.Threading.DispatcherTimer _dt = new System.Windows.Threading.DispatcherTimer();
                // The one-second delay keeps the last pair visible before the dialog, and _dt_Tick
                // stops this timer so the dialog opens once.
                _dt.Interval = new TimeSpan(0, 0, 1);
                _dt.Tick += new EventHandler(_dt_Tick);
                _dt.Start();
            }

        }

        void _dt_Tick(object sender, EventArgs e)
        {
            System.Windows.Threading.DispatcherTimer _dt = (System.Windows.Threading.DispatcherTimer)sender;
            cw.ChildConfirmationType = ConfirmationType.Confirmation;
            cw.TextLabel = "You have completed this Level in " + totclicks + " flips !\n\nSuccessful flips : " + success + "\nFailed flips : " + failed + "\n\nClick OK to go to next level !";
            cw.Show();
            _dt.Stop();

        }

        void cw_Closed(object sender, EventArgs e)
        {
            ChildWindow1 c = (ChildWindow1)sender;
            // OK on the win dialog moves to Level1 with the totals and the cheat flag, while OK on
            // give-up returns to MainPage. Cancelling the win dialog also returns to MainPage, but
            // cancelling give-up leaves the game as it was.
            if (c.DialogResult == true)
            {
                if (cw.ChildConfirmationType.Equals(ConfirmationType.Confirmation))
                    this.Content = new Level1(totclicks, success, failed, allowcheat);
                else
                    this.Content = new MainPage();
            }
            else if (cw.ChildConfirmationType.Equals(ConfirmationType.Confirmation))
            {
                this.Content = new MainPage();
            }
        }

        bool PerformCheck() // perform check if the 2 clickes buttons are the same
        {
            // Both slots must be filled, so a 0 in either means the pair is not complete yet.
            if (clickedno[0] != 0 && clickedno[1] != 0)

                if (clickedno[0] == clickedno[1])
                {
                    return true;
                }
            return false;
        }

        void RevertBack(int n)
        {
            // The failure is counted when the mismatch is found, not when the buttons turn back.
            failed++;
            // create a delegate which will fire a timer event in 1 second
            System.Windows.Threading.DispatcherTimer _dt = new System.Windows.Threading.DispatcherTimer();
            // Each mismatch gets its own timer, and dt_Tick stops the one that fired.
            _dt.Tick += new EventHandler(dt_Tick);
            _dt.Interval = new TimeSpan(0, 0, 1);
            _dt.Start();

        }

        void dt_Tick(object sender, EventArgs e)
        {
            // Turns back every unsettled button, then resets the pair state so the next click
            // starts a fresh pair.
            foreach (Button b in clickedbutt)
            {
                if (b != null) b.Content = ("x");  // revert back to orignal data
            }
            clickedbutt.Clear();
            clickcnt = 0;
            clickedno[1] = 0;

            System.Windows.Threading.DispatcherTimer _dt = (System.Windows.Threading.DispatcherTimer)sender;
            _dt.Stop();
        }

        void StopSound()
        {
            beep1.Stop();
            beep3.Stop();
        }

        bool CheckWin()
        {
            for (int i = 1; i <= msize * msize; i++)
            {
                Button b = (Button)FindName("b" + i);
                // A button still in clickedbutt is waiting to be turned back, so it does not count
                // toward a win.
                if (b.Content.ToString() == "x" || clickedbutt.Contains(b)) return false;
            }
            return true;
        }

        private void hlgiveup_Click(object sender, RoutedEventArgs e)
        {
            cw.TextLabel = "Are you sure you want to give up ?";
            cw.ChildConfirmationType = ConfirmationType.GiveUp;
            cw.Show();
        }

        private void reset_Click(object sender, RoutedEventArgs e)
        {
            // Clears the counters and turns every button face down, but keeps _lst and _nos, so
            // each button hides the same value as before.
            totclicks = 0;
            success = 0;
            failed = 0;
            clickedbutt.Clear();
            clickcnt = 0;
            clickedno[1] = 0;
            for (int i = 1; i <= msize * msize; i++)
            {
                Button b = (Button)FindName("b" + i);
                b.Content = "x";
            }
            txttotclick.Text = totclicks.ToString();
            txtfailed.Text = failed.ToString();
            txtsuccess.Text = success.ToString();

        }



    }
}
