namespace The_Headsman {
	/// <summary>
	/// These are the screens of the game, in the order they are first reached.
	/// </summary>
	enum state {

		/// <summary>
		/// The "LOADING" text while the content loads.
		/// </summary>
		Load,

		/// <summary>
		/// The splash screen.
		/// </summary>
		V2G,

		/// <summary>
		/// The title screen and its main menu.
		/// </summary>
		Title,

		/// <summary>
		/// The highscores table.
		/// </summary>
		Highscores,

		/// <summary>
		/// A round of play.
		/// </summary>
		Play

	}

}
