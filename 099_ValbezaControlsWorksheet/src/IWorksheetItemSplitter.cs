/*
 * Declares the contract for splitting a whiteboard item across worksheet pages into parts and
 * zombie objects. It also covers querying those zombies, hiding, showing and removing them, and
 * promoting one to the real item. It maps points onto the matching part, and implementations must
 * be disposed.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Valbeza.Controls.Core;

namespace Valbeza.Controls.Worksheet;
public interface IWorksheetItemSplitter : IDisposable {
    IList<IWhiteboardItem> GetItemParts(IWhiteboardItem item);
    /// <summary>
    /// Split returns the zombie it leaves active through an out parameter. prevItemContainingPage
    /// defaults to null when the caller has no earlier page to pass.
    /// </summary>
    void Split(IWhiteboardItem item, int pageIndex, out IWhiteboardItemZombie activeZombie,
        IWorksheetPage prevItemContainingPage = null);

    bool IsItemSplit(IWhiteboardItem item);
    void RemoveZombies(IWhiteboardItem item);
    void ReplaceZombieWithRealItem(IWhiteboardItemZombie zombie);
    double GetCollectiveSplitOffsetDiff(IWhiteboardItem item, Rect itemBounds, double itemTopOnPage);
    IWhiteboardItemZombie GetItemZombieOnPage(IWhiteboardItem item, IWorksheetPage page);

    void HideZombies(IWhiteboardItem item, bool clearItemClip);

    void ShowZombies(IWhiteboardItem item);

    IWhiteboardItem GetMatchingPart(IWhiteboardItem item, Point pt);
    bool TranslateToRepresentMatchingPartLocation(IWhiteboardItem item, Point ptIn, out Point ptOut);
}
