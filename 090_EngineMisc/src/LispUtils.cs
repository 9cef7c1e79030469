/*
 * Scans Lisp-style text by character offsets, finding where each expression starts and ends
 * without building a tree, and can re-indent a single expression as text. findExpressionStart
 * skips whitespace and ';' comments. skipExpression then hands a list to skipList, which counts
 * parentheses while stepping over escapes, strings and comments, and hands anything else to
 * skipAtom. scanExpression pairs those steps into a start/end result, and the scanExpressions,
 * scanExpressionLine and partitionExpressionLine routines repeat it to cut a whole string, or the
 * expressions on one line, into pieces. LinePartition keeps such pieces as offsets into the line,
 * and PrettyStringWorker reuses the same scanners recursively for layout. badSyntax prints context
 * and throws, so a malformed start ends a scan with an exception rather than a false result.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Engine.Misc
{
    public class LispUtils
    {
        /// <summary>
        /// Writes the message, offset, line number and text of that line to the console, then
        /// always throws, so no caller ever continues past a call to it.
        /// </summary>
        public static void badSyntax(string msg, string str, int pos)
        {
            string line;
            int lnum = FileUtils.ComputeLineNumber(str, pos, out line);
            Console.WriteLine("Bad syntax ({0}) @ pos={1} line={2}\n Context (line {2}): {3}",
                              msg, pos, lnum, line);
            throw new Exception("bad_syntax");
        }

        /// <summary>
        /// Process-wide switch for Dbg tracing; SelfTest's -d flag flips it, and the new value
        /// stays for every later call in the process.
        /// </summary>
        static bool s_Debug = false;

        /// <summary>
        /// Tracing only; it writes nothing unless s_Debug is set.
        /// </summary>
        static private void Dbg(string str)
        {
            if (s_Debug)
                Console.WriteLine(str);
        }

        /// <summary>
        /// Default whitespace set; the horizontal and vertical sets below split it so that line
        /// scanning can treat a line break as a stop rather than as a gap.
        /// </summary>
        static string s_LispWhitepaceChars = " \t\f\n\r";
        static string s_LispHorizontalWhitespaceChars = " \t";
        static string s_LispVerticalWhitespaceChars = "\f\n\r";
        /// <summary>
        /// Characters that end an atom: any whitespace, either parenthesis, the string quote or the
        /// comment start.
        /// </summary>
        static string s_LispBreakChars = " \t\f\n\r()\";";
        static char s_EscapeChar = '\\';
        static char s_OpenParen = '(';
        static char s_CloseParen = ')';
        static char s_StringQuote = '"';
        static char s_CommentChar = ';';

        /// <summary>
        /// Characters that end the head word in IdentifierName, so a head carrying one of them
        /// still matches the keyword before it.
        /// </summary>
        static char[] s_SymbolSeps = "{:".ToCharArray();
        /// <summary>
        /// Head words after which the pretty printer keeps only the next item on the head's line.
        /// </summary>
        static string[] s_Definers = "define|global|define-eval|lambda".Split('|');

        /// <summary>
        /// On success startPos moves to the first character of the next expression and endPos to
        /// the index just past it, so Substring(startPos, endPos - startPos) is the expression
        /// text. On failure startPos keeps its value and endPos equals it. For "  (a b) c" from 0
        /// the result is startPos 2 and endPos 7.
        /// </summary>
        public static bool scanExpression(string str, ref int startPos, out int endPos)
        {
            // Works on a copy so the caller's start is untouched if either step fails.
            int sp = startPos;
            endPos = startPos;
            if (!findExpressionStart(str, ref sp))
                return false;

            int ep = sp;
            if (!skipExpression(str, ref ep))
                return false;

            startPos = sp;
            endPos = ep;
            return true;
        }

        // Skip forward in str past the first complete expression.
        // Update the position reference accordingly.
        public static bool skipExpression(string str, ref int startPos)
        {
            Dbg("str=" + str + " startPos=" + startPos);

            if (!findExpressionStart(str, ref startPos))
            {
                Dbg("skipExpression found no start.");
                return false;
            }

            // The first non-blank character picks the scanner: '(' starts a list, and everything
            // else, a string quote included, is an atom. A stray ')' goes to skipAtom, which
            // throws.
            if (str[startPos] == s_OpenParen)
                return skipList(str, ref startPos);
            else
                return skipAtom(str, ref startPos);
        }

        /* internal */
        public static bool skipList(string str, ref int startPos)
        {
            // Find the next complete list not including its
            // open completely.
            bool isEscaped = false;
            // On success startPos moves just past the ')' matching the '(' at the first non-blank
            // character; on failure it is left unchanged. For "(a (b) c)" from 0 the depth becomes
            // 1, rises to 2 at index 3, falls to 1 at index 5 and to 0 at index 8, giving startPos
            // 9.
            int pos = startPos;
            int level = 0;

            Dbg("skipList entered, level=0, pos=" + startPos);

            if (!findExpressionStart(str, ref pos))
            {
                Dbg("skipList found no start.");
                return false;
            }

            // Could happen if user calls directly?
            if (str[pos] != s_OpenParen)
            {
                Dbg("str=" + str + " pos=" + pos + " ch=" + str[pos]);
                badSyntax("missing open paren at start of skipList", str, pos);
            }

            ++level;
            // pos now sits just after the opening paren with depth 1.
            ++pos;

            while (pos < str.Length)
            {
                char ch = str[pos];
                Dbg("pos=" + pos + " ch=" + ch + " level=" + level);

                // The character after a backslash is taken literally, so an escaped paren, quote
                // or ';' leaves the depth alone.
                if (isEscaped)
                {
                    isEscaped = false;
                    ++pos;
                    continue;
                }

                if (ch == s_EscapeChar)
                {
                    isEscaped = true;
                    ++pos;
                    continue;
                }

                // A comment runs to the end of its line; skipLine leaves pos just past the
                // newline, and a comment with no newline before the end means the list never
                // closes.
                if (ch == s_CommentChar)
                {
                    if (!skipLine(str, ref pos))
                        break;

                    Dbg("stringList skipped comment; pos=" + pos + " str[pos]=" + (pos < str.Length ? str[pos].ToString() : "eof") +
                        " level=" + level);
                    continue;
                }

                // Parens inside a string literal are not counted; skipString leaves pos just past
                // the closing quote, and an unterminated string fails the whole list.
                if (ch == s_StringQuote)
                {
                    if (!skipString(str, ref pos))
                        break;

                    Dbg("stringList skipped string; pos=" + pos + " str[pos]=" + (pos < str.Length ? str[pos].ToString() : "eof") +
                        " level=" + level);
                    continue;
                }

                if (ch == s_OpenParen)
                    ++level;
                else if (ch == s_CloseParen)
                {
                    --level;
                    // Depth zero means the partner of the opening paren was found.
                    if (level == 0)
                    {
                        startPos = pos + 1;
                        Dbg("Leaving skipList @ " + startPos);
                        return true;
                    }
                }
                ++pos;
            }
            // Running out of text before the depth returns to zero fails, leaving startPos
            // unchanged.
            Dbg("Leaving failing skipList @ " + pos + "/" + str.Length);
            return false;
        }

        /// <summary>
        /// Moves startPos past one atom: a whole string literal when it starts with a quote,
        /// otherwise a run of characters up to the first unescaped break character. Returns false
        /// with startPos unchanged when only blanks remain, when a string is unterminated, or when
        /// the text ends right after a backslash. For "foo) x" from 0, startPos becomes 3, on the
        /// ')'.
        /// </summary>
        public static bool skipAtom(string str, ref int startPos)
        {
            bool isEscaped = false;
            int pos = startPos;

            Dbg("skipAtom entered, pos=" + startPos);

            if (!findExpressionStart(str, ref pos))
            {
                Dbg("skipAtom found no start.");
                return false;
            }

            if (str[pos] == s_StringQuote)
            {
                if (!skipString(str, ref pos))
                    return false;

                startPos = pos;
                Dbg("Leaving skipAtom after string @ " + startPos);
                return true;
            }

            // An atom cannot begin with a break character; reaching here with one, such as a stray
            // ')', throws through badSyntax.
            if (s_LispBreakChars.IndexOf(str[pos]) != -1)
            {
                Dbg("str=" + str + " pos=" + pos + " ch=" + str[pos]);
                badSyntax("skipAtom found no start of atom", str, pos);
            }

            while (pos < str.Length)
            {
                char ch = str[pos];

                // An escaped character always belongs to the atom, so a\ b with a backslash before
                // the space is one atom of four characters.
                if (isEscaped)
                {
                    isEscaped = false;
                }
                else if (ch == s_EscapeChar)
                {
                    isEscaped = true;
                }
                else if (s_LispBreakChars.IndexOf(ch) != -1)
                {
                    startPos = pos;
                    Dbg("Leaving skipAtom @ " + startPos);
                    return true;
                }

                ++pos;
            }

            // The end of the text also ends the atom, provided at least one character was consumed
            // and the last one was not a lone backslash.
            if (!isEscaped && pos != startPos)
            {
                Dbg("Leaving skipAtom @ eof=" + startPos);
                startPos = pos;
                return true;
            }

            Dbg("Leaving failing skipAtom @ " + pos);
            return false;
        }

        // Position the input to point at the first char of
        // something that is not whitespace

        public static bool findExpressionStart(string str, ref int startPos)
        {
            // Uses the full whitespace set, so line breaks are skipped like spaces.
            return findExpressionStart(str, ref startPos, s_LispWhitepaceChars);
        }

        /// <summary>
        /// Moves startPos to the first character that is neither in whitespace nor inside a ';'
        /// comment, and returns true. A character that is Lisp whitespace but not in the given set
        /// acts as a barrier: startPos is set to it and false is returned, which lets line scanning
        /// pass only spaces and tabs and stop at a newline. When the text runs out, false is
        /// returned and startPos is left unchanged.
        /// </summary>
        public static bool findExpressionStart(string str, ref int startPos, string whitespace)
        {
            int pos;
            for (pos = startPos; pos < str.Length; ++pos)
            {
                char ch = str[pos];

                // A comment is skipped together with its newline before the whitespace test runs,
                // so that newline never acts as a barrier; the decrement undoes the loop's
                // increment so pos lands on the character after the newline.
                if (ch == s_CommentChar)
                {
                    if (!skipLine(str, ref pos))
                        break;
                    --pos;
                    continue;
                }

                int wspos = whitespace.IndexOf(ch);

                Dbg("ch=" + ch + " wspos=" + wspos);

                if (wspos == -1)
                {
                    wspos = s_LispWhitepaceChars.IndexOf(ch);
                    if (wspos == -1)
                    {
                        startPos = pos;
                        Dbg("findExpressionStart succeeded @ " + pos);
                        return true;
                    }
                    else
                    {
                        startPos = pos;
                        Dbg("findExpressionStart whitespace barrier @ " + pos);
                        return false;
                    }
                }
            }

            Dbg("findExpressionStart failing");
            return false;
        }

        // position the input to be just past the first newline found.

        public static bool skipLine(string str, ref int startPos)
        {
            // Returns true with startPos just past the first '\n' at or after it; without one,
            // startPos moves to the end of the text and false is returned. Only '\n' counts, so a
            // lone '\r' does not end a line.
            int pos = startPos;
            while (pos < str.Length)
            {
                if (str[pos] == '\n')
                {
                    startPos = pos + 1;
                    return true;
                }
                ++pos;
            }
            startPos = pos;
            return false;
        }

        /// <summary>
        /// Requires str[startPos] to be the opening quote (badSyntax throws otherwise) and on
        /// success moves startPos just past the closing quote. A backslash skips the next
        /// character, so for "a\"b", quotes included, from 0 the escaped quote at index 3 is passed
        /// over and startPos becomes 6. An unterminated string returns false with startPos
        /// unchanged.
        /// </summary>
        public static bool skipString(string str, ref int startPos)
        {
            Dbg("skipString entered @" + startPos);
            int pos = startPos + 1; // Start past quote
            char quoteChar = str[startPos];

            if (quoteChar != s_StringQuote)
                badSyntax("missing string quote in skipString", str, startPos);

            while (pos < str.Length)
            {
                char ch = str[pos];
                if (ch == s_EscapeChar)
                    ++pos;
                else if (ch == s_StringQuote)
                {
                    startPos = pos + 1;
                    Dbg("skipString accepting position " + startPos);
                    return true;
                }
                ++pos;
            }

            Dbg("skipString failing @ " + pos);
            return false;
        }

        /// <summary>
        /// Starts at offset 0 and drops the updated cursor, so only the group from the first line
        /// that has an expression is returned.
        /// </summary>
        public static Queue<string> scanExpressionLine(string s)
        {
            int cursor = 0;
            return scanExpressionLine(s, ref cursor);
        }

        /// <summary>
        /// Returns the expressions that follow the first one found from cursor on the same line, as
        /// substrings in order, or null when only blanks and comments remain. Between items only
        /// spaces and tabs are skipped, so a line break ends the group; cursor is then set just
        /// past the last item, and the next call skips the break. For "a b\nc" from 0, the first
        /// call yields a and b with cursor 3, the second yields c, and the third returns null. A
        /// comment after an item is skipped with its newline, so the next line's items join that
        /// group.
        /// </summary>
        public static Queue<string> scanExpressionLine(string s, ref int cursor)
        {
            Queue<string> result = new Queue<string>();

            int p = cursor;
            int q = cursor;
            if (!findExpressionStart(s, ref p))
                return null;
            while (true)
            {
                q = p;
                if (s_LispVerticalWhitespaceChars.IndexOf(s[p]) >= 0)
                {
                    skipLine(s, ref p);
                    break;
                }
                else if (scanExpression(s, ref p, out q))
                {
                    result.Enqueue(s.Substring(p, q - p));
                    p = q;
                }
                else
                {
                    // Reached when a list or string is left open; badSyntax throws, so the caller
                    // gets an exception rather than a partial queue.
                    badSyntax("ill-formed expression", s, p);
                }
                if (!findExpressionStart(s, ref p, s_LispHorizontalWhitespaceChars))
                    break;
            }
            cursor = q;

            return result;
        }

        /// <summary>
        /// Same scan as partitionExpressionLine, returned as the segment texts; null when nothing
        /// remains.
        /// </summary>
        public static Queue<string> scanExpressionLine(string s, ref int cursor, bool permitXML)
        {
            LinePartition partition = partitionExpressionLine(s, ref cursor, permitXML);
            return partition?.Segments();
        }

        /// <summary>
        /// Works like scanExpressionLine but records each item as a start/end offset pair in a
        /// LinePartition over s, and an item that begins with '&lt;' is measured by
        /// XmlUtils.ScanElement instead of the Lisp scanner. Returns null when only blanks and
        /// comments remain after cursor, throws through badSyntax on a malformed item, and leaves
        /// cursor at the end of the last recorded segment.
        /// </summary>
        public static LinePartition partitionExpressionLine(string s, ref int cursor, bool permitXML)
        {
            LinePartition result = new LinePartition(s);
            int p = cursor;
            int q = cursor;

            Dbg($"* Looking at {(p < s.Length ? s[p].ToString() : "eof")}");

            if (!findExpressionStart(s, ref p))
                return null;

            Dbg($"** Looking at {s[p]}");

            // Only spaces and tabs may separate items, so the loop stops at a line break and the
            // partition covers one line.
            while (findExpressionStart(s, ref p, s_LispHorizontalWhitespaceChars))
            {
                Dbg($"*** Looking at {s[p]}");

                q = p;
                if (s_LispVerticalWhitespaceChars.IndexOf(s[p]) >= 0)
                {
                    skipLine(s, ref p);
                    q = p;
                    break;
                }
                else if (s[p] == '<')
                {
                    Dbg("Saw <");
                    // On success the span from p to q becomes a segment; on failure badSyntax
                    // throws.
                    if (XmlUtils.ScanElement(s, ref p, out q))
                    {
                        result.PutSegment(p, q);
                        p = q;
                    }
                    else
                    {
                        badSyntax("ill-formed xml", s, p);
                    }
                }
                else if (scanExpression(s, ref p, out q))
                {
                    result.PutSegment(p, q);
                    p = q;
                }
                else
                {
                    badSyntax("ill-formed expression", s, p);
                }
            }
            cursor = q;

            return result;
        }

        public static Queue<string> scanExpressions(string s)
        {
            return scanExpressions(s, 0);
        }

        /// <summary>
        /// Collects every top-level expression from startPos to the end as substrings in order; for
        /// "(a) b" the queue holds "(a)" then "b". It stops quietly where scanExpression first
        /// fails, such as at an unclosed list, so that trailing text is left out; a stray ')'
        /// throws from skipAtom instead.
        /// </summary>
        public static Queue<string> scanExpressions(string s, int startPos)
        {
            Queue<string> result = new Queue<string>();
            int p = startPos;
            int q = startPos;

            while (true)
            {
                bool haveExpression = scanExpression(s, ref p, out q);
                Dbg(haveExpression ? "scanExpressions found expression" : "scanExpressions found no expression");
                if (!haveExpression)
                    break;
                Dbg("s=" + s);
                Dbg("i=" + p);
                Dbg("e=" + q);

                result.Enqueue(s.Substring(p, q - p));
                p = q;
            }

            return result;
        }

        static void PrettyPrint(string exp)
        {
            Console.WriteLine(PrettyString(exp));
        }

        public static string PrettyString(string exp)
        {
            return PrettyStringTop(exp, 0);
        }

        /// <summary>
        /// Lays out exp, which must hold exactly one expression, and returns the text;
        /// target_indentation is the base column that line breaks inside it build on. A second
        /// expression, an extra ')' or an unclosed list throws.
        /// </summary>
        public static string PrettyStringTop(string exp, int target_indentation)
        {
            TextWriter writer = new StringWriter();
            int spos = 0;
            int epos = exp.Length;
            PrettyStringWorker(exp, true, ref spos, ref epos, target_indentation, writer);
            return writer.ToString();
        }

        /// <summary>
        /// Exact, case-sensitive match against s_Definers.
        /// </summary>
        public static bool IsDefinerName(string op_name)
        {
            foreach (var elt in s_Definers)
                if (op_name == elt)
                    return true;
            return false;
        }

        /// <summary>
        /// Returns the part of op_name before the first '{' or ':', or all of it when neither
        /// occurs; "define:x" gives "define".
        /// </summary>
        public static string IdentifierName(string op_name)
        {
            int sep = op_name.IndexOfAny(s_SymbolSeps);
            return sep < 0 ? op_name : op_name.Substring(0, sep);
        }

        /// <summary>
        /// Writes the items of one list level, or the single top-level expression, from spos up to
        /// a ')' or the end, recursing into nested lists with indent + 1. A nested call returns
        /// with spos on its list's ')', which the caller checks and consumes. Items share a line,
        /// separated by spaces, until prefer_spanning is set; after that each later item starts a
        /// new line at indent. nice_width counts how many more items may share the first line and
        /// drops by one per item.
        /// </summary>
        static void PrettyStringWorker(string exp, bool top, ref int spos, ref int epos, int indent, TextWriter writer)
        {
            int subexps = 0;
            int nice_width = Int32.MaxValue;
            // Prefer spanning if element is too long for available space, or if it's
            // the second operand of a define.
            bool prefer_spanning = false;

            while (findExpressionStart(exp, ref spos))
            {
                // At the top level a second expression is an error.
                if (subexps > 0 & top)
                    throw new Exception("More than one expression");
                int npos = spos;
                // A ')' ends this level; spos stays on it for the caller.
                if (exp[spos] == s_CloseParen)
                {
                    if (top)
                        throw new Exception("Extra close paren at top level.");
                    return; // Leaving a recursion
                }
                if (exp[spos] == s_CommentChar)
                {
                    throw new Exception("Pretty printer doesn't handle comments.");
                }

                // Otherwise, get expression and print.
                if (!scanExpression(exp, ref spos, out npos))
                {
                    throw new Exception("Incomplete expression.");
                }

                // The separator depends on what was decided while writing the previous item.
                if (prefer_spanning)
                    IndentTo(indent, writer);
                else if (subexps > 0)
                    writer.Write(" ");

                bool is_expr = exp[spos] == s_OpenParen;

                // A list in head position puts every later item of this list on its own line.
                if (is_expr && subexps == 0)
                {
                    prefer_spanning = true;
                }

                // The decrement comes before the head-word rules below, which may reset
                // nice_width, so the count they set applies from the next item on.
                --nice_width;

                if (nice_width <= 0)
                {
                    prefer_spanning = true;
                }

                if (is_expr)
                {
                    // Otherwise, recurse.
                    writer.Write(s_OpenParen);
                    ++spos;
                    PrettyStringWorker(exp, false, ref spos, ref epos, indent + 1, writer);

                    // scanExpression already found this list complete, so the nested call stops on
                    // its ')'.
                    if (exp[spos] != s_CloseParen)
                        throw new Exception("Missing close paren");
                    ++spos;
                    writer.Write(s_CloseParen);
                }
                else
                {
                    // Have a symbol or an atom; just output it
                    string atom = exp.Substring(spos, npos - spos);
                    string intro_word = IdentifierName(atom);

                    // Identify leading keywords that suggest multiline expression structure
                    if (subexps == 0)
                    {
                        // A definer keeps one more item on the head's line: with indent 0,
                        // "(define x 1)" becomes "(define x" and then "1" on a new line indented
                        // two spaces. progn puts every later item on its own line, op_matrix keeps
                        // two items beside the head, and a head longer than 8 characters spans
                        // with three more columns of indent.
                        if (IsDefinerName(intro_word))
                        {
                            nice_width = 1; // Just the second item.
                            ++indent;
                        }
                        else if (intro_word == "progn")
                        {
                            prefer_spanning = true;
                            ++indent;
                        }
                        else if (intro_word == "op_matrix")
                        {
                            nice_width = 2; // Just the descriptor and return declaration
                            ++indent;
                        }
                        else if (atom.Length > 8)
                        {
                            prefer_spanning = true;
                            indent += 3;
                        }
                        else
                        {
                            // Any other short head keeps one item beside it and indents later
                            // lines one past the head's end, so "(f a b)" becomes "(f a" with "b"
                            // on the next line at column 3, under "a".
                            nice_width = 1;
                            indent += atom.Length + 1;
                        }
                    }

                    writer.Write("{0}", atom);
                }
                // Moves past the whole item; for a list this is the same position as just past its
                // ')'.
                spos = npos;
                ++subexps;
            }
        }

        /// <summary>
        /// Starts a new line padded with n spaces; n counts columns, not indent levels.
        /// </summary>
        public static void IndentTo(int n, TextWriter writer)
        {
            writer.Write("\n");
            for (int i = 0; i < n; i++)
                writer.Write(" ");
        }

        /// <summary>
        // Generates output for debugging and human consumption.
        // Produces no side effects on its input.
        /// </summary>
        /// <param name="args">Command line arguments</param>
        /// <returns>Error messages</returns>
        public static string SelfTest(String[] args)
        {
            // Flags toggle and affect only the arguments after them: -o prints each group from
            // scanExpressionLine until it returns null, -pp pretty-prints, and otherwise
            // scanExpressions lists every expression; -o wins when both are on. Each other
            // argument goes through FileUtils.ExpandUnicode first, and any exception is printed
            // before moving to the next argument. The result is "Done." when -o or -pp is on at
            // the end and the empty string otherwise.
            bool opt_once = false;
            bool opt_pp = false;
            foreach (string arg in args)
            {
                if (arg.Equals("--selftest"))
                {
                    // Ignore, it's a phony arg to get self test run.
                }
                else if (arg.Equals("-o"))
                {
                    opt_once = !opt_once;
                }
                else if (arg.Equals("-d"))
                {
                    // s_Debug is static, so tracing stays switched for later callers in the same
                    // process.
                    s_Debug = !s_Debug;
                }
                else if (arg.Equals("-pp"))
                {
                    opt_pp = !opt_pp;
                }
                else
                {
                    Console.WriteLine("arg=" + arg);
                    try
                    {
                        string s = FileUtils.ExpandUnicode(arg);
                        if (opt_once)
                        {
                            int cursor = 0;
                            while (true)
                            {
                                Queue<string> exps = scanExpressionLine(s, ref cursor);
                                if (exps == null)
                                    break;
                                foreach (string exp in exps)
                                    Console.WriteLine(" exp=" + exp);
                                Console.WriteLine("--------------------");
                            }
                        }
                        else if (opt_pp)
                        {
                            PrettyPrint(s);
                        }
                        else
                        {
                            Queue<string> exps = scanExpressions(s);
                            foreach (string exp in exps)
                                Console.WriteLine(" exp=" + exp);
                        }
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine("Error: " + e);
                    }
                }
            }
            return (opt_once || opt_pp) ? "Done." : "";
        }

        // Used to record and restore segmentation of line into expressions.
        public class LinePartition
        {
            /// <summary>
            /// Keeps the line and, in PutSegment order, half-open [start, end) offset pairs into
            /// it; text is cut out only when a segment is read.
            /// </summary>
            public LinePartition(string line)
            {
                m_Line = line;
            }
            public string Line { get { return m_Line; } }
            private string m_Line;
            /// <summary>
            /// Queue order is segment order; TakeSegment removes from the front, so the indexes
            /// given to SegmentsFrom and JoinedTextFrom count only the segments still held.
            /// </summary>
            private Queue<Pair<int, int>> m_Locs = new Queue<Pair<int, int>>();
            public int Count { get { return m_Locs.Count; } }

            // Save source offsets:
            public void PutSegment(int startPos, int endPos)
            {
                m_Locs.Enqueue(new Pair<int, int>(startPos, endPos));
            }

            // Get string and keep it in segments
            public string PeekSegment()
            {
                // Queue.Peek and Queue.Dequeue throw InvalidOperationException when no segment is
                // held, so check Count first.
                Pair<int, int> pair = m_Locs.Peek();
                int startPos = pair.First;
                int endPos = pair.Second;
                return m_Line.Substring(startPos, endPos - startPos);
            }

            // Get string and delete from segments
            public string TakeSegment()
            {
                Pair<int, int> pair = m_Locs.Dequeue();
                int startPos = pair.First;
                int endPos = pair.Second;
                return m_Line.Substring(startPos, endPos - startPos);
            }

            // Unpartition:
            public Queue<string> Segments()
            {
                return SegmentsFrom(0);
            }

            // Unpartition:
            public Queue<string> SegmentsFrom(int n)
            {
                // Returns the texts of segments n and later without removing any; n of zero or
                // less gives all of them, and n at or past Count gives an empty queue.
                Queue<string> result = new Queue<string>();
                int i = 0;
                foreach (var seg in m_Locs)
                {
                    if (i >= n)
                    {
                        int startPos = seg.First;
                        int endPos = seg.Second;
                        result.Enqueue(m_Line.Substring(startPos, endPos - startPos));
                    }
                    ++i;
                }
                return result;
            }

            // Unpartition:
            public string JoinedText()
            {
                return JoinedTextFrom(0);
            }

            // Unpartition:
            public string JoinedTextFrom(int n)
            {
                // Returns one substring from the start of segment n to the end of the last
                // segment, so the spacing and any text between segments is kept. For the line "a
                // (b c) d" with segments (0,1), (3,8) and (9,10), n = 1 gives "(b c) d".
                int startPos = m_Line.Length;
                int endPos = m_Line.Length;

                // Return empty string if n is too large
                if (n >= m_Locs.Count)
                    return "";

                // Just get everything if n is negative
                if (n < 0)
                    n = 0;
                // i is pre-incremented, so the first segment has index 0.
                int i = -1;
                foreach (var seg in m_Locs)
                {
                    if (++i == n)
                    {
                        startPos = seg.First;
                    }
                    endPos = seg.Second;
                }

                return m_Line.Substring(startPos, endPos - startPos);
            }
        };
    }
}
