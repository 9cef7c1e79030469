using System;
using System.Windows;
using Ole = Valbeza.Controls.Core.Ole;
using Valbeza.Controls.Core.Ole;
using Valbeza.Controls.ExcelComponent.Model;
using Valbeza.Wpf;


namespace Valbeza.Controls.ExcelComponent.ViewModel
{
    public class ExcelContainerViewModel : OleContainerItemViewModel<ExcelContainerModel, IPublicExcelContainerModel, Valbeza.PersistentData.excelContainerType>, IExcelContainerViewModel
    {
        private static Size _initialSize = Size.Empty;

        #region Construction
        public ExcelContainerViewModel(ExcelContainerModel model)
            : base(model, new Size(67.2, 19.2))
        {
        }

        /// <summary>
        /// The OLE object is hidden once the base windowless setup has finished.
        /// </summary>
        protected override void PostCreationWindowless()
        {
            base.PostCreationWindowless();
            this.Model.HideOleObject();
        }

        #endregion
        #region Sizing

        /// <summary>
        /// <see cref="Valbeza.Controls.Core.IDragResizeable.IsStrictMinSize"/>.
        /// </summary>
        protected override bool IsStrictMinSize { get { return false; } }

        private Size _cachedSize = Size.Empty;

        /// <summary>
        /// Imposes sizing based on the initial size.
        /// </summary>
        public Size Measure(Size constraint)
        {
            // Measure leaves the constraint untouched when EstablishInitialSize returns a zero
            // size.
            Size initialSize = EstablishInitialSize();
            if (initialSize != new Size())
            {
                // always Measure against the constraint, even if it's infinity
                if (_cachedSize == System.Windows.Size.Empty)
                    constraint = initialSize;
                else
                {
                    if (double.IsInfinity(constraint.Width))
                        constraint.Width = _cachedSize.Width;
                    if (double.IsInfinity(constraint.Height))
                        constraint.Height = _cachedSize.Height;
                }
                _cachedSize = constraint;
            }
            return constraint;
        }

        /// <summary>
        /// Read the initial size authored in the XLS file.
        /// </summary>
        public override Size EstablishInitialSize()
        {
            // The authored size is held in a static field, so the first workbook read successfully
            // sets it for every instance in the process. A failed read leaves it Empty, and the
            // next call tries again.
            if (System.Windows.Size.Empty == _initialSize)
            {
                var book = this.Model.GetSafeWorkBook(false);
                if (book != null)
                {
                    try
                    {
                        var rangeA1toG6 = ((Microsoft.Office.Interop.Excel._Worksheet)book.ActiveSheet)["A1", "G6"];
                        // Excel W/H reporting returns points
                        _initialSize = new Size(
                            WpfUtils.PointsToDips((double)rangeA1toG6.Width),
                            WpfUtils.PointsToDips((double)rangeA1toG6.Height));
                    }
                    catch
                    {
                    }
                }
            }
            // Size.Empty has negative width and height, so callers never receive it; when no
            // authored size could be read, a zero size is returned instead.
            if (_initialSize != System.Windows.Size.Empty)
                return _initialSize;
            else
                return new Size();
        }

        /// <summary>
        /// A1 range after recalculation - if any (Size.Empty means not applicable)
        /// </summary>
        private Size? RecalculateMinimalSize()
        {
            try
            {
                var book = this.Model.GetSafeWorkBook(false);
                var rangeA1 = ((Microsoft.Office.Interop.Excel._Worksheet)book.ActiveSheet)["A1"];
                // Excel W/H reporting returns points
                return new Size(WpfUtils.PointsToDips((double)rangeA1.Width), WpfUtils.PointsToDips((double)rangeA1.Height));
            }
            catch(InvalidCastException) // legit condition: empty A1 cell
            {
                return Size.Empty;
            }
            catch
            {
                return null;
            }
        }

        public override bool IsResizing
        {
            get
            {
                return base.IsResizing;
            }
            protected internal set
            {
                // Returning early on an unchanged value keeps the workbook from being queried
                // again while a resize is already under way.
                if (value == this.IsResizing)
                    return;
                base.IsResizing = value;
                // When resizing starts, the minimum size comes from cell A1. If the lookup fails
                // it falls back to a zero size; an empty A1 (Size.Empty) leaves MinSize as it is,
                // as on save.
                if (value)
                {
                    var minimalSize = RecalculateMinimalSize().GetValueOrDefault();
                    if (minimalSize != Size.Empty)
                        MinSize = minimalSize;
                }
            }
        }

        #endregion
        #region Embedded EXE Server

        protected override void RunAndCheckAvailabilityOnResizing()
        {
            // The warning is only raised when the server is available, calculation is not manual,
            // and inputs or outputs are attached. An unknown calculation mode counts as automatic.
            if(this.Model.CheckServerAvailable(true, Ole.OleContainerMessageKeysDict.ResizeMessageKeys))
                if(!this.Model.IsExcelCalculationManualModel().GetValueOrDefault()
                    && this.Model.HasAttachedInputsOrOutputs(true))
                    this.Model.SetMessage(Valbeza.Controls.Core.AttachedBehavior.MessageCategory.WarningNotification, Valbeza.Controls.Core.NodeMessageAdornerType.Information, "server_was_started_warning");    
        }

        #endregion

        #region Saving & loading

        private Size? _cachedMinimalSize;

        /// <summary>
        /// The minimum size is read here, in the synchronous save step. It is applied later in
        /// OnOleSavedAsync.
        /// </summary>
        protected override void OnOleSavedSync()
        {
            _cachedMinimalSize = RecalculateMinimalSize();
            base.OnOleSavedSync();
        }

        protected override bool MustTakeLockOnUserDeactivation { get { return false; } }

        /// <summary>
        /// If A1 is empty, the Size here is empty as well, because when it is set, this viewmodel's post-processing starts throwing all kind of exceptions.
        /// </summary>
        protected override void OnOleSavedAsync()
        {
            if (_cachedMinimalSize.AssertNotNull().Passed)
            {
                // MinSize is not set from Size.Empty (empty A1), because per the summary that
                // breaks later post-processing. The cache is cleared either way so that one save
                // applies it only once.
                if (_cachedMinimalSize.Value != Size.Empty)
                    MinSize = _cachedMinimalSize.Value;
                _cachedMinimalSize = null;
            }
            base.OnOleSavedAsync();
        }

        #endregion

        #region Excel outputs bar items data model
        /// <summary>As icon status</summary>
        public bool? IsAsIcon { get { return Model.IsAsIcon; } set { Model.IsAsIcon = value; } }
        #endregion Excel outputs bar items data model

        public string GetExcelSelectionOrDefault(bool isInput)
        {
            string selectionStr = Selection;
            // With no selection the default is "A1" for an input and "A1:A1" for an output.
            string formatStr = isInput ? "{0}" : "{0}:{0}";
            if (string.IsNullOrEmpty(selectionStr))
                return string.Format(formatStr, "A1");
            return selectionStr;
        }

        public string Selection
        {
            get { return Model.GetSelection(); }
        }

        public bool Select(string rangeAddress, bool forceRun)
        {
            return Model.Select(rangeAddress, forceRun);
        }

        public bool? GetExcelVersionInstalled(bool forceRun)
        {
            return Model.GetExcelVersionInstalled(forceRun);
        }
    }
}
