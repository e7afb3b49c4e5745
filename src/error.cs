using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace The_Headsman {

	/// <summary>
	/// This helper class contains the data on error messages within the game.
	/// </summary>
	class error {

		/// <summary>
		/// Which player has requested the error message?
		/// </summary>
		public PlayerIndex Player;

		/// <summary>
		/// Has the error message been requested?
		/// </summary>
		public bool Requested;

		/// <summary>
		/// Should the error message be displayed?
		/// </summary>
		public bool Show;

		/// <summary>
		/// The returned result request from the error message.
		/// </summary>
		public IAsyncResult Result;

		/// <summary>
		/// This is the title of the error message.
		/// </summary>
		public string Title;

		/// <summary>
		/// This is the main text of the error message.
		/// </summary>
		public string Text;

		/// <summary>
		/// This is all the buttons in the error message.
		/// </summary>
		public List<string> Buttons;

		/// <summary>
		/// This is the icon of the error message.
		/// </summary>
		public MessageBoxIcon Alert;

	}

}
