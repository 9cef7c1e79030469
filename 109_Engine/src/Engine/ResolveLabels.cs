using System;
using System.Collections;
using System.Diagnostics.CodeAnalysis;

namespace Engine
{
  public class ResolveLabels : depman.Action
  {
    private IDictionary m_result;

    public ResolveLabels(IDictionary result)
    {
      m_result = result;
    }

    public virtual depman.ActionResult Invoke(depman.Environment env,
					 object state)
    {
      var tmp = m_result["translator labels"];
      IDictionary translator_labels = tmp as IDictionary;

    // Without a "translator labels" map the result passes through unchanged and any "%labels"
    // entry is left as it is.
    if (translator_labels != null)
      {
        IDictionary labels = new Hashtable(translator_labels.Count);

        foreach(DictionaryEntry entry in translator_labels)
          {
	    string nam;
	    utl_mgd.LabelSet labels2;
	    string result_name;
            IDictionary entries; 

	    // Every key must be a string; a non-string key makes nam null and the prefix check throws.
	    nam = entry.Key as string;
            labels2 = entry.Value as utl_mgd.LabelSet;
            
            // Here, we check to see if \nam\ is one of the variables that's
            // come about because of a document dependency

	    if (nam.StartsWith("DOC:"))
	      {
                // If so, we extract the \labels\ correctly...

		nam = nam.Substring(4);
		// The lookup key joins the stripped name with the label set's string form. For "DOC:x"
		// with labels L, it is "labels " + StripTag("x") + L.
		result_name = "labels " + Tags.StripTag(nam) + labels2;
                entries = env.Lookup(result_name);

                // Checking that the document dependency was satisfied...

                if (entries != null && entries.Contains(result_name))
                  {
                    // Extract and intern the LABELS (which tells us whether the
                    // document in question defined a label for the variable in
                    // question).

		    utl_mgd.LabelSet labels3 = 
		      utl_mgd.LabelTrie.InternLabels(entries[result_name].ToString());
                    // Only the sym_ or sym_exp_ prefix is removed, and sym_exp_ is tested first.
                    // So "DOC:sym_exp_a" is stored under "a" and "DOC:sym_a" under "a".
                    if (nam.StartsWith("sym_")) 
                      {
			if (nam.StartsWith("sym_exp_"))
			  {
			    nam = nam.Substring(8);
			  }
			else
			  {
			    nam = nam.Substring(4);
			  }
                      }
		    // An unsatisfied document dependency adds no entry, so that variable gets no labels.
		    Utility.SafeInsert(labels, nam, labels3);
                  }
              }
            else
              {
		Utility.SafeInsert(labels, nam, labels2);
              }
          }
	
        // Replaces any earlier "%labels" entry as a whole.
        m_result["%labels"] = labels;
      }

      // Ends the chain: the result dictionary itself is returned instead of a further action.
      depman.ActionResult action_result = new depman.ActionResult(m_result, state);
      return action_result;
    }

    public virtual ICollection GetDefs()
    {
      return null;
    }

    public virtual bool IsUndefine()
    {
      return false;
    }

    public virtual bool IsChildOnly()
    {
      return false;
    }

    protected virtual void Dispose(bool b)
    {
    }

    public void Dispose()
    {
      Dispose(true);
      System.GC.SuppressFinalize(this);
    }
  }
}
