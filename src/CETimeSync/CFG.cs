namespace CETimeSync {
	/// <summary>
	/// Build-time switches of the program.
	/// </summary>
	internal static class CFG {
		/// <summary>
		/// Exception reports are passed on to the log (ExceptionLoggerStreamWrapper).
		/// </summary>
		public const bool LOG_EXCEPTIONS = true;
	}
}
