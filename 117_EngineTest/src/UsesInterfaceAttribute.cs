/*
 * Attribute that pairs a command name with a list of interface references parsed from one
 * comma-separated string.
 */
using System;
using System.Collections.Generic;

namespace Engine.Test
{
    public class UsesInterfaceAttribute : Attribute
    {
        string m_CommandName;
        List<string> m_InterfaceCrossRefs;

        public UsesInterfaceAttribute(string command_name, string interface_info)
        {
            m_CommandName = command_name;

            m_InterfaceCrossRefs = new List<string>();

            // Each comma-separated piece is trimmed and kept, so "A, B " gives A and B, an empty
            // string gives one empty entry, and a null string throws.
            foreach (string item in interface_info.Split(new char[] { ',' }))
            {
                m_InterfaceCrossRefs.Add(item.Trim());
            }
        }

        public string CommandName
        {
            get { return m_CommandName; }
        }

        public List<string> InterfaceCrossRefs
        {
            get { return m_InterfaceCrossRefs; }
        }
    }
}
