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
            return ((TextBlock)plugin.Find(name)).Text;
        }

        static string Card(Plugin plugin, int card)
        {
            return (string)((Button)plugin.Find("b" + card)).Content;
        }

        // the board as the cheat shows it: card bN holds its N-th number
        static int[] Board(Plugin plugin)
        {
            return Text(plugin, "result").Split(new[] { ' ', '\n' }, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToArray();
        }

        static int Partner(int[] board, int card)
        {
            return Enumerable.Range(1, board.Length).First(c => c != card && board[c - 1] == board[card - 1]);
        }

        // turns every pair left without a miss, then waits for the completion dialog
        static void Solve(Plugin plugin)
        {
            int[] board = Board(plugin);
            for (int card = 1; card <= board.Length; card++)
            {
                if (Card(plugin, card) == "x")
                {
                    plugin.Run("click b" + card);
                    plugin.Run("click b" + Partner(board, card));
                }
            }
            plugin.Run("wait 1.1");
        }

        // Level0 with the cheat on, then each level up to this one solved and left with OK
        static Plugin Play(int level)
        {
            Plugin plugin = new Plugin();
            plugin.Run("click chkenablecheat");
            plugin.Run("click btnplay");
            for (int i = 0; i < level; i++)
            {
                Solve(plugin);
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
            plugin.Run("wait 5.2");
            Assert.Equal("Find-N-Flip", Text(plugin, "txthead"));
            plugin.Run("wait 5");
            Assert.Equal("Flip-N-Find", Text(plugin, "txthead"));
        }
    }
}
