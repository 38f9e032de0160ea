using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using SPResources = Valnenix.PowerControls.SharePoint.Properties.Resources;

namespace Valnenix.Tests.SharePoint
{
    /// <summary>
    /// No text of the SharePoint program's resources is its own key in words.
    /// </summary>
    public class ResourceTextTests
    {
        // Key words a placeholder may leave out, and the abbreviations it writes out.
        private static readonly string[] Optional = { "caption", "message", "text", "fmt", "lbl", "prompt", "x" };
        private static readonly Dictionary<string, string> Spelled = new Dictionary<string, string> { { "err", "error" }, { "tw", "target" } };

        /// <summary>
        /// A text is its key in words when, with its format items and a trailing ":" or "," taken
        /// away, it is only words that spell the key after STR_ (some kind words left out), and
        /// either a word after the first starts in lower case ("Cannot copy", "Search prog
        /// results: {0}"; a caption in title case such as "Invalid Database File" is the
        /// captions' style), or a word of ten letters or more is one whole key part that other
        /// words of the file run together ("Invaliddatabasefile"). One plain word such as
        /// "Attachments" is a text.
        /// </summary>
        [Fact]
        public void NoTextIsItsOwnKeyInWords()
        {
            var texts = SPResources.ResourceManager.GetResourceSet(CultureInfo.InvariantCulture, true, true)
                .Cast<DictionaryEntry>().Where(e => e.Value is string)
                .ToDictionary(e => (string)e.Key, e => (string)e.Value);
            var vocabulary = new HashSet<string>(texts.SelectMany(e =>
                Regex.Matches(e.Value.ToLowerInvariant(), "[a-z0-9]+").Cast<Match>().Select(m => m.Value)
                    .Concat(KeyWords(e.Key)).Concat(e.Key.ToLowerInvariant().Split('_'))).Where(w => w.Length > 1));

            var placeholders = texts.Where(e => IsKeyInWords(e.Key, e.Value, vocabulary)).Select(e => e.Key + " = " + e.Value).ToList();

            Assert.True(placeholders.Count == 0, string.Join("\n", placeholders));
        }

        private static List<string> KeyWords(string key)
        {
            return Regex.Replace(key, "^STR_", "").ToLowerInvariant().Split('_')
                .Select(w => Spelled.ContainsKey(w) ? Spelled[w] : w).ToList();
        }

        private static bool IsKeyInWords(string key, string value, HashSet<string> vocabulary)
        {
            string text = Regex.Replace(value, @"\{\d+\}", "").TrimEnd(' ', ':', ',');
            if (!Regex.IsMatch(text, "^[A-Za-z0-9]+( [A-Za-z0-9]+)*$"))
            {
                return false;
            }
            string[] words = text.Split(' ');
            List<string> keyWords = KeyWords(key);
            if (!Spells(keyWords, 0, string.Concat(words).ToLowerInvariant(), 0))
            {
                return false;
            }
            return words.Skip(1).Any(w => char.IsLower(w[0])) ||
                   words.Any(w => w.Length >= 10 && keyWords.Contains(w.ToLowerInvariant()) && Pieces(w.ToLowerInvariant(), 0, vocabulary) >= 2);
        }

        /// <summary>Whether the key words from index i on, optional ones maybe left out, spell s from pos on.</summary>
        private static bool Spells(List<string> keyWords, int i, string s, int pos)
        {
            if (i == keyWords.Count)
            {
                return pos == s.Length;
            }
            return (string.CompareOrdinal(s, pos, keyWords[i], 0, keyWords[i].Length) == 0 && Spells(keyWords, i + 1, s, pos + keyWords[i].Length)) ||
                   (Optional.Contains(keyWords[i]) && Spells(keyWords, i + 1, s, pos));
        }

        /// <summary>The most vocabulary words that word from start on splits into, or -1.</summary>
        private static int Pieces(string word, int start, HashSet<string> vocabulary)
        {
            if (start == word.Length)
            {
                return 0;
            }
            int most = -1;
            for (int end = start + 2; end <= word.Length; end++)
            {
                int rest;
                if (vocabulary.Contains(word.Substring(start, end - start)) && (rest = Pieces(word, end, vocabulary)) >= 0)
                {
                    most = System.Math.Max(most, rest + 1);
                }
            }
            return most;
        }
    }
}
