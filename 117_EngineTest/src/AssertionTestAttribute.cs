/*
 * Attribute that stores a test name and a documentation string from its constructor and returns
 * each one unchanged through a read-only property.
 */
using System;

namespace Engine.Test
{
    public class AssertionTestAttribute : Attribute
    {
        string m_TestName;
        string m_Documentation;

        public AssertionTestAttribute(string test_name, string documentation)
        {
            m_TestName = test_name;
            m_Documentation = documentation;
        }

        public string Name
        {
            get { return m_TestName; }
        }

        public string Documentation
        {
            get { return m_Documentation; }
        }
    }
}
