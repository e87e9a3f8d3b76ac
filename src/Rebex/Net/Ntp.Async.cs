namespace Rebex.Net
{
	public partial class Ntp
	{
		/// <summary>
		/// The actions Ntp runs asynchronously.
		/// </summary>
		private enum AsyncAction
		{
			GetTime,
		}
	}
}
