/*
 * Runs the whole game as a state machine of five states: Load, the V2G splash, Title, Highscores
 * and Play. Update calls one Nav method for the current state and Draw calls the matching Draw
 * method. Every change of state goes through FadeTo, which only sets a target. FadeScreen, called
 * from Draw, darkens the screen to full black, switches State, runs that state's init method and
 * fades back in; Update runs no Nav method until both Fade and FadeTarget are back to zero. In
 * Play, a video's play position in milliseconds drives the lyrics, the head-bang windows and the
 * end of the game. The right trigger swings the axe, and a falling head scores the value of any
 * basket it touches. A ten-row score table, kept in descending order, is read from and written to
 * an XML file in a storage container after the primary pad's profile signs in; prompts and errors
 * queue through the error object and appear as Guide message boxes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;
using System.Xml.Serialization;

namespace The_Headsman
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public partial class Game1 : Microsoft.Xna.Framework.Game
    {
        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;
        /// <summary>
        /// The most recent gamepad state read. Several Nav methods reuse it as scratch, so a value
        /// read in one method is not carried over for the next.
        /// </summary>
        GamePadState Control;

        /// <summary>
        /// Starting in Load means the first frames only draw LOADING while Load counts down
        /// Load_Wait.
        /// </summary>
        state State = state.Load;
        /// <summary>
        /// The state FadeScreen switches to once the fade-out reaches full black; FadeTo sets it.
        /// </summary>
        state TargetState;

        /// <summary>
        /// A pending message box. Error_Call fills it and Error_Show displays it, and while Show is
        /// true Update runs no Nav method, so the game waits until the box is dismissed.
        /// </summary>
        error Error = new error();

        SpriteFont Font;
        SpriteFont Font_Large;

        /// <summary>
        /// The five basket images, one per basket Value 1 to 5. Load fills them from assets named
        /// after the point values: index 0 loads "n2" and index 4 loads "n32".
        /// </summary>
        Texture2D[] image_n = new Texture2D[5];
        Texture2D image_title;
        Texture2D image_help;
        Texture2D image_box;
        Texture2D image_control_lb;
        Texture2D image_lyrics;
        Texture2D image_door;
        Texture2D image_crowd;
        Texture2D image_light;
        Texture2D image_skull;
        Texture2D image_death;
        Texture2D image_control_a;
        Texture2D image_control_b;
        Texture2D image_control_x;
        Texture2D image_control_y;
        Texture2D image_control_back;
        Texture2D image_spray;
        Texture2D image_blood;
        Texture2D image_theheadsman;
        Texture2D image_head;
        Texture2D image_headsman_arm;
        Texture2D image_headsman_body;
        Texture2D image_headsman_head;
        Texture2D image_neck;
        Texture2D image_poorman;
        Texture2D image_stump;
        Texture2D image_body;
        Texture2D image_play;
        Texture2D image_blood_drip;
        Texture2D image_square;
        Texture2D image_title_screen_0;
        Texture2D image_blood_layer;
        Texture2D image_splash;
        Texture2D image_devil;
        Texture2D image_head_side;
        Texture2D image_body_no_arm;
        Texture2D image_arrow;
        Texture2D image_name;
        Texture2D image_head_smile;
        Texture2D image_unlock;
        Texture2D image_continue;
        Texture2D image_highscores;

        /// <summary>
        /// Created with PreserveContents, so what the title and highscore screens paint into it
        /// stays from frame to frame and the blood streaks build up.
        /// </summary>
        RenderTarget2D bloodTarget;

        /// <summary>
        /// Gates all profile and storage handling in Check_Profile.
        /// </summary>
        bool Uses_Data = true;
        /// <summary>
        /// Set by LoadData once the storage step is complete. Title_Nav shows the menu only when
        /// this and Signed_In are both true.
        /// </summary>
        bool DataLoaded;
        /// <summary>
        /// New_Highscore marks that a name prompt is due or in progress. Highscore_Entered stops
        /// the same final score from being detected as a new highscore twice.
        /// </summary>
        bool New_Highscore;
        bool Highscore_Entered;
        /// <summary>
        /// Set once the primary pad's gamertag is captured. Check_Profile compares later gamertags
        /// against Primary_Player_Name to spot a change of profile.
        /// </summary>
        bool Signed_In;

        /// <summary>
        /// Edge latches: each is set when a press is acted on and cleared only once the button
        /// reads Released, so a held button acts once.
        /// </summary>
        bool Back_Pressed;
        bool B_Pressed;
        bool A_Pressed;

        /// <summary>
        /// Load decrements this on each call and loads content when it reaches 0, so 3 gives three
        /// Load calls, and LOADING is drawn in the frames between them, before the long load
        /// blocks.
        /// </summary>
        int Load_Wait = 3;
        /// <summary>
        /// Index 0 to 3 of the pad that pressed Start on the title screen. It is cast to
        /// PlayerIndex for every later input, profile and storage call.
        /// </summary>
        int Primary_Pad;
        /// <summary>
        /// Alpha 0 to 255 of the black overlay that Draw lays over everything; FadeTarget is where
        /// FadeScreen is moving it.
        /// </summary>
        int Fade;
        int FadeTarget;

        Color Text_Color = Color.White;

        /// <summary>
        /// Rank titles, worst first. A score maps to one entry by scaling 0..Max_Score onto
        /// 0..Rank_Names.Length-1, so the order of this list is the ranking.
        /// </summary>
        string[] Rank_Names = new []
        {
            "BLIND IN ONE EYE BRIAN", "TOO MANY SWINGS STEWART", "HORRIBLE HESITATION HENRY", "TONY THE TERRIBLE... AIM", "LOOSE GRIP LEONARD", "TREMENDOUS TREMORS TIMOTHY", "RARELY MISS RANDY", "RICHARD THE RECKLESS", "LARRY THE LOPPER", "ANDY THE ACCURATE",
            "ONE CUT ONE KILL BILL", "TOMBSTONE THOMAS", "SAY YOUR PRAYERS SAMUEL", "MIGHTY THUD MIKE", "LAST BREATH SETH", "DEATH'S HEAD DANIEL", "ROBERT THE REAPER", "GORDON THE GRAVE FILLER", "FRANCIS THE FEARED", "BRUCE THE BUTCHER",
            "GILES THE GUILOTINE", "KILLSWING KEVIN", "SLAYER SLADE", "GRIM BLADE GARY", "DAVID THE DECAPITATOR", "ADAM THE ENDBRINGER", "HELLBLADE HAROLD", "THE HEADSMAN"
        };

        /// <summary>
        /// Phase of the sine that pulses the PRESS START text. It grows by 0.1 per title update and
        /// is pulled back by 360 once it reaches it.
        /// </summary>
        float Pulse;
        /// <summary>
        /// Frames left of the blood spray sprite. A chop sets it to Spray_Counter_Max, and
        /// Play_Draw fades and grows the sprite as it counts down.
        /// </summary>
        float Spray_Counter;
        float Spray_Counter_Max = 15;
        /// <summary>
        /// Counts from Raise_Counter_Max down to 0 after a chop. Play_Nav lerps the arm from 92
        /// degrees back to rest at -20 with it, and the head from -10 back to 20.
        /// </summary>
        float Raise_Counter;
        float Raise_Counter_Max = 30;
        /// <summary>
        /// Progress through the current beat interval: it rises by 16 per update, wraps at
        /// Head_Bang_Max, and the half it is in picks the target angle for the men's heads.
        /// </summary>
        float Head_Bang;
        float Head_Bang_Max = 60;
        float Head_Bang_Angle;
        float Head_Bang_Target_Angle;
        /// <summary>
        /// Counts updates in which the raised arm keeps rising with the trigger. Any update where
        /// it holds or drops sets it to 100, and a chop needs 5 or less, so only a quick pull to
        /// full trigger cuts.
        /// </summary>
        float Swing_Power;
        /// <summary>
        /// Title_Counter runs from Title_Counter_Max down to 0 while the title zooms in; the chop
        /// cue plays when it reaches 0.
        /// </summary>
        float Title_Counter_Max = 25;
        float Title_Counter;
        /// <summary>
        /// Frames left of the white-flash strobe, set by the 16 and 32 point baskets.
        /// </summary>
        float Flash_Counter;
        /// <summary>
        /// Frames left of the skull overlay, which fades out over its last 30 frames.
        /// </summary>
        float Skull_Counter;
        /// <summary>
        /// Frames left of the headsman's head turned to the death sprite; Play_Draw crossfades the
        /// two over 120 frames.
        /// </summary>
        float Death_Counter;

        /// <summary>
        /// True while the title screen waits for any pad to press Start; false once a primary pad
        /// is chosen and the menu or loading overlay shows.
        /// </summary>
        bool Press_Start = true;
        bool Head_Falling;
        bool Has_Killed;
        bool Crowd_Show;
        bool Flash;
        /// <summary>
        /// Tells the title Draw to paint the full background into the preserved render target once,
        /// after which only drips are added on top.
        /// </summary>
        bool First_Draw;
        /// <summary>
        /// Hides the leftover neck while the very first man walks up, since nobody has been cut
        /// yet; Move clears it when a man first reaches the block.
        /// </summary>
        bool First_Kill;
        bool Game_Over;
        bool Game_Over_Confirmed;
        bool Paused;
        bool Start_Pressed;
        bool Head_Smile;

        /// <summary>
        /// The walk cycle: 1 the line walks up (60 frames), 2 a pause (15), 3 the head lowers onto
        /// the block (15), 4 waiting for the chop. Move advances it and Next_PoorMan sets it back
        /// to 1.
        /// </summary>
        int Move_Phase;
        float Arm_Angle;
        float Old_Arm_Angle;
        /// <summary>
        /// Frames after a chop during which the arm shakes and ignores the trigger; the arm is
        /// jittered while it is above 30, and Raise_Counter only starts once it reaches 0.
        /// </summary>
        int Headsman_Pull_Axe;
        float Head_Angle;
        /// <summary>
        /// Frames until the next basket spawns. Basket_Create re-rolls Basket_Counter_Max each
        /// time, so the gaps vary.
        /// </summary>
        int Basket_Counter;
        int Basket_Counter_Max;
        /// <summary>
        /// Frames left on the current lyric; text is drawn solid above 60 and fades over the last
        /// 60.
        /// </summary>
        int Lyric_Fade;
        /// <summary>
        /// Index into Lyrics and Times of the line shown. It starts at -1 so the first check
        /// compares against Times[0].
        /// </summary>
        int Lyric;
        int Player_Score;
        int Final_Score;
        int Open_Doors;
        /// <summary>
        /// Scores are clamped to this before mapping onto Rank_Names and the game-over arrow, so
        /// any score of 800 or more gets the last rank and the arrow at the right end.
        /// </summary>
        int Max_Score = 800;
        int Crowd_Counter;
        /// <summary>
        /// How many pixels of the crowd image have slid up from the bottom edge; it moves 50 px per
        /// frame.
        /// </summary>
        int Crowd_Y;
        /// <summary>
        /// Update count on the splash screen; at 180 it fades to the title.
        /// </summary>
        int V2G_Counter;
        /// <summary>
        /// Index in Bang of the current beat; Play_Nav reads Bang[Bang_Pos + 1] as the next one.
        /// </summary>
        int Bang_Pos;
        /// <summary>
        /// Frames between steps of the end-of-game score tally.
        /// </summary>
        int Countdown;

        /// <summary>
        /// Frames spent in the current Move_Phase and the length of that phase; Play_Draw divides
        /// one by the other to interpolate positions.
        /// </summary>
        float Move_Counter;
        float Move_Counter_Max;
        float Head_Rotation;

        /// <summary>
        /// Centre of the falling head, checked against baskets in Basket_Move.
        /// </summary>
        Vector2 Head_Position;
        /// <summary>
        /// One random offset of -1 to 1 px per draw, shared by the shaking sprites so they move
        /// together.
        /// </summary>
        Vector2 Shake;

        /// <summary>
        /// X of the five men in line; index 0 is the man at the block. Poor_Men_Arm holds each
        /// man's devil-sprite rotation in radians and shifts down the line with him in
        /// Next_PoorMan.
        /// </summary>
        int[] Poor_Men_X = new int[5];
        float[] Poor_Men_Arm = new float[5];

        List<blood> Blood;
        List<basket> Basket;
        List<light> Light;

        /// <summary>
        /// The ten highscore rows, kept in descending order of Score so the last row is the lowest.
        /// Highscores_Display and Highscores_Scale hold each row's text and name scale, filled by
        /// Highscores_Init.
        /// </summary>
        score[] Score = new score[10];
        string[] Highscores_Display = new string[10];
        float[] Highscores_Scale = new float[10];

        /// <summary>
        /// Ten blood drips that run down the title and highscore screens.
        /// </summary>
        drip[] Drips = new drip[10];

        Video video;
        VideoPlayer player = new VideoPlayer();
        /// <summary>
        /// Keeps the last video frame, so Play_Draw still shows it after the player stops.
        /// </summary>
        Texture2D videoTexture = null;

        Color Blood_Color = new Color(93, 0, 0);

        AudioEngine MyAudioEngine;
        WaveBank MyWaveBank;
        SoundBank MySoundBank;

        Cue Music;

        /// <summary>
        /// The serialized save. XmlSerializer writes its public Score array, so the file holds
        /// exactly the rows in this array.
        /// </summary>
        [Serializable]
        public class SaveGameData
        {
            public score[] Score = new score[10];
        }
        /// <summary>
        /// Staging copy for the file: Save_Set copies the live table into it before writing, and
        /// Load_Set copies it into the live table after reading.
        /// </summary>
        SaveGameData savegamedata = new SaveGameData();

        /// <summary>
        /// Set when the device selector is opened, and cleared when opening it or the container
        /// fails, which makes LoadData start over on a later frame.
        /// </summary>
        bool StorageDeviceSelected = false;

        StorageDevice storagedevice;

        /// <summary>
        /// Used both as the container name and as the file's base name, giving "Headsman_Save.sav"
        /// inside the container.
        /// </summary>
        string File_Name = "Headsman_Save";
        
        /// <summary>
        /// Handles for the pending Guide calls. Keyboard_Result is null whenever no name prompt is
        /// open, and the game-over code relies on that.
        /// </summary>
        IAsyncResult Storage_Result;
        IAsyncResult Keyboard_Result;

        FileStream filestream;
        StorageContainer container;

        /// <summary>
        /// Countdown of Update calls before a save. Update writes the file when it reads 1 and then
        /// takes it to 0, so 120 means the save happens on the 120th update. Draw shows SAVING
        /// while it is above 0, and Highscores_Nav ignores Back until it reaches 0.
        /// </summary>
        int SaveGameRequested;
        /// <summary>
        /// The gamertag captured at sign-in; if the pad's gamertag later differs, Check_Profile
        /// treats it as a new profile.
        /// </summary>
        string Primary_Player_Name;

        /// <summary>
        /// Lyric lines shown one at a time during play; Lyrics[n] appears once the video passes
        /// Times[n]. Both arrays hold 48 entries and must stay the same length and order.
        /// </summary>
        string[] Lyrics = new[]
        {
            "The morning sun beam",
            "Finds a man in black",
            "With a cruel face",
            "No marks of grace",
            "The tools of his trade",
            "Seem scary on the back",
            "Against the wall",
            "He uses them all",
            "Seeing him makes grown men weep",
            "The eyes of him bear flesh decree",
            "And his axe puts men to sleep",
            "Eternal",
            "Doomed in line",
            "Waiting for the call",
            "Staring at the traces of blood all around",
            "Their lined faces",
            "Hearing the sound of that",
            "Man's head dropping to the floor",
            "Falling axe",
            "Sprays blood on the wall",
            "Another head to the top of the mound",
            "Quiet whining",
            "Echoes from the walls",
            "The last words before the blood pours",
            "Master of his craft",
            "Everybody's scared",
            "To use his skill",
            "It is the kill",
            "In the solitude lives",
            "Because no one dared",
            "To be with him",
            "His name is grim",
            "Seeing him makes grown men weep",
            "The eyes of him bear flesh decree",
            "And his axe puts men to sleep",
            "Eternal",
            "Doomed in line",
            "Waiting for the call",
            "Staring at the traces of blood all around",
            "Their lined faces",
            "Hearing the sound of that",
            "Man's head dropping to the floor",
            "Falling axe",
            "Sprays blood on the wall",
            "Another head to the top of the mound",
            "Quiet whining",
            "Echoes from the walls",
            "The last words before the blood pours"
        };

        /// <summary>
        /// Video positions in milliseconds, ascending, at which each lyric line starts. Play_Nav
        /// advances Lyric by one when the position passes Times[Lyric + 1], so an entry out of
        /// order would hold back every line after it.
        /// </summary>
        int[] Times = new[]
        {
            22101, 24873, 27072, 29641, 32178, 34646, 37116, 39352, 42588, 47389,
            52428, 57739, 61573, 64043, 66546, 71650, 74121, 76655, 81728, 84197,
            86469, 91838, 94309, 96541, 123102, 125872, 128151, 130654, 133228, 135915,
            138164, 140753, 143622, 148363, 153433, 158737, 162608, 165111, 167580, 172704,
            175154, 177270, 182745, 185298, 187533, 192907, 195398, 197609
        };

        /// <summary>
        /// Video positions in milliseconds of the beats inside the two head-bang windows, 61573 to
        /// 102015 and 162608 to 203049. The last entry is 203049, and the advance needs a position
        /// above 203049 - 100 = 202949, which the window check excludes, so Bang_Pos + 1 never
        /// passes the last index.
        /// </summary>
        int[] Bang = new[]
        {
            61573, 62808, 64043, 65311, 66580, 67814, 69064, 70383, 71668, 72886,
            74152, 75422, 76622, 77888, 79158, 80462, 81794, 82961, 84266, 85461,
            86801, 88035, 89334, 90607, 91871, 93110, 94341, 95613, 96909, 98116,
            99445, 100680, 102015, 162608, 163843, 165111, 166363, 167648, 168880, 170116,
            171415, 172685, 173919, 175171, 176455, 177726, 178958, 180222, 181548, 182794,
            184068, 185331, 186599, 187833, 189070, 190336, 191603, 192908, 194173, 195441,
            196692, 197912, 199212, 200444, 201714, 203049
        };

        /// <summary>
        /// Asks for a 1280 x 720 back buffer, which all the drawing coordinates assume. The
        /// GamerServicesComponent has to be registered for the Guide and Gamer calls used
        /// throughout.
        /// </summary>
        public Game1()
        {
            graphics = new GraphicsDeviceManager(this);
            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;
            Content.RootDirectory = "Content";
            Components.Add(new GamerServicesComponent(this));
        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            // The XACT engine, wave bank and sound bank are loaded from the content folder by
            // path; every PlayCue in the game goes through MySoundBank.
            MyAudioEngine = new AudioEngine("Content\\audio.xgs");
            MyWaveBank = new WaveBank(MyAudioEngine, "Content\\Wave Bank.xwb");
            MySoundBank = new SoundBank(MyAudioEngine, "Content\\Sound Bank.xsb");

            Music = MySoundBank.GetCue("track0");
            
            base.Initialize();
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            // Create a new SpriteBatch, which can be used to draw textures.
            spriteBatch = new SpriteBatch(GraphicsDevice);
            // Only the small font is loaded here, so Draw can show LOADING while Load waits its
            // frames before loading the rest.
            Font = Content.Load<SpriteFont>("Font");
        }

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// all content.
        /// </summary>
        protected override void UnloadContent()
        {
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            // Keeps a queued message box moving along even when the Nav methods are skipped.
            if (Error.Show)
                Error_Show();

            // Input and game logic stop while a message box or any Guide screen is open.
            if (!Error.Show && !Guide.IsVisible)
            {
                // Both being zero means no fade is running. The single & evaluates both sides,
                // with the same result as && here. Input is ignored for the whole fade-out and
                // fade-in.
                if (Fade == 0 & FadeTarget == 0)
                {
                    // Runs before the state's Nav method so sign-in and storage loading can start
                    // on the same update the title asks for them.
                    Check_Profile();
                    
                    if (State == state.Load)
                        Load();
                    else if (State == state.V2G)
                        V2G_Nav();
                    else if (State == state.Title)
                        Title_Nav();
                    else if (State == state.Highscores)
                        Highscores_Nav();
                    else
                        Play_Nav();

                    // Counts SaveGameRequested down by one per idle update and writes the file on
                    // the step where it reads 1. For example, 120 writes on the 120th update, then
                    // leaves 0.
                    if (SaveGameRequested > 0)
                    {
                        if (SaveGameRequested == 1)
                            SaveData();

                        SaveGameRequested--;
                    }
                }
            }

            // Opening the Guide during play pauses both the game and the video; nothing here
            // resumes them, so the player unpauses with Start.
            if (Guide.IsVisible && State == state.Play && !Game_Over && !Paused)
            {
                Paused = true;
                player.Pause();
            }
            
            // The XACT engine needs this call every frame for cues to keep playing.
            MyAudioEngine.Update();
            
            base.Update(gameTime);
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            // Title and highscores first paint drips into the preserved render target, then copy
            // that whole layer to the back buffer before drawing the menu over it.
            if (State == state.Title || State == state.Highscores)
            {
                GraphicsDevice.SetRenderTarget(bloodTarget);
                spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);

                // The background is painted once after Init_Title; later frames only add drip
                // streaks onto what is already there.
                if (First_Draw)
                {
                    First_Draw = false;
                    spriteBatch.Draw(image_title_screen_0, Vector2.Zero, Color.White);
                }

                // Each drip adds a 10 px column from above the top edge down to its current
                // position. Because the target keeps its contents, the columns build up into a
                // streak.
                for (int d = 0; d < Drips.Length; d++)
                {
                    // The rectangle starts at y -20 with height Position.Y + 20, so its bottom
                    // edge sits at the drip. For example, Y 100 gives a rectangle from -20 to 100.
                    spriteBatch.Draw(image_square, new Rectangle((int)Drips[d].Position.X, -20, 10, (int)Drips[d].Position.Y + 20), Blood_Color);

                    if (Drips[d].Draw)
                    {
                        // Once a drip has stopped, its blob is drawn at the end of the streak and
                        // Drip_Create respawns it at the top with a new delay. The + 5 centres the
                        // blob on the 10 px column.
                        spriteBatch.Draw(image_blood_drip, new Vector2(Drips[d].Position.X - (image_blood_drip.Width / 2) + 5, Drips[d].Position.Y - (image_blood_drip.Width / 2)), Blood_Color);
                        Drip_Create(d);
                    }
                }
                
                spriteBatch.End();
                // Switching back to the back buffer before the copy; the layer can't be drawn
                // while it is still the render target.
                GraphicsDevice.SetRenderTarget(null);

                // image_blood_layer only aliases the render target for the copy below.
                image_blood_layer = bloodTarget;

                // The copy fully covers the cleared frame.
                GraphicsDevice.Clear(Color.Black);
                // The opaque blend state copies the layer as it is, replacing rather than blending
                // over the cleared frame.
                spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.Opaque);
                spriteBatch.Draw(image_blood_layer, Vector2.Zero, null, Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, 0);
                spriteBatch.End();
            }
            
            // The title and highscore screens are already covered by the blood layer, so only the
            // other states clear here.
            if (State != state.Title && State != state.Highscores)
                GraphicsDevice.Clear(Color.Black);
            
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);

            if (State == state.Load)
                spriteBatch.DrawString(Font, "LOADING", new Vector2(640, 360), Text_Color, 0, new Vector2(Font.MeasureString("LOADING").X / 2, Font.MeasureString("0").Y / 2), 1, SpriteEffects.None, 0);
            else if (State == state.V2G)
                V2G_Draw();
            else if (State == state.Title)
                Title_Draw();
            else if (State == state.Highscores)
                Highscores_Draw();
            else
                Play_Draw();

            // The SAVING box is drawn over any state while a save is counting down.
            if (SaveGameRequested > 0)
            {
                spriteBatch.Draw(image_lyrics, new Vector2(640, 360), null, Color.White, 0, new Vector2(image_lyrics.Width / 2, image_lyrics.Height / 2), 1, SpriteEffects.None, 0);
                spriteBatch.DrawString(Font, "SAVING", new Vector2(640, 360), Color.White, 0, new Vector2(Font.MeasureString("SAVING").X / 2, Font.MeasureString("0").Y / 2), 1, SpriteEffects.None, 0);
            }
            
            // After Start is pressed, a LOADING box covers the title until Check_Profile and
            // LoadData finish.
            if (!Press_Start && !DataLoaded)
            {
                spriteBatch.Draw(image_lyrics, new Vector2(640, 360), null, Color.White, 0, new Vector2(image_lyrics.Width / 2, image_lyrics.Height / 2), 1, SpriteEffects.None, 0);
                spriteBatch.DrawString(Font, "LOADING", new Vector2(640, 360), Color.White, 0, new Vector2(Font.MeasureString("LOADING").X / 2, Font.MeasureString("0").Y / 2), 1, SpriteEffects.None, 0);
            }

            // The fade advances once per Draw, and the state switch with its init method happens
            // inside it. This means a fade's timing follows drawn frames and not Update calls.
            FadeScreen();
            
            // The overlay is black with alpha Fade, drawn last so it covers everything.
            if (Fade > 0)
                spriteBatch.Draw(image_box, new Rectangle(0, 0, 1280, 720), new Color(0, 0, 0, Fade));

            spriteBatch.End();
            
            base.Draw(gameTime);
        }

        /// <summary>
        /// Loads every remaining asset in one call once the short wait has let LOADING appear, then
        /// prepares one-time data and fades to the splash screen.
        /// </summary>
        private void Load()
        {
            if (Load_Wait > 0)
                Load_Wait--;

            if (Load_Wait == 0)
            {
                Font_Large = Content.Load<SpriteFont>("Font_Large");

                video = Content.Load<Video>("video");
                image_title = Content.Load<Texture2D>("title");
                image_help = Content.Load<Texture2D>("help");
                image_box = Content.Load<Texture2D>("box");
                image_control_a = Content.Load<Texture2D>("control_a");
                image_control_b = Content.Load<Texture2D>("control_b");
                image_control_x = Content.Load<Texture2D>("control_x");
                image_control_y = Content.Load<Texture2D>("control_y");
                image_control_lb = Content.Load<Texture2D>("control_lb");
                image_control_back = Content.Load<Texture2D>("back");
                image_head = Content.Load<Texture2D>("head");
                image_headsman_arm = Content.Load<Texture2D>("headsman_arm");
                image_headsman_body = Content.Load<Texture2D>("headsman_body");
                image_headsman_head = Content.Load<Texture2D>("headsman_head");
                image_neck = Content.Load<Texture2D>("neck");
                image_poorman = Content.Load<Texture2D>("poorman");
                image_stump = Content.Load<Texture2D>("stump");
                image_body = Content.Load<Texture2D>("body");
                image_spray = Content.Load<Texture2D>("spray");
                image_blood = Content.Load<Texture2D>("blood");
                image_play = Content.Load<Texture2D>("play");
                image_lyrics = Content.Load<Texture2D>("lyrics");
                image_door = Content.Load<Texture2D>("door");
                image_crowd = Content.Load<Texture2D>("crowd");
                image_light = Content.Load<Texture2D>("light");
                image_skull = Content.Load<Texture2D>("skull");
                image_death = Content.Load<Texture2D>("death");
                image_blood_drip = Content.Load<Texture2D>("blood_drip");
                image_square = Content.Load<Texture2D>("square");
                image_title_screen_0 = Content.Load<Texture2D>("title_screen_0");
                image_splash = Content.Load<Texture2D>("splash");
                image_devil = Content.Load<Texture2D>("devil");
                image_head_side = Content.Load<Texture2D>("head_side");
                image_body_no_arm = Content.Load<Texture2D>("body_no_arm");
                image_theheadsman = Content.Load<Texture2D>("theheadsman");
                image_arrow = Content.Load<Texture2D>("arrow");
                image_name = Content.Load<Texture2D>("name");
                image_head_smile = Content.Load<Texture2D>("head_smile");
                image_unlock = Content.Load<Texture2D>("unlock");
                image_continue = Content.Load<Texture2D>("continue");
                image_highscores = Content.Load<Texture2D>("highscores");

                // Asset names come from powers of two: i 0 to 4 loads n2, n4, n8, n16 and n32,
                // matching the point values Basket_Create gives each Value.
                for (int i = 0; i < image_n.Length; i++)
                    image_n[i] = Content.Load<Texture2D>("n" + ((int)Math.Pow(2, i + 1)).ToString());

                // Init_Game needs the GraphicsDevice for the render target and has to run before
                // any state that uses drips or the score table.
                Init_Game();

                FadeTo(state.V2G);
            }
        }

        /// <summary>
        /// One-time setup after content loads; Init_Title and Init_Level reset the parts that
        /// change per visit.
        /// </summary>
        private void Init_Game()
        {
            // Upper-cases the lyrics in place; running it again would change nothing.
            for (int i = 0; i < Lyrics.Length; i++)
                Lyrics[i] = Lyrics[i].ToUpper();

            for (int i = 0; i < Drips.Length; i++)
                Drips[i] = new drip();

            // Matches the 1280 x 720 back buffer, and PreserveContents keeps the blood layer
            // between frames.
            bloodTarget = new RenderTarget2D(GraphicsDevice, 1280, 720, false, graphics.PreferredBackBufferFormat, DepthFormat.None, 0, RenderTargetUsage.PreserveContents);

            // Both the live table and the save staging table need row objects before CreateData,
            // Load_Set or Save_Set copy fields into them.
            for (int i = 0; i < Score.Length; i++)
            {
                Score[i] = new score();
                savegamedata.Score[i] = new score();
            }
        }

        /// <summary>
        /// Runs when a fade reaches the title. It respawns the drips, asks for the background to be
        /// repainted, restarts the zoom-in and stops any video left from play.
        /// </summary>
        private void Init_Title()
        {
            for (int i = 0; i < Drips.Length; i++)
                Drip_Create(i);

            First_Draw = true;
            
            // Setting the counter to its maximum restarts the title zoom each time the title is
            // entered.
            Title_Counter = Title_Counter_Max;
            
            MySoundBank.PlayCue("laugh");

            // Coming back from play, the video may still be running or paused; it is stopped so
            // the next Init_Level starts it from the beginning.
            if (player.State != MediaState.Stopped)
                player.Stop();

            State = state.Title;
        }

        /// <summary>
        /// Resets every piece of play state. It runs at the black point of the fade into Play and
        /// finishes by starting the video, whose position drives the rest of the level.
        /// </summary>
        private void Init_Level()
        {
            Game_Over_Confirmed = false;
            Paused = false;
            Game_Over = false;
            Crowd_Show = false;
            Flash = false;
            Head_Falling = false;
            Spray_Counter = 0;
            Death_Counter = 0;
            Crowd_Counter = 0;
            Skull_Counter = 0;
            Flash_Counter = 0;
            Crowd_Y = 0;
            Player_Score = 0;
            Final_Score = 0;
            Open_Doors = 0;
            Countdown = 0;
            First_Kill = true;
            Has_Killed = false;
            Arm_Angle = -20;
            Head_Angle = 20;
            Headsman_Pull_Axe = 0;
            Raise_Counter = 0;

            for (int i = 0; i < Poor_Men_X.Length; i++)
            {
                // Man i starts 2 + i widths right of the block at x 640. With a 100 px sprite that
                // gives 840, 940 and on to 1240, and the first walk brings man 0 two widths to
                // 640.
                Poor_Men_X[i] = 640 + image_poorman.Width * 2 + i * image_poorman.Width;
                // A random arm angle of -45 to 0 degrees, stored in radians, one per man.
                Poor_Men_Arm[i] = MathHelper.ToRadians(MyMath.GetRandomInteger(-45, 0));
            }

            Bang_Pos = 0;
            Head_Bang = 0;
            // The first beat interval, Bang[1] - Bang[0] = 62808 - 61573 = 1235.
            Head_Bang_Max = Bang[Bang_Pos + 1] - Bang[Bang_Pos];

            Move_Counter = 0;
            Move_Counter_Max = 60;
            Move_Phase = 1;

            Light = new List<light>();
            Blood = new List<blood>();
            Basket = new List<basket>();
            
            // The first basket arrives after a random delay of 60 to 300 updates.
            Basket_Counter_Max = MyMath.GetRandomInteger(60, 300);
            Basket_Counter = Basket_Counter_Max;

            // -1 means no line yet; the first check compares the position with Times[0].
            Lyric = -1;

            // Play_Nav and Play_Draw read timing from the video's play position from here on, and
            // the level ends when the player reports Stopped.
            player.Play(video);
            
            State = state.Play;
        }

        /// <summary>
        /// Shows the splash for 180 updates, then fades to the title.
        /// </summary>
        private void V2G_Nav()
        {
            V2G_Counter++;
            // The equality check fires once. After FadeTo, Update stops calling this method until
            // the fade ends.
            if (V2G_Counter == 180)
                FadeTo(state.Title);
        }

        private void V2G_Draw()
        {
            spriteBatch.Draw(image_splash, new Vector2(640 - image_splash.Width / 2, 360 - image_splash.Height / 2), Color.White);
        }

        /// <summary>
        /// Before Start, any pad can take the game. After Start, only the primary pad drives the
        /// menu, and only once the profile is signed in and data is loaded; drips and the title
        /// animation run either way.
        /// </summary>
        private void Title_Nav()
        {
            int i;

            if (Press_Start)
            {
                // The Back latch clears only when Back is released on all four pads. This way the
                // press that left the menu doesn't also exit the game.
                if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Released && GamePad.GetState(PlayerIndex.Two).Buttons.Back == ButtonState.Released && GamePad.GetState(PlayerIndex.Three).Buttons.Back == ButtonState.Released && GamePad.GetState(PlayerIndex.Four).Buttons.Back == ButtonState.Released)
                    Back_Pressed = false;

                if (!Back_Pressed)
                {
                    // Pads are checked in order and the first with Start becomes primary. Back
                    // exits the game only on a pad checked before any Start was found.
                    for (i = 0; i < 4; i++)
                    {
                        Control = GamePad.GetState((PlayerIndex)i);

                        if (Control.Buttons.Start == ButtonState.Pressed)
                        {
                            // Clearing these makes Check_Profile sign in and load again for the
                            // pad just chosen, even if another pad was used before.
                            Signed_In = false;
                            DataLoaded = false;
                            StorageDeviceSelected = false;
                            Press_Start = false;
                            Primary_Pad = i;
                            
                            MySoundBank.PlayCue("click");

                            break;
                        }

                        if (Control.Buttons.Back == ButtonState.Pressed)
                            Exit();
                    }
                }
            }
            else
            {
                // The LOADING overlay in Draw covers the gap until both flags are set.
                if (Signed_In && DataLoaded)
                {
                    Control = GamePad.GetState((PlayerIndex)Primary_Pad);

                    if (Control.Buttons.A == ButtonState.Released)
                        A_Pressed = false;

                    if (Control.Buttons.B == ButtonState.Released)
                        B_Pressed = false;

                    // The else-if chain gives A priority over Y, B and Back in the same update.
                    // Only A and B are latched; Y and Back act on the first update they read
                    // Pressed.
                    if (Control.Buttons.A == ButtonState.Pressed)
                    {
                        if (!A_Pressed)
                        {
                            FadeTo(state.Play);
                            MySoundBank.PlayCue("click");
                            A_Pressed = true;
                        }
                    }
                    else if (Control.Buttons.Y == ButtonState.Pressed)
                    {
                        // After FadeTo, Update skips this method until the fade ends, so holding Y
                        // doesn't retrigger it.
                        FadeTo(state.Highscores);
                        MySoundBank.PlayCue("click");
                    }
                    else if (Control.Buttons.B == ButtonState.Pressed)
                    {
                        if (!B_Pressed)
                        {
                            // Unlock only applies in trial mode. The marketplace opens only for a
                            // profile that is signed in to LIVE and allowed to buy content;
                            // otherwise a message box explains what is needed.
                            if (Control.Buttons.B == ButtonState.Pressed && !Guide.IsVisible && Guide.IsTrialMode)
                            {
                                if (Gamer.SignedInGamers[(PlayerIndex)Primary_Pad] != null && Gamer.SignedInGamers[(PlayerIndex)Primary_Pad].IsSignedInToLive && Gamer.SignedInGamers[(PlayerIndex)Primary_Pad].Privileges.AllowPurchaseContent)
                                {
                                    MySoundBank.PlayCue("click");
                                    Guide.ShowMarketplace((PlayerIndex)Primary_Pad);
                                }
                                else
                                {
                                    PlayerIndex pad = (PlayerIndex)Primary_Pad;
                                    string title = "MESSAGE FOR PLAYER " + (Primary_Pad + 1).ToString();
                                    string text = "A signed in gamer profile is required to unlock the full game.  A LIVE profile is also required.  There are no profiles currently signed in, or the profile is not signed in to LIVE.";
                                    List<string> buttons = new List<string>();
                                    buttons.Add("Ok");
                                    // The message goes to the primary pad; Error_Show opens it on
                                    // a later update.
                                    Error_Call(pad, title, text, buttons, MessageBoxIcon.Alert);
                                }
                            }

                            B_Pressed = true;
                        }
                    }
                    else if (Control.Buttons.Back == ButtonState.Pressed)
                    {
                        // Back returns to the PRESS START screen. Setting the latch keeps this
                        // same press from exiting through the all-pad check.
                        Press_Start = true;
                        MySoundBank.PlayCue("click");
                        Back_Pressed = true;
                    }
                }
            }

            // The pulse phase is only advanced here, so it freezes while other screens show.
            Pulse += 0.1f;
            
            if (Pulse >= 360)
                Pulse -= 360;

            Drips_Move();

            // Counts the title zoom down to 0 and plays the chop cue on the update it lands.
            if (Title_Counter > 0)
            {
                Title_Counter--;
                if (Title_Counter == 0)
                    MySoundBank.PlayCue("chop");
            }
        }

        private void Title_Draw()
        {
            for (int d = 0; d < Drips.Length; d++)
                spriteBatch.Draw(image_blood_drip, new Vector2(Drips[d].Position.X - (image_blood_drip.Width / 2) + 5, Drips[d].Position.Y - (image_blood_drip.Width / 2)), Blood_Color);

            // The fraction Title_Counter / Title_Counter_Max runs from 1 to 0. The title's alpha
            // goes from 0 to 255 and its scale from 2 to 1, so at fraction 0.5 it is about half
            // opaque at scale 1.5.
            spriteBatch.Draw(image_title, new Vector2(640, 450), null, new Color(255, 255, 255, (int)MathHelper.Lerp(255, 0, Title_Counter / Title_Counter_Max)), 0, new Vector2(image_title.Width / 2, image_title.Height / 2), MathHelper.Lerp(1, 2, Title_Counter / Title_Counter_Max), SpriteEffects.None, 0);
            // This sprite rotates from 180 to 360 degrees about the point (310, 300) in the
            // texture while it fades in, so it ends upright.
            spriteBatch.Draw(image_theheadsman, new Vector2(640 + 55, 262 + 163), null, new Color(255, 255, 255, (int)MathHelper.Lerp(255, 0, Title_Counter / Title_Counter_Max)), MathHelper.ToRadians(MathHelper.Lerp(360, 180, Title_Counter / Title_Counter_Max)), new Vector2(310, 300), 1, SpriteEffects.None, 0);
            
            if (Press_Start)
                spriteBatch.DrawString(Font, "PRESS START", new Vector2(640, 600), Text_Color, 0, new Vector2(Font.MeasureString("PRESS START").X / 2, 0), 0.75f + (float)Math.Sin(Pulse) / 20, SpriteEffects.None, 0);
            else
                Draw_Main_Menu();

            // The Back hint sits at the title-safe x 128. It reads EXIT before Start and NEW
            // PROFILE after, matching what Title_Nav does with Back.
            spriteBatch.Draw(image_control_back, new Vector2(128, 648 - (image_control_back.Height / 2)), null, Color.White, 0, new Vector2(0, image_control_back.Height / 2), 1, SpriteEffects.None, 0);
            
            if (Press_Start)
                spriteBatch.DrawString(Font, "EXIT", new Vector2(128 + image_control_back.Width + 5, 648 - (image_control_back.Height / 2) + 3), Text_Color, 0, new Vector2(0, Font.MeasureString("0").Y / 2), 0.7f, SpriteEffects.None, 0);
            else
                spriteBatch.DrawString(Font, "NEW PROFILE", new Vector2(128 + image_control_back.Width + 5, 648 - (image_control_back.Height / 2) + 3), Text_Color, 0, new Vector2(0, Font.MeasureString("0").Y / 2), 0.7f, SpriteEffects.None, 0);
        }

        /// <summary>
        /// Per-update play logic for the primary pad. It handles the trial lock, pause, then all
        /// animation and scoring while unpaused, then the end-of-game tally and name entry, and
        /// Back to the title. A disconnected pad queues a message box instead.
        /// </summary>
        private void Play_Nav()
        {
            Control = GamePad.GetState((PlayerIndex)Primary_Pad);
            int i;

            // All gameplay needs the primary pad connected; everything else in the method is
            // skipped while it isn't.
            if (Control.IsConnected)
            {
                // In trial mode, play stops at half the video's length. Only B, for unlock, is
                // read inside this branch, though Back still returns to the title below.
                if (Guide.IsTrialMode && player.PlayPosition.TotalMilliseconds > video.Duration.TotalMilliseconds / 2)
                {
                    if (player.State != MediaState.Paused)
                    {
                        Paused = true;
                        player.Pause();
                    }

                    // Same latched unlock handling as on the title menu.
                    if (Control.Buttons.B == ButtonState.Released)
                        B_Pressed = false;

                    if (Control.Buttons.B == ButtonState.Pressed)
                    {
                        if (!B_Pressed)
                        {
                            if (Control.Buttons.B == ButtonState.Pressed && !Guide.IsVisible && Guide.IsTrialMode)
                            {
                                if (Gamer.SignedInGamers[(PlayerIndex)Primary_Pad] != null && Gamer.SignedInGamers[(PlayerIndex)Primary_Pad].IsSignedInToLive && Gamer.SignedInGamers[(PlayerIndex)Primary_Pad].Privileges.AllowPurchaseContent)
                                {
                                    MySoundBank.PlayCue("click");
                                    Guide.ShowMarketplace((PlayerIndex)Primary_Pad);
                                }
                                else
                                {
                                    PlayerIndex pad = (PlayerIndex)Primary_Pad;
                                    string title = "MESSAGE FOR PLAYER " + (Primary_Pad + 1).ToString();
                                    string text = "A signed in gamer profile is required to unlock the full game.  A LIVE profile is also required.  There are no profiles currently signed in, or the profile is not signed in to LIVE.";
                                    List<string> buttons = new List<string>();
                                    buttons.Add("Ok");
                                    Error_Call(pad, title, text, buttons, MessageBoxIcon.Alert);
                                }
                            }

                            B_Pressed = true;
                        }
                    }
                }
                else
                {
                    // Pausing is disabled once the game is over, so the tally and name entry can't
                    // be paused.
                    if (!Game_Over)
                    {
                        if (Control.Buttons.Start == ButtonState.Released)
                            Start_Pressed = false;

                        if (Control.Buttons.Start == ButtonState.Pressed)
                        {
                            if (!Start_Pressed)
                            {
                                // Start toggles the game and the video together, so their
                                // positions stay in step.
                                if (!Paused)
                                {
                                    Paused = true;
                                    player.Pause();
                                }
                                else
                                {
                                    Paused = false;
                                    player.Resume();
                                }

                                Start_Pressed = true;
                                MySoundBank.PlayCue("click");
                            }
                        }
                    }

                    // All counters, movement and scoring only advance while unpaused. Because the
                    // video also pauses, its position stays in step with them.
                    if (!Paused)
                    {
                        if (Death_Counter > 0)
                            Death_Counter--;

                        if (Skull_Counter > 0)
                            Skull_Counter--;

                        if (Flash_Counter > 0)
                            Flash_Counter--;

                        // The head-bang windows. These checks end 100 ms before the last Bang
                        // entry of each window, while Play_Draw's sprite checks use the later ends
                        // 102015 and 203049.
                        if (player.PlayPosition.TotalMilliseconds > 61573 && player.PlayPosition.TotalMilliseconds < 101915 || player.PlayPosition.TotalMilliseconds > 162608 && player.PlayPosition.TotalMilliseconds < 202949)
                        {
                            // Advances to the next beat 100 ms before it is due and restarts
                            // Head_Bang on the new interval.
                            if (player.PlayPosition.TotalMilliseconds > Bang[Bang_Pos + 1] - 100)
                            {
                                Bang_Pos++;
                                Head_Bang_Max = Bang[Bang_Pos + 1] - Bang[Bang_Pos];
                                Head_Bang = 0;
                            }

                            // Head_Bang wraps at the interval length, so one full swing, left then
                            // right, fits in each beat.
                            Head_Bang += 16;
                            
                            if (Head_Bang > Head_Bang_Max)
                                Head_Bang = 0;

                            // The target angle is -25 in the first half of the interval and +25 in
                            // the second. With an interval of 1235, Head_Bang below 617.5 aims
                            // left.
                            if (Head_Bang < Head_Bang_Max / 2)
                                Head_Bang_Target_Angle = -25;
                            else
                                Head_Bang_Target_Angle = 25;

                            // Eases toward the target by a fraction of the gap each update. Rising
                            // takes a fifth, for example 0 to 5 to 9 when aiming at 25. Falling
                            // takes half, for example 25 to 0 to -12.5 when aiming at -25, so the
                            // down-swing is quicker.
                            if (Head_Bang_Angle < Head_Bang_Target_Angle)
                                Head_Bang_Angle += Math.Abs(Head_Bang_Target_Angle - Head_Bang_Angle) / 5;

                            if (Head_Bang_Angle > Head_Bang_Target_Angle)
                                Head_Bang_Angle -= Math.Abs(Head_Bang_Target_Angle - Head_Bang_Angle) / 2;
                        }

                        // A 32 point basket shows the crowd. It slides up 50 px per update until
                        // fully raised, holds for 120 updates, then slides back down.
                        if (Crowd_Show)
                        {
                            // Crowd_Y is clamped to the image height on the way up, so this
                            // equality check can be reached.
                            if (Crowd_Y == image_crowd.Height)
                            {
                                Crowd_Counter++;
                                if (Crowd_Counter == 120)
                                {
                                    Crowd_Counter = 0;
                                    Crowd_Show = false;
                                }
                            }

                            if (Crowd_Y < image_crowd.Height)
                            {
                                Crowd_Y += 50;
                                if (Crowd_Y > image_crowd.Height)
                                    Crowd_Y = image_crowd.Height;
                            }
                        }
                        else
                        {
                            if (Crowd_Y > 0)
                                Crowd_Y -= 50;
                        }

                        // The curtain doors open one pixel per update while the video plays, up to
                        // one door width, and close again once it stops.
                        if (player.State == MediaState.Playing && Open_Doors < image_door.Width)
                            Open_Doors++;
                        else
                        {
                            if (Open_Doors > 0)
                                Open_Doors--;
                        }

                        if (Lyric_Fade > 0)
                            Lyric_Fade--;

                        // The bound check keeps Times[Lyric + 1] in range once the last line has
                        // shown.
                        if (Lyric + 1 < Times.Length)
                        {
                            if (player.PlayPosition.TotalMilliseconds > Times[Lyric + 1])
                            {
                                Lyric++;
                                // A new line gets 300 updates, of which the last 60 fade out in
                                // Play_Draw.
                                Lyric_Fade = 300;
                            }
                        }

                        // The arm responds only after the post-chop pull has ended; until then
                        // Headsman_Pull_Axe counts down.
                        if (Headsman_Pull_Axe == 0)
                        {
                            // After a chop, the arm and head return to rest over Raise_Counter_Max
                            // updates: the ratio runs 1 to 0, taking the arm from 92 to -20
                            // degrees. At 0 control goes back to the trigger.
                            if (Has_Killed)
                            {
                                Raise_Counter--;
                                if (Raise_Counter == 0)
                                    Has_Killed = false;

                                Arm_Angle = MathHelper.Lerp(-20, 92, Raise_Counter / Raise_Counter_Max);
                                Head_Angle = MathHelper.Lerp(20, -10, Raise_Counter / Raise_Counter_Max);
                            }
                            else
                            {
                                // The trigger moves the arm only while a man is on the block and
                                // no head is falling.
                                if (Move_Phase == 4 && !Head_Falling)
                                {
                                    Old_Arm_Angle = Arm_Angle;

                                    // A trigger value from 0 to 1 maps the arm from -20 to 92
                                    // degrees and the head from 20 to -10 degrees, so the arm
                                    // passes 0 at about 0.18 trigger.
                                    Arm_Angle = MathHelper.Lerp(-20, 92, Control.Triggers.Right);
                                    Head_Angle = MathHelper.Lerp(20, -10, Control.Triggers.Right);

                                    // Dropping the arm below 0 resets the swing, which is the only
                                    // way to clear the 100 set below.
                                    if (Arm_Angle < 0)
                                        Swing_Power = 0;

                                    // Counts only updates where both this and the previous angle
                                    // are above 0 and the arm is still rising. For example, a
                                    // trigger going 0, 0.5, 1 gives arm angles -20, 36, 92: the 36
                                    // frame counts nothing, the 92 frame makes 1, and a chop
                                    // follows. Holding at 1 for another update gives an equal
                                    // angle, which sets 100.
                                    if (Arm_Angle > 0 && Old_Arm_Angle > 0)
                                    {
                                        if (Arm_Angle > Old_Arm_Angle)
                                            Swing_Power++;
                                        else
                                            Swing_Power = 100;
                                    }
                                }
                            }
                        }
                        else
                            Headsman_Pull_Axe--;

                        // A chop needs the trigger fully down, a man waiting on the block, no head
                        // in flight and a fast enough swing.
                        if (Control.Triggers.Right == 1 && !Head_Falling && Move_Phase == 4 && Swing_Power <= 5)
                        {
                            // Heads cut during the head-bang windows use the smiling sprite as
                            // they fall.
                            if (player.PlayPosition.TotalMilliseconds > 61573 && player.PlayPosition.TotalMilliseconds < 101915 || player.PlayPosition.TotalMilliseconds > 162608 && player.PlayPosition.TotalMilliseconds < 202949)
                                Head_Smile = true;
                            else
                                Head_Smile = false;

                            Raise_Counter = Raise_Counter_Max;
                            Has_Killed = true;
                            
                            // These counters chain: 60 updates of axe pull, then Raise_Counter_Max
                            // updates of the arm lowering, before Has_Killed clears.
                            Headsman_Pull_Axe = 60;

                            Head_Falling = true;
                            // The head starts at the block's x at y 240 less half its height,
                            // which puts its centre where the resting head was drawn.
                            Head_Position = new Vector2(Poor_Men_X[0], 240 - image_head.Height / 2);
                            Head_Rotation = 0;
                            // The spray sprite shows for Spray_Counter_Max updates from here.
                            Spray_Counter = Spray_Counter_Max;

                            // Fifty particles burst from the block at once.
                            for (i = 0; i < 50; i++)
                                Blood_Create();

                            MySoundBank.PlayCue("chop");
                        }

                        // Move advances the walk, Head_Fall may start the next man, and Blood_Move
                        // moves particles. Baskets stop spawning and moving once the game is over.
                        Move();
                        Head_Fall();
                        Blood_Move();

                        if (!Game_Over)
                        {
                            Basket_Create();
                            Basket_Move();
                        }

                        Light_Move();

                        if (Spray_Counter > 0)
                            Spray_Counter--;

                        // The level ends when the video stops.
                        if (!Game_Over && player.State == MediaState.Stopped)
                            Game_Over = true;
                    }
                }

                if (Game_Over)
                {
                    // The tally moves one point from Player_Score to Final_Score every 3 updates.
                    // For example, a score of 10 takes 30 updates to count.
                    if (Player_Score > 0)
                    {
                        Countdown++;
                        if (Countdown == 3)
                        {
                            Countdown = 0;
                            Final_Score++;
                            Player_Score--;
                            // Float division equals integer division only for even values, so the
                            // ticker sounds on every second point.
                            if (Final_Score / 2.0f == Final_Score / 2)
                                MySoundBank.PlayCue("ticker");
                        }
                    }
                    else
                    {
                        // After the tally, any pad's A press confirms; each pad's A is checked in
                        // turn with the shared latch.
                        if (!Game_Over_Confirmed)
                        {
                            for (i = 0; i < 4; i++)
                            {
                                Control = GamePad.GetState((PlayerIndex)i);

                                if (Control.Buttons.A == ButtonState.Released)
                                    A_Pressed = false;

                                if (Control.Buttons.A == ButtonState.Pressed)
                                {
                                    if (!A_Pressed)
                                    {
                                        Game_Over_Confirmed = true;
                                        MySoundBank.PlayCue("click");
                                        A_Pressed = true;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // With no prompt open, the highscore check runs once per final score.
                            // Because rows are in descending order, beating the last row is enough
                            // to place.
                            if (Keyboard_Result == null)
                            {
                                New_Highscore = false;

                                // A score equal to the lowest row does not count as a new
                                // highscore.
                                if (!Highscore_Entered && Final_Score > Score[Score.Length - 1].Score)
                                {
                                    Highscore_Entered = true;
                                    New_Highscore = true;
                                }
                            }
                            
                            // Reached on the update after the name prompt has finished: the save
                            // countdown starts and the game fades to the highscore table.
                            if (!New_Highscore && Highscore_Entered)
                            {
                                Highscore_Entered = false;
                                SaveGameRequested = 120;
                            }

                            // A failed Guide call below clears Highscore_Entered, so a later
                            // update's check can open the prompt again.
                            if (New_Highscore)
                            {
                                if (Keyboard_Result == null)
                                {
                                    try
                                    {
                                        // The default text names the pad as the messages do, so
                                        // pad one suggests "Player 1".
                                        if (Gamer.SignedInGamers[(PlayerIndex)Primary_Pad] == null)
                                            Keyboard_Result = Guide.BeginShowKeyboardInput((PlayerIndex)Primary_Pad, "NEW HIGHSCORE!", "Enter Name", "Player " + (Primary_Pad + 1).ToString(), null, null);
                                        else
                                            Keyboard_Result = Guide.BeginShowKeyboardInput((PlayerIndex)Primary_Pad, "NEW HIGHSCORE!", "Enter Name", Gamer.SignedInGamers[(PlayerIndex)Primary_Pad].Gamertag, null, null);
                                    }
                                    catch
                                    {
                                        Highscore_Entered = false;
                                    }
                                }
                                else
                                {
                                    // The prompt is polled each update until it completes; the
                                    // name is read only once.
                                    if (Keyboard_Result.IsCompleted)
                                    {
                                        string name = Guide.EndShowKeyboardInput(Keyboard_Result);

                                        // A null name, for example when the prompt is cancelled,
                                        // falls back to the same default the prompt offered.
                                        if (name == null)
                                        {
                                            if (Gamer.SignedInGamers[(PlayerIndex)Primary_Pad] == null)
                                                name = "Player " + (Primary_Pad + 1).ToString();
                                            else
                                                name = Gamer.SignedInGamers[(PlayerIndex)Primary_Pad].Gamertag;
                                        }

                                        // Names are cut to 15 characters to fit the table.
                                        if (name.Length > 15)
                                            name = name.Remove(15, name.Length - 15);

                                        // The new row replaces the lowest one, then a descending
                                        // sort moves it into place. Because it beat that row's
                                        // score, the table still keeps the ten highest.
                                        Score[Score.Length - 1].Name = name;
                                        Score[Score.Length - 1].Score = Final_Score;
                                        // The rank index is the clamped score's fraction of
                                        // Max_Score times the last index, truncated. For example,
                                        // a score of 400 gives 0.5 × 27 = 13.5, so index 13, and
                                        // 800 or more gives 27.
                                        Score[Score.Length - 1].Rank = Rank_Names[(int)MathHelper.Lerp(0, Rank_Names.Length - 1, (float)MathHelper.Clamp(Final_Score, 0, Max_Score) / Max_Score)];

                                        List<score> l = new List<score>();

                                        for (i = 0; i < Score.Length; i++)
                                            l.Add(Score[i]);

                                        // Sorts descending by swapping the operands. List.Sort is
                                        // not stable, so rows with equal scores may change order.
                                        l.Sort(delegate(score s1, score s2) { return s2.Score.CompareTo(s1.Score); });

                                        for (i = 0; i < Score.Length; i++)
                                            Score[i] = l[i];

                                        Keyboard_Result = null;
                                    }
                                }
                            }
                            
                            // A confirmed score that doesn't place goes straight back to the
                            // title. One that does place goes to the highscore table on the update
                            // the save countdown starts.
                            if (!New_Highscore || SaveGameRequested == 120)
                            {
                                if (SaveGameRequested == 120)
                                    FadeTo(state.Highscores);
                                else
                                {
                                    FadeTo(state.Title);
                                    MySoundBank.PlayCue("click");
                                }
                            }
                        }
                    }
                }

                if (!Game_Over)
                {
                    // Back during play returns to the title; the latch keeps the title's own Back
                    // handling from firing for the same press.
                    if (Control.Buttons.Back == ButtonState.Released)
                        Back_Pressed = false;

                    if (Control.Buttons.Back == ButtonState.Pressed)
                    {
                        if (!Back_Pressed)
                        {
                            FadeTo(state.Title);
                            MySoundBank.PlayCue("click");
                            Back_Pressed = true;
                        }
                    }
                }
            }
            else
            {
                // The message is queued again on each update the pad is still disconnected. While
                // it is up, Update skips this method, so it reappears only after being dismissed.
                PlayerIndex pad = (PlayerIndex)Primary_Pad;
                string title = "CONTROLLER " + (Primary_Pad + 1).ToString() + " DISCONNECTED";
                string text = "Your Xbox 360 Controller has become disconnected!";
                List<string> buttons = new List<string>();
                buttons.Add("Ok");
                Error_Call(pad, title, text, buttons, MessageBoxIcon.Alert);
			}
        }

        /// <summary>
        /// Draws the play screen back to front: video, doors, the line of men by phase, headsman,
        /// block, the bottom bar, head and blood effects, baskets and score, then strobes, lights,
        /// crowd, skull and the on-screen prompts.
        /// </summary>
        private void Play_Draw()
        {
            // The last texture is kept, so the final frame still shows once the video stops.
            if (player.State != MediaState.Stopped)
                videoTexture = player.GetTexture();

            // The video is centred horizontally with its top at y 265.
            if (videoTexture != null)
                spriteBatch.Draw(videoTexture, new Vector2(640, 265), null, Color.White, 0, new Vector2(videoTexture.Width / 2, 0), 1, SpriteEffects.None, 0);

            // Two copies of the door, the right one flipped. When closed, the left spans up to x
            // 655 and the right starts at 625, so they overlap 30 px; each frame of Open_Doors
            // moves both out by one, and at 15 they just meet.
            spriteBatch.Draw(image_door, new Vector2(640 - (image_door.Width - 15) - Open_Doors, 720 - image_door.Height), null, Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, 0);
            spriteBatch.Draw(image_door, new Vector2(625 + Open_Doors, 720 - image_door.Height), null, Color.White, 0, Vector2.Zero, 1, SpriteEffects.FlipHorizontally, 0);
            spriteBatch.Draw(image_play, Vector2.Zero, Color.White);

            // The jitter is rolled in Draw, so it changes every drawn frame even if Update hasn't
            // run.
            if (Paused) 
                Shake = Vector2.Zero;
            else
                Shake = new Vector2(MyMath.GetRandomInteger(-1, 1), MyMath.GetRandomInteger(-1, 1));

            int i;

            // Each man is drawn for the current phase in one of two looks: the plain sprite
            // outside the head-bang windows, and a body, a side head tilted by Head_Bang_Angle and
            // the devil sprite at his own angle inside them.
            for (i = 0; i < Poor_Men_X.Length; i++)
            {
                // Phase 1 lerps each man from his start x to his new spot by Move_Counter /
                // Move_Counter_Max, with a small sine bob: man 0 moves two widths to the block and
                // the rest one width.
                if (Move_Phase == 1)
                {
                    if (!(player.PlayPosition.TotalMilliseconds > 61573 && player.PlayPosition.TotalMilliseconds < 102015 || player.PlayPosition.TotalMilliseconds > 162608 && player.PlayPosition.TotalMilliseconds < 203049))
                    {
                        // Outside the windows, the man walking to the block shakes.
                        if (i == 0)
                            spriteBatch.Draw(image_poorman, new Vector2(MathHelper.Lerp(Poor_Men_X[i], Poor_Men_X[i] - image_poorman.Width * 2, Move_Counter / Move_Counter_Max), 225 + image_headsman_body.Height / 2) + new Vector2(0, (float)Math.Sin(Move_Counter / 4 + i * 20) * 2) + Shake, null, Color.White, 0, new Vector2(image_poorman.Width / 2, image_poorman.Height), 1, SpriteEffects.None, 0);
                        else
                        {
                            // Man 4 is new to the line, so he fades in from alpha 0 as he walks
                            // up.
                            if (i == 4)
                                spriteBatch.Draw(image_poorman, new Vector2(MathHelper.Lerp(Poor_Men_X[i], Poor_Men_X[i] - image_poorman.Width, Move_Counter / Move_Counter_Max), 225 + image_headsman_body.Height / 2) + new Vector2(0, (float)Math.Sin(Move_Counter / 4 + i * 20) * 2), null, new Color(255, 255, 255, (int)MathHelper.Lerp(0, 255, Move_Counter / Move_Counter_Max)), 0, new Vector2(image_poorman.Width / 2, image_poorman.Height), 1, SpriteEffects.None, 0);
                            else
                                spriteBatch.Draw(image_poorman, new Vector2(MathHelper.Lerp(Poor_Men_X[i], Poor_Men_X[i] - image_poorman.Width, Move_Counter / Move_Counter_Max), 225 + image_headsman_body.Height / 2) + new Vector2(0, (float)Math.Sin(Move_Counter / 4 + i * 20) * 2), null, Color.White, 0, new Vector2(image_poorman.Width / 2, image_poorman.Height), 1, SpriteEffects.None, 0);
                        }

                        // The previous man's neck fades out over the first half of the walk. With
                        // a 60 update walk, Move_Counter 15 gives 15/30 = 0.5, about half opacity.
                        if (!First_Kill)
                            spriteBatch.Draw(image_neck, new Vector2(640, 235), null, new Color(255, 255, 255, (int)MathHelper.Lerp(255, 0, MathHelper.Clamp(Move_Counter, 0, Move_Counter_Max / 2) / (Move_Counter_Max / 2))), 0, new Vector2(image_neck.Width / 2, image_neck.Height), 1, SpriteEffects.None, 0);
                    }
                    else
                    {
                        // The head-bang look for the walking man: body without arm, tilted side
                        // head, and the devil sprite at his stored angle.
                        if (i == 0)
                        {
                            spriteBatch.Draw(image_body_no_arm, new Vector2(MathHelper.Lerp(Poor_Men_X[i], Poor_Men_X[i] - image_poorman.Width * 2, Move_Counter / Move_Counter_Max), 225 + image_headsman_body.Height / 2) + new Vector2(0, (float)Math.Sin(Move_Counter / 4 + i * 20) * 2), null, Color.White, 0, new Vector2(image_poorman.Width / 2, image_poorman.Height), 1, SpriteEffects.None, 0);
                            spriteBatch.Draw(image_head_side, new Vector2(MathHelper.Lerp(Poor_Men_X[i] - 5 + image_head_side.Width / 2, Poor_Men_X[i] - 5 + image_head_side.Width / 2 - image_poorman.Width * 2, Move_Counter / Move_Counter_Max), 205 + (float)Math.Sin(Move_Counter / 4 + i * 20) * 2), null, Color.White, MathHelper.ToRadians(Head_Bang_Angle), new Vector2(image_head_side.Width, image_head_side.Height), 1, SpriteEffects.None, 0);
                            spriteBatch.Draw(image_devil, new Vector2(MathHelper.Lerp(Poor_Men_X[i] + 7, Poor_Men_X[i] + 7 - image_poorman.Width * 2, Move_Counter / Move_Counter_Max), 205 + (float)Math.Sin(Move_Counter / 4 + i * 20) * 2), null, Color.White, Poor_Men_Arm[i], new Vector2(image_devil.Width / 2, image_devil.Height - 11), 1, SpriteEffects.None, 0);
                            
                            if (!First_Kill)
                                spriteBatch.Draw(image_neck, new Vector2(640, 235), null, new Color(255, 255, 255, (int)MathHelper.Lerp(255, 0, MathHelper.Clamp(Move_Counter, 0, Move_Counter_Max / 2) / (Move_Counter_Max / 2))), 0, new Vector2(image_neck.Width / 2, image_neck.Height), 1, SpriteEffects.None, 0);
                        }
                        else
                        {
                            if (i == 4)
                            {
                                spriteBatch.Draw(image_body_no_arm, new Vector2(MathHelper.Lerp(Poor_Men_X[i], Poor_Men_X[i] - image_poorman.Width, Move_Counter / Move_Counter_Max), 225 + image_headsman_body.Height / 2) + new Vector2(0, (float)Math.Sin(Move_Counter / 4 + i * 20) * 2), null, new Color(255, 255, 255, (int)MathHelper.Lerp(0, 255, Move_Counter / Move_Counter_Max)), 0, new Vector2(image_poorman.Width / 2, image_poorman.Height), 1, SpriteEffects.None, 0);
                                spriteBatch.Draw(image_head_side, new Vector2(MathHelper.Lerp(Poor_Men_X[i] - 5 + image_head_side.Width / 2, Poor_Men_X[i] - 5 + image_head_side.Width / 2 - image_poorman.Width, Move_Counter / Move_Counter_Max), 205 + (float)Math.Sin(Move_Counter / 4 + i * 20) * 2), null, new Color(255, 255, 255, (int)MathHelper.Lerp(0, 255, Move_Counter / Move_Counter_Max)), MathHelper.ToRadians(Head_Bang_Angle), new Vector2(image_head_side.Width, image_head_side.Height), 1, SpriteEffects.None, 0);
                                spriteBatch.Draw(image_devil, new Vector2(MathHelper.Lerp(Poor_Men_X[i] + 7, Poor_Men_X[i] + 7 - image_poorman.Width, Move_Counter / Move_Counter_Max), 205 + (float)Math.Sin(Move_Counter / 4 + i * 20) * 2), null, new Color(255, 255, 255, (int)MathHelper.Lerp(0, 255, Move_Counter / Move_Counter_Max)), Poor_Men_Arm[i], new Vector2(image_devil.Width / 2, image_devil.Height - 11), 1, SpriteEffects.None, 0);
                            }
                            else
                            {
                                spriteBatch.Draw(image_body_no_arm, new Vector2(MathHelper.Lerp(Poor_Men_X[i], Poor_Men_X[i] - image_poorman.Width, Move_Counter / Move_Counter_Max), 225 + image_headsman_body.Height / 2) + new Vector2(0, (float)Math.Sin(Move_Counter / 4 + i * 20) * 2), null, Color.White, 0, new Vector2(image_poorman.Width / 2, image_poorman.Height), 1, SpriteEffects.None, 0);
                                spriteBatch.Draw(image_head_side, new Vector2(MathHelper.Lerp(Poor_Men_X[i] - 5 + image_head_side.Width / 2, Poor_Men_X[i] - 5 + image_head_side.Width / 2 - image_poorman.Width, Move_Counter / Move_Counter_Max), 205 + (float)Math.Sin(Move_Counter / 4 + i * 20) * 2), null, Color.White, MathHelper.ToRadians(Head_Bang_Angle), new Vector2(image_head_side.Width, image_head_side.Height), 1, SpriteEffects.None, 0);
                                spriteBatch.Draw(image_devil, new Vector2(MathHelper.Lerp(Poor_Men_X[i] + 7, Poor_Men_X[i] + 7 - image_poorman.Width, Move_Counter / Move_Counter_Max), 205 + (float)Math.Sin(Move_Counter / 4 + i * 20) * 2), null, Color.White, Poor_Men_Arm[i], new Vector2(image_devil.Width / 2, image_devil.Height - 11), 1, SpriteEffects.None, 0);
                            }
                        }
                    }
                }

                // Move shifted Poor_Men_X at the end of phase 1, so from here the men are drawn at
                // their x without interpolation.
                if (Move_Phase == 2)
                {
                    if (!(player.PlayPosition.TotalMilliseconds > 61573 && player.PlayPosition.TotalMilliseconds < 102015 || player.PlayPosition.TotalMilliseconds > 162608 && player.PlayPosition.TotalMilliseconds < 203049))
                        spriteBatch.Draw(image_poorman, new Vector2(Poor_Men_X[i], 225 + image_headsman_body.Height / 2), null, Color.White, 0, new Vector2(image_poorman.Width / 2, image_poorman.Height), 1, SpriteEffects.None, 0);
                    else
                    {
                        spriteBatch.Draw(image_body_no_arm, new Vector2(Poor_Men_X[i], 225 + image_headsman_body.Height / 2), null, Color.White, 0, new Vector2(image_poorman.Width / 2, image_poorman.Height), 1, SpriteEffects.None, 0);
                        spriteBatch.Draw(image_head_side, new Vector2(Poor_Men_X[i] - 5 + image_head_side.Width / 2, 205), null, Color.White, MathHelper.ToRadians(Head_Bang_Angle), new Vector2(image_head_side.Width, image_head_side.Height), 1, SpriteEffects.None, 0);
                        spriteBatch.Draw(image_devil, new Vector2(Poor_Men_X[i] + 7, 205), null, Color.White, Poor_Men_Arm[i], new Vector2(image_devil.Width / 2, image_devil.Height - 11), 1, SpriteEffects.None, 0);
                    }
                }

                // While the head lowers, man 0 is drawn as a body, then as a neck once the head is
                // close to the block; the head itself is drawn later at 1315 or 1325.
                if (Move_Phase == 3)
                {
                    if (!(player.PlayPosition.TotalMilliseconds > 61573 && player.PlayPosition.TotalMilliseconds < 102015 || player.PlayPosition.TotalMilliseconds > 162608 && player.PlayPosition.TotalMilliseconds < 203049))
                    {
                        if (i == 0)
                        {
                            // With a 15 update phase, the body shows while Move_Counter is 10 or
                            // less and the neck after that.
                            if (Move_Counter <= Move_Counter_Max * 2f / 3f)
                                spriteBatch.Draw(image_body, new Vector2(Poor_Men_X[i], 225 + image_headsman_body.Height / 2), null, Color.White, 0, new Vector2(image_body.Width / 2, image_body.Height), 1, SpriteEffects.None, 0);
                            else
                                spriteBatch.Draw(image_neck, new Vector2(Poor_Men_X[i], 235), null, Color.White, 0, new Vector2(image_neck.Width / 2, image_neck.Height), 1, SpriteEffects.None, 0);
                        }
                        else
                        {
                            // The next man in line shakes while he watches.
                            if (i == 1)
                                spriteBatch.Draw(image_poorman, new Vector2(Poor_Men_X[i], 225 + image_headsman_body.Height / 2) + Shake, null, Color.White, 0, new Vector2(image_poorman.Width / 2, image_poorman.Height), 1, SpriteEffects.None, 0);
                            else
                                spriteBatch.Draw(image_poorman, new Vector2(Poor_Men_X[i], 225 + image_headsman_body.Height / 2), null, Color.White, 0, new Vector2(image_poorman.Width / 2, image_poorman.Height), 1, SpriteEffects.None, 0);
                        }
                    }
                    else
                    {
                        if (i == 0)
                        {
                            if (Move_Counter <= Move_Counter_Max * 2f / 3f)
                                spriteBatch.Draw(image_body, new Vector2(Poor_Men_X[i], 225 + image_headsman_body.Height / 2), null, Color.White, 0, new Vector2(image_body.Width / 2, image_body.Height), 1, SpriteEffects.None, 0);
                            else
                                spriteBatch.Draw(image_neck, new Vector2(Poor_Men_X[i], 235), null, Color.White, 0, new Vector2(image_neck.Width / 2, image_neck.Height), 1, SpriteEffects.None, 0);
                        }
                        else
                        {
                            spriteBatch.Draw(image_body_no_arm, new Vector2(Poor_Men_X[i], 225 + image_headsman_body.Height / 2), null, Color.White, 0, new Vector2(image_poorman.Width / 2, image_poorman.Height), 1, SpriteEffects.None, 0);
                            spriteBatch.Draw(image_head_side, new Vector2(Poor_Men_X[i] - 5 + image_head_side.Width / 2, 205), null, Color.White, MathHelper.ToRadians(Head_Bang_Angle), new Vector2(image_head_side.Width, image_head_side.Height), 1, SpriteEffects.None, 0);
                            spriteBatch.Draw(image_devil, new Vector2(Poor_Men_X[i] + 7, 205), null, Color.White, Poor_Men_Arm[i], new Vector2(image_devil.Width / 2, image_devil.Height - 11), 1, SpriteEffects.None, 0);
                        }
                    }
                }

                // Phase 4 shows only the neck for man 0; his head on the block is drawn later
                // until the chop starts it falling.
                if (Move_Phase == 4)
                {
                    if (!(player.PlayPosition.TotalMilliseconds > 61573 && player.PlayPosition.TotalMilliseconds < 102015 || player.PlayPosition.TotalMilliseconds > 162608 && player.PlayPosition.TotalMilliseconds < 203049))
                    {
                        if (i == 0)
                            spriteBatch.Draw(image_neck, new Vector2(Poor_Men_X[i], 235), null, Color.White, 0, new Vector2(image_neck.Width / 2, image_neck.Height), 1, SpriteEffects.None, 0);
                        else
                        {
                            if (i == 1)
                                spriteBatch.Draw(image_poorman, new Vector2(Poor_Men_X[i], 225 + image_headsman_body.Height / 2) + Shake, null, Color.White, 0, new Vector2(image_poorman.Width / 2, image_poorman.Height), 1, SpriteEffects.None, 0);
                            else
                                spriteBatch.Draw(image_poorman, new Vector2(Poor_Men_X[i], 225 + image_headsman_body.Height / 2), null, Color.White, 0, new Vector2(image_poorman.Width / 2, image_poorman.Height), 1, SpriteEffects.None, 0);
                        }
                    }
                    else
                    {
                        if (i == 0)
                            spriteBatch.Draw(image_neck, new Vector2(Poor_Men_X[i], 235), null, Color.White, 0, new Vector2(image_neck.Width / 2, image_neck.Height), 1, SpriteEffects.None, 0);
                        else
                        {
                            spriteBatch.Draw(image_body_no_arm, new Vector2(Poor_Men_X[i], 225 + image_headsman_body.Height / 2), null, Color.White, 0, new Vector2(image_poorman.Width / 2, image_poorman.Height), 1, SpriteEffects.None, 0); 
                            spriteBatch.Draw(image_head_side, new Vector2(Poor_Men_X[i] - 5 + image_head_side.Width / 2, 205), null, Color.White, MathHelper.ToRadians(Head_Bang_Angle), new Vector2(image_head_side.Width, image_head_side.Height), 1, SpriteEffects.None, 0);
                            spriteBatch.Draw(image_devil, new Vector2(Poor_Men_X[i] + 7, 205), null, Color.White, Poor_Men_Arm[i], new Vector2(image_devil.Width / 2, image_devil.Height - 11), 1, SpriteEffects.None, 0);
                        }
                    }
                }
            }

            // The headsman is fixed just left of the block at x 525.
            spriteBatch.Draw(image_headsman_body, new Vector2(640 - 115, 225), null, Color.White, 0, new Vector2(image_headsman_body.Width / 2, image_headsman_body.Height / 2), 1, SpriteEffects.None, 0);
            // Death_Counter / 120 crossfades the head into the death sprite. For example, 120 is
            // all death sprite, 60 is half of each, and 0 is the normal head.
            spriteBatch.Draw(image_headsman_head, new Vector2(640 - 120, 200), null, Color.Lerp(Color.White, Color.Transparent, Death_Counter / 120), MathHelper.ToRadians(Head_Angle), new Vector2(image_headsman_head.Width / 2, image_headsman_head.Height), 1, SpriteEffects.None, 0);
            spriteBatch.Draw(image_death, new Vector2(640 - 120, 200), null, Color.Lerp(Color.Transparent, Color.White, Death_Counter / 120), MathHelper.ToRadians(Head_Angle), new Vector2(image_death.Width / 2, image_death.Height), 1, SpriteEffects.None, 0);
            
            // During the first 30 of the 60 pull updates, the arm jitters by up to 2 px.
            if (Headsman_Pull_Axe > 30)
                spriteBatch.Draw(image_headsman_arm, new Vector2(640 - 125, 195) + new Vector2(MyMath.GetRandomInteger(-2, 2), MyMath.GetRandomInteger(-2, 2)), null, Color.White, MathHelper.ToRadians(Arm_Angle), new Vector2((image_headsman_arm.Width / 2) - 5, image_headsman_arm.Height - 12), 1, SpriteEffects.None, 0);
            else
                spriteBatch.Draw(image_headsman_arm, new Vector2(640 - 125, 195), null, Color.White, MathHelper.ToRadians(Arm_Angle), new Vector2((image_headsman_arm.Width / 2) - 5, image_headsman_arm.Height - 12), 1, SpriteEffects.None, 0);
            
            spriteBatch.Draw(image_stump, new Vector2(640, 225 + image_headsman_body.Height / 2), null, Color.White, 0, new Vector2(image_stump.Width / 2, image_stump.Height), 1, SpriteEffects.None, 0);

            // At game over, the bar shows the rank for the current Final_Score and an arrow along
            // it. Both move while the tally counts up.
            if (Game_Over)
            {
                spriteBatch.Draw(image_name, new Vector2(640, 225 + image_headsman_body.Height / 2), null, Color.White, 0, new Vector2(image_name.Width / 2, 0), 1, SpriteEffects.None, 0);
                spriteBatch.DrawString(Font_Large, Rank_Names[(int)MathHelper.Lerp(0, Rank_Names.Length - 1, (float)MathHelper.Clamp(Final_Score, 0, Max_Score) / Max_Score)], new Vector2(640, 225 + image_headsman_body.Height / 2 + image_lyrics.Height / 2 + 2), Color.White, 0, new Vector2(Font_Large.MeasureString(Rank_Names[(int)MathHelper.Lerp(0, Rank_Names.Length - 1, (float)MathHelper.Clamp(Final_Score, 0, Max_Score) / Max_Score)]).X / 2, Font_Large.MeasureString("0").Y / 2), 0.6f, SpriteEffects.None, 0);
                // The arrow's x is lerped across the bar's width by the clamped score's fraction
                // of Max_Score.
                spriteBatch.Draw(image_arrow, new Vector2(MathHelper.Lerp(640 - (image_name.Width / 2), 640 + (image_name.Width / 2), (float)MathHelper.Clamp(Final_Score, 0, Max_Score) / Max_Score), 225 + image_headsman_body.Height / 2 + image_name.Height), null, Color.White, 0, new Vector2(image_arrow.Width / 2, 0), 1, SpriteEffects.None, 0);
            }
            else
            {
                // The lyric bar is hidden once trial play stops, when the unlock banner takes its
                // place.
                if (!Guide.IsTrialMode || player.PlayPosition.TotalMilliseconds <= video.Duration.TotalMilliseconds / 2)
                {
                    spriteBatch.Draw(image_lyrics, new Vector2(640, 225 + image_headsman_body.Height / 2), null, Color.White, 0, new Vector2(image_lyrics.Width / 2, 0), 1, SpriteEffects.None, 0);
                    // The red fill grows with the video's progress. Its width is the bar's width
                    // times the play fraction, less 4 px, so the 2 px border stays clear.
                    spriteBatch.Draw(image_box, new Rectangle(640 - (image_lyrics.Width / 2) + 2, 225 + image_headsman_body.Height / 2 + 2, (int)MathHelper.Lerp(0, image_lyrics.Width, (float)(player.PlayPosition.TotalMilliseconds / player.Video.Duration.TotalMilliseconds)) - 4, image_lyrics.Height - 4), new Color(96, 0, 0, 128));

                    if (!Paused)
                    {
                        // The help image is drawn for the first 9 seconds of video, then fades out
                        // over the 10th.
                        if (player.PlayPosition.TotalMilliseconds < 10000)
                        {
                            if (player.PlayPosition.TotalMilliseconds < 9000)
                                spriteBatch.Draw(image_help, new Vector2(640, 225 + image_headsman_body.Height / 2 + image_lyrics.Height / 2), null, Color.White, 0, new Vector2(image_help.Width / 2, image_help.Height / 2), 1, SpriteEffects.None, 0);
                            else
                                spriteBatch.Draw(image_help, new Vector2(640, 225 + image_headsman_body.Height / 2 + image_lyrics.Height / 2), null, new Color(255, 255, 255, (int)MathHelper.Lerp(255, 0, ((float)player.PlayPosition.TotalMilliseconds - 9000) / 1000)), 0, new Vector2(image_help.Width / 2, image_help.Height / 2), 1, SpriteEffects.None, 0);
                        }

                        if (Lyric >= 0)
                        {
                            // The line is drawn solid until its last 60 updates, then fades with
                            // Lyric_Fade / 60.
                            if (Lyric_Fade > 60)
                                spriteBatch.DrawString(Font_Large, Lyrics[Lyric], new Vector2(640, 225 + image_headsman_body.Height / 2 + image_lyrics.Height / 2 + 2), Color.White, 0, new Vector2(Font_Large.MeasureString(Lyrics[Lyric]).X / 2, Font_Large.MeasureString("0").Y / 2), 0.6f, SpriteEffects.None, 0);
                            else
                                spriteBatch.DrawString(Font_Large, Lyrics[Lyric], new Vector2(640, 225 + image_headsman_body.Height / 2 + image_lyrics.Height / 2 + 2), new Color(255, 255, 255, (int)MathHelper.Lerp(0, 255, (float)Lyric_Fade / 60)), 0, new Vector2(Font_Large.MeasureString(Lyrics[Lyric]).X / 2, Font_Large.MeasureString("0").Y / 2), 0.6f, SpriteEffects.None, 0);
                        }
                    }
                }
            }
            
            // The head on the block uses the smiling sprite inside the windows. In phase 3 it
            // lowers from y 205 to 240 over the phase.
            if (player.PlayPosition.TotalMilliseconds > 61573 && player.PlayPosition.TotalMilliseconds < 101915 || player.PlayPosition.TotalMilliseconds > 162608 && player.PlayPosition.TotalMilliseconds < 202949)                                               
            {
                if (Move_Phase == 3)
                    spriteBatch.Draw(image_head_smile, new Vector2(Poor_Men_X[0], MathHelper.Lerp(205, 240, Move_Counter / Move_Counter_Max)), null, Color.White, 0, new Vector2(image_head_smile.Width / 2, image_head_smile.Height), 1, SpriteEffects.None, 0);
                else
                {
                    if (Move_Phase == 4 && !Head_Falling)
                        spriteBatch.Draw(image_head_smile, new Vector2(Poor_Men_X[0], 240), null, Color.White, 0, new Vector2(image_head_smile.Width / 2, image_head_smile.Height), 1, SpriteEffects.None, 0);
                }
            }
            else
            {
                if (Move_Phase == 3)
                    spriteBatch.Draw(image_head, new Vector2(Poor_Men_X[0], MathHelper.Lerp(205, 240, Move_Counter / Move_Counter_Max)), null, Color.White, 0, new Vector2(image_head.Width / 2, image_head.Height), 1, SpriteEffects.None, 0);
                else
                {
                    if (Move_Phase == 4 && !Head_Falling)
                        spriteBatch.Draw(image_head, new Vector2(Poor_Men_X[0], 240), null, Color.White, 0, new Vector2(image_head.Width / 2, image_head.Height), 1, SpriteEffects.None, 0);
                }
            }

            Blood_Draw();

            // As Spray_Counter runs from 15 to 0, the spray fades from solid to clear and grows
            // from scale 0.5 to 1.5.
            if (Spray_Counter > 0)
                spriteBatch.Draw(image_spray, new Vector2(640, 225), null, new Color(255, 255, 255, (int)MathHelper.Lerp(0, 255, Spray_Counter / Spray_Counter_Max)), 0, new Vector2(image_spray.Width / 2, image_spray.Height - 20), MathHelper.Lerp(1.5f, 0.5f, Spray_Counter / Spray_Counter_Max), SpriteEffects.None, 0);

            // The falling head is drawn centred on Head_Position and spun by Head_Rotation
            // degrees.
            if (Head_Falling)
            {
                if (Head_Smile)
                    spriteBatch.Draw(image_head_smile, Head_Position, null, Color.White, MathHelper.ToRadians(Head_Rotation), new Vector2(image_head_smile.Width / 2, image_head_smile.Height / 2), 1, SpriteEffects.None, 0);
                else
                    spriteBatch.Draw(image_head, Head_Position, null, Color.White, MathHelper.ToRadians(Head_Rotation), new Vector2(image_head.Width / 2, image_head.Height / 2), 1, SpriteEffects.None, 0);
            }
            
            Basket_Draw();

            // The score shows until the tally has drained it, then the continue prompt replaces
            // it.
            if (Game_Over && Player_Score == 0)
                spriteBatch.Draw(image_continue, new Vector2(640, 72), null, Color.White, 0, new Vector2(image_continue.Width / 2, 0), 1, SpriteEffects.None, 0);
            else
                spriteBatch.DrawString(Font_Large, Player_Score.ToString(), new Vector2(640, 62), Color.Yellow, 0, new Vector2(Font_Large.MeasureString(Player_Score.ToString()).X / 2, 0), 1, SpriteEffects.None, 0);
            
            // Flash_Counter counts down in Update. On each even counter value, Flash toggles, and
            // a white frame is drawn when it was already set. From 30 this gives white at 28, 24,
            // 20 and so on: one value in four.
            if (Flash_Counter > 0)
            {
                // Flash_Counter is a float; comparing its half with the integer half picks out
                // even whole values.
                if (Flash_Counter / 2 == (int)Flash_Counter / 2)
                {
                    if (Flash)
                    {
                        spriteBatch.Draw(image_box, new Rectangle(0, 0, 1280, 720), Color.White);
                        Flash = false;
                    }
                    else
                        Flash = true;
                }
            }
            
            // The lights draw over the flash. The crowd is drawn in black as a silhouette rising
            // from the bottom edge.
            Light_Draw();

            // The crowd keeps drawing while it slides back down after Crowd_Show clears.
            if (Crowd_Show || (!Crowd_Show && Crowd_Y > 0))
                spriteBatch.Draw(image_crowd, new Vector2(0, 720 - Crowd_Y), Color.Black);

            // The skull hides during white frames.
            if (Skull_Counter > 0 && !Flash)
                spriteBatch.Draw(image_skull, new Vector2(640, 360), null, new Color(255, 255, 255, (int)MathHelper.Lerp(0, 255, Skull_Counter / 30)), 0, new Vector2(image_skull.Width / 2, image_skull.Height / 2), MathHelper.Lerp(1.05f, 1, Skull_Counter / 30), SpriteEffects.None, 0);

            if (!Game_Over)
            {
                spriteBatch.Draw(image_control_back, new Vector2(128, 72 + (image_control_back.Height / 2)), null, Color.White, 0, new Vector2(0, image_control_back.Height / 2), 1, SpriteEffects.None, 0);
                spriteBatch.DrawString(Font, "TITLE", new Vector2(128 + image_control_back.Width + 5, 72 + (image_control_back.Height / 2) + 2), Text_Color, 0, new Vector2(0, Font.MeasureString("0").Y / 2), 0.75f, SpriteEffects.None, 0);   
            }

            // The unlock banner covers the lyric bar once trial play has stopped at half the
            // video.
            if (Guide.IsTrialMode && player.PlayPosition.TotalMilliseconds > video.Duration.TotalMilliseconds / 2)
            {
                spriteBatch.Draw(image_lyrics, new Vector2(640, 225 + image_headsman_body.Height / 2), null, Color.White, 0, new Vector2(image_lyrics.Width / 2, 0), 1, SpriteEffects.None, 0);
                spriteBatch.Draw(image_unlock, new Vector2(640, 225 + image_headsman_body.Height / 2 + image_lyrics.Height / 2), null, Color.White, 0, new Vector2(image_unlock.Width / 2, image_unlock.Height / 2), 1, SpriteEffects.None, 0);
            }

            // With the unlock banner in the centre, PAUSE moves to the left edge so the two don't
            // overlap.
            if (Paused)
            {
                if (Guide.IsTrialMode && player.PlayPosition.TotalMilliseconds > video.Duration.TotalMilliseconds / 2)
                    spriteBatch.DrawString(Font_Large, "PAUSE", new Vector2(133, 225 + image_headsman_body.Height / 2 + image_lyrics.Height / 2 + 2), Color.White, 0, new Vector2(0, Font_Large.MeasureString("0").Y / 2), 0.6f, SpriteEffects.None, 0);
                else
                    spriteBatch.DrawString(Font_Large, "PAUSE", new Vector2(640, 225 + image_headsman_body.Height / 2 + image_lyrics.Height / 2 + 2), Color.White, 0, new Vector2(Font_Large.MeasureString("PAUSE").X / 2, Font_Large.MeasureString("0").Y / 2), 0.6f, SpriteEffects.None, 0);
            }
        }

        /// <summary>
        /// Advances the walk cycle once per unpaused update. Phase 4 has no timer and only leaves
        /// through Next_PoorMan, after a chop's head reaches a basket or falls off screen.
        /// </summary>
        private void Move()
        {
            if (Move_Phase == 1)
            {
                Move_Counter++;

                // Move_Counter steps from 0 by whole 1s, so the float reaches the integer maximum
                // exactly and the equality check fires.
                if (Move_Counter == Move_Counter_Max)
                {
                    Move_Phase = 2;
                    Move_Counter = 0f;
                    Move_Counter_Max = 15;

                    // The men's stored x becomes where phase 1 finished drawing them: two widths
                    // left for man 0, now at the block, and one width for the others.
                    for (int i = 0; i < Poor_Men_X.Length; i++)
                    {
                        if (i == 0)
                            Poor_Men_X[i] = Poor_Men_X[i] - image_poorman.Width - image_poorman.Width;
                        else
                            Poor_Men_X[i] = Poor_Men_X[i] - image_poorman.Width;                    
                    }
                }
            }
            else if (Move_Phase == 2)
            {
                Move_Counter++;

                if (Move_Counter == Move_Counter_Max)
                {
                    Move_Phase = 3;
                    Move_Counter = 0f;
                    Move_Counter_Max = 15;
                }
            }
            else if (Move_Phase == 3)
            {
                Move_Counter++;

                // The thud marks the head landing on the block, and from here the trigger can cut.
                if (Move_Counter == Move_Counter_Max)
                {
                    First_Kill = false;
                    Move_Phase = 4;
                    MySoundBank.PlayCue("thud");
                }             
            }
        }

        /// <summary>
        /// Moves the cut head 5 px down and turns it 5 degrees per update, kept within 360 by
        /// MyMath.WrapAngle360. A head that passes below the screen missed every basket and brings
        /// the next man with no score.
        /// </summary>
        private void Head_Fall()
        {
            if (Head_Falling)
            {
                Head_Position.Y += 5;

                // The threshold is the screen height plus half the head, so the head is fully gone
                // before the next walk starts.
                if (Head_Position.Y > 720 + image_head.Height / 2)
                    Next_PoorMan();

                Head_Rotation += 5;
                Head_Rotation = MyMath.WrapAngle360(Head_Rotation);
            }
        }

        /// <summary>
        /// Starts the next man's walk. The line resets to its start positions, and each man's arm
        /// angle moves down one place so it stays with the same man. A new random angle goes to the
        /// man joining at the back.
        /// </summary>
        private void Next_PoorMan()
        {
            Head_Falling = false;

            Move_Phase = 1;
            Move_Counter = 0;
            Move_Counter_Max = 60;
     
            // Uses the same start positions as Init_Level, so phase 1 always walks from the same
            // layout.
            for (int i = 0; i < Poor_Men_X.Length; i++)
            {
                Poor_Men_X[i] = 640 + image_poorman.Width * 2 + i * image_poorman.Width;

                if (i < 4)
                    Poor_Men_Arm[i] = Poor_Men_Arm[i + 1];
                else
                    Poor_Men_Arm[i] = MathHelper.ToRadians(MyMath.GetRandomInteger(-45, 0));
            }                
        }

        /// <summary>
        /// Lays out the menu centred on x 490: icons at 490, labels at 520, rows 40 px apart from y
        /// 547. The unlock row appears only in trial mode, matching the B handling in Title_Nav.
        /// </summary>
        private void Draw_Main_Menu()
        {
            int x = 640 - 150;
            int x2 = x + 30;
            int y = 40;
            int yy = 547;

            spriteBatch.Draw(image_control_a, new Vector2(x, yy), null, Color.White, 0, new Vector2(image_control_a.Width / 2, image_control_a.Height / 2), 1, SpriteEffects.None, 0);
            spriteBatch.DrawString(Font, "Play", new Vector2(x2, yy), Text_Color, 0, new Vector2(0, Font.MeasureString("0").Y / 2), 1, SpriteEffects.None, 0);

            spriteBatch.Draw(image_control_y, new Vector2(x, yy + y), null, Color.White, 0, new Vector2(image_control_x.Width / 2, image_control_x.Height / 2), 1, SpriteEffects.None, 0);
            spriteBatch.DrawString(Font, "Highscores", new Vector2(x2, yy + y), Text_Color, 0, new Vector2(0, Font.MeasureString("0").Y / 2), 1, SpriteEffects.None, 0);

            if (Guide.IsTrialMode)
            {
                spriteBatch.Draw(image_control_b, new Vector2(x, yy + y * 2), null, Color.White, 0, new Vector2(image_control_x.Width / 2, image_control_x.Height / 2), 1, SpriteEffects.None, 0);
                spriteBatch.DrawString(Font, "Unlock Full Game", new Vector2(x2, yy + y * 2), Text_Color, 0, new Vector2(0, Font.MeasureString("0").Y / 2), 1, SpriteEffects.None, 0);
            }
        }

        /// <summary>
        /// Back returns to the title only once any save has been written, since the highscore
        /// screen can be entered with the save still counting down.
        /// </summary>
        private void Highscores_Nav()
        {
            Control = GamePad.GetState((PlayerIndex)Primary_Pad);

            if (Control.Buttons.Back == ButtonState.Pressed)
            {
                if (SaveGameRequested == 0) 
                {
                    FadeTo(state.Title);
                    MySoundBank.PlayCue("click");
                    Back_Pressed = true;
                }
            }        

            Drips_Move();
        }

        /// <summary>
        /// The table has three columns around x 640: names right-aligned to 540, scores centred on
        /// 640 and ranks left-aligned from 740, with rows 46 px apart from y 220. A half-clear
        /// black box over the drips keeps the text readable.
        /// </summary>
        private void Highscores_Draw()
        {
            for (int d = 0; d < Drips.Length; d++)
                spriteBatch.Draw(image_blood_drip, new Vector2(Drips[d].Position.X - (image_blood_drip.Width / 2) + 5, Drips[d].Position.Y - (image_blood_drip.Width / 2)), Blood_Color);

            spriteBatch.Draw(image_box, new Rectangle(0, 0, 1280, 720), new Color(0, 0, 0, 128));
            spriteBatch.Draw(image_highscores, new Vector2(640 - (image_highscores.Width / 2), 55), Color.White);
            spriteBatch.DrawString(Font_Large, "NAME", new Vector2(540, 160), Color.LightCoral, 0, new Vector2(Font_Large.MeasureString("NAME").X, 0), 0.5f, SpriteEffects.None, 0);
            spriteBatch.DrawString(Font_Large, "SCORE", new Vector2(640, 160), Color.LightCoral, 0, new Vector2(Font_Large.MeasureString("SCORE").X / 2, 0), 0.5f, SpriteEffects.None, 0);
            spriteBatch.DrawString(Font_Large, "RANK", new Vector2(740, 160), Color.LightCoral, 0, Vector2.Zero, 0.5f, SpriteEffects.None, 0);

            // Row text and name scales come from Highscores_Init, which has to run after any
            // change to Score before this draws.
            for (int i = 0; i < Score.Length; i++)
            {
                spriteBatch.DrawString(Font_Large, Score[i].Name, new Vector2(540, (i * 46) + 220), Color.White, 0, new Vector2(Font_Large.MeasureString(Score[i].Name).X, Font_Large.MeasureString("0").Y / 2), Highscores_Scale[i], SpriteEffects.None, 0);
                spriteBatch.DrawString(Font_Large, Highscores_Display[i], new Vector2(640, (i * 46) + 220), Color.White, 0, new Vector2(Font_Large.MeasureString(Highscores_Display[i]).X / 2, Font_Large.MeasureString("0").Y / 2), 0.75f, SpriteEffects.None, 0);
                spriteBatch.DrawString(Font_Large, Score[i].Rank, new Vector2(740, (i * 46) + 220), Color.White, 0, new Vector2(0, Font_Large.MeasureString("0").Y / 2), 0.45f, SpriteEffects.None, 0);
            }

            if (SaveGameRequested == 0)
            {
                spriteBatch.Draw(image_control_back, new Vector2(128, 72 + (image_control_back.Height / 2)), null, Color.White, 0, new Vector2(0, image_control_back.Height / 2), 1, SpriteEffects.None, 0);
                spriteBatch.DrawString(Font, "BACK", new Vector2(128 + image_control_back.Width + 5, 72 + (image_control_back.Height / 2) + 2), Color.White, 0, new Vector2(0, Font.MeasureString("0").Y / 2), 0.75f, SpriteEffects.None, 0);   
            }
        }

        /// <summary>
        /// Fills the score text of each row, and the scale its name is drawn at: that of the score
        /// column, made smaller where needed so the right-aligned name ends within the 412 px
        /// between the title-safe edge at x 128 and x 540.
        /// </summary>
        private void Highscores_Init()
        {
            for (int i = 0; i < Score.Length; i++)
            {
                Highscores_Display[i] = Score[i].Score.ToString();
                // For example, a name measuring 600 px gets 412 / 600 ≈ 0.69, while one measuring
                // 400 px gives 1.03 and is capped at 0.75.
                Highscores_Scale[i] = Math.Min(0.75f, 412 / Font_Large.MeasureString(Score[i].Name).X);
            }
        }

        /// <summary>
        /// Adds one blood particle at the block with a random direction and strength. Stronger
        /// particles are drawn smaller.
        /// </summary>
        private void Blood_Create()
        {
            Blood.Add(new blood());

            float Power = MyMath.Lerp(1, 10);

            Blood[Blood.Count - 1].Position = new Vector2(640, 225);
            // The direction comes from MyMath.GetVector for a random angle of -45 to 45 degrees,
            // scaled by Power.
            Blood[Blood.Count - 1].Direction = MyMath.GetVector(MathHelper.ToRadians(MyMath.GetRandomInteger(-45, 45))) * Power;
            // Scale runs from 1 at Power 0 to 0.25 at Power 10, so Power 5 gives 0.625.
            Blood[Blood.Count - 1].Scale = MathHelper.Lerp(1, 0.25f, Power / 10);
        }

        /// <summary>
        /// Moves every particle by its direction and pulls it down by 0.25 per update, dropping
        /// those below the screen.
        /// </summary>
        private void Blood_Move()
        {
            for (int i = 0; i < Blood.Count; i++)
            {
                Blood[i].Position += Blood[i].Direction;
                Blood[i].Direction += new Vector2(0f, 0.25f);

                if (Blood[i].Position.Y > 720)
                {
                    // Stepping i back after RemoveAt keeps the element that slid into this slot
                    // from being skipped.
                    Blood.RemoveAt(i);
                    i--;
                }
            }
        }

        private void Blood_Draw()
        {
            for(int i = 0; i < Blood.Count; i++)
                spriteBatch.Draw(image_blood, Blood[i].Position, null, Color.White, 0, new Vector2(image_blood.Width / 2, image_blood.Height / 2), Blood[i].Scale, SpriteEffects.None, 0);
        }

        /// <summary>
        /// Counts down to the next basket and then spawns one. Its random Value 1 to 5 picks the
        /// image, direction, speed and lane, and is then turned into points.
        /// </summary>
        private void Basket_Create()
        {
            Basket_Counter--;
            if (Basket_Counter == 0)
            {
                Basket_Counter_Max = MyMath.GetRandomInteger(60, 300);
                Basket_Counter = Basket_Counter_Max;

                Basket.Add(new basket());
                
                Basket[Basket.Count - 1].Value = MyMath.GetRandomInteger(1, 5);
                Basket[Basket.Count - 1].Image = image_n[Basket[Basket.Count - 1].Value - 1];

                // Even values start off the left edge and move right; odd ones start off the right
                // edge and move left.
                if (Basket[Basket.Count - 1].Value / 2.0f == Basket[Basket.Count - 1].Value / 2)
                {
                    Basket[Basket.Count - 1].Speed = 1;
                    Basket[Basket.Count - 1].Position.X = -(Basket[Basket.Count - 1].Image.Width / 2);
                }
                else
                {
                    Basket[Basket.Count - 1].Speed = -1;
                    Basket[Basket.Count - 1].Position.X = 1280 + (Basket[Basket.Count - 1].Image.Width / 2);
                }

                // Speed in pixels per update equals Value, so higher values move faster.
                Basket[Basket.Count - 1].Speed *= Basket[Basket.Count - 1].Value;
                // Each value has its own lane, 300 plus Value image heights down.
                Basket[Basket.Count - 1].Position.Y = 300 + (Basket[Basket.Count - 1].Value * Basket[Basket.Count - 1].Image.Height);

                // Value becomes the points scored, 2 to the power of the old Value. For example,
                // Value 3 starts at x 1280 plus half its width, moves left at 3 px per update in
                // the third lane, and scores 8.
                if (Basket[Basket.Count - 1].Value == 1)
                    Basket[Basket.Count - 1].Value = 2;
                else if (Basket[Basket.Count - 1].Value == 2)
                    Basket[Basket.Count - 1].Value = 4;
                else if (Basket[Basket.Count - 1].Value == 3)
                    Basket[Basket.Count - 1].Value = 8;
                else if (Basket[Basket.Count - 1].Value == 4)
                    Basket[Basket.Count - 1].Value = 16;
                else if (Basket[Basket.Count - 1].Value == 5)
                    Basket[Basket.Count - 1].Value = 32;
            }
        }

        /// <summary>
        /// Moves every basket and checks it against the falling head. A hit scores, shakes the
        /// basket for 15 updates, triggers that value's effects and ends the loop. Missed baskets
        /// are removed once fully off either edge.
        /// </summary>
        private void Basket_Move()
        {
            for (int i = 0; i < Basket.Count; i++)
            {
                Basket[i].Position.X += Basket[i].Speed;

                if (Basket[i].Shake > 0)
                    Basket[i].Shake--;

                // A hit is a head centre within one head width of the basket's centre.
                if (Head_Falling && Vector2.Distance(Basket[i].Position, Head_Position) < image_head.Width)
                {
                    Next_PoorMan();

                    Basket[i].Shake = 15;
                    Player_Score += Basket[i].Value;

                    // Only the top value raises the crowd; its lights and longer flash follow
                    // below.
                    if (Basket[i].Value == 32)
                    {
                        Crowd_Show = true;
                        MySoundBank.PlayCue("cheer");
                    }

                    MySoundBank.PlayCue("basket");	

                    int q;

                    // An 8 point hit adds one red light off the top-left corner and 25 black
                    // lights from below the screen, and turns the headsman's head into the death
                    // sprite for 120 updates.
                    if (Basket[i].Value == 8)
                    {
                        Light_Create(Vector2.Zero - new Vector2(500, 500), 125, Color.Red, 1, 0f);
                        for (q = 0; q < 25; q++)
                        {
                            if (MyMath.GetRandomInteger(0, 1) == 0)
                                Light_Create(new Vector2(MyMath.GetRandomInteger(0, 1280), 720 + 1000), MyMath.GetRandomInteger(-90, 90), Color.Black, 1, 0.0125f);
                            else
                                Light_Create(new Vector2(MyMath.GetRandomInteger(0, 1280), 720 + 1000), MyMath.GetRandomInteger(-90, 90), Color.Black, 1, 0.0125f);
                        }

                        // Death_Counter starts full at 120, so Play_Draw first shows the death
                        // sprite and fades back to the head.
                        Death_Counter = 120;
                        MySoundBank.PlayCue("laugh");
                    }

                    // A 16 point hit fans 8 lights from above the centre at angles 90 to 247.5
                    // degrees in steps of 22.5, shaded between blue and sky blue, with a short
                    // strobe, the skull and thunder.
                    if (Basket[i].Value == 16)
                    {
                        for (q = 0; q < 8; q++)
                        {
                            // Lights left of 180 degrees, q 0 to 3, sway one way and those right
                            // of it, q 5 to 7, sway the other. The one at exactly 180, q 4, is
                            // plain blue and stays still with a move amount of 0.
                            float a = 90 + 22.5f * q;

                            if (a < 180)
                                Light_Create(new Vector2(640, -50), a, Color.Lerp(Color.Blue, Color.SkyBlue, q / 4.0f), -1, 0.005f);
                            else if (a > 180)
                                Light_Create(new Vector2(640, -50), a, Color.Lerp(Color.SkyBlue, Color.Blue, (q - 4) / 4.0f), 1, 0.005f);
                            else
                                Light_Create(new Vector2(640, -50), a, Color.Blue, 1, 0f);
                        }

                        Flash_Counter = 30;
                        Skull_Counter = 30;
                        MySoundBank.PlayCue("thunder");
                    }
                    else if (Basket[i].Value == 32)
                    {
                        // A 32 point hit adds 16 fast-swaying lights of random colour from random
                        // points along the top, and a 120 update strobe.
                        for (q = 0; q < 16; q++)
                        {
                            if (MyMath.GetRandomInteger(0, 1) == 0)
                                Light_Create(new Vector2(MyMath.GetRandomInteger(0, 1280), -50), MyMath.GetRandomInteger(135, 225), MyMath.Color_All(), -1, 0.1f);
                            else
                                Light_Create(new Vector2(MyMath.GetRandomInteger(0, 1280), -50), MyMath.GetRandomInteger(90, 270), MyMath.Color_All(), 1, 0.1f);
                        }

                        Flash_Counter = 120;
                    }

                    // Next_PoorMan has already cleared Head_Falling, so one head can only score
                    // one basket; the remaining baskets skip this update's move.
                    break;
                }
                else
                {
                    // A basket is removed only once its centre is more than half its width past an
                    // edge, meaning fully off screen.
                    if (Basket[i].Position.X > 1280 + Basket[i].Image.Width / 2 || Basket[i].Position.X < -(Basket[i].Image.Width / 2))
                    {
                        Basket.RemoveAt(i);
                        i--;
                    }
                }
            }
        }

        /// <summary>
        /// Baskets are hidden after game over, which leaves the bar and arrow clear. A shaking
        /// basket uses the frame's shared jitter.
        /// </summary>
        private void Basket_Draw()
        {
            if (!Game_Over)
            {
                for (int i = 0; i < Basket.Count; i++)
                {
                    if (Basket[i].Shake > 0)
                        spriteBatch.Draw(Basket[i].Image, Basket[i].Position + Shake, null, Color.White, 0, new Vector2(Basket[i].Image.Width / 2, Basket[i].Image.Height / 2), 1, SpriteEffects.None, 0);
                    else
                        spriteBatch.Draw(Basket[i].Image, Basket[i].Position, null, Color.White, 0, new Vector2(Basket[i].Image.Width / 2, Basket[i].Image.Height / 2), 1, SpriteEffects.None, 0); 
                }
            }
        }

        /// <summary>
        /// Adds one swaying light. Dir flips the direction of the sway and move_amount sets its
        /// speed, 0 keeping it still. The lifetime starts from the light's own Counter_Max.
        /// </summary>
        private void Light_Create(Vector2 position, float rotation, Color colour, int dir, float move_amount)
        {
            Light.Add(new light());
            Light[Light.Count - 1].Position = position;
            Light[Light.Count - 1].Rotation = rotation;
            Light[Light.Count - 1].Counter = Light[Light.Count - 1].Counter_Max;
            Light[Light.Count - 1].Colour = colour;
            Light[Light.Count - 1].Move = 0;
            Light[Light.Count - 1].Dir = dir;
            Light[Light.Count - 1].Move_Amount = move_amount;
        }

        /// <summary>
        /// Advances each light's sway phase, counts its life down and removes it once the count is
        /// spent.
        /// </summary>
        private void Light_Move()
        {
            for (int i = 0; i < Light.Count; i++)
            {
                Light[i].Move += Light[i].Move_Amount;

                if (Light[i].Counter > 0)
                    Light[i].Counter--;
                else
                {
                    Light.RemoveAt(i);
                    i--;
                }
            }
        }

        /// <summary>
        /// Each light is drawn pivoting at its bottom centre at twice size. Its angle is the base
        /// rotation plus 45 × sin(Move × Dir) degrees, and its alpha is 128 until the last 30
        /// updates of life, then fading to 0.
        /// </summary>
        private void Light_Draw()
        {
            for (int i = 0; i < Light.Count; i++)
            {
                if (Light[i].Counter > 30)
                    spriteBatch.Draw(image_light, Light[i].Position, null, new Color(Light[i].Colour.R, Light[i].Colour.G, Light[i].Colour.B, (byte)128), MathHelper.ToRadians(Light[i].Rotation + (float)Math.Sin(Light[i].Move * Light[i].Dir) * 45), new Vector2(image_light.Width / 2, image_light.Height), 2, SpriteEffects.None, 0);
                else
                    spriteBatch.Draw(image_light, Light[i].Position, null, new Color(Light[i].Colour.R, Light[i].Colour.G, Light[i].Colour.B, (byte)MathHelper.Lerp(0, 128, Light[i].Counter / 30)), MathHelper.ToRadians(Light[i].Rotation + (float)Math.Sin(Light[i].Move * Light[i].Dir) * 45), new Vector2(image_light.Width / 2, image_light.Height), 2, SpriteEffects.None, 0);
            }
        }

        /// <summary>
        /// Respawns drip d at a random x between 64 and 1216, just above the top edge, hidden until
        /// it has run and stopped.
        /// </summary>
        private void Drip_Create(int d)
        {
            Drips[d].Position = new Vector2(MyMath.GetRandomInteger(64, 1216), -20);
            // Speed is MyMath.GetRandomDouble() times 4, in pixels per update.
            Drips[d].Speed = (float)MyMath.GetRandomDouble() * 4;
            // Losing a 250th of the starting speed each update stops every drip after 250 moving
            // updates. For example, speed 2 slows by 0.008 and covers about 250 px.
            Drips[d].Dec = Drips[d].Speed / 250;
            Drips[d].Draw = false;
            // The random delay staggers the drips, so they don't all start together.
            Drips[d].Delay = MyMath.GetRandomInteger(0, 600);
        }

        /// <summary>
        /// Counts each drip's delay down and then moves it, slowing it each update. When its speed
        /// reaches 0 it is marked for the title Draw to paint its blob and respawn it.
        /// </summary>
        private void Drips_Move()
        {
            for (int i = 0; i < Drips.Length; i++)
            {
                Drips[i].Delay--;

                if (Drips[i].Delay <= 0)
                {
                    Drips[i].Position.Y += Drips[i].Speed;
                    Drips[i].Speed -= Drips[i].Dec;

                    if (Drips[i].Speed <= 0)
                    {
                        Drips[i].Speed = 0;
                        Drips[i].Draw = true;
                    }
                }
            }
        }

        /// <summary>
        /// Only marks a fade toward next_state. FadeScreen does the switch and runs the new state's
        /// init at full black.
        /// </summary>
        private void FadeTo(state next_state)
        {
            TargetState = next_state;
            FadeTarget = 255;
        }

        /// <summary>
        /// Called once per Draw. Fade rises by 10 toward 255, switches State and runs its init
        /// method when it overshoots, then falls by 10 back to 0.
        /// </summary>
        private void FadeScreen()
        {
            if (Fade < FadeTarget)
            {
                // From 0 it takes 26 calls to pass 255: 250 after 25, then 260, clamped to 255.
                Fade += 10;

                // At full black the switch happens and the matching init runs. FadeTarget goes
                // back to 0, so the same call's next block begins the fade-in at 245.
                if (Fade > FadeTarget)
                {
                    Fade = FadeTarget;
                    State = TargetState;

                    if (State == state.Title)
                        Init_Title();

                    if (State == state.Highscores)
                        Highscores_Init();

                    if (State == state.Play)
                        Init_Level();

                    // With the target at 0, Update resumes calling Nav methods once the fade-in
                    // ends.
                    FadeTarget = 0;
                }
            }

            // Falls by 10 per call and is clamped at 0. From 255 that takes 26 calls: 245, then
            // down to 5, then 0.
            if (Fade > FadeTarget)
            {
                Fade -= 10;

                if (Fade < FadeTarget)
                    Fade = FadeTarget;
            }
        }

        /// <summary>
        /// Queues a message box for one pad. Requested marks it as not yet opened, so Error_Show
        /// opens it as soon as the Guide is free.
        /// </summary>
        private void Error_Call(PlayerIndex player, string title, string text, List<string> buttons, MessageBoxIcon alert)
        {
            Error.Player = player;
            Error.Show = true;
            Error.Requested = true;
            Error.Title = title;
            Error.Text = text;
            Error.Buttons = buttons;
            Error.Alert = alert;
        }

        /// <summary>
        /// Opens a queued box once no Guide screen is showing, then polls the result until it
        /// completes and clears Show. If opening throws, the message is dropped.
        /// </summary>
        private void Error_Show()
        {
            if (Error.Show)
            {
                if (!Guide.IsVisible && Error.Requested)
                {
                    try
                    {
                        // Button 0 is the default, and the only button passed by every caller
                        // here.
                        Error.Result = Guide.BeginShowMessageBox(Error.Player, Error.Title, Error.Text, Error.Buttons, 0, MessageBoxIcon.Alert, null, null);
                        Error.Requested = false;
                    }
                    catch
                    {
                        Error.Show = false;
                    }
                }    

                // Only checked after a successful open, so Error.Result is set when it is read.
                if (!Error.Requested && Error.Result.IsCompleted)
                {
                    Guide.EndShowMessageBox(Error.Result);
                    Error.Show = false;
                }
            }
        }

        /// <summary>
        /// Runs over several updates. The first call opens the device selector, and a later call,
        /// once the selector has completed, opens the container and reads or creates the save file.
        /// Check_Profile keeps calling it while DataLoaded is false.
        /// </summary>
        private void LoadData(SaveGameData data)
        {
            // The selector can't open while another Guide screen is up, so the call waits for a
            // later update.
            if (!Guide.IsVisible)
            {
                // Opens the selector only once per attempt; StorageDeviceSelected stays set while
                // waiting for it to complete.
                if (!StorageDeviceSelected)
                {
                    try
                    {
                        Storage_Result = Guide.BeginShowStorageDeviceSelector((PlayerIndex)Primary_Pad, null, null);
                        StorageDeviceSelected = true;
                    }
                    catch
                    {
                        // If the selector can't be opened, the title goes back to PRESS START, and
                        // the next Start begins the whole sign-in and load again.
                        Signed_In = false;
                        DataLoaded = false;
                        StorageDeviceSelected = false;
                        Press_Start = true;
                    }
                }

                // The selector result is read once and the frame then completes the load. If no
                // device was chosen, DataLoaded is still set and the game runs without storage,
                // with the placeholder rows.
                if (StorageDeviceSelected && Storage_Result.IsCompleted)
                {
                    storagedevice = Guide.EndShowStorageDeviceSelector(Storage_Result);

                    if (storagedevice != null)
                    {
                        if (storagedevice.IsConnected)
                        {
                            try
                            {
                                // A container that fails to open clears StorageDeviceSelected.
                                // DataLoaded then stays false, so the next update opens the
                                // selector again.
                                container = storagedevice.OpenContainer(File_Name);
                            }
                            catch
                            {
                                StorageDeviceSelected = false;
                            }

                            if (StorageDeviceSelected)
                            {
                                string filepath = Path.Combine(container.Path, File_Name + ".sav");

                                // With no save yet, an empty file is created and the placeholder
                                // rows are used. The save countdown then writes the table over it.
                                if (!File.Exists(filepath))
                                {
                                    filestream = File.Open(filepath, FileMode.CreateNew);
                                    CreateData();
                                    // The written file gets these placeholder rows in the format
                                    // the next load will read.
                                    SaveGameRequested = 120;
                                }
                                else
                                {
                                    filestream = File.Open(filepath, FileMode.Open);
                                    XmlSerializer serializer = new XmlSerializer(typeof(SaveGameData));
                                    // The deserialized object replaces savegamedata, and Load_Set
                                    // copies it into the live table. A save that cannot be read
                                    // leaves the placeholder rows, and the file is closed below.
                                    try
                                    {
                                        savegamedata = (SaveGameData)serializer.Deserialize(filestream);
                                        Load_Set();
                                    }
                                    catch (InvalidOperationException)
                                    {
                                        CreateData();
                                    }
                                }

                                // The file is closed and the container disposed whether it was
                                // just created or read.
                                filestream.Close();
                                container.Dispose();
                            }
                        }
                    }
                    else
                        CreateData();

                    // Still set on every path except a container failure, including when no device
                    // was chosen.
                    if (StorageDeviceSelected)
                        DataLoaded = true;
                }
            }
        }

        /// <summary>
        /// Writes the whole score table to the save file. This happens only while the primary pad
        /// has a profile and a connected device was chosen; otherwise the call does nothing.
        /// </summary>
        private void SaveData()
        {
            if (Gamer.SignedInGamers[(PlayerIndex)Primary_Pad] != null)
            {
                if (Storage_Result.IsCompleted)
                {
                    if (storagedevice != null)
                    {
                        if (storagedevice.IsConnected)
                        {
                            StorageContainer container = storagedevice.OpenContainer(File_Name);

                            string filepath = Path.Combine(container.Path, File_Name + ".sav");

                            // FileMode.Create replaces any earlier contents, so the file always
                            // holds just the current table.
                            filestream = File.Open(filepath, FileMode.Create);

                            XmlSerializer serializer = new XmlSerializer(typeof(SaveGameData));

                            // The live table is copied into the staging object first, since the
                            // serializer writes savegamedata.
                            Save_Set();

                            serializer.Serialize(filestream, savegamedata);

                            filestream.Close();
                            container.Dispose();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Placeholder rows with score 0, so any positive final score beats the lowest row.
        /// </summary>
        private void CreateData()
        {
            for (int i = 0; i < Score.Length; i++)
            {
                Score[i].Name = "........";
                Score[i].Score = 0;
                Score[i].Rank = "........";
            }
        }

        /// <summary>
        /// Copies the loaded rows field by field into the existing Score objects, then rebuilds the
        /// row text and scales for the highscore screen.
        /// </summary>
        private void Load_Set()
        {
            for (int i = 0; i < Score.Length; i++)
            {
                Score[i].Name = savegamedata.Score[i].Name;
                Score[i].Score = savegamedata.Score[i].Score;
                Score[i].Rank = savegamedata.Score[i].Rank;
            }

            Highscores_Init();
        }

        /// <summary>
        /// Copies the live rows into the staging rows; both arrays must already hold ten row
        /// objects.
        /// </summary>
        private void Save_Set()
        {
            for (int i = 0; i < Score.Length; i++)
            {
                savegamedata.Score[i].Name = Score[i].Name;
                savegamedata.Score[i].Score = Score[i].Score;
                savegamedata.Score[i].Rank = Score[i].Rank;
            }
        }

        /// <summary>
        /// Runs once Start has picked a primary pad, after the load and splash screens. It makes
        /// sure that pad has a signed-in profile, starts loading data for it, and forces a reload
        /// if the profile changes or the storage device goes away.
        /// </summary>
        private void Check_Profile()
        {
            if (Uses_Data)
            {
                if (!Press_Start && State != state.Load && State != state.V2G)
                {
                    // A missing profile, or a gamertag different from the one captured, counts as
                    // a new profile. Any pending save is cancelled and data must load again.
                    if (Gamer.SignedInGamers[(PlayerIndex)Primary_Pad] == null || (Signed_In && Gamer.SignedInGamers[(PlayerIndex)Primary_Pad].Gamertag != Primary_Player_Name))
                    {
                        SaveGameRequested = 0;
                        DataLoaded = false;
                        StorageDeviceSelected = false;

                        // Opens the sign-in screen with one pane, allowing local profiles. If it
                        // closes with nobody signed in, the next idle update opens it again.
                        Guide.ShowSignIn(1, false);
                    }
                    else
                    {
                        // The gamertag is captured once per sign-in, giving the later comparison
                        // something to check against.
                        if (!Signed_In)
                        {
                            Signed_In = true;
                            Primary_Player_Name = Gamer.SignedInGamers[(PlayerIndex)Primary_Pad].Gamertag;
                        }
                        
                        // A load whose selector gave no device stays done: the game runs
                        // without storage until the next Start opens the selector again.
                        if (!DataLoaded)
                            LoadData(savegamedata);
                    }

                    // If the storage device disconnects after loading, both flags are cleared, so
                    // the next update opens the device selector again.
                    if (storagedevice != null && storagedevice.IsConnected == false && DataLoaded == true)
                    {
                        DataLoaded = false;
                        StorageDeviceSelected = false;
                    }
                }
            }
        }
    }
}
