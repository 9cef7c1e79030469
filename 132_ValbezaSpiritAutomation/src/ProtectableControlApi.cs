/*
 * Reads and toggles the protection state of a framework element that implements
 * IProtectableControl. ToggleProtection sends ToggleProtectState through
 * InputBindingFunctionalityCommandWrapper, with a parameter shaped by the current state. The
 * read-only properties come from the protection level. Only when that level reports protection do
 * they also read the control's protection data.
 */
using System;
using System.Globalization;
using System.Windows;

using Valbeza.Controls.Core.Protection;
using Valbeza.FunctionalitiesLimitation;

namespace Valbeza.SpiritAutomation
{
	public class ProtectableControlApi : IProtectableControlApi
	{
		private readonly IProtectableControl _protectableControl;
		private readonly FrameworkElement _frameworkElement;

		public ProtectableControlApi(FrameworkElement control)
		{
			_frameworkElement = control;
			// Obtained by an as-cast of the same control, so it is null when the element does not
			// implement IProtectableControl.
			_protectableControl = control as IProtectableControl;
		}

		#region Public Methods

		public void ToggleProtection(string password = "", bool showTimeStamp = false, bool lockDisplayState = false, bool stateIsCollapsed = false)
		{
			// A protected control receives only the password string. An unprotected one receives a
			// full ProtectionDialogState carrying the password and the display options.
			object param = IsProtected
				? password
                : new ProtectionDialogState
				{
					Password            = password, ShowTimeStamp = showTimeStamp, IsDisplayStateLocked = lockDisplayState,
					IsCollapsed = stateIsCollapsed
				};

			new InputBindingFunctionalityCommandWrapper(RoutedProtectionCommands.ToggleProtectState)
				.Execute(param, _frameworkElement);
		}

		#endregion

		#region Properties

		public bool IsPasswordProtected
		{
			get
			{
				// Unprotected controls report false or null here and in the next two properties,
				// without reading ProtectionData.
				if (!IsProtected)
					return false;

				return _protectableControl.ProtectionData.HasPassword;
			}
		}

		public byte[] EncryptedPassword
		{
			get
			{
				if (!IsProtected)
					return null;

				return _protectableControl.ProtectionData.EncryptedPassword;
			}
		}

		public bool IsProtectionTimeStampVisible
		{
			get
			{
				if (!IsProtected)
					return false;

				return _protectableControl.ProtectionData.ShowTimestamp;
			}
		}

		public string ProtectionTimeStamp
		{
			get
			{
				// Null when the control is unprotected or its protection has no timestamp.
				// Otherwise the date is formatted with the invariant culture short date pattern:
				// two-digit month, two-digit day, four-digit year.
				var timestamp = IsProtected
					? _protectableControl.ProtectionData.Timestamp
					: new DateTime?();

				if (!timestamp.HasValue)
					return null;

				return timestamp.Value.ToString("d", CultureInfo.InvariantCulture);
			}
		}

		/// <summary>
		/// These four flags come only from checks on ProtectionLevel and never read ProtectionData.
		/// </summary>
		public bool IsProtected => _protectableControl.ProtectionLevel.IsProtected();
		public bool IsDisplayStateProtected => _protectableControl.ProtectionLevel.IsDisplayStateProtected();
		public bool IsActivationProtected => _protectableControl.ProtectionLevel.IsActivationProtected();
		public bool IsSelectionProtected => _protectableControl.ProtectionLevel.IsSelectionProtected();

		#endregion
	}
}
