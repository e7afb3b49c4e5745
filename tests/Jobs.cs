/*
 * Drives Game1 frame by frame through Game_Driver, which steps the game, presses buttons, seeks
 * the video player and reads or sets private fields by name. Each test follows one thing a player
 * does: booting to the title, picking a pad, signing in, a round, pausing, the trial stop, game
 * over, a new high score and a lost controller. Tests start from fixed points with To_Menu,
 * To_Round and To_Block, then step until a named field reaches a value. Gamer, Guide and
 * GamePad.Handed are static, so a test that changes them puts them back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace The_Headsman.Tests
{
    /// <summary>
    /// One test for each of the game's jobs, played through Game1 as a player plays it.
    /// </summary>
    public class Jobs
    {
        [Fact]
        public void Start_loads_shows_the_splash_then_the_title_with_blood_dripping()
        {
            using var game = new Game_Driver();

            // The first frame must still be in the Load state; the V2G splash only follows it.
            game.Step();
            Assert.Equal(state.Load, game.State);
            game.Until(() => game.State == state.V2G);

            // Counts the frames the splash stays up before the title appears, and checks that it
            // lasts between 180 and 240 frames.
            int frames = 0;
            game.Until(() => { frames++; return game.State == state.Title; });
            Assert.InRange(frames, 180, 240);

            game.Settle(state.Title);
            Assert.True(game.Get<bool>("Press_Start"));
            // Title_Counter must still be 0 after 25 more frames on the title.
            game.Step(25);
            Assert.Equal(0f, game.Get<float>("Title_Counter"));

            // A drip that has started leaves its trail in the blood layer.
            drip[] drips = game.Get<drip[]>("Drips");
            game.Until(() => drips.Any(d => d.Position.Y > 10), 800);
            // Steps one more frame after the drip has moved, before the blood layer is read back.
            game.Step();
            // The buffer is sized for a 1280 by 720 layer, one Color per pixel.
            Color[] layer = new Color[1280 * 720];
            game.Get<RenderTarget2D>("bloodTarget").GetData(layer);
            Assert.Contains(new Color(93, 0, 0), layer);
        }

        [Fact]
        public void Press_start_on_any_pad_makes_it_the_primary_pad_and_back_exits()
        {
            using (var game = new Game_Driver())
            {
                game.Settle(state.Title);
                // PlayerIndex.Three has the value 2, so pressing Start there should store 2 as
                // Primary_Pad.
                game.Press(Buttons.Start, PlayerIndex.Three);

                Assert.False(game.Get<bool>("Press_Start"));
                Assert.Equal(2, game.Get<int>("Primary_Pad"));
            }

            using (var game = new Game_Driver())
            {
                game.Settle(state.Title);
                game.Press(Buttons.Back);

                // Exiting is not exposed publicly, so the test reads the private Platform field of
                // Game and then its _isExiting flag, and expects the flag to be set.
                object platform = typeof(Game).GetField("Platform", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game.Game);
                Assert.NotEqual(0, platform.GetType().GetField("_isExiting", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(platform));
            }
        }

        [Fact]
        public void Profile_signs_in_and_with_no_save_ten_placeholder_rows_are_saved()
        {
            using var game = new Game_Driver();

            game.To_Menu();

            // To_Menu leaves a profile signed in as player one.
            Assert.NotNull(Gamer.SignedInGamers[PlayerIndex.One]);
            // Each of the ten rows keeps the "........" name with a score of 0.
            Assert.All(game.Score, row => Assert.Equal(("........", 0), (row.Name, row.Score)));
            Assert.True(game.Get<int>("SaveGameRequested") > 0);

            // Waits for the pending save to finish before opening the file, so the test reads a
            // file that has been fully written.
            game.Until(() => game.Get<int>("SaveGameRequested") == 0);
            using FileStream file = File.OpenRead(game.Save_File);
            var saved = (Game1.SaveGameData)new XmlSerializer(typeof(Game1.SaveGameData)).Deserialize(file);
            Assert.Equal(10, saved.Score.Length);
            Assert.All(saved.Score, row => Assert.Equal("........", row.Rank));
        }

        [Fact]
        public void Main_menu_b_queues_the_unlock_message_and_back_returns_to_press_start()
        {
            using var game = new Game_Driver();
            game.To_Menu();

            game.Press(Buttons.B);
            // The unlock prompt is expected to be queued on game.Error with this title.
            Assert.Equal("MESSAGE FOR PLAYER 1", game.Error.Title);

            game.Press(Buttons.Back);
            Assert.True(game.Get<bool>("Press_Start"));
            Assert.Equal(state.Title, game.State);
        }

        [Fact]
        public void A_round_chops_a_head_into_a_basket_in_time_with_the_video()
        {
            using var game = new Game_Driver();
            game.To_Round();

            Assert.Equal(Microsoft.Xna.Framework.Media.MediaState.Playing, game.Player.State);
            game.Step(10);
            // Ten frames into the round, Open_Doors is expected to be above 0.
            Assert.True(game.Get<int>("Open_Doors") > 0);

            game.To_Block();
            game.Pull(0, 0.5f, 1);
            Assert.True(game.Get<bool>("Head_Falling"));
            // A chop is expected to add exactly 50 blood drops.
            Assert.Equal(50, game.Get<List<blood>>("Blood").Count);

            // Puts the basket worth 8 where the head lands; once the head stops falling the score
            // must be 8.
            game.Put_Basket(8);
            game.Until(() => !game.Get<bool>("Head_Falling"), 200);
            Assert.Equal(8, game.Get<int>("Player_Score"));

            // Seeks the video to 22.2 seconds; the current lyric line must then be this one.
            game.Player.Seek(TimeSpan.FromMilliseconds(22200));
            game.Step();
            Assert.Equal("THE MORNING SUN BEAM", game.Get<string[]>("Lyrics")[game.Get<int>("Lyric")]);

            game.Player.Seek(TimeSpan.FromMilliseconds(62000));
            game.Step(5);
            Assert.True(game.Get<float>("Head_Bang_Angle") < 0);
        }

        [Fact]
        public void Start_pauses_and_resumes_the_round_and_back_leaves_it()
        {
            using var game = new Game_Driver();
            game.To_Round();

            game.Press(Buttons.Start);
            Assert.True(game.Get<bool>("Paused"));
            Assert.Equal(Microsoft.Xna.Framework.Media.MediaState.Paused, game.Player.State);

            game.Press(Buttons.Start);
            Assert.False(game.Get<bool>("Paused"));
            Assert.Equal(Microsoft.Xna.Framework.Media.MediaState.Playing, game.Player.State);

            game.Press(Buttons.Back);
            game.Settle(state.Title);
        }

        [Fact]
        public void Trial_stops_the_round_at_half_the_video_b_queues_the_unlock_and_back_leaves()
        {
            using var game = new Game_Driver();
            game.To_Round();

            // Seeking to 103 seconds must pause both the game and the video.
            game.Player.Seek(TimeSpan.FromSeconds(103));
            game.Step();
            Assert.True(game.Get<bool>("Paused"));
            Assert.Equal(Microsoft.Xna.Framework.Media.MediaState.Paused, game.Player.State);

            game.Press(Buttons.B);
            Assert.Equal("MESSAGE FOR PLAYER 1", game.Error.Title);

            game.Press(Buttons.Back);
            game.Settle(state.Title);
        }

        [Fact]
        public void Game_over_counts_the_score_up_and_a_score_equal_to_the_lowest_returns_to_the_title()
        {
            using var game = new Game_Driver(trial: false);
            game.To_Round();
            // Every row is set to 50, so a final score of 50 only ties the lowest row.
            foreach (score row in game.Score)
                row.Score = 50;

            game.Set("Player_Score", 50);
            game.Player.Seek(TimeSpan.FromSeconds(205));
            // Waits until Player_Score has counted down to 0; Final_Score must still hold the full
            // 50.
            game.Until(() => game.Get<int>("Player_Score") == 0, 200);
            Assert.True(game.Get<bool>("Game_Over"));
            Assert.Equal(50, game.Get<int>("Final_Score"));

            game.Press(Buttons.A);
            // A tie does not enter the table, so A returns to the title and every row still holds
            // 50.
            game.Settle(state.Title);
            Assert.All(game.Score, row => Assert.Equal(("........", 50), (row.Name, row.Score)));
        }

        [Fact]
        public void New_highscore_takes_the_lowest_row_sorted_and_is_saved()
        {
            using var game = new Game_Driver(trial: false);
            Guide.ShowSignIn(1, false);
            // The gamertag is 16 characters long; the stored name must be its first 15, with the
            // trailing "!" dropped.
            Gamer.SignedInGamers[PlayerIndex.One].Gamertag = "Sixteen_Letters!";
            try
            {
                game.To_Round();
                // Fills the rows with 100, 90, down to 10, in falling order.
                for (int i = 0; i < 10; i++)
                    game.Score[i].Score = 100 - i * 10;

                game.Game_Over(400);
                game.Press(Buttons.A);
                game.Settle(state.Highscores);

                // 400 goes in at the top, the lowest row (10) drops out, and the rest move down
                // one place in order.
                Assert.Equal(new[] { 400, 100, 90, 80, 70, 60, 50, 40, 30, 20 }, game.Score.Select(row => row.Score));
                Assert.Equal(("Sixteen_Letters", "MIGHTY THUD MIKE"), (game.Score[0].Name, game.Score[0].Rank));

                game.Until(() => game.Get<int>("SaveGameRequested") == 0);
                Assert.Contains("<Name>Sixteen_Letters</Name>", File.ReadAllText(game.Save_File));
            }
            finally
            {
                // SignedInGamers is static, so the gamertag is set back to Environment.UserName
                // here so that other tests see the usual name.
                Gamer.SignedInGamers[PlayerIndex.One].Gamertag = Environment.UserName;
            }
        }

        [Fact]
        public void Highscores_screen_shows_the_rows_and_back_returns_to_the_title()
        {
            using var game = new Game_Driver();
            game.To_Menu();
            // The placeholder save must finish first; Rules shows that Back on the high score
            // screen waits for a pending save.
            game.Until(() => game.Get<int>("SaveGameRequested") == 0);

            game.Press(Buttons.Y);
            game.Settle(state.Highscores);
            // The ten placeholder rows show their score of 0 as the text "0", each drawn at a
            // scale of 0.75.
            Assert.Equal(Enumerable.Repeat("0", 10), game.Get<string[]>("Highscores_Display"));
            Assert.Equal(Enumerable.Repeat(0.75f, 10), game.Get<float[]>("Highscores_Scale"));

            game.Press(Buttons.Back);
            game.Settle(state.Title);
        }

        [Fact]
        public void Losing_the_primary_pad_in_a_round_queues_controller_disconnected()
        {
            using var game = new Game_Driver();
            game.To_Round();

            // A default GamePadState has IsConnected false, so swapping it in for pad 0 makes the
            // primary pad look unplugged on the next frame.
            GamePad.Handed[0] = new GamePadState();
            game.Step();

            Assert.Equal("CONTROLLER 1 DISCONNECTED", game.Error.Title);
        }
    }
}
