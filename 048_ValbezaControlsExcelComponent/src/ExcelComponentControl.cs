/*
 * A whiteboard control hosts an Excel OLE container between an input section and an output section
 * of equations that pass values into and out of the spreadsheet. Each constructor casts the base
 * model and view model to their Excel types, attaches the serialization strategies and binds the
 * insert commands; only the public constructor that takes a size also creates the container. The
 * insert commands build equation text around the current Excel selection. SetRegionPersistentData
 * restores regions and rebuilds section heights on the grid, and GetRegionPersistentData writes
 * them back with explicit heights. Clone copies through a private constructor that clones the view
 * model.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.Whiteboard;
using Valbeza.Controls.Core.Serialization;
using Valbeza.Controls.Mathboard;
using Valbeza.Controls.Whiteboard;
using Valbeza.Wpf;
using Valbeza.Controls.ExcelComponent.View;
using Valbeza.Controls.ExcelComponent.ViewModel;
using Valbeza.Controls.ExcelComponent.Model;
using Valbeza.PersistentData;
using Valbeza.Calculation.Core;
using Valbeza.Serialization;
using static Valbeza.DebugTools;
using Valbeza.Controls.Core.IORegions;

namespace Valbeza.Controls.ExcelComponent
{
    public class ExcelComponentControl : OleBaseComponentControl,
                                  IExcelComponentControl,
                                  IIORegionContainer,
                                  ICalculationHideableChild,
                                  IPersistentDataProvider
    {
        /// <summary>
        /// The base model cast to its Excel type. The model is shared with the view model that the
        /// base receives.
        /// </summary>
        private readonly ExcelComponentModel _exModel;
        /// <summary>
        /// The base ViewModel cast once so the Excel-specific state (section heights, IsAsIcon,
        /// command availability) can be reached without repeated casts.
        /// </summary>
        private readonly ExcelComponentViewModel _exViewModel;
        /// <summary>
        /// Used both as the label in the generated equation text and as the node identifier that
        /// GetHelpContext matches.
        /// </summary>
        internal const String ExcelIdentifier = "excel";

        protected override ISerializationStrategy SerializationStrategy { get; set; }
        protected override IDeserializationStrategy DeserializationStrategy { get; set; }

        /// <summary>
        /// Runs once before the first instance, so the Excel error messages are merged into the
        /// shared engine dictionary a single time.
        /// </summary>
        static ExcelComponentControl()
        {
            EngineErrorMessages.MergeDictionary(ResourceProvider<ExcelComponentErrorsDictionary>.Instance);
        }

        /// <summary>
        /// A call with no arguments binds to this overload rather than the optional-argument one,
        /// so `new ExcelComponentControl()` never creates the Excel container.
        /// </summary>
        public ExcelComponentControl() : this(false)
        {
        }

        /// <summary>
        /// Reached only when a size (or null) is passed explicitly, and then the container is
        /// created.
        /// </summary>
        public ExcelComponentControl(Size? gridCellSize = default) : this(true,gridCellSize)
        {
        }

        /// <summary>
        /// The base receives a fresh view model wrapping a fresh model, so _model and ViewModel
        /// already hold these objects when the casts below run.
        /// </summary>
        private ExcelComponentControl(bool createExcelContainer, Size? gridCellSize = default) :
            base(new ExcelComponentViewModel(new ExcelComponentModel(),gridCellSize), new ExcelComponentDictionary())
        {
            _exModel = (ExcelComponentModel)_model;
            // The lambda reads HideFromCalculationContext at query time, so the model always sees
            // the control's current value.
            _exModel.QueryHiddenFromCalculationContext += () => HideFromCalculationContext;
            _exViewModel = (ExcelComponentViewModel)ViewModel;

            SerializationStrategy = new ExcelComponentSerializationStrategy(this,
                                                                           () => new excelComponentRegionType());
            DeserializationStrategy = new ExcelComponentDeserializationStrategy(this);

            // Commands are bound before the container exists; the bindings depend only on the
            // control.
            ExcelInitialize();

            if (createExcelContainer)
            {
                // Must follow ExcelInitialize: the container comes from the CreateOleContainerItem
                // override, and ExcelContainer casts OleContainerItem.
                CreateAndInitOleContainerItem();
            }
        }

        /// <summary>
        /// The copy passes a null dictionary to the base and takes the cloned view model with its
        /// model. It does not create a new OLE container.
        /// </summary>
        private ExcelComponentControl(ExcelComponentControl original) :
                                            base(original._exViewModel.CloneExcelComponentViewModel(), null)
        {
            // Uses `as`, so _exModel can be null here; the block at the end of this constructor is
            // guarded for that case.
            _exModel = _model as ExcelComponentModel;
            _exViewModel = (ExcelComponentViewModel)ViewModel;

            SerializationStrategy = new ExcelComponentSerializationStrategy(this,
                                                                       () => new excelComponentRegionType());
            DeserializationStrategy = new ExcelComponentDeserializationStrategy(this);

            ExcelInitialize();

            // Only when the dictionary counts differ, the original's merged dictionaries that are
            // missing here are appended, leaving existing entries and their order untouched.
            if (Resources.MergedDictionaries.Count != original.Resources.MergedDictionaries.Count)
            {
                //should never happen as during the cloning the resources are taken from the result of "cloneStaticResources"
                foreach (var resourceDictionary in original.Resources.MergedDictionaries)
                {
                    if (!Resources.MergedDictionaries.Contains(resourceDictionary))
                    {
                        Resources.MergedDictionaries.Add(resourceDictionary);
                    }
                }
            }

            if(_exModel != null)
            {
                // Requires at least one merged dictionary; with none, the index throws.
                _exModel.Resources = Resources.MergedDictionaries[0];
                // The clone path does not go through the other constructor, so the hide query must
                // be wired again here.
                _exModel.QueryHiddenFromCalculationContext += () => HideFromCalculationContext;
            }
        }

        private void ExcelInitialize()
        {
            BindCommands();
        }

        /// <summary>
        /// Explicit cast: a container of another type throws InvalidCastException, while a null
        /// item yields null.
        /// </summary>
        internal ExcelContainer ExcelContainer => (ExcelContainer)OleContainerItem;

        /// <summary>
        /// The base calls this factory when creating the container, which makes ExcelContainer's
        /// cast hold.
        /// </summary>
        protected override IOleContainerItem CreateOleContainerItem() => new ExcelContainer();

        /// <summary>
        /// isInput picks which selection the view model reports: true for input expressions, false
        /// for output.
        /// </summary>
        private string GetExcelSelectionOrDefault(bool isInput) =>
            ExcelContainer.ViewModel.GetExcelSelectionOrDefault(isInput);

        private void BindCommands()
        {
            CommandBindings.Add(new CommandBinding(ExcelComponentCommands.InsertExcelInputExpression,
                                                    OnInsertInputExpression, CanInsertInputExpression));
            CommandBindings.Add(new CommandBinding(ExcelComponentCommands.InsertExcelOutputExpression,
                                                    OnInsertOutputExpression, CanInsertOutputExpression));
        }

        protected override string GetInternalHelpContext()
        {
            return nameof(ExcelComponentControl);
        }
        
        /// <summary>
        /// When the active item is an equation whose current node is "excel" and whose equation
        /// type is valid, the result is the control name plus the type, for example
        /// "ExcelComponentControl.&lt;type&gt;". Otherwise the active item's own help context is
        /// returned.
        /// </summary>
        public override string GetHelpContext()
        {
            // If this control does not have active item, return the default helpcontext
            if (ActiveItem == null)
            {
                return GetInternalHelpContext();
            }

            string result;
            string nodeIdentifier = null;
            var equation = ActiveItem as IEquationControl;

            if (equation != null)
            {
                nodeIdentifier = equation.GetCurrentNodeIdentifier();
            }

            // Called even when the active item is not an equation, in which case a null equation
            // is passed to the model.
            var equationType = GetEquationType(equation);

            if (nodeIdentifier != null &&
                nodeIdentifier.Equals(ExcelIdentifier) &&
                equationType.IsValidType())
            {
                result = $"{GetInternalHelpContext()}.{equationType}";
            }
            else
            {
                result = ActiveItem.GetHelpContext();
            }
           
            return result;
        }

        /// <summary>
        /// Availability comes entirely from the view model flag.
        /// </summary>
        private void CanInsertOutputExpression(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _exViewModel.CanInsertOutputExpression;
        }

        private void OnInsertOutputExpression(object sender, ExecutedRoutedEventArgs e)
        {
            // Builds an assignment of the indexed Excel value to a placeholder; with a selection
            // "A1" the text is (:= @PLACEHOLDER (@INDEX excel "A1")).
            var eqStr = $"(:= @PLACEHOLDER (@INDEX {ExcelIdentifier} \"{GetExcelSelectionOrDefault(false)}\"))";
            InsertNewOleComponentExpression(eqStr, false);
        }

        private void CanInsertInputExpression(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _exViewModel.CanInsertInputExpression;
        }

        private void OnInsertInputExpression(object sender, ExecutedRoutedEventArgs e)
        {
            // The mirror of the output form: the indexed, labelled excel variable is the target
            // and the placeholder is the value, e.g. (:= (@INDEX (@LABEL VARIABLE excel) "A1")
            // @PLACEHOLDER).
            var eqStr = $"(:= (@INDEX (@LABEL VARIABLE {ExcelIdentifier}) \"{GetExcelSelectionOrDefault(true)}\") @PLACEHOLDER)";
            InsertNewOleComponentExpression(eqStr, true);
        }

        /// <summary>
        /// IsAsIcon is nullable and null means never set. Without forceIfSet only that unset state
        /// becomes iconic, and an explicit true or false is kept.
        /// </summary>
        public void CollapseToIconicIfUnsetState(bool forceIfSet)
        {
            if (forceIfSet || _exViewModel.IsAsIcon == null)
            {
                _exViewModel.IsAsIcon = true;
            }
        }

        public EngineError GetError(EquationControl item)
        {
            return _exModel.GetError(item);
        }

        public ExcelComponentEquationType GetEquationType(IEquationControl equation)
        {
            return _exModel.GetEquationType(equation);
        }

        /// <summary>
        /// Passes values and forceRun straight to the container and returns its result unchanged.
        /// </summary>
        public bool SetValuesIntoExcelTable(IEnumerable<Pair<string, object>> valuesToSet, bool forceRun)
        {
            return ExcelContainer.SetValues(valuesToSet, forceRun);
        }

        /// <summary>
        /// Returns the container's values for the given cell indexes, forwarding forceRun.
        /// </summary>
        public object[] GetValuesFromExcelTable(string[] cellIdxs, bool forceRun)
        {
            return ExcelContainer.GetValues(cellIdxs, forceRun);
        }

        /// <summary>
        /// Any data other than excelComponentType throws ArgumentException. Regions are restored
        /// first, then the container is sized and snapped to the grid, and then missing sections
        /// and heights are derived for older data.
        /// </summary>
        public IList<IRegionPersistentData> SetRegionPersistentData(IDeS11NProvider deS11NProvider, object data)
        {
            if (data is excelComponentType excelData)
            {
                // Size for input/output sections
                var heightUnit = _exViewModel.Grid.GridCellSize.Height;
                // Each section is at least three grid rows, e.g. a cell height of 20 gives 60.
                var minSectionHeight = heightUnit * 3;

                // set result as persitent
                if (excelData.resultRefSpecified)
                {
                    // Re-registers the stored result under its reference id so it stays tied to
                    // this control.
                    ResultManager.Instance.SetResultByRefId(excelData.resultRef, this);
                }

                // Regions are restored before any layout step, because the steps below read the
                // container's location and size.
                var regionsPersistentData = DeserializationStrategy.SetRegions(excelData.regions, deS11NProvider);

                SetItemWidth(ExcelContainer, _exViewModel.ContentWidth);
                // align Excel item to grid
                SetItemHeight(ExcelContainer, MathUtils.Round(GetItemHeight(ExcelContainer) / heightUnit) * heightUnit);

                // setting heights and showing backward compatibility
                // if sections are undefined
                if (excelData.InputSection == null)
                {
                    // Data without a section object gets a visible section, so older files show
                    // their inputs.
                    excelData.InputSection = new oleComponentSectionType();
                    excelData.InputSection.Visibility = OleComponentSectionVisibility.visible;
                }

                if (!excelData.InputSection.HeightSpecified)
                {
                    // With no stored height, the input section's height is the container's top,
                    // raised to the minimum: with a 60 minimum and a top of 40, the container
                    // moves to 60 and ContentHeight grows by 20.
                    var oleContainerItemLocation = GetItemLocation(ExcelContainer);
                    if (oleContainerItemLocation.Y < minSectionHeight)
                    {
                        var dy = minSectionHeight - oleContainerItemLocation.Y;
                        oleContainerItemLocation.Y = minSectionHeight;
                        _exViewModel.ContentHeight += dy;
                    }
                    _exViewModel.OleContainerItemTop = oleContainerItemLocation.Y;
                    excelData.InputSection.Height = _exViewModel.OleContainerItemTop;
                }
                _exViewModel.InputSectionActualHeight = excelData.InputSection.Height;

                // calculate in advance contet height if Inut section is visible
                if (excelData.InputSection.HeightSpecified && 
                    excelData.InputSection.Visibility != OleComponentSectionVisibility.visible)
                {
                    // A stored height on a section that is not visible is added to ContentHeight
                    // at this point.
                    _exViewModel.ContentHeight += _exViewModel.InputSectionActualHeight;
                }

                if (excelData.OutputSection == null)
                {
                    excelData.OutputSection = new oleComponentSectionType();
                    excelData.OutputSection.Visibility = OleComponentSectionVisibility.visible;
                }

                if (!excelData.OutputSection.HeightSpecified)
                {
                    // What remains below the container is the output height. For example, content
                    // 200 minus input 60 minus container 100 leaves 40; that is under a 60
                    // minimum, so the height becomes 60 and ContentHeight grows to 220.
                    var height = _exViewModel.ContentHeight - _exViewModel.InputSectionActualHeight - _exViewModel.OleContainerItemSize.Height;
                    if (height < minSectionHeight)
                    {
                        var dy = minSectionHeight - height;
                        height = minSectionHeight;
                        _exViewModel.ContentHeight += dy;
                    }
                    excelData.OutputSection.Height = height;
                }

                _exViewModel.OutputSectionActualHeight = excelData.OutputSection.Height; 
                
                // calculate in advance contet height if Output section is visible
                if (excelData.OutputSection.HeightSpecified &&
                    excelData.OutputSection.Visibility != OleComponentSectionVisibility.visible)
                {
                    // Same rule as the input section: a stored height on a section that is not
                    // visible adds to ContentHeight.
                    _exViewModel.ContentHeight += _exViewModel.OutputSectionActualHeight;
                }


                // Section visibility is applied only after every height above is settled.
                IsInputSectionVisible = excelData.InputSection.Visibility == OleComponentSectionVisibility.visible;
                IsOutputSectionVisible = excelData.OutputSection.Visibility == OleComponentSectionVisibility.visible;

                // align control and item height to grid
                _exViewModel.ContentHeight = MathUtils.Round(_exViewModel.ContentHeight / heightUnit) * heightUnit;

                // Runs last, after heights and visibility are final.
                DeserializeRegionsEpilog(deS11NProvider, excelData);

                return regionsPersistentData;
            }
            throw new ArgumentException($"should be of {typeof(excelComponentType).Name}");
        }

        /// <summary>
        /// Both sections are always written with HeightSpecified true, so a reload skips the
        /// height-deriving branches of SetRegionPersistentData and reuses the indicator heights.
        /// </summary>
        public object GetRegionPersistentData(IS11NProvider s11NProvider)
        {
            excelComponentType excelComponent = new excelComponentType();
            excelComponent.Regions = SerializationStrategy.GetRegions(s11NProvider);
            // This is very not smart, but it is compatible intentionally (see TRY62114)
            excelComponent.InputSection = new oleComponentSectionType
            {
                Height = InputSectionIndicator.Height,
                HeightSpecified = true,
                Visibility = IsInputSectionVisible ? OleComponentSectionVisibility.visible : OleComponentSectionVisibility.hidden
            };
            excelComponent.OutputSection = new oleComponentSectionType
            {
                Height = OutputSectionIndicator.Height,
                HeightSpecified = true,
                Visibility = IsOutputSectionVisible ? OleComponentSectionVisibility.visible : OleComponentSectionVisibility.hidden
            };
            // The reference is written only when the helper reports it as specified, which is the
            // flag SetRegionPersistentData checks.
            var resultRefId = ResultManager.Instance.CreateResultRefId(this);
            if (IResultManagerHelper.IsResultRefIdSpecified(resultRefId))
            {
                excelComponent.resultRefSpecified = true;
                excelComponent.resultRef = resultRefId;
            }

            SerializeRegionsEpilog(s11NProvider, excelComponent);

            return excelComponent;
        }

        /// <summary>
        /// Exposes the model's calculatable wrappers as the result owners.
        /// </summary>
        public IEnumerable<ICalculatableResultOwner> ResultOwners => _exModel.CalculatableWrappers;

        /// <summary>
        /// The interface implementation forwards to the typed Clone.
        /// </summary>
        object ICloneable.Clone() => Clone();

        /// <summary>
        /// Goes through the copy constructor, which clones the view model and reuses the original's
        /// resource dictionaries.
        /// </summary>
        public ExcelComponentControl Clone() => new ExcelComponentControl(this);
    }
}
