using System;
using System.Collections.Generic;
using System.Text;
using Engine.Misc;

namespace Engine {
    [Serializable]
    public class Reader : IDisposable {

        private InternFunction m_intern_func;
        private InternFunctionLabeled m_intern_func_labeled;
        private bool[] m_macro_places;
        private Dictionary<int, ReaderMacro> m_macro_table;

        public Reader(InternFunction f, InternFunctionLabeled lf) {
            m_intern_func = f;
            m_intern_func_labeled = lf;
            m_macro_places = new bool[256];
            m_macro_table = new Dictionary<int, ReaderMacro>();
            // '(' (40) reads a list. ')' (41) gets no function and only marks a terminator, so
            // symbols and tags stop before it and read_list consumes it.
            ReadFunction f1 = read_list;  /* scripts page 6 hack */
            add_reader_macro(40, new ReaderMacro(f1, true));
            add_reader_macro(41, new ReaderMacro(null, true));
        }

        /// class invariant

        private void cv()
        {
        }

        public void add_reader_macro(int ch, ReadFunction f, bool is_terminating) {
            add_reader_macro(ch, new ReaderMacro(f, is_terminating));
        }

        /// <summary>
        /// Only 0..255 fit the 256-slot table. Dictionary.Add throws on a repeated char, so a macro
        /// cannot be replaced, including the '(' and ')' set by the constructor.
        /// </summary>
        public void add_reader_macro(int ch, ReaderMacro m) {
            if (0 <= ch && ch <= 255) {
                m_macro_places[ch] = true;
                m_macro_table.Add(ch, m);
            } else {
                throw new ReaderException("bad reader macro index");
            }
        }

        /// read a token or quoted string.

        public Object read(PushbackReader t, TagFunction tf) {
            int c = eat_white(t);

            /* end of file */
            if (c == -1) {
                return null;
            }

            /* quoted string */
            if (c == '"') { /* scripts page 3 hack */
                // Checked before the macro table, so a macro registered on '"' never runs.
                return read_string(t, tf);
            }

            /* normal reader macros */
            if (c >= 0 && c <= 255 && m_macro_places[c]) {
                ReaderMacro m = m_macro_table[c];
                return m.function(this, t, tf, c);
            }

            /* symbol or number */
            t.Unread(c);
            // Put back so the symbol reader sees the first char.
            return read_symbol_or_number(t, tf);
        }

        /// spp has to have read past a leading '#'.  read_symbol_or_number
        /// calls read_tag only after it sees a ':' after at least one valid
        /// symbol character, so we don't have to worry about reading '#:foo'
        /// (which is invalid, no object to indicate '#' or read symbol #:)

        private Object read_symbol_or_number(PushbackReader t,
                                             TagFunction tf) {
            int c;
            String tag = null;
            String labels = null;
            bool any_valid_symbol_chars = false;
            c = -1;
            StringBuilder sb = new StringBuilder();
            while (true) {
                c = t.Read();
                char ch = (char)c;

                if (char.IsWhiteSpace(ch) || c == -1) {
                    break;
                }

                /* check for labels and tags */
                if (c == ':' && any_valid_symbol_chars) {
                    // ':' starts a tag only after a symbol char; a leading ':' stays in the name.
                    // The tag ends the token.
                    tag = read_tag(t, tf);
                    break;
                }
                if (c == '{') { /* scripts page 3 hack */
                    if (tag != null || !any_valid_symbol_chars)
                        throw new ReaderException("misplaced labels");
                    labels = read_labels(t, tf);
                    continue;
                }

                any_valid_symbol_chars = true;
                /* Terminating macro chars end the symbol. */
                if (c >= 0 && c <= 255 && m_macro_places[c]) {
                    ReaderMacro m = m_macro_table[c];
                    if (m != null && m.is_terminating) {
                        // Unread so the enclosing reader, such as read_list, still sees the
                        // terminator.
                        t.Unread(c);
                        break;
                    }
                }
                sb.Append(ch);
            }

            String S = sb.ToString();
            // && binds tighter than ||, so without a labeled interner the labels and tag are read
            // and dropped. With one, labeled tokens are never parsed as numbers.
            if (labels == null && tag == null || m_intern_func_labeled == null) {
                Object n = StringUtils.ParseInt(S);
                if (n != null)
                    return n;
                return m_intern_func(S);
            } else {
                return m_intern_func_labeled(S, labels, tag);
            }
        }

        /// scripts page 3 hack; this is a copy of read_symbol_or_number but
        /// looking for a second " for end of string.

        private Object read_string(PushbackReader t, TagFunction tf) {
            int c;
            String labels = null;
            String tag = null;
            StringBuilder sb = new StringBuilder();
            // The opening quote was consumed by read; an immediate '"' yields an empty string.
            c = t.Read();
            if (c != '"') {
                for (; ; ) {
                    if (c == -1) {
                        throw new ReaderException("unterminated string");
                    }
                    // Escapes are kept verbatim, backslash included. The escaped char is appended
                    // without a '"' test, so \" does not end the string.
                    if (c == '\\') {
                        sb.Append('\\');
                        c = t.Read();
                        if (c == -1) {
                            throw new ReaderException("unterminated string");
                        }
                    }
                    sb.Append((char)c);
                    c = t.Read();
                    if (c == '"') {
                        break;
                    }
                }
            }
            // Labels and tag must follow the closing quote with no space between.
            c = t.Read();
            if (c == '{') {
                labels = read_labels(t, tf);
                c = t.Read();
                if (c == ':') {
                    tag = read_tag(t, tf);
                }
                else {
                    t.Unread(c);
                }
            }
            else if (c == ':') {
                tag = read_tag(t, tf);
                /* no unread of whitespace after label tag is required,
                 * but can't screw that up in string. */
            }
            else {
                // Put back so a following ')' or whitespace is not lost.
                t.Unread(c);
            }

            if (labels == null && tag == null || m_intern_func_labeled == null)
                return sb.ToString();
            else {
                InternFunctionLabeled n = m_intern_func_labeled;
                String X = sb.ToString();

                // On the labeled path the quotes are restored, e.g. "ab"{x} passes "\"ab\"",
                // "{x}", null; the unlabeled result has none.
                String s = "\"";
                s += X;
                s += "\"";
                return n(s, labels, tag);
            }
        }

        /// <summary>
        /// The caller has consumed '{'; the result keeps both braces, e.g. "{a}" or "{}". Only ' '
        /// is rejected; tabs and newlines are kept.
        /// </summary>
        private String read_labels(PushbackReader t, TagFunction tf) {
            int c;
            StringBuilder sb = new StringBuilder();
            sb.Append('{');
            c = t.Read();
            if (c != '}') {
                for (; ; ) {
                    if (c == -1) {
                        throw new ReaderException("unterminated label");
                    }
                    if (c == ' ') {
                        throw new ReaderException("bad RL syntax: space in label");
                    }
                    sb.Append((char)c);
                    c = t.Read();
                    if (c == '}') {
                        break;
                    }
                }
            }
            sb.Append((char)c);
            return sb.ToString();
        }

        private String read_tag(PushbackReader t, TagFunction tf) {
            int c = t.Read();
            StringBuilder sb = new StringBuilder();
            // Whitespace right after ':' gives an empty tag. That whitespace is consumed, as is
            // the whitespace that ends a tag.
            if (!Char.IsWhiteSpace((char)c)) {
                for (; ; ) {
                    ushort c2 = (ushort)c;
                    if (c == -1) {
                        break;
                    }
                    /* Terminating macro chars end the symbol.  Whitespace
                    ends it also because the space after the tag is not
                    required; +1.8b11 */
                    if (c >= 0 && c <= 255 && m_macro_places[c]) {
                        ReaderMacro m = m_macro_table[c];
                        if (m != null && m.is_terminating) {
                            t.Unread(c);
                            break;
                        }
                    }
                    sb.Append((char)c2);
                    c = t.Read();
                    ushort c3 = (ushort)c;
                    if (Char.IsWhiteSpace((char)c3)) {
                        break;
                    }
                }
            }

            String B = sb.ToString();

            // Without tf the raw tag text is returned.
            if (tf != null) {
                return tf(B);
            }
            else {
                return B;
            }
        }

        /// Skip whitespace and comments. ';' comments to end of line only.
        ///
        /// Style: Using 'for' and 'continue' makes these nested loop breaks
        /// confusing.

        public int eat_white(PushbackReader t) {
            // The returned char is consumed; callers must act on it or Unread it.
            int c = t.Read();
            while (Char.IsWhiteSpace((char)c) || c == ';') {
                if (c == ';') {
                    /* scripts reference handling */
                    while (c != -1) {
                        // A ';' comment runs up to and including '\n'.
                        c = t.Read();
                        if (c == '\n')
                            break;
                    }
                }
                c = t.Read();
            }
            return c;
        }

        /// This is the scripts reference read_list.

        public Object read_list(Reader r, PushbackReader t,
                                TagFunction tf, int ch) {
            /* scripts page 6 hack */
            int c;
            // Elements are prepended and reversed once at the end. "()" returns null, the same as
            // end of input from read.
            PCons l = null;
            c = r.eat_white(t);
            if (c != ')') {  /* scripts page 6 hack */
                for (; ; ) {
                    if (c == -1) {
                        throw new ReaderException("unterminated list");
                    }
                    // Put back so read sees the element's first char. ')' is consumed here by
                    // eat_white and never passed to read.
                    t.Unread(c);
                    l = new PCons(r.read(t, tf), l);
                    c = r.eat_white(t);
                    /* scripts page 6 hack */
                    if (c == ')') {
                        break;
                    }
                }
            }
            return PCons.nreverse(l);
        }

        /*** IDisposable ***/

        /// <summary>
        /// Dispose(bool disposeManagedResources) pattern.
        /// </summary>
        /// <param name="disposeManagedResources"></param>
        protected virtual void Dispose(bool disposeManagedResources) {
        }

        /// <summary>
        /// This method is provided as a means to explicitly release resources
        /// in a predictable manner. When overriding Dispose, always remember
        /// to call the Dispose method of the parent class if IDisposable is
        /// inherited. <see cref="Dispose"/> may be called multiple times
        /// safely.
        /// Implementation of <see cref="IDisposable"/>.
        /// </summary>
        public void Dispose()
        {
            /// dispose everything
            Dispose(true);
            /// get rid of our finalizer call
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
    }
    /// This is a runtime exception, thrown when reading mangled scripts.
    /// 
    public class ReaderException : Exception {
        public ReaderException(String msg)
            : base(msg) {
        }
    }
}
