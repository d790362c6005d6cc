/*
 * Plays Flip-N-Find end to end through the example host: each test makes a fresh Plugin, which
 * replaces the static Application.Current and Deployment.Current, and drives it only with click
 * and wait commands. It then reads the outcome back from named text blocks and card buttons.
 * Ticking the cheat before Play lets Board read every card's number from the result text, so
 * Partner, Unequal and Solve can pick pairs that surely match or surely fail. Waits run in real
 * time, with margins around the one-second turn-back of a failed pair. The last two tests build
 * LoadPosition and the views directly, with no host.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Host;
using Xunit;

namespace FlipFind.Tests
{
    // each test starts the game as the example host does and plays it with the host's commands
    public class JobTests
    {
        static string Text(Plugin plugin, string name)
        {
            // Find searches the open dialog, else the page; a missing name gives null and reading
            // Text then throws a NullReferenceException.
            return ((TextBlock)plugin.Find(name)).Text;
        }

        // the level's flips, successful and failed flips, then the totals of the same
        static string Counts(Plugin plugin)
        {
            return string.Join(" ", new[] { "txttotclick", "txtsuccess", "txtfailed", "txttotflips", "txttotsuccess", "txttotfailed" }.Select(name => Text(plugin, name)));
        }

        static string Card(Plugin plugin, int card)
        {
            // A face-down card shows "x", a face-up one its number as text.
            return (string)((Button)plugin.Find("b" + card)).Content;
        }

        // the board as the cheat shows it: card bN holds its N-th number
        static int[] Board(Plugin plugin)
        {
            // Needs the cheat on: with it off the text is "Cheat is disabled !" and int.Parse
            // throws a FormatException. Card c is board[c - 1].
            return Text(plugin, "result").Split(new[] { ' ', '\n' }, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToArray();
        }

        static int Partner(int[] board, int card)
        {
            // Gives the 1-based number of the other card with the same value; First throws if
            // there is none.
            return Enumerable.Range(1, board.Length).First(c => c != card && board[c - 1] == board[card - 1]);
        }

        // the first card whose number is not b1's
        static int Unequal(int[] board)
        {
            // Only cards 2 to board.Length are scanned, so on Level0's four cards it checks b2, b3
            // and b4.
            return Enumerable.Range(2, board.Length - 1).First(c => board[c - 1] != board[0]);
        }

        // turns every pair left without a miss, then waits for the completion dialog
        static void Solve(Plugin plugin)
        {
            int[] board = Board(plugin);
            for (int card = 1; card <= board.Length; card++)
            {
                // A face-up card is skipped, and so is each partner once its pair is turned; this
                // needs no card to be left open without its partner when Solve is called.
                if (Card(plugin, card) == "x")
                {
                    plugin.Run("click b" + card);
                    plugin.Run("click b" + Partner(board, card));
                }
            }
            // 1.1 s of real time lets the game's timers run before the dialog is read.
            plugin.Run("wait 1.1");
        }

        // Level0 with the cheat on, then each level up to this one solved and left with OK
        static Plugin Play(int level)
        {
            Plugin plugin = new Plugin();
            // The cheat must be ticked on the title screen; Board needs it on every level.
            plugin.Run("click chkenablecheat");
            plugin.Run("click btnplay");
            for (int i = 0; i < level; i++)
            {
                Solve(plugin);
                // OK on the completion dialog opens the next level, so after the loop the plugin
                // sits on the board of the requested level.
                plugin.Run("click OKButton");
            }
            return plugin;
        }

        [Fact]
        public void Startup_ShowsTheTitleScreen_AndTheTitleAlternates()
        {
            Plugin plugin = new Plugin();

            Assert.IsType<MainPage>(Application.Current.RootVisual);
            Assert.Equal("Flip-N-Find", Text(plugin, "txthead"));
            Assert.False(((CheckBox)plugin.Find("chkenablecheat")).IsChecked);
            Assert.Equal("Play", ((Button)plugin.Find("btnplay")).Content);
            // 5.2 s of real time is past the title's first change.
            plugin.Run("wait 5.2");
            Assert.Equal("Find-N-Flip", Text(plugin, "txthead"));
            // the next change comes 1 to 5 s later, and the one after it at least 1 s after that
            for (int i = 0; i < 52 && Text(plugin, "txthead") == "Find-N-Flip"; i++)
                plugin.Run("wait 0.1");
            // The loop gives up after 52 × 0.1 = 5.2 s, so a title that has not changed back fails
            // here.
            Assert.Equal("Flip-N-Find", Text(plugin, "txthead"));
        }

        [Fact]
        public void Cheat_ShowsTheBoardOnlyWhenChecked_AndIsCarriedToTheNextLevel()
        {
            Plugin plugin = new Plugin();
            plugin.Run("click chkenablecheat");
            // Two clicks tick the box and untick it, so Play starts with the cheat off.
            plugin.Run("click chkenablecheat");
            plugin.Run("click btnplay");
            Assert.Equal("Cheat is disabled !", Text(plugin, "result"));

            plugin = Play(1);
            string[] rows = Text(plugin, "result").Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
            // Play(1) ticks the box only on the title screen, so Level1's 4 × 4 rows show the
            // setting carried over.
            Assert.Equal(4, rows.Length);
            Assert.All(rows, row => Assert.Equal(4, row.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Length));
        }

        [Fact]
        public void Play_CountsSuccessfulAndFailedFlips_AndAFailedPairTurnsBackAfterASecond()
        {
            Plugin plugin = Play(0);
            int[] board = Board(plugin);
            int other = Unequal(board);

            plugin.Run("click b1");
            Assert.Equal(board[0].ToString(), Card(plugin, 1));
            plugin.Run("click b" + other);
            Assert.Equal("1", Text(plugin, "txtfailed"));
            // Half a second in, the failed pair is still face up; at 1.1 s both show "x".
            plugin.Run("wait 0.5");
            Assert.Equal(board[other - 1].ToString(), Card(plugin, other));
            plugin.Run("wait 0.6");
            Assert.Equal("x", Card(plugin, 1));
            Assert.Equal("x", Card(plugin, other));
            plugin.Run("click b1");
            plugin.Run("click b" + Partner(board, 1));
            Assert.Equal(board[0].ToString(), Card(plugin, Partner(board, 1)));
            // Four clicks, one match, one miss; on the first level the totals equal the level's
            // counts.
            Assert.Equal("4 1 1 4 1 1", Counts(plugin));
        }

        [Fact]
        public void AClickOnAFaceUpCard_TurnsNoCard_AndLeavesThePairOpen()
        {
            Plugin plugin = Play(0);
            int[] board = Board(plugin);

            plugin.Run("click b1");
            plugin.Run("click b1");
            // The repeated click on face-up b1 counts as a click but turns nothing.
            Assert.Equal("2", Text(plugin, "txttotclick"));
            // Both sides are sorted, so this only checks that b1's number is the single value
            // showing.
            Assert.Equal(new[] { board[0].ToString(), "x", "x", "x" }.OrderBy(c => c), Enumerable.Range(1, 4).Select(c => Card(plugin, c)).OrderBy(c => c));
            plugin.Run("click b" + Partner(board, 1));
            Assert.Equal("1", Text(plugin, "txtsuccess"));
        }

        [Fact]
        public void FinishingALevel_OpensTheNextWithTheTotals_OrCancelGoesBack()
        {
            Plugin plugin = Play(0);
            Solve(plugin);
            Assert.Equal("You have completed this Level in 4 flips !\n\nSuccessful flips : 2\nFailed flips : 0\n\nClick OK to go to next level !", Text(plugin, "txtmsg"));
            plugin.Run("click OKButton");
            Assert.Equal(16, Board(plugin).Length);
            plugin.Run("click b1");
            // The level counts start again while the totals include the new click: 4 + 1 = 5
            // flips, 2 successes.
            Assert.Equal("1 0 0 5 2 0", Counts(plugin));

            // the level stays under the dialog until it is answered
            plugin = Play(2);
            Solve(plugin);
            // Level2 has 36 cards (120 total flips in the King test = 4 + 16 + 36 + 64), so b37
            // would show only if Level3 had been loaded.
            Assert.DoesNotContain("[b37:", plugin.Screen());
            plugin.Run("click CancelButton");
            // With the dialog closed, Find searches the title page, which has no txtmsg.
            Assert.Null(plugin.Find("txtmsg"));
            Assert.Equal("Play", ((Button)plugin.Find("btnplay")).Content);

            // every card face up, but two pairs failed: they turn back, and the level goes on
            plugin = Play(0);
            int[] board = Board(plugin);
            // b1 with other and their two partners both fail, since all four values differ
            // pairwise across the pairs, leaving every card up after two misses.
            int other = Unequal(board);
            foreach (int card in new[] { 1, other, Partner(board, 1), Partner(board, other) })
                plugin.Run("click b" + card);
            plugin.Run("wait 1.1");
            Assert.Null(plugin.Find("txtmsg"));
            Assert.Equal("x", Card(plugin, 1));
        }

        [Fact]
        public void FinishingTheGame_CrownsTheKingOnlyWhereSuccessfulFlipsExceedFailedOnes()
        {
            Plugin plugin = Play(3);
            Solve(plugin);
            // 120 flips and 60 successes are the four levels' 4 + 16 + 36 + 64 cards and half as
            // many pairs, with no miss.
            Assert.EndsWith("Total flips : 120\nTotal successful flips : 60\nTotal failed flips : 0\n\n"
                + "Your successful flips were more than failed flips.\n\nYou are now the King of Flip-N-Find !", Text(plugin, "txtmsg"));
            plugin.Run("click OKButton");
            Assert.NotNull(plugin.Find("btnplay"));

            // as many failed flips as the game's 60 successful ones, two by two over unequal numbers
            plugin = Play(3);
            int[] board = Board(plugin);
            // Sorted by number, byNumber[2k] and byNumber[2k + 1] share a value, so byNumber[i]
            // and byNumber[i + 32] lie 16 pairs apart and always differ.
            int[] byNumber = Enumerable.Range(1, 64).OrderBy(c => board[c - 1]).ToArray();
            for (int round = 0; round < 2; round++)
            {
                for (int i = 0; i < 30; i++)
                {
                    plugin.Run("click b" + byNumber[i]);
                    plugin.Run("click b" + byNumber[i + 32]);
                }
                // Thirty misses per round; waiting turns them back, so two rounds give 60 failed
                // flips and leave every card face down for Solve.
                plugin.Run("wait 1.1");
            }
            Solve(plugin);
            // Successes and failures tie at 60, and the tie gets the "less than" message and no
            // crown.
            Assert.EndsWith("Total failed flips : 60\n\nYour successful flips were less than failed flips.\n\n"
                + "Sorry but you didn't qualify for the King of Flip-N-Find !", Text(plugin, "txtmsg"));
            plugin.Run("click CancelButton");
            Assert.NotNull(plugin.Find("btnplay"));
        }

        [Fact]
        public void GiveUp_AsksFirst_ThenGoesBackOrLeavesTheLevelAsItWas()
        {
            Plugin plugin = Play(0);
            plugin.Run("click b1");
            plugin.Run("click hlgiveup");
            Assert.Equal("Are you sure you want to give up ?", Text(plugin, "txtmsg"));
            plugin.Run("click CancelButton");
            Assert.Null(plugin.Find("txtmsg"));
            // Cancel leaves the level as it was: b1 stays up and the click count stands.
            Assert.NotEqual("x", Card(plugin, 1));
            Assert.Equal("1", Text(plugin, "txttotclick"));
            plugin.Run("click hlgiveup");
            plugin.Run("click OKButton");
            Assert.NotNull(plugin.Find("btnplay"));

            plugin = Play(3);
            plugin.Run("click hlgiveup");
            // On Level3 the question gains a line about the last level.
            Assert.Equal("Are you sure you want to give up ?\n\nIts just the last level, you are so close !", Text(plugin, "txtmsg"));
            plugin.Run("click CancelButton");
            Assert.Equal(64, Board(plugin).Length);
        }

        [Fact]
        public void Reset_TurnsEveryCardBack_AndShowsTheEarlierLevelsTotals()
        {
            Plugin plugin = Play(1);
            int[] board = Board(plugin);
            plugin.Run("click b1");
            plugin.Run("click b" + Partner(board, 1));
            plugin.Run("click reset");
            Assert.All(Enumerable.Range(1, 16), c => Assert.Equal("x", Card(plugin, c)));
            // Reset zeroes the level's counts and takes its flips out of the totals, which fall
            // back to Level0's 4 flips, 2 successes and no miss.
            Assert.Equal("0 0 0 4 2 0", Counts(plugin));
        }

        [Fact]
        public void AnExceptionInAHandler_IsReportedToThePage_AndTheGameGoesOn()
        {
            // The extra handler is added after the game's own, so the click starts the game before
            // it throws.
            Plugin plugin = new Plugin();
            ((Button)plugin.Find("btnplay")).Click += delegate { throw new InvalidOperationException("Oops"); };
            TextWriter error = Console.Error;
            StringWriter page = new StringWriter();
            // The stub's HtmlWindow.Eval writes the page's script to Console.Error, so it is
            // captured here and restored in finally.
            Console.SetError(page);
            try
            {
                // Dispatcher.Invoke rethrows unless Handled is set, so Run returns only if the
                // game's UnhandledException handler marks the exception handled.
                plugin.Run("click btnplay");
            }
            finally
            {
                Console.SetError(error);
            }
            Assert.StartsWith("throw new Error(\"Unhandled Error in Silverlight Application Oops", page.ToString());
            plugin.Run("click b1");
            Assert.Equal("1", Text(plugin, "txttotclick"));
        }

        [Theory]
        [InlineData(0)]
        [InlineData(1)]
        [InlineData(2)]
        [InlineData(3)]
        public void ACardTurnedBack_IsNoLongerHalfOfAPair(int level)
        {
            Plugin plugin = Play(level);
            int[] board = Board(plugin);
            int other = Unequal(board);

            plugin.Run("click b1");
            plugin.Run("click b" + other);
            // Opened while the failed pair is still up, other's partner starts a new pair instead
            // of matching.
            plugin.Run("click b" + Partner(board, other));
            Assert.Equal("0", Text(plugin, "txtsuccess"));
            Assert.Equal("1", Text(plugin, "txtfailed"));

            // the failed pair turns back with the card opened since
            plugin.Run("wait 1.1");
            // Had the turned-back partner stayed half of a pair, this click on other would match
            // it.
            plugin.Run("click b" + other);
            Assert.Equal("0", Text(plugin, "txtsuccess"));

            plugin.Run("click reset");
            // Reset must forget it too.
            plugin.Run("click b" + other);
            Assert.Equal("0", Text(plugin, "txtsuccess"));
        }

        [Fact]
        public void LoadPosition_DealsEachNumberTwice_AtShuffledPlaces()
        {
            LoadPosition deal = new LoadPosition(1, 64);
            LoadPosition other = new LoadPosition(1, 64);

            Assert.Equal(Enumerable.Range(1, 32).SelectMany(n => new[] { n, n }), deal.GetPopList().OrderBy(n => n));
            Assert.Equal(Enumerable.Range(0, 64), deal.GetSeqList().OrderBy(n => n));
            // The numbers of each deal are read in its own sequence order, so the test needs the
            // two deals to come out different.
            Assert.NotEqual(deal.GetSeqList().Select(n => deal.GetPopList()[n]), other.GetSeqList().Select(n => other.GetPopList()[n]));
        }

        [Theory]
        [InlineData(typeof(MainPage))]
        [InlineData(typeof(Level0))]
        [InlineData(typeof(Level1))]
        [InlineData(typeof(Level2))]
        [InlineData(typeof(Level3))]
        [InlineData(typeof(ChildWindow1))]
        public void EveryView_HoldsEachElementThatItsPageNames(Type page)
        {
            object view = Activator.CreateInstance(page);
            // After the parameterless constructor, every non-public instance field of a
            // FrameworkElement type must be non-null.
            Assert.All(page.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Where(f => typeof(FrameworkElement).IsAssignableFrom(f.FieldType)),
                field => Assert.NotNull(field.GetValue(view)));
        }
    }
}
