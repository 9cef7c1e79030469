/*
 * Keeps a named set of unit systems keyed by RO number. The system given to the constructor is
 * stored under key zero as the initial member, and other members are copied from it or reset to
 * it. Members are added only when their number is free, and can be looked up, removed, or have
 * their basis and defaults replaced. Copying and resetting both read the key-zero member, so once
 * it is removed they do nothing or return null.
 */
using System;
using System.Collections.Generic;

namespace Lorrevex
{
    /// <summary>
    /// Association of a collection of UnitSystem instances with a given name.
    /// An RO_number identifies a specific instance of this collection.
    /// E.g. "SI" i RO(1), SI RO(2) a.s.o.
    /// </summary>
    public class UnitSystemGroup : MarshalByRefObject
    {
        // key:  RO number
        // data: unit system with the group's name
        Dictionary<int, UnitSystem> m_unitsys_list;

        /// <summary>
        /// Never assigned, so it is always zero, whatever RO_number the constructor's system
        /// carries.
        /// </summary>
        readonly int init_id;
        String m_name;

        public UnitSystemGroup(UnitSystem unit_system)
        {
            m_unitsys_list = new Dictionary<int, UnitSystem>();
            // Because key 0 is taken here, a later addMember with RO_number 0 is ignored.
            m_unitsys_list[init_id] = unit_system;
            m_name = unit_system.Name;
        }

        public String Name
        {
            get { return m_name; }
        }

        public UnitSystem findMember( int num )
        {
            if( ! m_unitsys_list.ContainsKey( num ) )
            {
                return null;
            }
            else
            {
                return m_unitsys_list[num];
            }
        }

        /// <summary>
        /// Does nothing when no member has number num.
        /// </summary>
        public void changeMember( int num, Unit[] basis, Unit[] defaults )
        {
            UnitSystem us = findMember(num);
            if (us != null)
            {
                us.Basis = basis;
                us.Defaults = defaults;
            }
        }
        public void addMember( UnitSystem unit_system )
        {
            // On a duplicate RO number the existing member stays and the new system is dropped
            // without notice.
            if( ! m_unitsys_list.ContainsKey(unit_system.RO_number))
            {
                m_unitsys_list[unit_system.RO_number] = unit_system;
            }
        }
        public void removeMember( int num )
        {
            if( m_unitsys_list.ContainsKey( num ) )
            {
                m_unitsys_list.Remove( num );
            }
        }
        public void resetMember( int num )
        {
            // Member 0 is the initial system itself, so it is never reset onto itself.
            if( num == 0 ) return;
            if( m_unitsys_list.ContainsKey(num) )
            {
                UnitSystem unit_system = m_unitsys_list[num];
                // If the initial member has been removed, the member is left unchanged.
                if( m_unitsys_list.ContainsKey(init_id) )
                {
                    UnitSystem init = m_unitsys_list[init_id];
                    unit_system.Basis = init.Basis;
                    unit_system.Defaults = init.Defaults;
                }
            }
        }
        /// <summary>
        /// Falls back to resetting the initial member when num is absent, and returns null only
        /// when neither member exists.
        /// </summary>
        public UnitSystem Reset( int num )
        {
            if( m_unitsys_list.ContainsKey( num ) )
            {
                return m_unitsys_list[num].Reset();
            }
            else if( m_unitsys_list.ContainsKey( init_id ) )
            {
                return m_unitsys_list[init_id].Reset();
            }
            else
            {
                return null;
            }
        }
        public UnitSystem addCopyWithRONumber( int num )
        {
            // An existing number returns that member as it is, not a fresh copy.
            if( m_unitsys_list.ContainsKey(num) )
            {
                return m_unitsys_list[num];
            }
            else
            {
                UnitSystem initial = findMember( init_id );
                if( initial != null )
                {
                    // For example, with no key 3, num 3 builds a system from the initial member's
                    // name, code, guid, basis and defaults, sets its RO_number to 3, and stores it
                    // under key 3.
                    UnitSystem us = new UnitSystem( initial.Name,
                                                    initial.Code,
                                                    initial.Guid,
                                                    initial.Basis,
                                                    initial.Defaults) { RO_number = num };
                    addMember( us );
                    return us;
                }
                // Null when neither num nor the initial member exists.
                return null;
            }
        }
    }
}
