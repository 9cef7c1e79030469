using System;
using System.Collections;

namespace Engine
{
	class DetectAlgos : depman.Action, IDisposable
	{
        /// <summary>
        /// Shared by all instances. Once harvested or deleted it stays null, so later invokes
        /// remove the result entry.
        /// </summary>
        static Hashtable m_algos_detected = null;

		IDictionary m_algos;
		IDictionary m_result;
		static object ms_lock = new object();

        ICollection _DetectAlgos(depman.Environment env)
		{
            ArrayList array = null;

            // The lock makes read and clear one step, so concurrent invokes cannot both receive
            // the same algorithms.
            lock (ms_lock)
            {
                if (m_algos_detected != null)
                {
                    foreach (DictionaryEntry entry in m_algos_detected)
                    {
                        // Only string-keyed AlgoInfo entries are passed on. Anything else is
                        // dropped when the table is cleared.
                        if (entry.Key is string)
                        {
                            AlgoInfo info = entry.Value as AlgoInfo;
                            if (info != null)
                            {
                                // Created lazily, so no matches yields null rather than an empty
                                // list.
                                if (array == null)
                                    array = new ArrayList();
                                array.Add(info);                                
                            }
                        }
                    }
                    // Cleared even when nothing matched, so the hand-off happens at most once.
                    m_algos_detected = null;
                }
            }
            
            return array;
		}
        
		/// <summary>
		/// Initializes a new instance of the DetectAlgos class.
		/// </summary>
		public DetectAlgos(IDictionary algos,IDictionary result)
		{
			m_algos = algos;
			m_result = result;
		}


        public static void DeleteAlgos()
        {
            m_algos_detected = null;
        }
        
        #region depman Action implementation
		/// <summary>
		/// Invokes an action using the specified depman.Environment.
		/// </summary>
		/// <param name="env">depman.Environment to use for calling the detector</param>
		/// <param name="state">Previous state</param>
		/// <returns>Action continuation implementation</returns>
		public virtual depman.ActionResult Invoke(depman.Environment env, object state)
		{
            ICollection algos;

            algos = _DetectAlgos(env);


            // Removing the key on null keeps a list from an earlier invoke from lingering.
            if ( algos != null )
                m_result["%algorithms"] = algos;
            else
                m_result.Remove("%algorithms");

            return new depman.ActionResult(m_result, state);
		}
        
		/// <summary>
		/// Retrieves all the definitions required by this action.
		/// </summary>
		/// <returns>ICollection of depman.Definition interface implementations</returns>
		public virtual ICollection GetDefs()
		{
			return null;
		}
        
		/// <summary>
		/// Determines if the current action is just an undefine action
		/// </summary>
		/// <returns>true if only undefines, false if otherwise</returns>
		public virtual bool IsUndefine()
		{
			return false;
		}

		/// <summary>
		/// Determines if the current action is child only
		/// </summary>
		/// <returns>true if child only, false if otherwise</returns>
		public virtual bool IsChildOnly()
		{
			return false;
		}
        #endregion


		#region IDisposable implementation
		protected virtual void Dispose(bool disposing)
		{
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		#endregion
		
	}
}
