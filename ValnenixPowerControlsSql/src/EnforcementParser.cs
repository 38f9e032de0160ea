/*
 * Splits delimited key and value strings into two trimmed sequences of equal length and parses a
 * flags string into an Enforcements value. The properties start empty and None. A call first
 * rejects blank input, then fills keys and values, checks their counts and parses the flags last.
 * If the count check or flag parse throws, any properties already assigned keep their new values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Valnenix.CLM.SharedTypes.Rules;

namespace Valnenix.PowerControls.Sql
{
    internal class EnforcementParser : IEnforcementParser
    {
        public IEnumerable<string> EnforcementKeys { get; private set; }
        public IEnumerable<string> EnforcementValues { get; private set; }
        public Enforcements EnforcementFlags { get; private set; }

        internal EnforcementParser()
        {
            EnforcementKeys = Enumerable.Empty<string>();
            EnforcementValues = Enumerable.Empty<string>();
            EnforcementFlags = Enforcements.None;
        }

        public void ParseOutEnforcementData(string keys, string values, string flags, string separator = ";")
        {
            try
            {
                // Rejects null, empty or whitespace-only input before any property is assigned.
                VerifyInputParams(keys, values, flags);

                EnforcementKeys = ConvertToCollection(keys, separator);
                EnforcementValues = ConvertToCollection(values, separator);
                VerifyEnforcementKeysAndValuesCounts(EnforcementKeys.Count(), EnforcementValues.Count());

                EnforcementFlags = ConvertToEnforcements(flags);
            }
            catch (Exception)
            {
                // A bare throw rethrows the exception with its original stack trace.
                throw;
            }
        }

        private void VerifyInputParams(string keys, string values, string flags)
        {
            if (string.IsNullOrWhiteSpace(keys))
            {
                throw new ArgumentException("Parameter cannot be empty", nameof(keys));
            }

            if (string.IsNullOrWhiteSpace(values))
            {
                throw new ArgumentException("Parameter cannot be empty", nameof(values));
            }

            if (string.IsNullOrWhiteSpace(flags))
            {
                throw new ArgumentException("Parameter cannot be empty", nameof(flags));
            }
        }

        private void VerifyEnforcementKeysAndValuesCounts(int keysCount, int valuesCount)
        {
            // Counts must match and be at least one; for example keys "a;b" with values "1" gives
            // 2 against 1 and throws.
            if (keysCount != valuesCount || keysCount <= 0)
            {
                throw new ArgumentException("Enforcement keys and values counts don't meet requirements");
            }
        }

        private IEnumerable<string> ConvertToCollection(string delimitedItems, string separator)
        {
            // Trimming runs after RemoveEmptyEntries, so an item made only of spaces, as in "a;
            // ;b", stays in the sequence as an empty string. The Select is lazy and runs again on
            // each enumeration.
            return delimitedItems.Split(new string[] { separator }, StringSplitOptions.RemoveEmptyEntries)
                                 .Select(item => item.Trim());
        }

        private Enforcements ConvertToEnforcements(string flags)
        {
            // Parsing ignores case and accepts a comma-separated list of names or a numeric
            // string. An unknown name throws ArgumentException.
            return (Enforcements)Enum.Parse(typeof(Enforcements), flags, true);
        }
    }
}
