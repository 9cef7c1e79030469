namespace depman {
	public interface BooleanMediator {

		bool Value {
			get;
//do not add setter, changes only via DepManager interface methods
		}

		void AddCallback(Engine.BooleanCallback b);
		void RemoveCallback(Engine.BooleanCallback b);
		/// <summary>
		/// The timeout unit is not fixed by this interface.
		/// </summary>
		void WaitValueTrue(int timeout);
	}
}
