/*
 * Implements small callable functions on FunctionBase, each reading its inputs from an object
 * array and returning one result. Some manage the unit system held by RuntimeOptions, and others
 * build or reshape dictionaries keyed by "type", "value", "location" or "labels" plus a space and
 * a name, which ExpandTranslatorDefs and RekeyDict both produce. HandleFactory separately issues
 * increasing integer handles under a mutex.
 */
using Engine;
using alnerex;
using System;
using Lorrevex;
using System.Collections;
using System.Collections.Generic;
using utl_mgd;

namespace Engine
{
	internal class UpdateRuntimeOptionsUnitSystem : FunctionBase
	{
		public override object Invoke(object[] args)
		{
			RuntimeOptions options = args[0] as RuntimeOptions;
			UnitSystemGroup group = args[1] as UnitSystemGroup;
			// When the group name is unchanged and the options' number is already a member, that
			// member is reset and the current unit system is kept. When the names differ, the
			// number is first removed from the old group. Both the differing-name case and a
			// same-name group lacking the member fall through to add a copy to the new group.
			if (string.Compare(options.m_unit_system_group.Name, group.Name) == 0)
			{
				if (options.m_unit_system_group.findMember(options.m_ro_number) != null)
				{
					group.resetMember(options.m_ro_number);
					return options.m_unit_system;
				}
			}
			else
			{
				options.m_unit_system_group.removeMember(options.m_ro_number);
			}
			UnitSystem system = group.addCopyWithRONumber(options.m_ro_number);
			options.m_unit_system_group = group;
			options.m_unit_system = system;
			return options.m_unit_system;
		}
		
		public UpdateRuntimeOptionsUnitSystem()
		{
		}
	}
	
	internal class GetRuntimeOptionsNumber : FunctionBase
	{
		public override object Invoke(object[] args)
		{
			return (args[0] as RuntimeOptions).m_ro_number;
		}
		
		public GetRuntimeOptionsNumber()
		{
		}
	}

	internal class _ErrorDictFromObject : FunctionBase
	{
		public override object Invoke(object[] args)
		{
			object dict = Module1.mak_impl_set_to_dict1(args[0]);
			System.GC.KeepAlive(this);
			return dict;
		}

		public _ErrorDictFromObject()
		{
		}
	}

	internal class TreeFromTag : FunctionBase
	{
		public override object Invoke(object[] args)
		{
			// A null argument gives 0u instead of a tag lookup.
			object result = ((args[0]) == null) ? 0u : Module1.Tag_Value_Tag(((args[0]).ToString()));
			System.GC.KeepAlive(this);
			return result;
		}
		
		public TreeFromTag()
		{
		}
	}

	internal class ExpandTranslatorDefs : FunctionBase
	{
		public override object Invoke(object[] args)
		{
			alnerex.Symbol s = null;
			string s2 = null;
			// A first argument that is not a PCons yields null, while an empty list yields an
			// empty array.
			PCons cs = args[0] as PCons;
			if (cs != null)
			{
				int count = PCons.length(cs);
				// Each symbol fills four consecutive slots. For example, three symbols give 12
				// entries, and the second symbol (index 1, j = 6) fills slots 4 to 7.
				string[] ss = new string[count * 4];
				int index = 0;
				if (0 < count)
				{
					int j = 2;
					do
					{
						s = cs.hd as alnerex.Symbol;
						if (s == null)
							throw new alnerex.Condition("bad_variable");
						
						// Wildcard symbols are rejected, and the condition carries the symbol's
						// tag when it has one.
						if (s.Wild)
						{
							if (s.Tag != null)
							{
								throw new alnerex.Condition("bad_wildcard_label", s.Tag.ToString());
							}
							throw new alnerex.Condition("bad_wildcard_label");
						}
						s2 = s.ToString();
						s2 = Tags.StripTag(s2);
						cs = cs.tl;
						ss[j - 2] = "type " + s2;
						ss[j - 1] = "value " + s2;
						ss[j] = "location " + s2;
						ss[j + 1] = "labels " + s2;
						index = (index + 1);
						j = (j + 4);
					}
					while (index < count);
				}
				return ss;
			}
			return null;
		}
		
		public ExpandTranslatorDefs()
		{
		}
	}

	internal class RekeyDict : FunctionBase
	{
		public override object Invoke(object[] args)
		{
			System.Collections.IDictionary items = null;
			string s;
			string from = args[0].ToString();
			object value = args[1];
			items = value as System.Collections.IDictionary;
			if (items == null)
			{
				return value;
			}
			LabeledDictionary pairs = new LabeledDictionary();
			// Only string keys beginning with "%" carry over. All other entries are dropped except
			// the four "_raw" ones, which reappear under the given name. For example, with from
			// "x", "value _raw" becomes "value x".
			foreach (object item in items.Keys)
			{
				s = item as string;
				if (s != null && s.StartsWith("%"))
				{
					pairs[s] = items[s];
				}
			}
			string key = "type " + from;
			pairs[key] = items["type _raw"];
			string key2 = "value " + from;
			pairs[key2] = items["value _raw"];
			string key3 = "location " + from;
			pairs[key3] = items["location _raw"];
			string key4 = "labels " + from;
			pairs[key4] = items["labels _raw"];
			return pairs;
		}
			
		public RekeyDict()
		{
		}
	}

	internal class HasErrors : FunctionBase
	{
		public override object Invoke(object[] args)
		{
			System.Collections.IDictionary Results = args[0] as System.Collections.IDictionary;
			// Returns true or null, never false, so a result with no errors reads as null.
			if (Results != null && Results.Contains("%errors"))
			{
				return true;
			}
			return null;
		}
			
		public HasErrors()
		{
		}
	}

	internal class MergeState : FunctionBase
	{
		public override object Invoke(object[] args)
		{
			System.Collections.IDictionary ConstraintDict1 = null;
			System.Collections.IDictionary ConstraintDict2 = args[1] as System.Collections.IDictionary;
			// A second argument that is not a dictionary returns the first unchanged.
			if (ConstraintDict2 == null)
			{
				return args[0];
			}
			object state = args[0];
			{
				LabeledDictionary labeled = state as LabeledDictionary;
				if (labeled != null)
				{
					ConstraintDict1 = labeled.Copy();
				}
				else
				{
					System.Collections.IDictionary dict = state as System.Collections.IDictionary;
					if (dict != null)
					{
						ConstraintDict1 = CollectionUtils.CopyDict(dict);
					}
				}
			}
			// A first argument that is neither a LabeledDictionary nor an IDictionary gives null.
			if (ConstraintDict1 == null)
			{
				return null;
			}
			foreach (object item in ConstraintDict2.Keys)
			{
				// Keys already in the first dictionary keep its value, so the second dictionary
				// only fills gaps.
				if (!ConstraintDict1.Contains(item))
				{
					ConstraintDict1[item] = ConstraintDict2[item];
				}
			}
			return ConstraintDict1;
		}
			
		public MergeState()
		{
		}
	}

	internal class HandleFactory
	{
		private int m_count;
		
		private SafeMutex m_mutex;
		
		public HandleFactory()
		{
			this.m_count = 0;
			this.m_mutex = new SafeMutex ("HandleFactory mutex");
		}
		
		/// <summary>
		/// Handles start at 1 and rise by one per call. The mutex stops two callers from reading
		/// the same count and receiving the same number.
		/// </summary>
		public int NewHandle()
		{
			this.m_mutex.WaitOne ();
			int result;
			try
			{
				System.GC.KeepAlive (this);
				int number = this.m_count + 1;
				this.m_count = number;
				result = number;
			}
			finally
			{
				this.m_mutex.ReleaseMutex();
			}
			return result;
		}
		
		public bool IsValid(int h)
		{
			// Valid handles are 1 through the number issued so far, so 0 and negatives never pass.
			return h > 0 && h <= m_count;
		}
	}
}
