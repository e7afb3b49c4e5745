// Stand-in for video playback, which MonoGame DesktopGL does not have (its Video and VideoPlayer
// throw NotImplementedException). No picture or sound is decoded: the player keeps the play
// position by the clock, so everything timed to the video still runs.
using System;
using System.Diagnostics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;

namespace The_Headsman
{
    /// <summary>
    /// A video; only its length is known.
    /// </summary>
    public class Video
    {
        public TimeSpan Duration { get; internal set; }
    }

    /// <summary>
    /// Reads a video asset: its length in milliseconds.
    /// </summary>
    public class VideoReader : ContentTypeReader<Video>
    {
        protected override Video Read(ContentReader input, Video existingInstance)
        {
            return new Video { Duration = TimeSpan.FromMilliseconds(input.ReadInt32()) };
        }
    }

    /// <summary>
    /// Plays a video by the clock: the play position is the time it has played, pauses left out.
    /// </summary>
    public class VideoPlayer
    {
        readonly Stopwatch Clock = new Stopwatch();
        TimeSpan Start;
        bool Stopped = true;

        public Video Video { get; private set; }

        public TimeSpan PlayPosition
        {
            get
            {
                if (Stopped)
                    return TimeSpan.Zero;

                TimeSpan position = Start + Clock.Elapsed;
                return position < Video.Duration ? position : Video.Duration;
            }
        }

        public MediaState State
        {
            get
            {
                if (Stopped || PlayPosition >= Video.Duration)
                    return MediaState.Stopped;

                return Clock.IsRunning ? MediaState.Playing : MediaState.Paused;
            }
        }

        public void Play(Video video)
        {
            Video = video;
            Stopped = false;
            Start = TimeSpan.Zero;
            Clock.Restart();
        }

        public void Pause()
        {
            Clock.Stop();
        }

        public void Resume()
        {
            Clock.Start();
        }

        public void Stop()
        {
            Stopped = true;
            Clock.Reset();
        }

        /// <summary>
        /// No frame is decoded, so there is no picture to draw.
        /// </summary>
        public Texture2D GetTexture()
        {
            return null;
        }

        /// <summary>
        /// Moves the play position; only tests call this.
        /// </summary>
        internal void Seek(TimeSpan position)
        {
            Start = position;

            if (Clock.IsRunning)
                Clock.Restart();
            else
                Clock.Reset();
        }
    }
}
