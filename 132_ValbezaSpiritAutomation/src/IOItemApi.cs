/*
 * Wraps an IOItem for automation callers; most members read through to the item, while Region and
 * RegionIndex build a new RegionApi on each access.
 */
using Valbeza.Controls.IO;
using System;
using System.Windows;

namespace Valbeza.SpiritAutomation
{
	public class IOItemApi
	{
		private readonly IOItem _item;

		public IOItemApi(IOItem item)
		{
			_item = item;
		}

		public string IdSExp
		{
			get { return _item.IdSexp; }
		}

		public RegionApi Region
		{
			get
			{
				return new RegionApi(_item.Region as FrameworkElement, null);
			}
		}

		public string Alias
		{
			get
			{
				return _item.Alias;
			}
		}

		public void SetAlias(string value)
		{
			try
			{
				// An ArgumentOutOfRangeException from this assignment is caught, so the caller
				// gets no error.
				_item.Alias = value;
			}
			catch (ArgumentOutOfRangeException)
			{	/* Resulted IOItem and Alias OutOfRange */ }
		}

		public bool HasAlias
		{
			get
			{
				return !String.Empty.Equals(this.Alias);
			}
		}		

		public string Name
		{
			get
			{
				return _item.IdName;				
			}
		}

		public int RegionIndex
		{
			get
			{
				return Region.RegionIndex;
			}
		}

		public bool IsEnable
		{
			get
			{
				// A region that does not implement ICalculationHideableChild counts as enabled.
				return ((_item.Region) is Calculation.Core.ICalculationHideableChild) ? !((_item.Region) as Calculation.Core.ICalculationHideableChild).HideFromCalculationContext : true;
			}
		}

		public void ShowInWorksheet()
		{
			_item.ShowInWorksheet();
		}
	}
}
