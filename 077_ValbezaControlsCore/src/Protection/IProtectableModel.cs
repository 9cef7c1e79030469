using System;

namespace Valbeza.Controls.Core.Protection
{
    // model interface
    public interface IProtectableModel
    {
        ///<remarks>
        /// copy ownership is already transfered to the control
        /// The model need to do full copy or assume the given protection data is IMMUTABLE! ** preferable **
        ///</remarks>
        void SetProtection(ProtectionData protectionData,
                           Version formatVersion = null);
        /// <summary>
        /// Clears protection from the model.
        /// </summary>
        void RemoveProtection();
        ProtectionData ProtectionData { get; }

        /// <summary>
        /// True while an OLE object below this model is open; see the active OLE warning message
        /// key.
        /// </summary>
        bool HasOpenDescendantOleObjects { get; }
    }
}
