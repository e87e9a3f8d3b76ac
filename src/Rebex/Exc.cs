using System;
using System.ComponentModel;

namespace Rebex
{
	/// <summary>
	/// Builds the exceptions the library throws for invalid arguments.
	/// </summary>
	internal static class Exc
	{
		internal static InvalidEnumArgumentException InvalidEnumArgument(string argumentName, int invalidValue, Type enumClass)
		{
			return new InvalidEnumArgumentException(argumentName, invalidValue, enumClass);
		}
	}
}
