using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace The_Headsman {
	/// <summary>
	/// This is the helper class for a blood droplet.
	/// </summary>
	class blood {

		/// <summary>
		/// This is the droplet's position.
		/// </summary>
		public Vector2 Position;

		/// <summary>
		/// This is the droplet's velocity, pulled down by gravity each frame.
		/// </summary>
		public Vector2 Direction;

		/// <summary>
		/// This is the scale at which the droplet is drawn.
		/// </summary>
		public float Scale;

	}

}
