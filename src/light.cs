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
		/// This is the direction that the fog light is going.
		/// </summary>
		public int Dir;
		
		/// <summary>
		/// This is the main internal counter for how long before they swap.
		/// </summary>
		public float Counter;
		
		/// <summary>
		/// This is the maximum movement before it stops and goes back.
		/// </summary>
		public float Move;
		
		/// <summary>
		/// This is the internal counter for how far the lights have moved.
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
		/// This is a constant counter value of when the fog lights should switch.
		/// </summary>
		public float Counter_Max = 120f;

	}

}
