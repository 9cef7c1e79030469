/*
 * Static helpers for plain strings: capitalizing, naming whitespace characters, prefixing lines,
 * literal substring replacement, comparing texts line by line, and quoting, unquoting and
 * escaping. StringQuote and ExpandStringEscapes work as a pair: with the default quote and
 * backslash, StringUnquote returns exactly the string StringQuote was given, since only the quote
 * and the backslash are escaped and ExpandStringEscapes restores both. ToCommandString relies on
 * StringQuote for arguments that hold spaces, tabs, quotes or backslashes.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Engine.Misc
{
    public class StringUtils
    {
        /// <summary>
        /// Only space and tab; line breaks are not included.
        /// </summary>
        public static char[] Whitespace = { ' ', '\t' };


        public static string Capitalize(string s)
        {
            // An empty string comes back as is; otherwise only the first character is upper-cased,
            // using the current culture.
            if (s.Length == 0)
                return s;
            return String.Format("{0}{1}",s[0].ToString().ToUpper(),s.Substring(1, s.Length - 1));
        }

        /// <summary>
        /// Spells out the five whitespace characters and returns any other character as a
        /// one-character string; CharNames joins these with spaces, so a, tab, b gives "a Tab b".
        /// </summary>
        public static string CharName(char ch)
        {
            return ch switch
            {
                ' ' => "Space",
                '\t' => "Tab",
                '\f' => "Form",
                '\r' => "Return",
                '\n' => "Newline",
                _ => new string(ch, 1),
            };
        }

        /// <summary>
        /// Puts prefix at the start and after every '\n', so a trailing newline leaves a final
        /// prefix and an empty string stays empty; "a\nb" with "&gt; " gives "&gt; a\n&gt; b".
        /// </summary>
        public static string PrefixLines(string s, string prefix)
        {
            StringBuilder sb = new StringBuilder();
            if (s.Length > 0)
                sb.Append(prefix);

            foreach (char ch in s)
            {
                if (ch.Equals('\n'))
                    sb.AppendFormat("\n{0}", prefix);
                else
                    sb.Append(ch);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Linear search using ordinal string equality.
        /// </summary>
        public static bool ContainsString(string candidate, string[] set)
        {
            // Short lists, don't try to be clever
            foreach (string elt in set)
                if (elt.Equals(candidate))
                    return true;
            return false;
        }

        public static string CharNames(string str)
        {
            StringBuilder sb = new StringBuilder();
            bool first = true;
            foreach (char ch in str)
            {
                if (first)
                    first = false;
                else
                    sb.Append(' ');
                sb.Append(CharName(ch));
            }
            return sb.ToString();
        }

        /// <summary>
        /// Replaces non-overlapping matches from left to right and resumes the search after each
        /// one, so "aaa" with "aa" replaced by "b" gives "ba".
        /// </summary>
        public static string StringSubstitute(string str, string substr, string replacement)
        {
            StringBuilder sb = new StringBuilder();
            int i = 0;
            int ssl = substr.Length;
            int p;
            while ((p = str.IndexOf(substr, i)) >= 0)
            {
                sb.Append(str, i, p - i);
                sb.Append(replacement);
                i = p + ssl;
            }
            sb.Append(str, i, str.Length - i);
            return sb.ToString();
        }

        public static bool SameLines(string str1, string str2)
        {
            return SameLines(str1, str2,
                             0, str1.Length,
                             0, str2.Length);
        }

        private static bool IsWhitespace(char ch)
        {
            return (ch == ' ' || ch == '\t');
        }

        /// <summary>
        /// Two texts match when, after trimming each line and dropping blank ones, the remaining
        /// lines are equal in order, so "a\n\n  b" matches "a\nb". String.Trim also removes '\r',
        /// so CRLF and LF endings compare equal. Only [start1, end1) of str1 and [start2, end2) of
        /// str2 are compared.
        /// </summary>
        public static bool SameLines(string str1, string str2,
                                     int start1, int end1,
                                     int start2, int end2)
        {
            List<string> lines1 = new List<string>();
            List<string> lines2 = new List<string>();
            foreach (string s in str1.Substring(start1, end1 - start1).Split('\n'))
            {
                string trimmed = s.Trim();
                if (trimmed != "")
                    lines1.Add(trimmed);
            }
            foreach (string s in str2.Substring(start2, end2 - start2).Split('\n'))
            {
                string trimmed = s.Trim();
                if (trimmed != "")
                    lines2.Add(trimmed);
            }
            if (lines1.Count != lines2.Count)
                return false;

            int n = lines1.Count;
            for (int i = 0; i < n; ++i)
                if (lines1[i] != lines2[i])
                    return false;

            return true;
        }

        static char[] s_CommandSpecialChars = { '\\', '"', '\'', '\t', ' ' };

        /// <summary>
        /// Joins args with single spaces, wrapping any argument that holds a special character in
        /// double quotes with its quotes and backslashes escaped; cp and a b give: cp "a b".
        /// </summary>
        public static string ToCommandString(string[] args)
        {
            StringBuilder sb = new StringBuilder();
            foreach (string str in args)
            {
                if (sb.Length > 0)
                    sb.Append(' ');
                if (str.IndexOfAny(s_CommandSpecialChars) >= 0)
                {
                    sb.Append(StringQuote(str));
                }
                else
                {
                    sb.Append(str);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Text made safe to put in XAML: the XML special characters become entities, and a
        /// leading '{' is escaped so it is not read as a markup extension. "a<b" gives "a&lt;b".
        /// </summary>
        public static string MangleForXAML(string str)
        {
            string s = System.Security.SecurityElement.Escape(str);
            return s.StartsWith("{") ? "{}" + s : s;
        }

        public static string StringQuote(string str)
        {
            return StringQuote(str, '"', '\\');
        }

        public static string StringQuote(string str, char quoter)
        {
            return StringQuote(str, quoter, '\\');
        }

        /// <summary>
        /// Wraps str in quoter and puts escaper before each quoter or escaper inside it; with the
        /// defaults, a"b becomes "a\"b". Every other character, tabs and newlines included, is
        /// copied unchanged.
        /// </summary>
        public static string StringQuote(string str, char quoter, char escaper)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(quoter);
            foreach (char ch in str)
            {
                if (ch == quoter || ch == escaper)
                    sb.Append(escaper);
                sb.Append(ch);
            }
            sb.Append(quoter);
            return sb.ToString();
        }

        /// <summary>
        /// The boxed int that the whole of s spells (optional sign, decimal digits), or null when s
        /// is not such a number.
        /// </summary>
        public static object ParseInt(string s)
        {
            int n;
            if (int.TryParse(s, System.Globalization.NumberStyles.AllowLeadingSign,
                             System.Globalization.CultureInfo.InvariantCulture, out n))
                return n;
            return null;
        }

        /// <summary>
        /// Strips the surrounding double quotes and expands escapes only when str has at least two
        /// characters and both starts and ends with a quote; otherwise str comes back unchanged,
        /// backslashes and all.
        /// </summary>
        public static string StringUnquote(string str)
        {
            int l = str.Length;

            if (l < 2)
                return str;
            if (!str.StartsWith("\""))
                return str;
            if (!str.EndsWith("\""))
                return str;

            return ExpandStringEscapes(str.Substring(1, l - 2));
        }

        /// <summary>
        /// Turns backslash pairs back into characters: \f, \t, \r, \n, \\, \' and \" are
        /// recognized, and any other character after a backslash throws.
        /// </summary>
        public static string ExpandStringEscapes(string str)
        {
            StringBuilder sb = new StringBuilder();
            bool escaped = false;
            foreach (char ch in str)
            {
                if (escaped)
                {
                    escaped = false;
                    switch (ch)
                    {
                        case 'f':
                            sb.Append('\f');
                            break;

                        case 't':
                            sb.Append('\t');
                            break;

                        case 'r':
                            sb.Append('\r');
                            break;

                        case 'n':
                            sb.Append('\n');
                            break;

                        case '\\':
                            sb.Append('\\');
                            break;

                        case '\'':
                            sb.Append('\'');
                            break;

                        case '"':
                            sb.Append('"');
                            break;

                        default:
                            throw new Exception(String.Format("Bad char after backslash: {0}", ch));
                    };
                }
                else if (ch.Equals('\\'))
                {
                    escaped = true;
                }
                else
                {
                    sb.Append(ch);
                }
            }
            return sb.ToString();
        }
    }
}
