/*
 * Validates enum arguments for file-transfer and time-comparison settings before they are used.
 * Each Check method accepts only the named members it lists and reports anything else through
 * ArgumentErrors.OutOfRange, using the caller's argument name. ItemDateTimes is checked as a bit
 * mask rather than a single value. ValueOrDefault replaces an enum's zero value with a
 * caller-chosen fallback.
 */
using System;

namespace pelletro
{
	internal static class EnumChecks
	{
		/// <summary>
		/// The struct constraint admits non-enum value types, so the enum requirement is enforced
		/// at run time instead.
		/// </summary>
		public static T ValueOrDefault<T>(T value, T defaultValue) where T : struct
		{
			if (!typeof(T).IsEnum)
				throw new ArgumentException("Value must be enumeration type", "type");

			// The zero value of T counts as "unset", so a caller passing it gets defaultValue
			// back. Any non-zero member, named or not, is returned unchanged.
			if (value.Equals(default(T)))
				return defaultValue;

			return value;
		}

		public static void CheckTimeComparisonGranularity(Rebex.TimeComparisonGranularity value, string argName)
		{
			// Any integer cast to this enum that matches no listed member falls to the default
			// branch and throws, so callers can rely on one of these four values afterwards.
			switch (value)
			{
				case Rebex.TimeComparisonGranularity.None:
				case Rebex.TimeComparisonGranularity.Seconds:
				case Rebex.TimeComparisonGranularity.TwoSeconds:
				case Rebex.TimeComparisonGranularity.Days:
					return;
				default:
					throw ArgumentErrors.OutOfRange(argName, value, "Invalid enum value.");
			}
		}

		public static void CheckTraversalMode(Rebex.IO.TraversalMode value, string argName)
		{
			switch (value)
			{
				case Rebex.IO.TraversalMode.Recursive:
				case Rebex.IO.TraversalMode.NonRecursive:
				case Rebex.IO.TraversalMode.MatchFilesShallow:
				case Rebex.IO.TraversalMode.MatchFilesDeep:
					return;
				default:
					throw ArgumentErrors.OutOfRange(argName, value, "Invalid enum value.");
			}
		}

		public static void CheckTransferMethod(Rebex.IO.TransferMethod value, string argName)
		{
			switch (value)
			{
				case Rebex.IO.TransferMethod.Copy:
				case Rebex.IO.TransferMethod.Move:
					return;
				default:
					throw ArgumentErrors.OutOfRange(argName, value, "Invalid enum value.");
			}
		}

		/// <summary>
		/// All eight accepted members are listed explicitly. A member added to the enum later would
		/// be rejected here until it is listed.
		/// </summary>
		public static void CheckActionOnExistingFiles(Rebex.IO.ActionOnExistingFiles value, string argName)
		{
			switch (value)
			{
				case Rebex.IO.ActionOnExistingFiles.ThrowException:
				case Rebex.IO.ActionOnExistingFiles.SkipAll:
				case Rebex.IO.ActionOnExistingFiles.OverwriteAll:
				case Rebex.IO.ActionOnExistingFiles.OverwriteOlder:
				case Rebex.IO.ActionOnExistingFiles.OverwriteDifferentSize:
				case Rebex.IO.ActionOnExistingFiles.ResumeIfPossible:
				case Rebex.IO.ActionOnExistingFiles.Rename:
				case Rebex.IO.ActionOnExistingFiles.OverwriteDifferentChecksum:
					return;
				default:
					throw ArgumentErrors.OutOfRange(argName, value, "Invalid enum value.");
			}
		}

		public static void CheckLinkProcessingMode(Rebex.IO.LinkProcessingMode value, string argName)
		{
			switch (value)
			{
				case Rebex.IO.LinkProcessingMode.FollowLinks:
				case Rebex.IO.LinkProcessingMode.SkipLinks:
				case Rebex.IO.LinkProcessingMode.ThrowExceptionOnLinks:
					return;
				default:
					throw ArgumentErrors.OutOfRange(argName, value, "Invalid enum value.");
			}
		}

		public static void CheckLinkType(Rebex.IO.LinkType value, string argName)
		{
			switch (value)
			{
				case Rebex.IO.LinkType.Symbolic:
				case Rebex.IO.LinkType.Hard:
					return;
				default:
					throw ArgumentErrors.OutOfRange(argName, value, "Invalid enum value.");
			}
		}

		public static void CheckMoveMode(Rebex.IO.MoveMode value, string argName)
		{
			switch (value)
			{
				case Rebex.IO.MoveMode.All:
				case Rebex.IO.MoveMode.FilesOnly:
					return;
				default:
					throw ArgumentErrors.OutOfRange(argName, value, "Invalid enum value.");
			}
		}

		public static void CheckItemDateTimes(Rebex.IO.ItemDateTimes value, string argName)
		{
			// Clears the three known flag bits and throws if any bit remains. A combination such
			// as Creation | LastWrite passes. Zero, meaning no flags, also passes.
			if ((value & ~(Rebex.IO.ItemDateTimes.Creation | Rebex.IO.ItemDateTimes.LastAccess | Rebex.IO.ItemDateTimes.LastWrite)) != 0)
				throw ArgumentErrors.OutOfRange(argName, value, "Invalid enum value.");
		}
	}
}
