using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace The_Headsman {
	/// <summary>
	/// This is a class to hold basket data.
	/// </summary>
	class basket {

		/// <summary>
		/// This is the value of the basket: its tier while it is made, then its points.
		/// </summary>
		public int Value;

		/// <summary>
		/// This is some counter for when the baskets get shaken.
		/// </summary>
		public int Shake;

		/// <summary>
		/// This is the horizontal speed of the basket, in pixels per frame.
		/// </summary>
		public float Speed;

		/// <summary>
		/// This is the central position of the basket.
		/// </summary>
		public Vector2 Position;

		/// <summary>
		/// This is the image of the basket.
		/// </summary>
		public Texture2D Image;

	}

}
