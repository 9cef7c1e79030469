/*
 * Declares the worksheet manager of tagged input and output regions, which exposes them as
 * alias-keyed collections and reads or writes their values by alias. The owning container reports
 * regions that are added, removed or selected through the Handle methods. The CanToggle methods
 * answer before the matching Toggle calls. Value setters report an IOManagerErrorCode, with
 * NoError meaning success. The manager is disposable.
 */
using System;
using System.Collections.Generic;
using Valbeza.Calculation.Core;
using Valbeza.Wpf;

namespace Valbeza.Controls.Core.IORegions
{
    /// <summary>
    /// Manager component for Worksheet
    /// </summary>
    public interface IIORegionManager : IDisposable
    {
        /// <summary>
        /// The asInput flag selects whether the alias is checked for the input side or for the
        /// output side.
        /// </summary>
        bool IsValidAlias(string alias, bool asInput);
        void HandleElementAddedToParentContainer(IIORegion region);
        void HandleElementRemovedFromParentContainer(IIORegion region);
        void HandleElementsListSelectedInParentContainer(IEnumerable<IIORegionBase> ioItemsList);
        IIOItemCollection Inputs { get; }
        IIOItemCollection Outputs { get; }
        IShadowCalculationNotifier ShadowCalculationsChangedNotifier { get; }
        /// <summary>
        /// This is write-only: it sets whether alias lookups in get and set calls ignore case.
        /// </summary>
        bool GetAndSetOperationsCompareAliasesCaseInsensitively { set; }

        IList<ICalculatable> GetCalculationOverrides(IIORegion region);

        void ToggleInputRegions(IEnumerable<IIORegion> inputRegions);
        void ToggleOutputRegions(IEnumerable<IIORegion> outputRegions);

        bool CanToggleRegionsAsInput(IEnumerable<IIORegion> regions);
        bool CanToggleRegionsAsOutput(IEnumerable<IIORegion> regions);
        
        IOManagerErrorCode SetValue(string alias, double value, string units);
        IOManagerErrorCode SetValue(string alias, double[][] value, string units);
        IOManagerErrorCode SetSExprValue(string alias, string sExpression);
        IOManagerErrorCode SetStringValue(string alias, string stringValue);

        /// <summary>
        /// The isInp flag picks inputs or outputs for the lookup, and the As variants ask for the
        /// value in the given units.
        /// </summary>
        IScalarItem InputOutputGetRealValue(string alias, bool isInp);
        IMatrixItem InputOutputGetMatrixValue(string alias, bool isInp);
        IScalarItem InputOutputGetRealValueAs(string alias, bool isInp, string units);
        IMatrixItem InputOutputGetMatrixValueAs(string alias, bool isInp, string units);

        event Action<IEngineeringDocument, List<string>, List<string>> IORegionsSelected;

        IInputOutputItemsStates CollectScalarInputsOutputsStates(GetInputValueTypes inputTypes, GetOutputValueTypes outputTypes, Func<INotifyProgress, bool> waitForCalculationStopped);
        /// <summary>
        /// Returns a setter on which values are queued by alias and then applied together by
        /// SetValues.
        /// </summary>
        IValuesSetter CreateScaledValueSettersCollection();

        /// <summary>
        /// Default timeout to use for SetValue functions to wait calculation stopped, unit: ms
        /// </summary>
        int DefaultCalculationTimeout { get; set; }

        /// <summary>
        /// Get SExpression if exist for the specified input item (error not reported if item not found)
        /// </summary>
        /// <param name="alias">An input item alias</param>
        /// <returns>SExpression for specified input</returns>
        string InputGetSExprValue(string alias);
        IStringItem InputOutputGetStringValue(string alias, bool isInp);
        event Action IODataChanged;

        ICommonValueItem InputOutputGetCalculatedValue(string alias, bool isInp);
    }
}
