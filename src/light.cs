using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace The_Headsman {
	/// <summary>
	/// This is a helper class containing the requirements for rendering fog lights.
	/// </summary>
	class light {

		/// <summary>
		/// This is the direction of the fog light's sway, 1 or -1.
		/// </summary>
		public int Dir;
		
		/// <summary>
		/// These are the frames left before the fog light is removed.
		/// </summary>
		public float Counter;
		
		/// <summary>
		/// This is the phase of the fog light's sway.
		/// </summary>
		public float Move;
		
		/// <summary>
		/// This is the amount the sway's phase grows each frame.
		/// </summary>
		public float Move_Amount;

		/// <summary>
		/// This is the rotation of the fog light.
		/// </summary>
		public float Rotation;
		
		/// <summary>
		/// This is the two-dimensional position of the fog light.
		/// </summary>
		public Vector2 Position;
		
		/// <summary>
		/// This is the colour of the fog light.
		/// </summary>
		public Color Colour;

		/// <summary>
		/// This is the number of frames a fog light lasts.
		/// </summary>
		public float Counter_Max = 120f;

	}

}
