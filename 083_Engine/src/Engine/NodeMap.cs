/*
 * Keeps a tree of front nodes, each identified by an int fnode, as one flat linked list in which a
 * node's children sit just before it, so a node and all its descendants form one contiguous run
 * ending at that node. Each list entry holds a NodeCollection of computation-engine handles
 * created through depman. A new handle is placed after the last handle of the nearest earlier
 * non-empty entry, so depman order follows list order, and a move calls ce_sync to restore that
 * order. FScope objects group siblings, and a node with children owns a child scope, which also
 * becomes the env scope of its handles. NodeData and its subclasses cache a zone and an error
 * message and push any change through three callbacks on Update.
 */
using System;
using System.Collections;
using System.Collections.Immutable;
using System.Collections.Generic;
using depman;



namespace Engine
{
	/// <summary>
	/// Placement of a node relative to a reference node: just before its subtree, just after it, or
	/// as its last child.
	/// </summary>
	public enum IMode {BEFORE, AFTER, CHILD};

	public class NodeMap
	{
		/// <summary>
		/// Highest fnode passed to NewCENodeTopTop, starting at 2; NewCENode compares fnodes
		/// against it to decide whether to add the "_toptop" dependency.
		/// </summary>
		int m_lasttoptop;

		/// <summary>
		/// Maps each live handle to its fnode; GetFrontNode reads it and _DeleteCENode removes
		/// entries, so it must change together with the collections.
		/// </summary>
		Dictionary < int, int> m_ce_to_front;
		/// <summary>
		/// Maps each fnode to its entry in m_ce_nodes; every public lookup uses the indexer, so an
		/// unknown fnode throws KeyNotFoundException.
		/// </summary>
		Dictionary < int,   LinkedListNode<NodeCollection> > m_front_to_nc;

		LinkedList<NodeCollection> m_ce_nodes;
		depman.Depman m_depman;

		/// <summary>
		/// Handle that new handles follow when no earlier entry has any, as returned by
		/// last_ce_node.
		/// </summary>
		int	m_top_ce_node;
		FScope	m_top_scope;

		/// <summary>
		/// Walks back from n, which may be null, to the first entry with handles and returns its
		/// last handle, or m_top_ce_node if none is found.
		/// </summary>
		int last_ce_node(LinkedListNode<NodeCollection> n)
		{
			while (n != null && n.Value.Count <= 0) n = n.Previous;
			if (n != null)
			{
				NodeCollection nc = n.Value;
				var r = nc[nc.Count-1];
GC.KeepAlive(this);
				return r;
			}
			else
			{
GC.KeepAlive(this);
				return m_top_ce_node;
			}			
		}

		void _DeleteCENode(int h)
		{
			m_depman.Remove(h);
			m_ce_to_front.Remove(h);
GC.KeepAlive(this);
		}

		/// <summary>
		/// Moves the run First(n2)..n2 so it ends just before n1, keeping its order: n2 goes first,
		/// then each earlier node goes in front of the one just moved. b is read before each Remove
		/// because removal unlinks the node's Previous.
		/// </summary>
		void ll_move_before(LinkedListNode<NodeCollection> n1, LinkedListNode<NodeCollection> n2)
		{
			var first = First(n2, true);
			var a = n2;
			var b = n2.Previous;
			this.m_ce_nodes.Remove(n2);
			this.m_ce_nodes.AddBefore(n1, n2);
			if (n2 != first)
				do
				{
					n1 = a;
					a = b;
					b = b.Previous;
					this.m_ce_nodes.Remove(a);
					this.m_ce_nodes.AddBefore(n1, a);
				}
				while (a != first);
GC.KeepAlive(this);
		}

		/// <summary>
		/// Mirror of ll_move_before: moves the run First(n2)..n2 so it starts just after n1, taking
		/// nodes from first forward until n2 has moved.
		/// </summary>
		void ll_move_after(LinkedListNode<NodeCollection> n1, LinkedListNode<NodeCollection> n2)
		{
			var first = First(n2, true);
			var a = first;
			var b = first.Next;
			this.m_ce_nodes.Remove(first);
			this.m_ce_nodes.AddAfter(n1, first);
			if (first != n2) do
			{
				n1 = a;
				a = b;
				b = b.Next;
				this.m_ce_nodes.Remove(a);
				this.m_ce_nodes.AddAfter(n1, a);
			}
			while (a != n2);
GC.KeepAlive(this);
		}

		/// <summary>
		/// Only when OnRemove returns true does the owner of the old scope re-point its handles to
		/// its child scope and n drop its scope; otherwise n keeps m_scope.
		/// </summary>
		void  scope_detach(LinkedListNode<NodeCollection> n)
		{
			if (n.Value.m_scope.OnRemove(n))
			{
				var o = n.Value.m_scope.Owner();
				if (o != null)
					ce_sync_child(o);
				n.Value.m_scope = null;


			}
GC.KeepAlive(this);
			
		}
		/// <summary>
		/// Drops the child scope and sets the env scope of the node's handles back to its own
		/// scope, undoing ce_sync_child.
		/// </summary>
		void ce_clear_child(LinkedListNode<NodeCollection> n)
		{
			n.Value.m_child_scope = null;
			foreach (int x in n.Value.m_ce_nodes)
				m_depman.SetEnvScope(x, n.Value.m_scope);
		}
		void ce_sync_child(LinkedListNode<NodeCollection> n)
		{
			foreach (int x in n.Value.m_ce_nodes)
				m_depman.SetEnvScope(x, n.Value.m_child_scope);
GC.KeepAlive(this);
		}

		/// <summary>
		/// Re-places in depman every handle of the run First(n)..n, in list order, each after the
		/// previous one, starting after the last handle before the run. For example, moving a node
		/// with handles 7 and 9 behind handle 4 gives 4, 7, 9.
		/// </summary>
		void ce_sync(LinkedListNode<NodeCollection> n)
		{
			var i = First(n, true);
			var s = last_ce_node(i.Previous);
			for(;;)
			{
				foreach (int x in i.Value.m_ce_nodes)
				{
					m_depman.MoveAfter(s, x, i.Value.m_scope);
					s = x;
				}
				if (i == n) break;
				i = i.Next;
			}
GC.KeepAlive(this);
		}

		/// <summary>
		/// Scans from the first member of the child scope up to n, which closes the run, and counts
		/// only entries whose scope is that child scope, so grandchildren in between are skipped.
		/// When the count reaches seek, it returns that child's fnode; otherwise it returns the
		/// count, and a seek of -1 never matches.
		/// </summary>
		int get_children(LinkedListNode<NodeCollection> n, IList @out, int seek)
		{
			int tot = 0;
			if (n.Value.m_child_scope == null) {
GC.KeepAlive(this);
				return 0;
			}
			var o = n.Value.m_child_scope;
			var i = o.First(false);
			if (i != n) 
			{
				do
				{
					if (i.Value.m_scope == o)
					{
						if (tot == seek)
						{
							int r1 = i.Value.m_fnode;
GC.KeepAlive(this);
							return r1;
						}
						++tot;
						if (@out != null) 
							@out.Add(i.Value.m_fnode);
					}
					i = i.Next;
				}
				while (i != n);
			}
GC.KeepAlive(this);
			return tot;
		}

		public void RemoveFrontNode(int fnode, bool bChildrenOnly)
		{
			var currentNode = m_front_to_nc[fnode];
			RemoveFrontNode(currentNode, bChildrenOnly);
		}
		/// <summary>
		/// Removes the whole run First(n)..n from the list, deletes every handle in it, and drops
		/// every map entry. Only n itself is detached from its scope. y is read before x is removed
		/// because Remove unlinks x.Next.
		/// </summary>
		void RemoveFrontNode(LinkedListNode<NodeCollection> n, bool bChildrenOnly)
		{
			var first = First(n, true);
			var x = first;
			var y = first;
			while(true)
			{
				y = y.Next;
				if (x == n) 
				{
					// With bChildrenOnly, n stays in its scope and loses its child scope. It keeps
					// its computation nodes and its map entry.
					if (bChildrenOnly)
					{
						if (x.Value.m_child_scope != null) ce_clear_child(x);
						break;
					}
					// Runs before n's handles and entry go, so its scope and the owner's handles
					// are updated while n is still linked.
					scope_detach(x);
				}

				DeleteCENodes(x);

				
				m_front_to_nc.Remove(x.Value.m_fnode);
				m_ce_nodes.Remove(x);
				if (x == n) break;
				x = y;
			}
GC.KeepAlive(this);
		}

		public void DeleteCENodes(int fnode)
		{
			var n = m_front_to_nc[fnode];
			DeleteCENodes(n);
		}

		/// <summary>
		/// Removes each handle from depman and from m_ce_to_front, then empties the collection,
		/// leaving the list entry in place.
		/// </summary>
		void DeleteCENodes(LinkedListNode<NodeCollection> n)
		{            
			NodeCollection nc = n.Value;
            foreach (int cenode in nc.m_ce_nodes)
			{
				_DeleteCENode(cenode);				
			}
			nc.m_ce_nodes.Clear(); 
GC.KeepAlive(this);
		}

		/// <summary>
		/// Returns the start of a node's run: the first entry of its child scope, with FScope.First
		/// passed recurse, or the node itself when it has no children.
		/// </summary>
		static LinkedListNode<NodeCollection> First(LinkedListNode<NodeCollection> node, bool recurse)
		{
			FScope s = node.Value.m_child_scope;
			if (s != null)
			{
				{LinkedListNode<NodeCollection> r3 = s.First(recurse);
				return r3;}
			}
			else return node; 
		}

		public NodeMap(depman.Depman d, int top_ce, depman.Scope top_scope)
		{
			m_depman = d;
			m_top_ce_node = top_ce;
			m_top_scope  = top_scope as FScope;
			m_lasttoptop = 2;
			
			m_ce_to_front = new Dictionary<int, int>();
			m_front_to_nc = new Dictionary<int, LinkedListNode<NodeCollection>>();
			m_ce_nodes = new LinkedList<NodeCollection>();
		}

		/// <summary>
		/// Returns the boxed fnode, or null when the handle is unknown.
		/// </summary>
		public ValueType GetFrontNode(int cenode)
		{
			int r = 0;
			bool found = m_ce_to_front.TryGetValue(cenode, out r);
			if (found)  
			{
GC.KeepAlive(this);
				return r;
			}
			else 
				return null;
			
		}

		

		/// <summary>
		/// Adds "_toptop" to the list from CollectionUtils.Copy when fnode is above m_lasttoptop.
		/// For example, with m_lasttoptop 2, fnode 5 gets the dependency and fnode 2 does not.
		/// </summary>
		public int NewCENode(int fnode, int priority, ICollection static_deps, depman.Action action)
		{		
			var l = CollectionUtils.Copy(static_deps);
			int t = m_lasttoptop;
			if (t > 0 && fnode > t) 
				l.Add("_toptop");
			
			return NewCENodeGen(fnode, priority, l, null, action);
		}

		/// <summary>
		/// Adds an "_imports" dependency, raises m_lasttoptop to fnode if fnode is larger, and
		/// declares "_toptop" as this handle's definition.
		/// </summary>
		public int NewCENodeTopTop(int fnode, int priority, ICollection static_deps, depman.Action action)
		{
			var l = CollectionUtils.Copy(static_deps);
			l.Add("_imports");
			if (fnode > m_lasttoptop) 
				m_lasttoptop = fnode;
			
			var a = new ArrayList(1);
			a.Add("_toptop");
			return NewCENodeGen(fnode, priority, l, a, action);
		}

		public int NewCENodeGen(int fnode, int priority, ICollection static_deps, ICollection static_defs, depman.Action action)
		{
			// Throws if fnode was never inserted. The loop below finds the same anchor as
			// last_ce_node(n), so the new handle follows every handle already at or before n in
			// list order.
			LinkedListNode<NodeCollection> n = m_front_to_nc[fnode];		
			int last_ce_node = m_top_ce_node;
			var c = n;
			while (c != null)
			{
				var o = c.Value;
				if (o.Count > 0) {last_ce_node = o[o.Count-1];  break;}
				c = c.Previous;
			}
			int h = m_depman.AddAfterWithDef(last_ce_node, n.Value.m_scope, action, static_deps, static_defs, priority, fnode);
			n.Value.Add(h);
			// If the entry already owns children, the new handle takes the child scope as its env
			// scope, matching ce_sync_child.
			if (n.Value.m_child_scope != null)
				m_depman.SetEnvScope(h, n.Value.m_child_scope);

			m_ce_to_front[h] = fnode;
GC.KeepAlive(this);
			return h;
		}

		public void UpdateCENode(int ce_node, int priority, ICollection static_deps, depman.Action action)
		{
			m_depman.Update(ce_node, action, static_deps, priority);
GC.KeepAlive(this);
		}

		public void DeleteCENode(int fnode, int cenode)
		{
			var n = m_front_to_nc[fnode];
			if (n != null)
			{
				n.Value.m_ce_nodes.Remove(cenode);
				_DeleteCENode(cenode);
			}
		}
		/// <summary>
		/// Returns the collection's own handle list, so later changes to the entry show through it.
		/// </summary>
		public IEnumerable GetCENodes(int fnode)
		{
			var r1 = m_front_to_nc[fnode];
			{List<int> r2 = r1.Value.m_ce_nodes;
GC.KeepAlive(this);
			return r2;}
		}

		public void LockCENodes(int fnode)
		{
			foreach (int cenode in m_front_to_nc[fnode].Value.m_ce_nodes)
			{
				m_depman.Lock(cenode);
			}
GC.KeepAlive(this);
		}
		public void LockCEInvalidNodes(int fnode)
		{
			foreach (int cenode in m_front_to_nc[fnode].Value.m_ce_nodes)
				m_depman.LockInvalid(cenode);
GC.KeepAlive(this);
		}
		public void UnLockCENodes(int fnode)
		{
			foreach (int cenode in m_front_to_nc[fnode].Value.m_ce_nodes)
				m_depman.UnLock(cenode);
GC.KeepAlive(this);
		}

		/// <summary>
		/// Does nothing while depman auto-calculation is on. Otherwise it unlocks every entry from
		/// n back to the first member of n's scope. It then calls LockInvalid on every later entry
		/// up to the scope's last member whose fnode is not a value in globalmap.m_ce_to_front;
		/// ContainsValue scans the whole map for each entry.
		/// </summary>
		public void LockCENodesAfterNode(int fnode, NodeMap globalmap)
		{
			if (!m_depman.GetAutoCalc())
			{
				var n = m_front_to_nc[fnode];
				var end = n.Value.m_scope.Last();
				var first = n.Value.m_scope.First(false);
				var i = n;
				while (i != null)
				{
					UnLockCENodes(i.Value.m_fnode);
					if (i == first) break;
					i = i.Previous;
				}
				if (n == end) {
GC.KeepAlive(this);
					return;
				}
				i = n.Next;
				while (i != null)
				{
					int fn = i.Value.m_fnode;
					if (!globalmap.m_ce_to_front.ContainsValue(fn)) 
						LockCEInvalidNodes(fn);
					if (i == end) break;
					i = i.Next;
				}
			}
GC.KeepAlive(this);
		}

		

		/// <summary>
		/// The new entry is mapped before fnode is looked up and gets no handles here. If fnode is
		/// unknown, the node goes to the top scope, at the end for AFTER or at the front for
		/// BEFORE, and CHILD throws.
		/// </summary>
		public void InsertFrontNode(int fnode, int newFnode, IMode mode)
		{
			
			LinkedListNode<NodeCollection> cur = null;
			var newNode = new LinkedListNode<NodeCollection>(new NodeCollection(newFnode));
			m_front_to_nc[newFnode] = newNode;
			cur = null;

			if (m_front_to_nc.TryGetValue(fnode, out cur))
			{
				if (mode == IMode.CHILD)
				{
					if (cur.Value.m_child_scope == null)
					{
						// A first child creates the child scope, and ce_sync_child points cur's
						// existing handles to it.
						FScope z = new FScope(cur);
						cur.Value.m_child_scope = z;
						cur.Value.m_child_scope.OnFirst(newNode);
						ce_sync_child(cur);
					}
					else cur.Value.m_child_scope.OnNew(newNode);
					// Children precede their owner, so the new child becomes the owner's last
					// child.
					m_ce_nodes.AddBefore(cur, newNode);
				}
            	else if (mode == IMode.BEFORE)
				{
					// Inserting before First(cur) rather than cur keeps cur's subtree contiguous.
					m_ce_nodes.AddBefore(First(cur,true), newNode);					
					cur.Value.m_scope.OnBefore(cur,newNode);
				}
				else
				{
					m_ce_nodes.AddAfter(cur, newNode);
					cur.Value.m_scope.OnAfter(cur,newNode);
				}
			}
			else
			{
				if (mode == IMode.CHILD) throw new Exception("illegal child");

				newNode.Value.m_scope = m_top_scope;
				if (mode == IMode.AFTER) m_ce_nodes.AddLast(newNode);
				else m_ce_nodes.AddFirst(newNode);
			}
GC.KeepAlive(this);

		}

		/// <summary>
		/// fnode2 is the node being moved (n1) and fnode1 is the reference (n2).
		/// </summary>
		public void MoveFrontNode(int fnode1, int fnode2, IMode mode)
		{
			LinkedListNode<NodeCollection> n2 = m_front_to_nc[fnode1];
			LinkedListNode<NodeCollection> n1 = m_front_to_nc[fnode2];	
		

			// The early returns skip moves that would change nothing: n1 is already a child of n2,
			// n1's run already starts right after n2, or n1 already sits right before n2's run.
			if (mode == IMode.CHILD && n1.Value.m_scope ==  n2.Value.m_child_scope) 
			{
GC.KeepAlive(this);
				return;
			}
			else if (n1.Value.m_scope == n2.Value.m_scope)
			{
				if (mode == IMode.AFTER && n2.Next == First(n1, true)) 
				{
GC.KeepAlive(this);
					return;
				}
				else if (mode == IMode.BEFORE && First(n2, true).Previous == n1)
				{
GC.KeepAlive(this);
					return;
				}
			}
			
			if (mode == IMode.CHILD)
			{
				scope_detach(n1);
				if (n2.Value.m_child_scope == null)
				{
					var scope = new FScope(n2);
					n2.Value.m_child_scope = scope;
					n2.Value.m_child_scope.OnFirst(n1);
					ce_sync_child(n2);
				}
				else n2.Value.m_child_scope.OnNew(n1);
				ll_move_before(n2, n1);
			}
			else if (mode == IMode.BEFORE)
			{
				if (n1.Value.m_scope != n2.Value.m_scope) scope_detach(n1);
				n2.Value.m_scope.OnBefore(n2,n1);
				ll_move_before(First(n2, true), n1);
			}
			else
			{
				if (n1.Value.m_scope != n2.Value.m_scope) scope_detach(n1);
				n2.Value.m_scope.OnAfter(n2,n1);
				ll_move_after(n2, n1);
			}
			// After the list changes, this reorders n1's handles in depman to match the new
			// position.
			ce_sync(n1);
GC.KeepAlive(this);
		}

		/// <summary>
		/// With ResolveMode.BEFORE the search starts at the previous entry, so fnode's own handles
		/// are skipped. Returns the boxed handle, or null when no earlier entry has any.
		/// </summary>
		public ValueType GetLastCENode(int fnode, ResolveMode m)
		{
			var n = m_front_to_nc[fnode];
			if (n != null)
			{
				if (m == ResolveMode.BEFORE) n = n.Previous;
				if (n != null) {
					NodeCollection o = null;
					while(n != null) 
                    {
                        o = n.Value;
						if (o.Count > 0) break;
						n = n.Previous;
					}
					if (n != null)
					{
						{System.ValueType r1 = o[o.Count-1];
GC.KeepAlive(this);
						return r1;}
					}
				}
			}
GC.KeepAlive(this);
			return null;
		}

		public int GetChildren(int fnode, Object @out)
		{
			var n = m_front_to_nc[fnode];
			IList o = @out as IList;
GC.KeepAlive(this);
			return get_children(n, o, -1);
		}

		/// <summary>
		/// When index is not below the child count, get_children returns that count instead of an
		/// fnode.
		/// </summary>
		public int GetChild(int fnode, int index)
		{
			var n = m_front_to_nc[fnode];
GC.KeepAlive(this);
			return get_children(n, null, index);
		}

		/// <summary>
		/// Returns the owner's fnode, or -1 when the scope has no owner.
		/// </summary>
		public int GetParent(int fnode)
		{
			LinkedListNode<NodeCollection> s = m_front_to_nc[fnode].Value.m_scope.Owner();
			if (s != null) 
			{
GC.KeepAlive(this);
				return s.Value.m_fnode;
			}
			else 
			{
GC.KeepAlive(this);
				return -1;
			}
		}

		/// <summary>
		/// Walking back from n first crosses n's own descendants, which precede it, and stops at
		/// the first entry in the same scope, which is the previous sibling.
		/// </summary>
		public int GetPrevious(int fnode)
		{
			var n = m_front_to_nc[fnode];
			var first = n.Value.m_scope.First(false);
			if (n == first) {
GC.KeepAlive(this);
				return -1;
			}
			else
			{
				LinkedListNode<NodeCollection> p = n.Previous;
				while (p!= null)
				{
					if (p.Value.m_scope == n.Value.m_scope || p == first) 
						break;
					p = p.Previous;
				}
				if (p != null)
				{
GC.KeepAlive(this);
					return p.Value.m_fnode;
				}
				else
				{
GC.KeepAlive(this);
					return -1;
				}					
			}
		}

		/// <summary>
		/// Walking forward skips the descendants of the next sibling, which sit before it, until an
		/// entry in the same scope or the scope's last member is reached.
		/// </summary>
		public int GetNext(int fnode)
		{
			LinkedListNode<NodeCollection> s = m_front_to_nc[fnode];
			var end = s.Value.m_scope.Last();
			if (s == end) {
GC.KeepAlive(this);
				return -1;
			} else
			{
				var c = s.Next;
				while (c!= null)
				{
					if (c.Value.m_scope == s.Value.m_scope || c == end) break;
					c = c.Next;
				}
				if (c != null)
				{
GC.KeepAlive(this);
					return c.Value.m_fnode;
				}
				else 
				{
GC.KeepAlive(this);
					return -1;
				}
			}
		}

		public bool Exists(int fnode)
		{
			bool r = m_front_to_nc.ContainsKey(fnode);
GC.KeepAlive(this);
			return r;
		}

		 /// <summary>
		 /// Adds the fnodes of top-scope entries to out in list order but returns the count of all
		 /// entries, nested ones included. out must be an IList when any top-scope entry exists.
		 /// </summary>
		 public int GetTopNodes(Object @out)
		{
			if (m_ce_nodes.Count > 0)
			{
				LinkedListNode<NodeCollection> n = m_ce_nodes.First;
				IList fof = @out as IList;
				while (n != null)
				{
					if (n.Value.m_scope == m_top_scope)
                        fof.Add(n.Value.m_fnode);
					n = n.Next;
				}
			}
			int r4 = m_ce_nodes.Count;
GC.KeepAlive(this);
			return r4;
		}

        /// <summary>
        /// Invokes function with the boxed fnode and scope Id of every entry, in list order.
        /// </summary>
        public void mapNodes_(utl_mgd.Function function)
		{
			if (m_ce_nodes.Count > 0)
			{
				var i = m_ce_nodes.First;
				while (i != null)
				{					
					System.ValueType r5;
					System.ValueType p = i.Value.m_scope.Id;
					r5 = i.Value.m_fnode;					
					function.Invoke2(r5, p);
					i = i.Next;
				}
			}
GC.KeepAlive(this);
		}

		
		public static depman.Scope NewScope() {
			return new FScope();
		}

		public static IList NewChildCollection() {
			return new ArrayList();
		}

		/// <summary>
		/// Builds the path from the root down. At each level, child_no is the zero-based sibling
		/// index, counted back to the scope's first member: a third sibling gets 2. parent is the
		/// owner's fnode, or -1 at the top. fnode 0 gives an empty path.
		/// </summary>
		internal List<PathComponent> NodePath(int fnode)
		{
			List<PathComponent> list = new List<PathComponent>();
			if (fnode == 0) {
				return list;
			}
			var nc = m_front_to_nc[fnode];
			for(;;)
			{
                PathComponent comp = default(PathComponent);
				var s = nc.Value.m_scope;
				var first = nc.Value.m_scope.First(false);
				
				int childNo = 0;
				var n = nc;
				
				if (n != null) do
				{
					if (n.Value.m_scope == s)
					{
						++childNo;
					}
					if (n == first) break;
					n = n.Previous;
				}
				while (n != null);
				comp.child_no = childNo- 1;
				var parent = nc.Value.m_scope.Owner();
				int pnf;
				if (parent == null) pnf = -1;
				else pnf = parent.Value.m_fnode;
				comp.parent = pnf;
				list.Add(comp);
				if (parent == null) break;
				nc = parent;
			}
			list.Reverse();
GC.KeepAlive(this);
			return list;
		}
	}


	/// <summary>
	/// Returns the same instances on every call, so any change to them is seen by every caller.
	/// </summary>
	class Empty
	{
		static List<string>  s_empty_list = new List<string>();
		static HashSet<string> s_empty_set  = new HashSet<string>();

		public static List<string>  List() {
			return s_empty_list;
		}
		public static HashSet<string> Set()  {
			return s_empty_set;
		}
	}

	/// <summary>
	/// m_uptodate starts false, so the first Update always fires the callbacks. Setters mark the
	/// data stale only when the value changes; zones are compared by reference.
	/// </summary>
	public  class NodeData
	{
		int m_fnode;
		utl_mgd.Function m_add, m_error, m_remove;
		object m_zone;
		string m_error_msg;
		bool m_uptodate;

		public NodeData(int fnode, utl_mgd.Function add, utl_mgd.Function error, utl_mgd.Function remove)
		{
			m_fnode = fnode;
			m_add = add;
			m_error = error;
			m_remove = remove;
		}

		public void  SetZone(object zone)
		{		    
		    if (zone != m_zone)
		    {
		      m_zone = zone;
		      m_uptodate = false;
		    }
		}

		public void SetError(string msg)
		{
		    if (msg != m_error_msg)
		    {
		      m_error_msg = msg;
		      m_uptodate = false;
		    }
		}
		

		/// <summary>
		/// Calls remove, then error with the zone and message if a message is set, otherwise add
		/// with the zone.
		/// </summary>
		public virtual void Update()
		{
			if (!m_uptodate) 
			{
				m_remove.Invoke0();
				{string r2 = m_error_msg;
				if (r2 != null) 
					m_error.Invoke2(m_zone, r2);
				else 
				m_add.Invoke1(m_zone);}
				m_uptodate = true;
			}
		}

		
		public int Handle() {
			return m_fnode;
		}

		
		public virtual bool IsGlobal(){
			return false;
		}

		public virtual List<string>  GetDefinitions() {
			{List<string> r1 = Empty.List();
GC.KeepAlive(this);
			return r1;}
		}
	}
	
	public class NormalDefinition: NodeData
	{
		/// <summary>
		/// Stores the ToString of each entry; a null array leaves m_defined null, which
		/// GetDefinitions maps to the shared empty list.
		/// </summary>
		public NormalDefinition(
			int fnode, 
			object[] defined,
			utl_mgd.Function add, 
			utl_mgd.Function error, 
			utl_mgd.Function remove) : base(fnode, add, error, remove)
		{
			if (defined != null) 
			{
				m_defined = new List<string>(defined.Length);
				for (int i = 0; i < defined.Length; ++i) 
				{
					object dexpr = defined[i];
					m_defined.Add(dexpr.ToString());
				}
			}
GC.KeepAlive(this);
		}

		 public override List<string>  GetDefinitions()
		{
			List<string> r = m_defined;
			List<string>  r1;
			if (r != null) r1 = r;
			else r1 = Empty.List();
GC.KeepAlive(this);
			return r1;
		}

		 List<string>  m_defined;
	}

	public class GlobalDefinition: NormalDefinition
	{
		public GlobalDefinition(
			int fnode,
			object[] defined,
			utl_mgd.Function add,
			utl_mgd.Function error,
			utl_mgd.Function remove) :
			base (	fnode,
					defined,
					add, 
					error,
					remove)
		{
		}

		public override bool IsGlobal() {
GC.KeepAlive(this);
			return true;
		}
	}
}
