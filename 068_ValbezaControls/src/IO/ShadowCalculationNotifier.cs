/*
 * Turns Add and Remove calls for region and calculatable pairs into CollectionChanged events
 * without storing any items itself, so subscribers only see changes made after they subscribe.
 */
#region using

using System.Collections.Specialized;
using Valbeza.Calculation.Core;
using Valbeza.Controls.Core.IORegions;

#endregion

namespace Valbeza.Controls.IO;

public class ShadowCalculationNotifier : IShadowCalculationNotifier
{
	public void Add(Pair<IIORegion, ICalculatable> item)
	{
		// With no subscribers, no event arguments are built and the call does nothing.
		if (CollectionChanged != null)
		{
			var e = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item);
			CollectionChanged(this, e);
		}
	}

	public void Remove(Pair<IIORegion, ICalculatable> item)
	{
		if (CollectionChanged != null)
		{
			var e = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item);
			CollectionChanged(this, e);
		}
	}

	public event NotifyCollectionChangedEventHandler CollectionChanged;
}
