/*
 * Builds numbered HTML footnotes: each visible footnote takes the next number from a shared static
 * counter, which sets its asterisk symbol, bookmark name, link and definition markup. Every
 * instance is stored by key in a static table read by LookupFootnote.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Engine.Test
{
    class Footnote
    {
        public Footnote(string key, string text) : this(key, true, text) { }
        public Footnote(string key, bool visible, string text)
        {
            // Hidden footnotes don't advance the counter and get number 0, so they share one
            // bookmark name and an empty symbol.
            m_Number = visible ? ++s_FootnoteCount : 0;
            m_Bookmark = String.Format("bookmark{0}", m_Number);
            m_Symbol = SuggestSymbol(m_Number);
            m_Ref = String.Format("<a href=\"#{0}\">{1}</a>", m_Bookmark, m_Symbol); 
            m_Text = text;
            m_Def = String.Format("<a name=\"{0}\">{1}</a> {2}", m_Bookmark, m_Symbol, m_Text);
            m_Visible = visible;
            // Dictionary.Add throws on a duplicate key, so each key can be constructed only once.
            s_Footnotes.Add(key, this);
        }

        public static Footnote LookupFootnote(string key)
        {
            return s_Footnotes.ContainsKey(key) ? s_Footnotes[key] : null;
        }

        public string Bookmark { get { return m_Bookmark; } }
        public string Symbol { get { return m_Symbol; } }
        /// <summary>
        /// Hidden footnotes render nothing for link or definition.
        /// </summary>
        public string Ref { get { return (!m_Visible) ? "" : m_Ref; } }
        public string Def { get { return (!m_Visible) ? "" : m_Def; } }
        public bool Visible { get { return m_Visible; } }

        /// <summary>
        /// Returns n asterisks, so the third visible footnote gets "***"; zero or negative n yields
        /// an empty string.
        /// </summary>
        public static string SuggestSymbol(int n)
        {
            if (n == 0)
                return "";
            var sb = new StringBuilder();
            for (int i = 0; i < n; i++)
            {
                sb.Append('*');
            }
            return sb.ToString();
        }

        private int m_Number;
        private string m_Bookmark, m_Symbol, m_Ref, m_Text, m_Def;
        private bool m_Visible = true;

        private static int s_FootnoteCount = 0;

        private static Dictionary<string, Footnote> s_Footnotes = new Dictionary<string, Footnote>();
    }
}
