/*
 * Attribute that stores a command name and a documentation string from its constructor and returns
 * each one unchanged through a read-only property.
 */
using System;

namespace Engine.Test
{
    public class HandlerForAttribute : Attribute
    {
        string m_CommandName;
        string m_Documentation;

        public HandlerForAttribute(string command_name, string documentation)
        {
            m_CommandName = command_name;
            m_Documentation = documentation;
        }

        public string CommandName
        {
            get { return m_CommandName; }
        }

        public string Documentation
        {
            get { return m_Documentation; }
        }
    }
}
