namespace pelletro
{
	/// <summary>
	/// The basic constraints of a certificate.
	/// </summary>
	internal class smpdj
	{
		/// <summary>
		/// Whether the subject is a CA.
		/// </summary>
		public readonly bool ivrwk;

		/// <summary>
		/// The most intermediates that may follow; int.MaxValue when unlimited.
		/// </summary>
		public readonly int xqpwh;

		public smpdj(bool ca, int pathLength)
		{
			ivrwk = ca;
			xqpwh = pathLength;
		}
	}
}
