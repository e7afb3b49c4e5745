using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace The_Headsman {
	/// <summary>
	/// This is the helper class for a score entry.
	/// </summary>
	public class score {

		/// <summary>
		/// The player's name.
		/// </summary>
		public string Name;

		/// <summary>
		/// The player's rank.
		/// </summary>
		public string Rank;

		/// <summary>
		/// The player's score.
		/// </summary>
		public int Score;

	}

}
