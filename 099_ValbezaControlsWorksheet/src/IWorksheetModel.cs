/*
 * Defines the worksheet data model: the item collection, page breaks, item placement and commit,
 * calculation triggers, unit-system and calculation settings, and scripting support. Through its
 * base interfaces it also serves as a calculation context and an owner of calculation errors, and
 * it raises property-change notifications. It must be disposed. Items are placed and located by
 * worksheet Point, and ItemMoved carries an item together with a Point.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using Valbeza.Calculation.Core;
using Valbeza.Controls.Core;
using Valbeza.Wpf;

namespace Valbeza.Controls.Worksheet;

public interface IWorksheetModel : IDisposable, ICalculatableContext, INotifyPropertyChanged, ICalculationErrorOwner {
    WhiteboardItemsCollection WhiteboardItems { get; }
    ObservableRangeCollection<IWorksheetPageBreak> PageBreaks { get; }
    ITextStylesManager TextStylesManager { get; set; }
    /// <summary>
    /// AddItemAtLocation, SetItemWorksheetLocation and GetItemWorksheetLocation take the item as
    /// object, unlike RemoveItem and the commit methods, which require IWhiteboardItem.
    /// </summary>
    void AddItemAtLocation(object item, Point location);
    void RemoveItem(IWhiteboardItem item);
    void SetItemWorksheetLocation(object item, Point newLocation);
    Point GetItemWorksheetLocation(object item);
    /// <summary>
    /// CommitItemIfNeeded and CommitItem each take one item, while
    /// FireCommitAndNotifyDependentCalculatables takes a batch of calculatables.
    /// </summary>
    void CommitItemIfNeeded(IWhiteboardItem item);
    void CommitItem(IWhiteboardItem item);
    void FireCommitAndNotifyDependentCalculatables(IEnumerable<ICalculatable> toBeCommitted);
    void FireWaitForCalculationIdle();
    /// <summary>
    /// This overload of FireWaitForCalculationIdle lets the caller give the wait in seconds and the
    /// dispatcher priority to wait at.
    /// </summary>
    void FireWaitForCalculationIdle(int seconds, DispatcherPriority priority);
    void FireRecalculateAll();
    void FireCalculateNow();
    void FireCalculateRegionNow(IWhiteboardItem item);

    event Action<IWhiteboardItem, Point> ItemMoved;
    /// <summary>
    /// Chooses one item from the sequence the caller passes, not necessarily WhiteboardItems,
    /// relative to startPoint in the given Direction.
    /// </summary>
    IWhiteboardItem FirstItemInDirection(IEnumerable<IWhiteboardItem> items, Direction direction, Point startPoint);
    string EngineVersion { get; }
    CalculationOptions DocCalculationOptions { get; set; }
    CalculationVariables DocCalculationVariables { get; set; }
    
    UnitSystems DefaultUnitSystem { get; set; }
    UnitSystems CustomBaseUnitSystem { get; set; }
    List<UnitDescriptor> CustomBaseUnitDescriptors { get; set; }
    List<UnitDescriptor> CustomDerivedUnitDescriptors { get; set; }
    /// <summary>
    /// Declared apart from the custom unit-system properties above, as the call that reacts to a
    /// change in them.
    /// </summary>
    void HandleCustomBaseDerivedUnitsSystemChanged();
    bool SimplifyUnitSystem { get; set; }
    bool IsCalculationsEnabled { get; set; }
    ICalculatable LastVisibleCalculatable { get; set; }
    bool IsAutoCalcOn { get; set; }
    Valbeza.Controls.Core.IORegions.IIORegionManager InputOutputRegionManager { get; set; }
    Valbeza.Controls.Core.BookmarkTags.IBookmarksManager BookmarksManager { get; set; }

    #region Scripting
    SymbolicEngine SymbolicEngine { get; }
    bool ContainsSymbolicEvaluation { get; }
    void HandleScriptingRunWorksheetRecalculate(bool flag);
    #endregion
}
