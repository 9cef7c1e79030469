/*
 * Holds a boolean whose changes are applied in order on a task queue: SetValue, AddCallback and
 * RemoveCallback each wrap a MediatorMsg in a HandleMessageF and enqueue it, and HandleMessage
 * applies the message later on whichever thread runs that queue. set_value stores the value and
 * mirrors it into an event, set on true and reset on false, which WaitValueTrue waits on. It
 * invokes the combined callbacks only when the value actually changes. UpToDateMediatorImp adds a
 * mutex around the value and can freeze it: after SynchronousUpToDateFalse, set_value is ignored
 * until Sync is called.
 */
namespace depman
{
	using System ;
	using System.Runtime.InteropServices ;
	using utl_mgd ;
	using Engine ;
	

	struct MediatorMsg
	{
		public MediatorMsgCode Code ;
		public BooleanCallback cb ;
		public bool data ;
	}

	class BooleanMediatorImp: BooleanMediator
	{
		BooleanCallback m_callback ;
		SafeEvent m_event ;
		bool m_value ;
		TaskQueue m_task_queue ;

		protected virtual void set_value ([MarshalAs (UnmanagedType.U1)] bool b) 
		{
			// Only a real change touches the event and the callbacks, so setting true twice
			// notifies once.
			if (b != m_value)
			{
				m_value = b ;

				if (b)
					m_event.Set () ;
				else
					m_event.Reset () ;

				// The delegate is copied into a local first, so a concurrent Combine or Remove
				// cannot leave it null between the check and the call.
				BooleanCallback c = m_callback ;
				if (c != null)
					c (m_value) ;
			}
		}

		protected void HandleMessage (MediatorMsg m)
		{
			switch (m.Code)
			{
				case MediatorMsgCode.SetValue: set_value (m.data) ; break ;
				// The new callback is called once with the current value before it joins
				// m_callback, so it starts in step without waiting for the next change.
				case MediatorMsgCode.AddCallback: 
				{
					BooleanCallback cb = m.cb ;
					cb (m_value) ;
					m_callback = (BooleanCallback)Delegate.Combine (m_callback, cb);
					break ;
				}
				case MediatorMsgCode.RemoveCallback: 
				{
					m_callback = (BooleanCallback)Delegate.Remove (m_callback, m.cb) ;
					break ;
				}
			}
		}

		protected class HandleMessageF: FunctionBase
		{
			BooleanMediatorImp mediator ;
			MediatorMsg m ;
			public HandleMessageF (BooleanMediatorImp mediator, MediatorMsg m)
			{
				this.mediator = mediator ;
				this.m = m ;
			}
			public override Object Invoke (Object[] args)
			{
				mediator.HandleMessage (m) ;
				return null ;
			}
		}


		/// <summary>
		/// set_value is called directly rather than queued, so the value is in place before the
		/// constructor returns. m_callback is still null at this point, so no callback runs.
		/// </summary>
		public BooleanMediatorImp ([MarshalAs (UnmanagedType.U1)] bool bInitialValue, TaskQueue tq)
		{
			m_event = new SafeEvent ("MediatorUpToDate") ;
			m_task_queue = tq ;
			set_value (bInitialValue) ;
		}

		public void SetValue ([MarshalAs (UnmanagedType.U1)] bool b)
		{
			MediatorMsg m = new MediatorMsg () ;
			m.Code = MediatorMsgCode.SetValue ;
			m.data = b ;
			m_task_queue.EnqueueTask (new HandleMessageF(this, m)) ;
		}
		public virtual void WaitValueTrue (int timeout) {m_event.WaitOneWithTimeout (timeout) ;}
		public virtual bool Value {[return: MarshalAs (UnmanagedType.U1)] get {return m_value ;}}

		public virtual void AddCallback (BooleanCallback b)
		{
			MediatorMsg m = new MediatorMsg () ;
			m.Code = MediatorMsgCode.AddCallback ;
			m.cb = b ;
			m_task_queue.EnqueueTask (new HandleMessageF (this, m)) ;
		}

		public virtual void RemoveCallback (BooleanCallback b)
		{
			MediatorMsg m = new MediatorMsg () ;
			m.Code = MediatorMsgCode.RemoveCallback ;
			m.cb = b ;
			m_task_queue.EnqueueTask (new HandleMessageF (this, m)) ;
		}
	}

	class UpToDateMediatorImp: BooleanMediatorImp
	{
		/// <summary>
		/// C# runs field initializers before the base constructor, so this mutex already exists
		/// when the base constructor calls the overriding set_value.
		/// </summary>
		SafeMutex m_mutex = new SafeMutex ("MediatorUpToDateMutex") ;
		bool m_in_sync = true ;

		protected override void set_value ([MarshalAs (UnmanagedType.U1)] bool b)
		{
			m_mutex.WaitOne () ;
			try
			{
				if (m_in_sync)
					base.set_value (b) ;
			}
			finally {m_mutex.ReleaseMutex () ;}
		}

		public UpToDateMediatorImp ([MarshalAs (UnmanagedType.U1)] bool bInitialValue, TaskQueue tq): base (bInitialValue, tq) {}
		public void SynchronousUpToDateFalse ()
		{
			m_mutex.WaitOne () ;
			try
			{
				// The value is forced to false before m_in_sync is cleared, because once the flag
				// is false set_value does nothing.
				set_value(false) ;
				m_in_sync = false ;
			}
			finally {m_mutex.ReleaseMutex () ;}
		}

		public void Sync ()
		{
			m_mutex.WaitOne () ;
			try
			{
				m_in_sync = true ;
			}
			finally {m_mutex.ReleaseMutex () ;}
		}

		public override bool Value
		{
			[return: MarshalAs (UnmanagedType.U1)] 
			get
			{
				m_mutex.WaitOne () ;
				byte b ;
				try
				{
					b = base.Value ? (byte)1 : (byte)0 ;
				}
				finally {m_mutex.ReleaseMutex () ;}
				return b != 0;
			}
		}
	}
}
