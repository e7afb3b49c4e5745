/*
 * Checks the rules that the job tests in Jobs rely on, using the same Game_Driver. It covers how
 * fast and how far the axe pull must go for a chop, what each basket value adds to the score and
 * which effects it starts, how a final score maps to a rank title, and how the save file
 * round-trips. It also covers what happens when the save file is corrupt or no storage device is
 * chosen, and how Back on the high score screen waits for a save. Each test gets its own driver,
 * so state from one case does not carry into the next.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace The_Headsman.Tests
{
    /// <summary>
    /// The rules that the jobs rest on.
    /// </summary>
    public class Rules
    {
        [Fact]
        public void Chop_needs_a_quick_full_pull_on_a_head_on_the_block()
        {
            using var game = new Game_Driver();
            game.To_Round();

            // Straight after To_Round the head is not yet on the block (Move_Phase is not 4), so
            // even a quick pull must not chop.
            Assert.NotEqual(4, game.Get<int>("Move_Phase"));
            game.Pull(0, 0.5f, 1);
            Assert.False(game.Get<bool>("Head_Falling"));

            game.To_Block();
            // Twenty-one samples rising by 0.05 each reach full travel too slowly to chop.
            game.Pull(Enumerable.Range(0, 21).Select(i => i / 20f).ToArray());
            Assert.False(game.Get<bool>("Head_Falling"));

            // Four samples from 0 to 1 are still too slow; the three samples 0, 0.5 and 1 below do
            // chop.
            game.Pull(0, 0.5f, 0.5f, 1);
            Assert.False(game.Get<bool>("Head_Falling"));

            game.Pull(0, 0.5f, 1);
            Assert.True(game.Get<bool>("Head_Falling"));
            Assert.Equal(60, game.Get<int>("Headsman_Pull_Axe"));

            // A pull that holds at 1 for one extra sample sets Headsman_Pull_Axe to 56 rather than
            // 60.
            game.Pull(0, 0.5f, 1, 1);
            Assert.Equal(56, game.Get<int>("Headsman_Pull_Axe"));
        }

        [Fact]
        public void Caught_head_scores_the_basket_with_its_effect_and_a_missed_head_scores_nothing()
        {
            using var game = new Game_Driver();
            game.To_Round();
            int score = 0;

            foreach (int value in new[] { 8, 16, 32 })
            {
                game.To_Block();
                game.Pull(0, 0.5f, 1);
                // Clears the light list before the catch, so the count below holds only the lights
                // that this basket adds.
                game.Get<List<light>>("Light").Clear();
                game.Put_Basket(value);
                game.Until(() => !game.Get<bool>("Head_Falling"), 200);

                score += value;
                Assert.Equal(score, game.Get<int>("Player_Score"));
                int lights = game.Get<List<light>>("Light").Count;
                if (value == 8)
                    Assert.Equal((26, 120f), (lights, game.Get<float>("Death_Counter")));
                else if (value == 16)
                    Assert.Equal((8, 30f, 30f), (lights, game.Get<float>("Flash_Counter"), game.Get<float>("Skull_Counter")));
                else
                    Assert.Equal((16, 120f, true), (lights, game.Get<float>("Flash_Counter"), game.Get<bool>("Crowd_Show")));
            }

            // No basket is placed, so the head is missed: the score stays the same and Move_Phase
            // goes back to 1.
            game.To_Block();
            game.Pull(0, 0.5f, 1);
            game.Until(() => !game.Get<bool>("Head_Falling"), 200);
            Assert.Equal(score, game.Get<int>("Player_Score"));
            Assert.Equal(1, game.Get<int>("Move_Phase"));
        }

        [Fact]
        public void Final_score_maps_to_its_rank_title()
        {
            using var game = new Game_Driver(trial: false);
            game.To_Round();
            // Rows of -1 are below any final score the loop uses, so each final score gets a row
            // and reaches the high score screen.
            foreach (score row in game.Score)
                row.Score = -1;

            // Each final score is checked against its rank title: 0, 400 and 800 give three
            // different titles.
            foreach (var (final_score, rank) in new[] { (0, "BLIND IN ONE EYE BRIAN"), (400, "MIGHTY THUD MIKE"), (800, "THE HEADSMAN") })
            {
                game.Game_Over(final_score);
                game.Press(Buttons.A);
                game.Settle(state.Highscores);
                Assert.Equal(rank, game.Score.First(row => row.Score == final_score).Rank);

                // After each check the test waits for the save, leaves through Back, and starts a
                // new round with A so the next final score can be played.
                game.Until(() => game.Get<int>("SaveGameRequested") == 0);
                game.Press(Buttons.Back);
                game.Settle(state.Title);
                game.Press(Buttons.A);
                game.Settle(state.Play);
            }
        }

        [Fact]
        public void Saved_table_loads_back_the_same()
        {
            string saved;
            score[] table;
            using (var game = new Game_Driver())
            {
                game.To_Menu();
                table = game.Score;
                for (int i = 0; i < 10; i++)
                    (table[i].Name, table[i].Score, table[i].Rank) = ("NAME " + i, 90 - i * 10, "RANK " + i);
                game.Until(() => game.Get<int>("SaveGameRequested") == 0);
                saved = File.ReadAllText(game.Save_File);
            }

            using (var game = new Game_Driver())
            {
                // The second driver needs the file written to its own save path before To_Menu
                // loads it.
                Directory.CreateDirectory(Path.GetDirectoryName(game.Save_File));
                File.WriteAllText(game.Save_File, saved);
                game.To_Menu();

                Assert.Equal(table.Select(row => (row.Name, row.Score, row.Rank)), game.Score.Select(row => (row.Name, row.Score, row.Rank)));
                // A save that loads correctly leaves no save pending.
                Assert.Equal(0, game.Get<int>("SaveGameRequested"));
            }
        }

        [Fact]
        public void An_unreadable_save_or_no_storage_device_leaves_placeholder_rows_and_the_menu_working()
        {
            using (var game = new Game_Driver())
            {
                Directory.CreateDirectory(Path.GetDirectoryName(game.Save_File));
                // The XML is cut off partway through, so it cannot be read; the rows must stay as
                // placeholders.
                File.WriteAllText(game.Save_File, "<SaveGameData><Score><score><Name>AB");
                game.To_Menu();
                Assert.All(game.Score, row => Assert.Equal(("........", 0), (row.Name, row.Score)));
            }

            using (var game = new Game_Driver())
            {
                // Cancelling the storage device choice still has to set DataLoaded, keep the high
                // score screen working, and write no save file.
                Guide.StorageDeviceCancelled = true;
                game.To_Menu();
                game.Step();
                Assert.True(game.Get<bool>("DataLoaded"));
                game.Press(Buttons.Y);
                game.Settle(state.Highscores);
                Assert.All(game.Score, row => Assert.Equal(("........", 0), (row.Name, row.Score)));
                Assert.False(File.Exists(game.Save_File));
            }
        }

        [Fact]
        public void Highscores_back_waits_for_a_pending_save()
        {
            using var game = new Game_Driver();
            game.To_Menu();

            game.Press(Buttons.Y);
            game.Settle(state.Highscores);
            // When the high score screen opens, the save that To_Menu started is still pending.
            Assert.True(game.Get<int>("SaveGameRequested") > 2);
            game.Press(Buttons.Back);
            // Pressing Back while the save is pending does not start the fade out, which leaves
            // FadeTarget at 0; once the save finishes, Back returns to the title.
            Assert.Equal(0, game.Get<int>("FadeTarget"));

            game.Until(() => game.Get<int>("SaveGameRequested") == 0);
            game.Press(Buttons.Back);
            game.Settle(state.Title);
        }
    }
}
