using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace The_Headsman {
	/// <summary>
	/// This is the helper class for a blood drip.
	/// </summary>
	class drip {

		/// <summary>
		/// Has this drip stopped, so that the next draw stamps its blob and respawns it?
		/// </summary>
		public bool Draw;
		
		/// <summary>
		/// This is the delay counter before the blood drip starts.
		/// </summary>
		public int Delay;
		
		/// <summary>
		/// This is the speed at which the drip falls.
		/// </summary>
		public float Speed;
		
		/// <summary>
		/// This is the decrement speed at which the drip shrinks.
		/// </summary>
		public float Dec;
		
		/// <summary>
		/// This is the drip's position.
		/// </summary>
		public Vector2 Position;

	}

}
