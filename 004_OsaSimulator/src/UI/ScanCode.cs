namespace OsaSimulator.UI {
	// ---------------------------------------------------------------
	/// <summary>
	/// Keyboard scan codes handled by the simulator.
	/// </summary>
	internal enum ScanCode {
		/// <summary>
		/// Values match the Windows virtual key codes for these keys.
		/// </summary>
		EnterKey = 13,
		LeftArrow = 37,
		UpArrow = 38,
		RightArrow = 39,
		DownArrow = 40
	}
}
