/*
 * Wraps a .NET string as an automation value. In XML it is an ml:str element with whitespace
 * preserved, and in RL it is a quoted, escaped string literal.
 */
using System;
using System.IO;
using System.Xml;
using System.Text;
using Mcd = MathcadEngineInternal;

namespace MathcadConverter.Automation
{
    public class StringValue : Value, IStringValue, IValue
    {
        public StringValue() : base ("") {}
        public StringValue(string s) : base(s) {}
        public StringValue(string s, Mcd.Type type) : base(s, type) {}

        public string String
        {
            // Null when core holds something other than a string.
            get { return core as string; }
        }

        internal override void WriteXml(XmlTextWriter xml)
        {
            xml.WriteStartElement("ml:str");
            xml.WriteAttributeString("xml:space", "preserve");
            xml.WriteString(String);
            xml.WriteEndElement();
        }

        // String as RL: "\"blah\\blah\"" where special characters must be quoted...
        internal override void WriteRL(TextWriter rl)
        {
            // Example: the text a"b\c is written as (string "a\"b\\c").
            rl.Write("(string \"{0}\")", Escaped(Value));
        }

        private static string Escaped(string str)
        {
            StringBuilder b = new StringBuilder(str.Length);
            foreach (char c in str)
            {
                // Only double quotes and backslashes are escaped; every other character, newlines
                // included, passes through unchanged.
                if (c == '\"' || c == '\\')
                    b.Append('\\');
                b.Append(c);
            }
            return b.ToString();
        }


        public string Value
        {
            get { return String; }
            set { core = value; }
        }

        public override string Type { get { return "String"; } }
        public override string AsString
        { get { return core.ToString(); } }
    }
}
