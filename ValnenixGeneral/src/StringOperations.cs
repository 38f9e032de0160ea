using System;
using System.Collections.Generic;
using System.Text;

namespace Valnenix.General
{
    /// <summary>
    /// Helpers for the bracketed field lists the products keep in the registry and send between
    /// client and server, e.g. "[Address=localhost];[Port=80]". Each field is enclosed in square
    /// brackets, so a field may itself hold a bracketed list; separators inside brackets do not
    /// split.
    /// </summary>
    public static class StringOperations
    {
        public const char OpenBracket = '[';
        public const char CloseBracket = ']';

        /// <summary>
        /// Encloses a string in brackets: "abc" becomes "[abc]". Null is taken as empty.
        /// </summary>
        public static string BracketString(string str)
        {
            return OpenBracket + (str ?? string.Empty) + CloseBracket;
        }

        /// <summary>
        /// Returns the content of the zero-based indexed bracketed field of a list whose fields
        /// are divided by the separator, e.g. index 1 of "[a];[b;c]" is "b;c". A missing field or
        /// one that is not enclosed in brackets throws FormatException.
        /// </summary>
        public static string GetBracketedStringWithIndex(string str, int index, char separator)
        {
            if (str == null)
            {
                throw new ArgumentNullException("str");
            }
            string field = GetField(str, index, separator, true);
            if (field == null)
            {
                throw new FormatException(string.Format("Field {0} not found in '{1}'.", index, str));
            }
            field = field.Trim();
            if (field.Length < 2 || field[0] != OpenBracket || field[field.Length - 1] != CloseBracket)
            {
                throw new FormatException(string.Format("Field {0} of '{1}' is not bracketed.", index, str));
            }
            return field.Substring(1, field.Length - 2);
        }

        /// <summary>
        /// Returns the zero-based indexed field of a plain separated list, e.g. index 1 of
        /// "corp.example.com" with '.' is "example"; null when the list has fewer fields.
        /// </summary>
        public static string GetIndexedFieldFromString(string str, int index, char separator)
        {
            if (str == null)
            {
                return null;
            }
            return GetField(str, index, separator, false);
        }

        private static string GetField(string str, int index, char separator, bool honourBrackets)
        {
            if (index < 0)
            {
                return null;
            }
            int depth = 0;
            int fieldNum = 0;
            StringBuilder current = new StringBuilder();
            foreach (char c in str)
            {
                if (honourBrackets && c == OpenBracket)
                {
                    depth++;
                }
                else if (honourBrackets && c == CloseBracket && depth > 0)
                {
                    depth--;
                }
                else if (c == separator && depth == 0)
                {
                    if (fieldNum == index)
                    {
                        return current.ToString();
                    }
                    fieldNum++;
                    current.Length = 0;
                    continue;
                }
                current.Append(c);
            }
            return (fieldNum == index) ? current.ToString() : null;
        }

        /// <summary>
        /// Splits "Key=Value" at the first '=' into a key/value pair, both trimmed. A string
        /// without '=' throws FormatException.
        /// </summary>
        public static KeyValuePair<string, string> StringKeyValuePair(string keyValue)
        {
            int pos = (keyValue == null) ? -1 : keyValue.IndexOf('=');
            if (pos < 0)
            {
                throw new FormatException(string.Format("'{0}' is not a key=value pair.", keyValue));
            }
            return new KeyValuePair<string, string>(keyValue.Substring(0, pos).Trim(), keyValue.Substring(pos + 1).Trim());
        }
    }
}
