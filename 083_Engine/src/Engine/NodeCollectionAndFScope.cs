/*
 * Tracks scopes over one LinkedList<NodeCollection> in which nodes of different scopes are
 * interleaved. Each NodeCollection records the scope it belongs to and any child scope opened
 * under it. An FScope keeps only its first and last node and its owning node, and its parent is
 * the owner's scope. The On* methods reassign a node's m_scope and repair the first and last ends
 * by walking past nodes of other scopes.
 */
using depman;
using System;
using System.Collections.Generic;

namespace Engine;

internal class NodeCollection {
    public int m_fnode;
    public List<int> m_ce_nodes;
    public FScope m_scope;
    public FScope m_child_scope;
    public NodeCollection(int fnode) {
		m_fnode = fnode;
		m_ce_nodes = new List<int>();
	}
    public int this[int i] {
        get {
            int a = m_ce_nodes[i];
            GC.KeepAlive(this);
            return a;
        }
    }

    public int Count
    {
        get
        {
            int result = m_ce_nodes.Count;
            GC.KeepAlive(this);
            return result;
        }
    }

    public void Add(int h)
    {
        m_ce_nodes.Add(h);
        GC.KeepAlive(this);
    }
}

internal class FScope : Scope {
    private int m_id;
    private LinkedListNode<NodeCollection> m_first;
    private LinkedListNode<NodeCollection> m_last;
    private LinkedListNode<NodeCollection> m_owner;
    private static int s_id = 0;

    public FScope(LinkedListNode<NodeCollection> owner)
    {
        m_owner = owner;
        
        // Ids come from one static counter shared by every FScope, so the first scope gets 0 and
        // the next gets 1.
        int id = s_id;
        s_id = s_id + 1;
        m_id = id;
    }

    public FScope()
    {
        int id = s_id;
        s_id = s_id + 1;
        m_id = id;
    }

    public override Scope Parent
    {
        get
        {
            LinkedListNode<NodeCollection> owner = m_owner;
            FScope parent;
            if (owner != null) {
                parent = owner.Value.m_scope;
            } else {
                parent = null;
            }
            return parent;
        }
    }

    public override int Id
    {
        get
        {
            return m_id;
        }
    }

    /// <summary>
    /// With bRec, the method descends through the child scope of each first node and returns the
    /// first node of the deepest such scope. It returns null before OnFirst.
    /// </summary>
    public LinkedListNode<NodeCollection> First(bool bRec)
    {
        if (bRec) {
            if (m_first != null && m_first.Value.m_child_scope != null) {
                return m_first.Value.m_child_scope.First(true);
            }
        }
        return m_first;
    }

    /// <summary>
    /// Walks backward past nodes of other scopes. A node of this scope must lie earlier in the
    /// list, because the loop never checks for the list's start.
    /// </summary>
    public LinkedListNode<NodeCollection> FindPreviousInScope(LinkedListNode<NodeCollection> n)
    {
        LinkedListNode<NodeCollection> prev = n.Previous;
        while (prev.Value.m_scope != this) {
            prev = prev.Previous;
        }
        return prev;
    }

    public LinkedListNode<NodeCollection> FindNextInScope(LinkedListNode<NodeCollection> n)
    {
        LinkedListNode<NodeCollection> next = n.Next;
        while (next.Value.m_scope != this) {
            next = next.Next;
        }
        return next;
    }

    public LinkedListNode<NodeCollection> Last()
    {
        return m_last;
    }

    public LinkedListNode<NodeCollection> Owner()
    {
        return m_owner;
    }

    public void OnFirst(LinkedListNode<NodeCollection> n)
    {
        m_first = n;
        m_last = n;
        n.Value.m_scope = this;
    }

    public void OnNew(LinkedListNode<NodeCollection> n)
    {
        m_last = n;
        n.Value.m_scope = this;
    }

    public void OnBefore(LinkedListNode<NodeCollection> n1, LinkedListNode<NodeCollection> n2)
    {
        n2.Value.m_scope = this;
        // If n2 was recorded as last, the last end moves to the nearest earlier node of this
        // scope. If n1 was first, n2 replaces it, which fits n2 preceding n1.
        if (m_last == n2) {
            m_last = FindPreviousInScope(n2);
        }
        if (m_first == n1) {
            m_first = n2;
        }
    }

    public void OnAfter(LinkedListNode<NodeCollection> n1, LinkedListNode<NodeCollection> n2)
    {
        n2.Value.m_scope = this;
        if (m_first == n2) {
            m_first = FindNextInScope(n2);
        }
        if (m_last == n1) {
            m_last = n2;
        }
    }

    /// <summary>
    /// Must run while n is still linked, because the neighbour searches use n.Next and n.Previous.
    /// The method returns true only when n was the sole node, after clearing the owner's child
    /// scope, and it leaves first and last pointing at n.
    /// </summary>
    public bool OnRemove(LinkedListNode<NodeCollection> n)
    {
        if (m_first == n) {
            if (m_last == n) {
                if (m_owner != null) {
                    m_owner.Value.m_child_scope = null;
                }
                return true;
            }
            m_first = FindNextInScope(n);
        } else if (m_last == n) {
            m_last = FindPreviousInScope(n);
        }
        return false;
    }
}
