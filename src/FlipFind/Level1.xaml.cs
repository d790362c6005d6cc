/*
 * Runs one round of a memory game on a 4 by 4 board of buttons named b1 to b16, each hiding a
 * number taken from LoadPosition's lists. A click turns a card face up. The second card of a pair
 * either matches and stays up, or both cards go back to x after a one-second timer. Counters for
 * this level sit beside totals handed in by the caller. When every card is up and settled, a timer
 * opens the shared ChildWindow1 dialog, whose Closed handler moves on to Level2 or back to
 * MainPage.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Navigation;
using System.Windows.Threading;

namespace FlipFind
{
    public partial class Level1 : Page
    {
        /// <summary>
        /// Row-major copy of the hidden values, used only to print the cheat grid; cell [n,c] holds
        /// the value of button b(n*msize+c+1).
        /// </summary>
        int[,] matrix;
        int msize = 4;
        /// <summary>
        /// _lst holds values and _nos holds indexes into it; the card at 1-based button position p
        /// shows _lst[_nos[p-1]].
        /// </summary>
        List<int> _lst = new List<int>();
        List<int> _nos = new List<int>();
        /// <summary>
        /// Cards turned up but not yet settled; a matched pair is removed from this list, and
        /// whatever remains is flipped back when the revert timer fires.
        /// </summary>
        List<Button> clickedbutt = new List<Button>();
        Button[] clickedbut = new Button[2];
        /// <summary>
        /// Values of the first and second card of the current pair; 0 marks an empty slot, which
        /// PerformCheck never counts as a match.
        /// </summary>
        int[] clickedno = new int[2];

        /// <summary>
        /// Position within the current pair: 0 before the first card, 1 after it, 2 once the pair
        /// is complete.
        /// </summary>
        int clickcnt = 0;
        int totclicks = 0;
        int success = 0;
        int failed = 0;
        /// <summary>
        /// Underscored counters hold totals from earlier levels, while the plain ones count only
        /// this level; the screen shows both this level's numbers and their sum.
        /// </summary>
        int _totclicks = 0;
        int _success = 0;
        int _failed = 0;

        bool showcheat = false;
        /// <summary>
        /// One dialog serves both the win message and the give-up question; ChildConfirmationType
        /// tells cw_Closed which of the two was answered.
        /// </summary>
        ChildWindow1 cw = new ChildWindow1();

        public Level1()
        {
            InitializeComponent();

            matrix = new int[msize, msize];

            this.Loaded += new RoutedEventHandler(Level1_Loaded);
        }

        /// <summary>
        /// Used when arriving with running totals; only this constructor subscribes to the dialog's
        /// Closed event, so a page built with the parameterless one never navigates when the dialog
        /// closes.
        /// </summary>
        public Level1(int totclicks,int success, int failed,bool showcheat)
        {
            InitializeComponent();

            _totclicks = totclicks;
            _failed = failed;
            _success = success;
            this.showcheat = showcheat;

            matrix = new int[msize, msize];

            this.Loaded += new RoutedEventHandler(Level1_Loaded);

            cw.Closed += new EventHandler(cw_Closed);
        }

        void Level1_Loaded(object sender, RoutedEventArgs e)
        {
            // LoadPosition is asked for the range 1 to 16, and HandleClick later uses the same
            // _lst[_nos[i]] lookup, so the cheat grid and the buttons agree.
            LoadPosition lp = new LoadPosition(1, msize * msize);
            _lst = lp.GetPopList();
            _nos = lp.GetSeqList();

            int pos = 0;
            for( int n = 0; n < msize; n++)
            {
                for (int c = 0; c < msize; c++)
                {
                    matrix[n, c] = _lst[_nos[pos]];
                    pos++;
                }
            }


            for (int n = 0; n < msize; n++)
            {
                for (int c = 0; c < msize; c++)
                {
                    // Each value is right-aligned in 10 characters so the columns line up; the
                    // grid text is built even when cheat is off, and then replaced.
                    result.Text += matrix[n, c].ToString().PadLeft(10);
                }
                result.Text += "\n";
            }

            if( !showcheat)
                result.Text = "Cheat is disabled !";
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            
        }

        /// <summary>
        /// The sender's name is matched against b1 to b16 to find its position, and only a
        /// face-down card (content x) is flipped.
        /// </summary>
        void HandleClick(object sender, RoutedEventArgs e)
        {
            StopSound();
            beep3.Play();

            Button bttn = (Button)sender;
            int pos =1,res = -11;

            for (pos = 1; pos <= msize*msize; pos++)
            {
                if (bttn.Name == "b" + pos)
                {
                    if (bttn.Content.ToString() == "x")
                    {
                        // A card clicked after a complete pair starts a new pair; clearing slot 1
                        // stops PerformCheck from comparing against the old second card.
                        if (clickcnt > 1)
                        {
                            clickcnt = 0;
                            clickedno[1] = 0;
                        }

                        // Example: clicking b5 gives pos 5, so the card shows _lst[_nos[4]].
                        res = _lst[_nos[pos-1]];
                        clickedno[clickcnt] = res;
                        clickedbutt.Add(bttn);
                        clickcnt++;
                        bttn.Content = res.ToString();

                        // On the first card of a pair, slot 1 is still 0, so the check fails, and
                        // with clickcnt at 1 nothing is reverted; only the second card can succeed
                        // or fail.
                        if (PerformCheck())
                        {
                            success++;

                            // The matched pair is the last two entries, so removing them leaves
                            // both cards face up for good.
                            if (clickedbutt.Count >= 2)
                            {
                                clickedbutt.RemoveAt(clickedbutt.Count - 1);
                                clickedbutt.RemoveAt(clickedbutt.Count - 1);
                            }
                            StopSound();
                            beep1.Play();
                        }
                        else
                        {
                            if (clickcnt > 1)
                                RevertBack(res);
                        }

                        break;
                    }
                }
            }
            
            // The flip count rises on every click, including clicks on a card already face up.
            txttotclick.Text = (++totclicks).ToString();
            txtsuccess.Text = success.ToString();
            txtfailed.Text = failed.ToString();
            txttotflips.Text = (_totclicks+totclicks).ToString();
            txttotsuccess.Text = (_success+success).ToString();
            txttotfailed.Text = (_failed+failed).ToString();

            // A win needs every card shown and none still waiting in clickedbutt; the one-second
            // delay lets the last card be seen before the dialog opens.
            if (CheckWin())
            {
                DispatcherTimer _dt = new DispatcherTimer();
                _dt.Interval = new TimeSpan(0,0,1);
                _dt.Tick += new EventHandler(_dt_Tick);
                _dt.Start();
                
            }

        }

        /// <summary>
        /// Shows this level's numbers first, then folds in the earlier totals so cw_Closed passes
        /// cumulative counts to Level2; the timer stops itself so the dialog opens once.
        /// </summary>
        void _dt_Tick(object sender, EventArgs e)
        {
            DispatcherTimer _dt = (DispatcherTimer)sender;
            cw.ChildConfirmationType = ConfirmationType.Confirmation;
            cw.TextLabel = "You have completed this Level in " + totclicks + " flips !\n\nSuccessful flips : " + success + "\nFailed flips : " + failed
                +"\n\nClick OK to go to next level !";
            cw.Show();

            totclicks += _totclicks;
            success += _success;
            failed += _failed;

            _dt.Stop();
        }

        /// <summary>
        /// OK on the win message goes to Level2, OK on give-up goes to MainPage, Cancel on the win
        /// message goes to MainPage, and Cancel on give-up leaves the board as it is.
        /// </summary>
        void cw_Closed(object sender, EventArgs e)
        {
            ChildWindow1 ccw = (ChildWindow1)sender;

            if (ccw.DialogResult.Value)
            {
                //Go To next level and pass win result
                if (cw.ChildConfirmationType.Equals(ConfirmationType.Confirmation))
                    this.Content = new Level2(totclicks, success, failed, showcheat);
                else
                    this.Content = new MainPage();
            }
            else
            {
                if (cw.ChildConfirmationType.Equals(ConfirmationType.Confirmation))
                   this.Content = new MainPage();
            }

        }

        /// <summary>
        /// True only when both slots hold the same nonzero value, e.g. 7 and 7; 7 and 0 is a
        /// half-finished pair.
        /// </summary>
        bool PerformCheck()
        {
            if (clickedno[0] != 0 && clickedno[1] != 0)
                if (clickedno[0] == clickedno[1])
                    return true;
            
            return false;
        }

        /// <summary>
        /// The miss is counted at once, but hiding waits one second so the player can see both
        /// values.
        /// </summary>
        void RevertBack(int n)
        {
            failed++;
            DispatcherTimer dt = new DispatcherTimer();
            dt.Tick += new EventHandler(dt_Tick);
            dt.Interval = new TimeSpan(0, 0, 1);
            dt.Start();

        }

        /// <summary>
        /// Turns back every unsettled card, then resets the pair state so the next click starts a
        /// fresh pair.
        /// </summary>
        void dt_Tick(object sender, EventArgs e)
        {
            foreach (Button buttl in clickedbutt)
            {
                if (buttl != null)
                    buttl.Content = "x";
            }
            clickedbutt.Clear();
            clickcnt = 0;
            clickedno[1] = 0;
            DispatcherTimer dt = (DispatcherTimer)sender;
            dt.Stop();
        }

        void StopSound()
        {
            beep1.Stop();
            beep3.Stop();
        }

        /// <summary>
        /// Each button is looked up by name; reaching the end of the loop means all 16 are shown
        /// and settled.
        /// </summary>
        bool CheckWin()
        {
            for (int pos = 1; pos <= msize * msize; pos++)
            {
                Button b = (Button)this.FindName("b" + pos);
                if (b.Content.ToString() == "x" || clickedbutt.Contains(b))
                    return false;
            }
            
            return true;
        }

        private void hlgiveup_Click(object sender, RoutedEventArgs e)
        {
            cw.TextLabel = "Are you sure you want to give up ?";
            cw.ChildConfirmationType = ConfirmationType.GiveUp;
            cw.Show();
        }

        /// <summary>
        /// Zeroes this level's counters and turns every card to x without drawing new values, so
        /// the layout stays the same; the total fields fall back to the totals brought in from
        /// earlier levels.
        /// </summary>
        private void reset_Click(object sender, RoutedEventArgs e)
        {
            totclicks = 0;
            success = 0;
            failed = 0;
            clickedbutt.Clear();
            clickcnt = 0;
            clickedno[1] = 0;
            for (int pos = 1; pos <= msize * msize; pos++)
            {
                Button b = (Button)this.FindName("b" + pos);
                b.Content = "x";
            }
            txttotclick.Text = totclicks.ToString();
            txtfailed.Text = failed.ToString();
            txtsuccess.Text = success.ToString();
            txttotflips.Text = _totclicks.ToString();
            txttotsuccess.Text = _success.ToString();
            txttotfailed.Text = _failed.ToString();
        }

    }
}
