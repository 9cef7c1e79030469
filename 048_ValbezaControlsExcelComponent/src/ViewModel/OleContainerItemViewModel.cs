using System;
using System.Windows;
using Valbeza.Calculation;
using Valbeza.Calculation.Core;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.Ole;
using Valbeza.Controls.ExcelComponent.View;
using Valbeza.PersistentData;


namespace Valbeza.Controls.ExcelComponent.ViewModel
{
    //-------------------------------------------------------------------------
    public abstract class OleContainerItemViewModel<TModel, TIPublicModel, TPersistentData> : OleContainerViewModel<TModel, TIPublicModel, TPersistentData>, IOleContainerItemViewModel
        where TModel : OleContainerModel<TPersistentData>, TIPublicModel
        where TIPublicModel : IPublicOleContainerModel<TPersistentData>
        where TPersistentData : IOleObjectPersistentData
    {
        private bool _isResizing;
        public OleContainerItemViewModel(TModel model, Size defaultMinSize): base(model, defaultMinSize) { }

        public virtual bool IsResizing
        {
            get
            {
                return _isResizing;
            }

            protected internal set
            {
                // Setting the same value again does nothing, so the availability check runs once
                // per resize, at its start.
                if (value == _isResizing)
                {
                    return;
                }
                _isResizing = value;
                if (value)
                {
                    // We skip this when IsOleSiteRunning == true in order to cosmetically improve the OLE resize interaction
                    // it means that resizing will be performed before the server knows about the new size, and we don't want to "automagically" start the OLE server on that time
                    if (!IsOleSiteRunning)
                    {
                        RunAndCheckAvailabilityOnResizing();
                    }
                }
            }
        }

        protected virtual void RunAndCheckAvailabilityOnResizing()
        {
            Model.CheckServerAvailable(true, OleContainerMessageKeysDict.ResizeMessageKeys);
        }

        /// <summary>
        /// Fires when minimum possible torigroup size is changed
        /// Assumes that minimum size change changes only for one item src
        /// </summary>
        public event Action<bool> MinSizeChanged;

        /// <summary>
        /// Notifies the ContainerViewModel that minimalSize property has fired
        /// </summary>
        protected void FireMinimalSizeChanged()
        {
            if (MinSizeChanged != null)
            {
                // Passes whether a resize is in progress, so listeners can tell a user drag from
                // other changes.
                MinSizeChanged(IsResizing);
            }
        }

        public override Size MinSize
        {
            get { return base.MinSize; }
            protected set
            {
                Size oldMinSize = MinSize;
                base.MinSize = value;
                Size newMinSize = MinSize;
                // Listeners are told only when the stored minimum really changes, not on every
                // write.
                if (oldMinSize != newMinSize)
                {
                    FireMinimalSizeChanged();
                }
            }
        }
    }
}
