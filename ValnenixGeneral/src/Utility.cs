using System;

namespace Valnenix.General
{
    /// <summary>
    /// Small general helpers.
    /// </summary>
    public static class Utility
    {
        /// <summary>
        /// The time with the fraction of the second dropped, so that values written to text
        /// with second precision compare equal after they are read back.
        /// </summary>
        public static DateTime DateTimeWithoutMS(DateTime dateTime)
        {
            return new DateTime(dateTime.Ticks - (dateTime.Ticks % TimeSpan.TicksPerSecond), dateTime.Kind);
        }

        public static DateTime DateTimeWithoutMS(long ticks)
        {
            return DateTimeWithoutMS(new DateTime(ticks));
        }

        /// <summary>
        /// The null part of an operator ==: returns true when the result is already settled
        /// because one or both operands are null (isEqual then tells whether both are), false
        /// when both are set and the caller must compare them.
        /// </summary>
        public static bool operatorEqualsAreNull(object lhs, object rhs, out bool isEqual)
        {
            bool lhsNull = ReferenceEquals(lhs, null);
            bool rhsNull = ReferenceEquals(rhs, null);
            isEqual = lhsNull && rhsNull;
            return lhsNull || rhsNull;
        }
    }
}
