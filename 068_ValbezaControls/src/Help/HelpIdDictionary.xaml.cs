/*
 * Partial class whose constructor loads its XAML markup; KeysOwnerTypes lists
 * HelpIdDictionaryUids.
 */
using System;

namespace Valbeza.Controls.Help {
	public partial class HelpIdDictionary {
		public static readonly Type[] KeysOwnerTypes = { typeof(HelpIdDictionaryUids) };

		public HelpIdDictionary() {
			this.InitializeComponent();
		}
	}
}
