// Stand-in for the Xbox 360 controller. A connected pad is read as it is; where pad one is not
// connected, the keyboard stands in for it: Enter is Start, Escape is Back, A, B, X and Y are
// those buttons, and Space pulls the right trigger fully.
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace The_Headsman
{
    static class GamePad
    {
        /// <summary>
        /// States handed in for each pad by tests; a pad with none is read from the machine.
        /// </summary>
        internal static readonly GamePadState?[] Handed = new GamePadState?[4];

        public static GamePadState GetState(PlayerIndex playerIndex)
        {
            if (Handed[(int)playerIndex].HasValue)
                return Handed[(int)playerIndex].Value;

            GamePadState pad = Microsoft.Xna.Framework.Input.GamePad.GetState(playerIndex);

            if (pad.IsConnected || playerIndex != PlayerIndex.One)
                return pad;

            KeyboardState keys = Keyboard.GetState();
            Buttons buttons = 0;

            if (keys.IsKeyDown(Keys.Enter))
                buttons |= Buttons.Start;
            if (keys.IsKeyDown(Keys.Escape))
                buttons |= Buttons.Back;
            if (keys.IsKeyDown(Keys.A))
                buttons |= Buttons.A;
            if (keys.IsKeyDown(Keys.B))
                buttons |= Buttons.B;
            if (keys.IsKeyDown(Keys.X))
                buttons |= Buttons.X;
            if (keys.IsKeyDown(Keys.Y))
                buttons |= Buttons.Y;

            return new GamePadState(Vector2.Zero, Vector2.Zero, 0, keys.IsKeyDown(Keys.Space) ? 1 : 0, buttons);
        }
    }
}
