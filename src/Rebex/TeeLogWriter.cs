/*
 * Fans every log call out to a list of writers in list order, so that one logger feeds several
 * outputs. Setting Level pushes the new level onto each writer, and Dispose disposes each writer
 * that implements IDisposable.
 */
using System;
using System.Collections.Generic;

namespace Rebex
{
	public partial class TeeLogWriter : ILogWriter, IDisposable
	{
		private List<ILogWriter> _writers;
		private LogLevel _level;

		public LogLevel Level
		{
			get { return _level; }
			// Setting the level overwrites every wrapped writer's own level with the same value.
			set
			{
				_level = value;
				foreach (ILogWriter writer in _writers)
				{
					writer.Level = _level;
				}
			}
		}

		public TeeLogWriter(params ILogWriter[] writers)
			: this((IEnumerable<ILogWriter>)writers)
		{
		}

		public void Write(LogLevel level, Type objectType, int objectId, string area, string message)
		{
			foreach (ILogWriter writer in _writers)
			{
				writer.Write(level, objectType, objectId, area, message);
			}
		}

		public void Write(LogLevel level, Type objectType, int objectId, string area, string message, byte[] buffer, int offset, int length)
		{
			foreach (ILogWriter writer in _writers)
			{
				writer.Write(level, objectType, objectId, area, message, buffer, offset, length);
			}
		}

		public void Dispose()
		{
			foreach (ILogWriter writer in _writers)
			{
				IDisposable disposable = writer as IDisposable;
				if (disposable != null)
					disposable.Dispose();
			}
		}
	}
}
