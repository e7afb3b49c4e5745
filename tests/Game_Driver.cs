using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

// One game, one window and one GL context at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace The_Headsman.Tests
{
    /// <summary>
    /// Runs Game1, as Program creates it, one frame at a time. The pads are handed in through the
    /// controller stand-in, and the saves go to a folder of the test's own.
    /// </summary>
    sealed class Game_Driver : IDisposable
    {
        public readonly Game1 Game;
        public readonly string Data_Folder = Path.Combine(Path.GetTempPath(), "headsman-" + Guid.NewGuid());

        public Game_Driver(bool trial = true)
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Data_Folder);
            Guide.IsTrialMode = trial;
            Pad(0);
            Game = new Game1();
            // One Update and one Draw a frame, with no waiting between them.
            Game.IsFixedTimeStep = false;
        }

        public string Save_File
        {
            get { return Path.Combine(Data_Folder, "SavedGames", "Headsman_Save", "Headsman_Save.sav"); }
        }

        public T Get<T>(string field)
        {
            return (T)Field(field).GetValue(Game);
        }

        public void Set(string field, object value)
        {
            Field(field).SetValue(Game, value);
        }

        static FieldInfo Field(string name)
        {
            return typeof(Game1).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance) ?? throw new ArgumentException(name);
        }

        public state State { get { return Get<state>("State"); } }
        public VideoPlayer Player { get { return Get<VideoPlayer>("player"); } }
        public error Error { get { return Get<error>("Error"); } }
        public score[] Score { get { return Get<score[]>("Score"); } }

        public void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++)
                Game.RunOneFrame();
        }

        public void Until(Func<bool> done, int most = 2000)
        {
            for (int i = 0; !done(); i++)
            {
                Assert.True(i < most, "the game did not get there in " + most + " frames");
                Game.RunOneFrame();
            }
        }

        /// <summary>
        /// Hands a pad a connected state with these buttons down and the right trigger at this pull.
        /// </summary>
        public void Pad(Buttons buttons, float trigger = 0, PlayerIndex index = PlayerIndex.One)
        {
            GamePad.Handed[(int)index] = new GamePadState(Vector2.Zero, Vector2.Zero, 0, trigger, buttons);
        }

        /// <summary>
        /// Holds a button down for two frames, as a player's press lasts more than one, then lets
        /// it go for a frame.
        /// </summary>
        public void Press(Buttons button, PlayerIndex index = PlayerIndex.One)
        {
            Pad(button, 0, index);
            Step(2);
            Pad(0, 0, index);
            Step();
        }

        /// <summary>
        /// Steps until the game is in that state with its fade over.
        /// </summary>
        public void Settle(state target)
        {
            Until(() => State == target && Get<int>("Fade") == 0 && Get<int>("FadeTarget") == 0);
        }

        public void To_Menu()
        {
            Settle(state.Title);
            Press(Buttons.Start);
            Until(() => Get<bool>("DataLoaded"));
        }

        public void To_Round()
        {
            To_Menu();
            Press(Buttons.A);
            Settle(state.Play);
        }

        /// <summary>
        /// Steps until the front prisoner's head is on the block, with no basket about.
        /// </summary>
        public void To_Block()
        {
            Until(() => Get<int>("Move_Phase") == 4);
            Get<List<basket>>("Basket").Clear();
            Set("Basket_Counter", int.MaxValue);
        }

        /// <summary>
        /// Pulls the trigger through these values, a frame each, and lets it go.
        /// </summary>
        public void Pull(params float[] trigger)
        {
            foreach (float t in trigger)
            {
                Pad(0, t);
                Step();
            }
            Pad(0);
        }

        /// <summary>
        /// Sets a still basket of that value under the falling head.
        /// </summary>
        public void Put_Basket(int value)
        {
            var basket = new basket { Value = value, Image = Get<Texture2D[]>("image_n")[0] };
            basket.Position = new Vector2(640, 450);
            Get<List<basket>>("Basket").Add(basket);
        }

        /// <summary>
        /// Ends the video and, once the round is over, gives it this final score, counted up.
        /// </summary>
        public void Game_Over(int final_score)
        {
            Player.Seek(Player.Video.Duration);
            Until(() => Get<bool>("Game_Over"));
            Set("Player_Score", 0);
            Set("Final_Score", final_score);
        }

        public void Dispose()
        {
            Game.Dispose();
            // MonoGame shuts its sound down with the game but starts it only once a process:
            // let the next game start it again.
            typeof(SoundEffect).GetField("_systemState", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0);
            Array.Clear(GamePad.Handed);
            Guide.IsTrialMode = true;
            Guide.StorageDeviceCancelled = false;
            if (Directory.Exists(Data_Folder))
                Directory.Delete(Data_Folder, true);
        }
    }
}
