/*
 * Resource dictionary for redefinition warnings, loaded from XAML; KeysOwnerTypes exposes
 * RedefinitionWarningMsgCodes for implicit use.
 */
using System;
using System.Windows;
using JetBrains.Annotations;

namespace Valbeza.Calculation.Core
{
	public partial class RedefinitionWarningsDictionary : ResourceDictionary
	{
		[UsedImplicitly]
		public static readonly Type[] KeysOwnerTypes =
			{
				typeof(RedefinitionWarningMsgCodes)
			};

		public RedefinitionWarningsDictionary()
			: base()
		{
			InitializeComponent();
		}
	}
}
