/*
 * Attribute that stores a component name, a Type and a documentation string from its constructor
 * and exposes each through a read-only property; the Type is kept as given, with no check or use
 * here.
 */
using System;

namespace Engine.Test
{
    public class TestComponentAttribute : Attribute
    {
        string m_ComponentName;
        System.Type m_Type;
        string m_Documentation;

        public TestComponentAttribute(string component_name, Type type, string documentation)
        {
            m_ComponentName = component_name;
            m_Type = type;
            m_Documentation = documentation;
        }

        public string Name
        {
            get { return m_ComponentName; }
        }

        public Type Type
        {
            get { return m_Type; }
        }

        public string Documentation
        {
            get { return m_Documentation; }
        }
    }
}
