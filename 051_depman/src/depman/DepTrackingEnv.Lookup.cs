namespace depman
{
    partial class DepTrackingEnv
    {
        /// <summary>
        /// The node that defines name before this one: in the node's environment scope first,
        /// then in its parents (only the first for CHILD_ONLY). Each scope searched is reported to
        /// on_dep, so a later definition there computes this node again. Null when none defines it.
        /// </summary>
        public unsafe Position* Lookup(string name, ScopingMode m, DependencyType t, OnDep on_dep)
        {
            DependencySymbol ds = new DependencySymbol(name);
            PositionData d = m_loc->Data;
            for (Scope sc = m_loc->get_comp_env(); sc != null; sc = sc.Parent)
            {
                on_dep(sc, ds, m, t);
                Position* p = d.dm->find_pos_of_var(sc.Id, ds, m_loc, ResolveMode.BEFORE);
                if (p != null && !(m == ScopingMode.EXCLUDE_CHILD && p->Data.action != null && p->Data.action.IsChildOnly()))
                    return p;
                if (m == ScopingMode.CHILD_ONLY)
                    break;
            }
            return null;
        }
    }
}
