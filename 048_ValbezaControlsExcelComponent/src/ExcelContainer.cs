using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Xml.Serialization;
using Valbeza.Calculation;
using Valbeza.Controls.Core;
using Valbeza.Controls.ExcelComponent.Model;
using Valbeza.Controls.ExcelComponent.View;
using Valbeza.Controls.ExcelComponent.ViewModel;
using Valbeza.PersistentData;
using Valbeza.Serialization;
using Valbeza.Wpf;
using AttachedBehavior = Valbeza.Controls.Core.AttachedBehavior;

namespace Valbeza.Controls.ExcelComponent
{
    /// <summary>
    /// Hosts a spreadsheet as an OLE container item. Cell values are read and written only inside
    /// PublicModel's lock.
    /// </summary>
    public class ExcelContainer : OleContainerItem<ExcelContainerViewModel, ExcelContainerModel, IPublicExcelContainerModel, excelContainerType>, IExcelContainer, IPersistentDataProvider
    {
        private static readonly Type _typeOfThis;

        // Construct this class : Register with WPF as being able to handle this style.
        static ExcelContainer()
        {
            _typeOfThis = typeof(ExcelContainer);
            DefaultStyleKeyProperty.OverrideMetadata(_typeOfThis, new FrameworkPropertyMetadata(_typeOfThis));
        }

        public ExcelContainer() : this(new ExcelContainerViewModel(new ExcelContainerModel())) { }

        public ExcelContainer(ExcelContainerViewModel viewModel) : base(viewModel, new ExcelContainerErrorsDictionary())
        {
            // Registers the view model's command bindings on this control, so its commands route
            // through the element tree.
            AttachedProperties.SetRegisterCommandBindings(this, ViewModel.CommandBindings);
        }

        IExcelContainerViewModel IExcelContainer.ViewModel => ViewModel;

        protected override bool ShouldSerializeProperty(DependencyProperty property)
        {
            // The Ole control should not serialize its Template property as this would modify the .app types
            // and require a different version number.
            if (TemplateProperty.Equals(property))
                return false;

            return base.ShouldSerializeProperty(property);
        }

        protected override Size MeasureOverride(Size constraint)
        {
            // An unset (NaN) Height takes half the available height, and an unset Width takes all
            // of it. A constraint of 800x600 with neither set measures as 800x300.
            double height = double.IsNaN(Height) ? constraint.Height / 2 : Height;
            double width = double.IsNaN(Width) ? constraint.Width : Width;
            return ViewModel.Measure(new Size(width, height));
        }

        // has to be nullable, xmlSerializer can't serialize booleans (they're value types => can't be null)
        [XmlElement("IsAsIcon")]
        public bool? IsAsIconForXamlSerialization
        {
            get { return ViewModel.IsAsIcon; }
            set { ViewModel.IsAsIcon = value; }
        }

        public bool SetValues(IEnumerable<Pair<string, object>> valuesToSet, bool forceRun)
        {
            // Pairs are set in enumeration order while the lock is held. The result of
            // DoActionWithLock is returned as it is.
            return PublicModel.DoActionWithLock(() =>
            {
                // All or nothing. In case
                // of one of the value fails to be set => ex is thrown.
                valuesToSet.Each(pair => PublicModel.SetValue(pair.First, pair.Second, forceRun));
            });
        }

        public object[] GetValues(string[] cellIdxs, bool forceRun)
        {
            var results = new List<object>();
            // Values are read while the lock is held and gathered in a captured list. The array
            // has one entry per index, in the order of cellIdxs.
            PublicModel.DoActionWithLock(() =>
            {
                results.AddRange(cellIdxs.Select(cellIdx => PublicModel.GetRange(cellIdx, forceRun).Value));
            });
            return results.ToArray();
        }

        #region OleControl methods

        protected override void OnCreationError()
        {
            base.OnCreationError();

            // Specific case : we're on a 64 bits and we have the excel server only for Excel 8 (office 95) => no excel server in 64 bits.
            if (Environment.Is64BitProcess && OleUtils.IsExcel8Installed)
            {
                // Returning here skips the generic OnCreationError(true) path, so only this
                // message is raised.
                ThrowExceptionWithMessage("server_not_found_error");
                return;
            }

            OnCreationError(true);
        }

        #endregion

        #region serialization

        // Serialisation/Deserialisation of regionPersistentData

        public IList<IRegionPersistentData> SetRegionPersistentData(IDeS11NProvider d11NProvider, object data)
        {
            // Throws InvalidCastException when data is not an excelContainerType.
            return SetOlePersistentData(d11NProvider, (excelContainerType)data);
        }

        public object GetRegionPersistentData(IS11NProvider s11NProvider)
        {
            // The region id, as a string, serves as the unique id of the persisted data.
            return GetOlePersistentData(s11NProvider, s11NProvider.Helper.GetRegionId(this).ToString());
        }

        public override excelContainerType GetOlePersistentData(IS11NProvider s11NProvider, string uinqueId)
        {
            var excelPersistentData = base.GetOlePersistentData(s11NProvider, uinqueId);
            // Nothing to persist, so the results warning is not shown either.
            if (excelPersistentData == null)
                return null;

            // The warning is shown only for a real save, not for copy or print. The data is still
            // returned, so the save goes ahead.
            if (!IsInCopy && !IsInPrinting && PublicModel.NeedRecalculateOnClose && PublicModel.HasAttachedInputsOrOutputs(false))
                // Yes, this is a error prompt because ole excel results should not be saved since next time the saved document will be reopened the results will be invalid !
                ViewModel.SetMessage(AttachedBehavior.MessageCategory.Error, NodeMessageAdornerType.AttachedToLeftNode, "excel_results_unexpected_on_save");

            return excelPersistentData;
        }

        public override ICalculationComponent Component => PublicModel;

        #endregion
    }
}
