/*
 * Single-slot ports handed to the executive: an input is ready while it holds data and Recv
 * empties it, and an output is ready while empty and Send fills it. A port that is not ready
 * throws the shared S_FALSE exception from IsReady. CopyOf clones the other port's data, or clears
 * this port when the other holds none.
 */
using VSINTERFACESLib;

namespace MathcadConverter.Components
{
	class McxIO
	{
		protected IVSDataType data = null;

		protected virtual void CopyOf(McxIO io)
		{
			data = null;
			if (io.IsValid)
				data = io.data.Clone();
		}

		public IVSDataType Data
		{
			get { return data; }
			set { data = value; }
		}

		public bool IsValid
		{
			get { return data != null; }
		}
	}

	class McxInput : McxIO, IVSQueueInput
	{
		protected void Set(McxInput input)
		{
			CopyOf(input);
		}

		public void IsReady()
		{
			if (!this.IsValid)
				throw HRESULT.S_FALSE;
		}

		public IVSDataType Recv()
		{
			IVSDataType temp = this.Data;
			this.Data = null;
			return temp;
		}
	}

	class McxOutput : McxIO, IVSQueueOutput
	{
		protected void Set(McxOutput output)
		{
			CopyOf(output);
		}

		public void Send(IVSDataType lppVSData)
		{
			data = lppVSData;
		}

		public void IsReady()
		{
			if (this.IsValid)
				throw HRESULT.S_FALSE;
		}
	}
}
