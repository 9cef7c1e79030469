/*
 * Wraps a .NET string as an automation value. XML output is a space-preserving str element, and RL
 * output is a quoted string with quotes and backslashes escaped.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;

using Mcd = Lorrevex;

namespace Mathcad.Automation
{
    public class StringValue : Value, IStringValue
    {
        /// <summary>
        /// The parameterless constructor starts from an empty string and passes no runtime options.
        /// </summary>
        public StringValue() : base("") { }
        public StringValue(string s) : base(s, Mcd.RuntimeOptions.SaveThreadOptions()) { }
        public StringValue(string s, Mcd.RuntimeOptions o) : base(s, o) { }

        public string String
        {
            get { return core as string; }
        }

        internal override void WriteValueXml(System.Xml.XmlWriter xml, UnitAction action, double scaleFactor)
        {
            Mathcad.Automation.Value.WriteMathElementStart(xml, "str");
            Mathcad.Automation.Value.WriteXmlAttribute(xml, "space", "preserve");
            xml.WriteString(String);
            xml.WriteEndElement();
        }

        internal override void WriteValueRL(TextWriter rl, UnitAction action)
        {
            // For the text a"b\c this writes (string "a\"b\\c").
            rl.Write("(string \"{0}\")", Escaped(this.Value));
        }

        /// <summary>
        /// Only double quotes and backslashes get a preceding backslash; every other character,
        /// newlines included, is copied as is. The input must not be null, since its Length is read
        /// first.
        /// </summary>
        private static string Escaped(string str)
        {
            StringBuilder builder = new StringBuilder(str.Length);
            foreach (char ch in str)
            {
                if (ch == '"' || ch == '\\')
                {
                    builder.Append('\\');
                }
                builder.Append(ch);
            }
            return builder.ToString();
        }

        #region implement IStringValue

        public string Value
        {
            get { return String; }
            // The setter stores the new text directly as the core.
            set { core = value; }
        }

        public override string Type
        {
            get { return "String"; }
        }

        public override string AsString
        {
            get { return core.ToString(); }
        }
        
        #endregion        
    }
}
