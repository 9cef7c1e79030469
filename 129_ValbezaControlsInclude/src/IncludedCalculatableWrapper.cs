/*
 * Wraps a calculatable to report its status and errors. Each of the three setters passes the value
 * to the base class, then raises its own event and a PropertyChanged notification. The read-only
 * status and error properties are read from the wrapped object when it implements
 * ICalculatableInfo and fall back to fixed defaults otherwise.
 */
using Valbeza.Calculation.Core;
using Valbeza.Calculation.Core.Support;
using System;
using System.ComponentModel;

namespace Valbeza.Controls.Include;

public class IncludedCalculatableWrapper : CalculatableWrapper, ICalculationErrorOwner, ICalculatableInfo, INotifyPropertyChanged
{
	public event Delegate1<EngineError> SetErrorChanged;
	public event Action SynchronizationStatusChangedEvent;
	public event Action CalculatingStatusChangedEvent;

	private bool _isCommited;

	public bool IsInternalCalc { get; set; }

	public ICalculatableInfo CalculatableInfo => WrappedCalculatable as ICalculatableInfo;

	public IncludedCalculatableWrapper(ICalculatable wrappedCalculatable)
			: base(wrappedCalculatable)
	{
		_isCommited = false;
	}

	/// <summary>
	/// Order matters for listeners: the base update runs before SynchronizationStatusChangedEvent,
	/// and PropertyChanged fires last.
	/// </summary>
	public override void SetSynchronizationStatus(SynchronizationStatus syncStatus)
	{
		base.SetSynchronizationStatus(syncStatus);
		FireSynchronizationStatusChanged();
		FirePropertyChanged(SyncStatusChangedEventArgs.GetArgs());
	}

	public override void SetCalculatingStatus(CalculatingStatus calculatingStatus)
	{
		base.SetCalculatingStatus(calculatingStatus);
		FireCalculatingStatusChanged();
		FirePropertyChanged(CalculatingStatusChangedEventArgs.GetArgs());
	}

	public override void SetError(EngineError error)
	{
		base.SetError(error);
		FireSetErrorChanged(error);
		FirePropertyChanged(ErrorChangedEventArgs.GetArgs());
	}

	/// <summary>
	/// Compares the error's source with this wrapper through Equals; a null error throws
	/// NullReferenceException.
	/// </summary>
	public bool ContainsError(EngineError error)
	{
		return Equals(error.ErrorSource);
	}

	/// <summary>
	/// Does nothing when the wrapped object is not an ICalculationErrorOwner.
	/// </summary>
	public void ShowError(EngineError error)
	{
		if (WrappedCalculatable is ICalculationErrorOwner calculationErrorOwner)
		{
			calculationErrorOwner.ShowError(error);
		}
	}

	/// <summary>
	/// Returns Error, so the value comes from the wrapped object's ICalculatableInfo, or null
	/// without it.
	/// </summary>
	public EngineError CurrentError { get { return Error; } }

	public event PropertyChangedEventHandler PropertyChanged;

	#region ICalculatable Members
	public SynchronizationStatus SynchronizationStatus
	{
		get
		{
			if (WrappedCalculatable is ICalculatableInfo)
			{
				return (WrappedCalculatable as ICalculatableInfo).SynchronizationStatus;
			}
			// Without ICalculatableInfo on the wrapped object, the status falls back to
			// SynchInProt.
			return SynchronizationStatus.SynchInProt;
		}
	}

	public CalculatingStatus CalculatingStatus
	{
		get
		{
			if (WrappedCalculatable is ICalculatableInfo)
			{
				return (WrappedCalculatable as ICalculatableInfo).CalculatingStatus;
			}
			// Without ICalculatableInfo on the wrapped object, the status falls back to Waiting.
			return CalculatingStatus.Waiting;
		}
	}

	public int ErrorCount
	{
		get
		{
			if (WrappedCalculatable is ICalculatableInfo)
			{
				return (WrappedCalculatable as ICalculatableInfo).ErrorCount;
			}
			// Without ICalculatableInfo on the wrapped object, zero errors are reported, matching
			// the null error texts below.
			return 0;
		}
	}

	public string ErrorSExpression
	{
		get
		{
			if (WrappedCalculatable is ICalculatableInfo)
			{
				return (WrappedCalculatable as ICalculatableInfo).ErrorSExpression;
			}
			return null;
		}
	}

	public string ErrorCode
	{
		get
		{
			if (WrappedCalculatable is ICalculatableInfo)
			{
				return (WrappedCalculatable as ICalculatableInfo).ErrorCode;
			}
			return null;
		}
	}

	public string ErrorText
	{
		get
		{
			if (WrappedCalculatable is ICalculatableInfo)
			{
				return (WrappedCalculatable as ICalculatableInfo).ErrorText;
			}
			return null;
		}
	}

	public bool IsCommitted
	{
		get
		{
			if (WrappedCalculatable is ICalculatableInfo)
			{
				return (WrappedCalculatable as ICalculatableInfo).IsCommitted;
			}
			// Without ICalculatableInfo on the wrapped object, the wrapper reports itself as
			// committed.
			return true;
		}

		set
		{
			_isCommited = value;
		}
	}

	public EngineError Error
	{
		get
		{
			if (WrappedCalculatable is ICalculatableInfo)
			{
				return (WrappedCalculatable as ICalculatableInfo).Error;
			}
			return null;
		}
	}
	#endregion ICalculatable Members

	/// <summary>
	/// The sender is always this wrapper, not the wrapped object.
	/// </summary>
	private void FirePropertyChanged(PropertyChangedEventArgs e)
	{
		PropertyChanged?.Invoke(this, e);
	}

	private void FireSetErrorChanged(EngineError error)
	{
		SetErrorChanged?.Invoke(error);
	}

	private void FireSynchronizationStatusChanged()
	{
		SynchronizationStatusChangedEvent?.Invoke();
	}

	private void FireCalculatingStatusChanged()
	{
		CalculatingStatusChangedEvent?.Invoke();
	}
}
