using System.Collections.Generic;

namespace Rebex
{
	public partial class TeeLogWriter
	{
		/// <summary>
		/// The tee's level starts as the lowest level of its writers, so it reports the least
		/// important entry any of them takes; the writers keep their own levels.
		/// </summary>
		public TeeLogWriter(IEnumerable<ILogWriter> writers)
		{
			_writers = new List<ILogWriter>(writers);
			_level = LogLevel.Error;
			foreach (ILogWriter writer in _writers)
			{
				if (writer.Level < _level)
					_level = writer.Level;
			}
		}
	}
}
