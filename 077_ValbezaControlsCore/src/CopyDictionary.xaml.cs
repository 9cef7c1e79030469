using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Valbeza.Controls.Core
{
	//// Resource Dictionary for Copy and related components

	public partial class CopyDictionary : ResourceDictionary
	{
		/// <summary>
		/// Shared instance so the resources are loaded once.
		/// </summary>
		public static readonly CopyDictionary Instance = new CopyDictionary();

		public CopyDictionary()
		{
			InitializeComponent();
		}
	}
}
