/*
 * Runs an 8x8 memory game page. On load it fills a grid from LoadPosition's lists. Each click on a
 * hidden button (named b1 to b64 and showing "x") reveals its number; two equal numbers count as a
 * match, and a mismatch counts as failed and hides both again after one second. This level's
 * counters are added to totals passed in from earlier play. When no button is hidden or waiting to
 * be hidden, a one-second timer shows the shared dialog with the results, and its Closed handler
 * returns to MainPage.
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
    public partial class Level3 : Page
    {
        /// <summary>
        /// Filled only for the cheat display; clicks read _lst through _nos directly.
        /// </summary>
        private int[,] matrix;
        private int msize = 8;
        /// <summary>
        /// Cell k shows _lst[_nos[k]], so _nos maps board positions to indexes in _lst.
        /// </summary>
        private List<int> _lst = new List<int>();
        private List<int> _nos = new List<int>();
        /// <summary>
        /// Buttons that are revealed but not yet matched; dt_Tick hides them and CheckWin treats
        /// them as unfinished.
        /// </summary>
        private List<Button> clickedbutt = new List<Button>();
        private Button[] clickedbut = new Button[2];
        /// <summary>
        /// Numbers of the current pair. 0 marks an empty slot, and PerformCheck needs both slots to
        /// be nonzero.
        /// </summary>
        private int[] clickedno = new int[2];
        private int clickcnt=0;

        /// <summary>
        /// Counters for this level only; the underscored fields below hold the totals carried in
        /// from before.
        /// </summary>
        private int totclicks=0;
        private int success = 0;
        private int failed = 0;

        private int _totclicks = 0;
        private int _success = 0;
        private int _failed = 0;
        private bool showcheat = false;
        /// <summary>
        /// One dialog is shared by the win message and the give-up prompt.
        /// </summary>
        private ChildWindow1 cw = new ChildWindow1();

        /// <summary>
        /// This constructor does not subscribe to cw.Closed, so closing the dialog does not
        /// navigate.
        /// </summary>
        public Level3()
        {
            InitializeComponent();
            matrix = new int[msize, msize];
            Loaded += new RoutedEventHandler(Level3_Loaded);
        }
        public Level3(int totclicks,int success,int failed,bool showcheat)
        {
            InitializeComponent();
            _totclicks = totclicks;
            _failed = failed;
            _success = success;
            this.showcheat = showcheat;
            matrix = new int[msize, msize];
            Loaded += new RoutedEventHandler(Level3_Loaded);
            cw.Closed += new EventHandler(cw_Closed);
        }

        private void Level3_Loaded(object sender, RoutedEventArgs e)
        {
            // Fills cells in row-major order, so pos = i*8 + j. For example, i=1, j=2 gives pos
            // 10, which is the value button b11 reveals in HandleClick.
            LoadPosition lp = new LoadPosition(1, (msize * msize));
            _lst = lp.GetPopList();
            _nos = lp.GetSeqList();

            int pos = 0;
            for (int i = 0; i < msize; i++)
            {
                for (int j = 0; j < msize; j++)
                {
                    matrix[i, j] = _lst[_nos[pos]];
                    pos++;
                }
            }

            for (int i = 0; i < msize; i++)
            {
                for (int j = 0; j < msize; j++)
                {
                    // Each value is padded to width 10, with one grid row per text line.
                    result.Text += matrix[i, j].ToString().PadLeft(10);
                }
                result.Text += "\n";
            }

            // The grid text is built either way and then replaced when cheating is off.
            if (!showcheat)
                result.Text = "Cheat is disabled !";
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {

        }
        
        private void HandleClick(object sender, RoutedEventArgs e)
        {
            StopSound();
            beep3.Play();
            Button b = (Button)sender;
            int i = 1;
            int no = -11;
            // Finds the button's index i by name; button bi shows _lst[_nos[i-1]].
            for (i = 1; i <= (msize * msize); i++)
            {
                if (b.Name == "b" + i)
                {
                    // Only hidden buttons act, but the click is still counted in totclicks below.
                    if (b.Content.ToString() == "x")
                    {
                        // A click after a finished pair, or during the one-second wait before
                        // hiding, starts a new pair in slot 0. Clearing slot 1 stops PerformCheck
                        // from comparing against the old number.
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

                        // On the first reveal slot 1 is 0, so this is false and nothing reverts.
                        // For example, reveal 7 then 7 gives a match; reveal 7 then 4 calls
                        // RevertBack.
                        if (PerformCheck())
                        {
                            success ++;
                            // Removes the matched pair (the last two entries) so that dt_Tick
                            // leaves them shown and CheckWin accepts them.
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
                                RevertBack(no);
                        }
                        break;
                    }
                }
            }
            // Pre-increment so the displayed count includes this click.
            txttotclick.Text = (++totclicks).ToString();
            txtsuccess.Text = success.ToString();
            txtfailed.Text = failed.ToString();

            txttotflips.Text = (_totclicks + totclicks).ToString();
            txttotsuccess.Text = (_success + success).ToString();
            txttotfailed.Text = (_failed + failed).ToString();

            // The timer delays the result dialog by one second after the last match.
            if (CheckWin())
            {
                DispatcherTimer _dt = new DispatcherTimer();
                _dt.Interval = new TimeSpan(0, 0, 1);
                _dt.Tick += new EventHandler(_dt_Tick);
                _dt.Start();
            }
        }

        /// <summary>
        /// Runs once: it folds this level's counts into the totals before building the message,
        /// then stops itself.
        /// </summary>
        void _dt_Tick(object sender, EventArgs e)
        {
            DispatcherTimer _dt = (DispatcherTimer)sender;

            _totclicks += totclicks;
            _success += success;
            _failed += failed;
            cw.ChildConfirmationType = ConfirmationType.Confirmation;

            string conmsg = null;
            // Compares the cumulative totals, not just this level's counts.
            if (_success > _failed)
                conmsg = "Your successful flips were more than failed flips.\n\nYou are now the King of Flip-N-Find !";
            else
                conmsg = "Your successful flips were less than failed flips.\n\nSorry but you didn't qualify for the King of Flip-N-Find !";

            cw.TextLabel = "You have completed this Level in " + totclicks + " flips !\n\n" + "Successful flips : " + success + "\n" + "Failed flips : " + failed + "\n\n"+
                            "Total flips : " + _totclicks + "\n" +
                            "Total successful flips : "+_success+"\n"+
                            "Total failed flips : "+_failed+"\n\n"+
                            conmsg;

            cw.Show();

            _dt.Stop();
        }

        /// <summary>
        /// OK always returns to MainPage. Cancel does so only for the win message, so cancelling
        /// the give-up prompt keeps the game open.
        /// </summary>
        void cw_Closed(object sender, EventArgs e)
        {
            ChildWindow1 child = (ChildWindow1)sender;
            if (child.DialogResult.Value == true)
                Content = new MainPage();
            else if(cw.ChildConfirmationType.Equals(ConfirmationType.Confirmation))
                Content = new MainPage();
        }

        /// <summary>
        /// True only when both slots are filled and equal.
        /// </summary>
        private bool PerformCheck()
        {
            if (clickedno[0] != 0 && clickedno[1] != 0)
            if (clickedno[0] == clickedno[1])
                return true;
            return false;
        }

        /// <summary>
        /// Counts the failure, then after one second dt_Tick hides every button still in
        /// clickedbutt.
        /// </summary>
        private void RevertBack(int n)
        {
            failed++;
            DispatcherTimer _dt = new DispatcherTimer();
            _dt.Tick += new EventHandler(dt_Tick);
            _dt.Interval = new TimeSpan(0,0,1);
            _dt.Start();
        }

        /// <summary>
        /// Hides the pending buttons and clears the pair state so the next click starts at slot 0.
        /// </summary>
        void dt_Tick(object sender, EventArgs e)
        {
            foreach (Button b in clickedbutt)
            {
                if (b != null)
                    b.Content = "x";
            }

            clickedbutt.Clear();
            clickcnt = 0;
            clickedno[1] = 0;
            DispatcherTimer _dt = (DispatcherTimer)sender;
            _dt.Stop();
        }

        private void StopSound()
        {
            beep1.Stop();
            beep3.Stop();
        }

        /// <summary>
        /// Won when no button shows "x" and none is waiting to be hidden.
        /// </summary>
        private bool CheckWin()
        {
            for (int i = 1; i <= (msize * msize); i++)
            {
                Button b = (Button)FindName("b" + i);
                if (b.Content.ToString() == "x" || clickedbutt.Contains(b))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// The GiveUp tag makes cw_Closed navigate only if the player presses OK.
        /// </summary>
        private void hlgiveup_Click(object sender, RoutedEventArgs e)
        {
            cw.TextLabel = "Are you sure you want to give up ?\n\n" + "Its just the last level, you are so close !";
            cw.ChildConfirmationType = ConfirmationType.GiveUp;
            cw.Show();
        }

        /// <summary>
        /// Clears only this level's counters and hides all 64 buttons again; the numbers behind the
        /// buttons and the carried-in totals stay unchanged.
        /// </summary>
        private void reset_Click(object sender, RoutedEventArgs e)
        {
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
            txttotflips.Text = _totclicks.ToString();
            txttotsuccess.Text = _success.ToString();
            txttotfailed.Text = _failed.ToString();
        }
    }
}
