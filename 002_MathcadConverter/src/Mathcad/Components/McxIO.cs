namespace Mathcad.Components
{
	using VSINTERFACESLib;
	using Mathcad.Automation;

	/// <summary>
	/// Base class for I/O ports.
	/// </summary>
	internal class McxIO
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="McxIO" /> class.
		/// </summary>
		protected McxIO(UnitAction action)
		{
			// The action decides whether data passing through this port is scaled; None leaves
			// values as they are.
			this.action = action;
		}

		/// <summary>
		/// Copies the data of the given object.
		/// </summary>
		protected virtual void CopyOf(McxIO io)
		{
			// Clearing first means an empty source leaves this port empty instead of keeping its
			// earlier data.
			this.data = null;
			if (io.IsValid)
				this.data = io.data.Clone();
		}

		/// <summary>
		/// Gets or sets the data associated with this port.
		/// </summary>
		public IVSDataType Data
		{
			get {
				// scale on read if necessary
				if (action != UnitAction.None && this.data != null) {
					VSDataValue vsval = this.data as VSDataValue;
					if (vsval != null) {
						// Read scaling is applied to a copy: the stored value and the action stay
						// as they are, so every value received is scaled when read.
						return new VSDataValue((Lorrevex.MatVal)Utilities.ScaleToSI(vsval.Core, action == UnitAction.Simplify));
					}
				}
				return this.data;
			}
			set {
				// Only VSDataValue data is scaled; any other data type is stored as given.
				this.data = value;
				// scale on write if necessary
				if (action != UnitAction.None && this.data != null) {
					VSDataValue vsval = this.data as VSDataValue;
					if (vsval != null)
						this.data = new VSDataValue((Lorrevex.MatVal)Utilities.ScaleFromSI(vsval.Core, action == UnitAction.Simplify));
				}
			}
		}

		/// <summary>
		/// Returns true if the data contained by this port is valid, false otherwise.
		/// </summary>
		public bool IsValid
		{
			// A port counts as holding data exactly when its data is non-null.
			get { return (this.data != null); }
		}

		// Report and define data members
		protected IVSDataType data;		// data associated wiith this I/O port

		protected UnitAction action;
	}

	/// <summary>
	/// Implements a desktop component input port.
	/// </summary>
	internal class McxInput : McxIO, IVSQueueInput
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="McxInput" /> class.
		/// </summary>
		public McxInput(UnitAction action) : base(action)
		{
		}

		/// <summary>
		/// Copies the given input port.
		/// </summary>
		/// <param name="input">Input port.</param>
		protected void Set(McxInput input)
		{
			CopyOf(input);
		}

		/// <summary>
		/// Throws HRESULT.S_FALSE if no data is present on this input port.
		/// </summary>
		public void IsReady()
		{
			// An input is ready only while it holds data; S_FALSE tells the component to wait.
			if (!IsValid)
				throw HRESULT.S_FALSE;
		}

		/// <summary>
		/// Returns the data and marks the port as empty.
		/// </summary>
		/// <returns>Input port data.</returns>
		public IVSDataType Recv ()
		{	// return current data and mark as sent
			// Reading through Data applies any pending scaling before the port is emptied; storing
			// null skips scaling.
			IVSDataType pdata = this.Data;
			this.Data = null;
			return pdata;
		}
	}

	/// <summary>
	/// Implements a desktop component output port.
	/// </summary>
	internal class McxOutput : McxIO, IVSQueueOutput
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="McxOutput" /> class.
		/// </summary>
		public McxOutput(UnitAction action) : base(action)
		{
		}

		/// <summary>
		/// Copies the given output port.
		/// </summary>
		/// <param name="output">Output port.</param>
		protected void Set(McxOutput output)
		{
			CopyOf(output);
		}

		/// <summary>
		/// Sends an object to the output port.
		/// </summary>
		/// <param name="lppVSData">Port data.</param>
		public void Send(IVSDataType lppVSData)
		{	// receive data into object storage
			// Send stores the value raw; any scaling is applied when Data is later read.
			this.data = lppVSData;
		}

		/// <summary>
		/// Throws HRESULT.S_FALSE if data is present on the output port.
		/// </summary>
		public void IsReady()
		{
			// An output accepts data only while empty; after a Send it reports S_FALSE.
			if (IsValid)
				throw HRESULT.S_FALSE;
		}
	}
}
