/*
 * WPF control hosting one OLE object through OleObjectViewModel. Changes to the element's Width
 * and Height, caught through overridden property metadata, push the new size to the OLE object
 * through the view model, while the minimum sizes flow one way from the view model. Each of the
 * three creation methods delegates to the view model and then reports an error unless creation
 * succeeded or was cancelled. The class id used for saving prefers the model's value and otherwise
 * falls back to the one read from XAML.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Data;
using JetBrains.Annotations;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.AttachedBehavior;
using Valbeza.Controls.Core.Ole;
using Valbeza.PersistentData;
using Valbeza.Controls.ExcelComponent.Model;
using Valbeza.Controls.ExcelComponent.ViewModel;
using Valbeza.Serialization;

namespace Valbeza.Controls.ExcelComponent.View
{
    public class OleObject: OleContainer<OleObjectViewModel, OleObjectModel, IOleObjectModel, oleObjectRegionType>, INodeMessageAdornerReferenceHolder
    {
        private static readonly Type _typeOfThis;
        private Guid _guidFromXaml;

        /// <summary>
        /// Runs once for the type. It sets the default style key to this type and hooks Width and
        /// Height so every change reaches OnSizePropertyChanged.
        /// </summary>
        static OleObject()
        {
            _typeOfThis = typeof(OleObject);
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(_typeOfThis, new FrameworkPropertyMetadata(_typeOfThis));
            FrameworkElement.WidthProperty.OverrideMetadata(_typeOfThis, new FrameworkPropertyMetadata(OnSizePropertyChanged));
            FrameworkElement.HeightProperty.OverrideMetadata(_typeOfThis, new FrameworkPropertyMetadata(OnSizePropertyChanged));
        }

        public OleObject() : this(true) { }

        public OleObject(bool autoResize) : base(new OleObjectViewModel(autoResize), new OleObjectErrorsDictionary())
        {
            this.SetRegisterCommandBindings(ViewModel.CommandBindings);
            // MinWidth and MinHeight follow same-named properties on the data context one way;
            // because they come from bindings, ShouldSerializeProperty keeps them out of saved
            // XAML.
            this.SetBinding(FrameworkElement.MinWidthProperty, new Binding
            {
                Path = new PropertyPath("MinWidth"),
                Mode = BindingMode.OneWay
            });
            this.SetBinding(FrameworkElement.MinHeightProperty, new Binding
            {
                Path = new PropertyPath("MinHeight"),
                Mode = BindingMode.OneWay
            });
        }

        protected override bool ShouldSerializeProperty(DependencyProperty dp)
        {
            if (dp == FrameworkElement.MinWidthProperty || dp == FrameworkElement.MinHeightProperty)
            {
                return false;
            }

            return base.ShouldSerializeProperty(dp);
        }

        private static void OnSizePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            OleObject oleObject = sender as OleObject;
            if (DebugTools.AssertNotNull(oleObject).Failed) { return; }
            oleObject.ViewModel.UpdateOleSizeIfNeeded();
        }

        /// <summary>
        /// The dialog path is the only one where the user can cancel; a cancelled dialog returns
        /// false without raising a creation error.
        /// </summary>
        public bool CreateSiteWithDialog(IntPtr winHandler, string dialogTitle, string oleContainerPath)
        {
            bool isNew;
            bool isLinked;
            bool isCancelled;

            bool success = ViewModel.CreateOleWithDialog(winHandler, dialogTitle, oleContainerPath, out isNew, out isLinked, out isCancelled);
            OnCreationFailure(success, isCancelled, isNew);
            return success;
        }

        public bool CreateSiteWithProgId(string progId, string oleContainerPath)
        {
            bool success = ViewModel.CreateOleWithProgId(progId, oleContainerPath);
            // Creation by prog id counts as a new object and has no cancel path.
            OnCreationFailure(success, false, true);
            return success;
        }

        public bool CreateSiteFromFile(string filePath, bool link, string oleContainerPath)
        {
            bool success = ViewModel.CreateOleFromFile(filePath, link, oleContainerPath);
            // Creation from a file is reported as not new, whether or not it is linked.
            OnCreationFailure(success, false, false);
            return success;
        }

        /// <summary>
        /// Called after each creation attempt; it raises OnCreationError(isNew) only when creation
        /// failed and was not cancelled.
        /// </summary>
        private void OnCreationFailure(bool created, bool isCancelled, bool isNew)
        {
            if (!created && !isCancelled)
            {
                OnCreationError(isNew);
            }
        }

        public override oleObjectRegionType GetOlePersistentData(IS11NProvider s11NProvider, string uniqueId)
        {
            return base.GetOlePersistentData(s11NProvider, uniqueId);
        }

        public event Action<DependencyObject, DependencyObject> VisualParentChanged;
        /// <summary>
        /// After base handling, raises VisualParentChanged with the previous parent and the new
        /// VisualParent.
        /// </summary>
        protected override void OnVisualParentChanged(DependencyObject obj)
        {
            base.OnVisualParentChanged(obj);
            if (VisualParentChanged != null)
            {
                VisualParentChanged(obj, VisualParent);
            }
        }


        #region Serialization

        /// <summary>
        /// A non-empty class id from the model wins. An empty one falls back to the id set from
        /// XAML, which stays Guid.Empty if none was loaded.
        /// </summary>
        public Guid ClassId
        {
            get
            {
                Guid id = ViewModel.PublicModel.ClassId;
                if (id != Guid.Empty)
                {
                    return id;
                }
                return _guidFromXaml;
            }
        }

        [UsedImplicitly]
        public Guid ClassIdForXamlSerialization
        {
            // Writes the class id to XAML only while printing and Guid.Empty otherwise; reading it
            // sets the fallback that ClassId uses.
            get => IsInPrinting ? ClassId : Guid.Empty;
            set => _guidFromXaml = value;
        }

        public IEnumerable<NodeMessageAdorner> NodeMessageAdorners => this.GetMessagesDecorator().AdornerList;

        #endregion
    }
}
