/*
 * Shared base for the protect and unprotect commands: derived classes fill _protectionData, and
 * Protect and Unprotect apply that data to the model or remove it.
 */
using System;

namespace Valbeza.Controls.Core.Protection
{
    public abstract class ProtectionCommonBase
    {
        protected IProtectableModel _model;
        protected ProtectionData _protectionData;

        protected Action<string> _showWarningDialog;

        protected ProtectionCommonBase(IProtectableModel model, Action<string> showWarningDialog)
        {
            _showWarningDialog = showWarningDialog;
            _model = model;
        }

        protected void Unprotect()
        {
            bool hasPassword = _model.ProtectionData.HasPassword;
            _model.RemoveProtection();
        }

        protected void Protect()
        {
            _model.SetProtection(_protectionData);

            // After protection is set, open OLE objects below the model make it call the warning
            // delegate with the string "ActiveOleWarningMessage".
            if (_model.HasOpenDescendantOleObjects)
                _showWarningDialog("ActiveOleWarningMessage");
        }
    }
}
