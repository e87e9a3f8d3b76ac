/*
 * Defines a single-valued type: every Unit equals every other, hashes to 0, compares as 0 and
 * prints as "Unit". Its operators agree with that, so ==, <= and >= return true while !=, < and >
 * return false.
 */
using System;

namespace SymeVo.Phoenix.Core.Options
{
    internal struct Unit : IEquatable<Unit>, IComparable<Unit>
    {
        const string UnitText = "Unit";

        public static readonly Unit Instance = new Unit();

        /// <summary>
        /// Default is the same value as Instance; both are the zero-initialized struct, the same as
        /// new Unit().
        /// </summary>
        public static readonly Unit Default = Instance;

        public override int GetHashCode() {
            return 0;
        }

        public override bool Equals(object obj) {
            return obj is Unit;
        }

        public bool Equals(Unit other) {
            return true;
        }

        public int CompareTo(Unit other) {
            return 0;
        }

        public override string ToString() {
            return UnitText;
        }
        #region Operators
        public static bool operator ==(Unit lhs, Unit rhs) {
            return true;
        }

        public static bool operator !=(Unit lhs, Unit rhs) {
            return false;
        }

        public static bool operator >(Unit lhs, Unit rhs) {
            return false;
        }

        public static bool operator >=(Unit lhs, Unit rhs) {
            return true;
        }

        public static bool operator <(Unit lhs, Unit rhs) {
            return false;
        }

        public static bool operator <=(Unit lhs, Unit rhs) {
            return true;
        }

        #endregion
    }
}
