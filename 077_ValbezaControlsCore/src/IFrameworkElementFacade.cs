/*
 * A service facade that performs element operations on untyped objects: sizing and maximum size,
 * load and unload callbacks, background work, parent lookup, change handling, naming and label
 * formatting. Because every member takes plain objects, callers rely on the implementation to
 * accept the kind of object they pass. It also serves as a UI element facade and an arrange info
 * provider.
 */
#region Using directives

using System;
using System.Windows;
using System.Collections.Generic;
using Valbeza.Services;
using Valbeza.Controls.Core.Whiteboard;

#endregion

namespace Valbeza.Controls.Core
{
    public interface IFrameworkElementFacade : IUIElementFacade, IService, IUIElementArrangeInfoProvider
    {
       bool IsItemLoaded(object obj);

       /// <summary>
       /// dragMode defaults to None, which covers a size set outside any drag.
       /// </summary>
       void SetSize(object obj, System.Windows.Size size, DragMode dragMode = DragMode.None);

       System.Windows.Size GetSize(object obj);

       void SetHeight(object obj, double height);

       void SetWidth(object obj, double width);

       void SetMaxSize(object obj, Size maxSize);

       /// <summary>
       /// Registers an action to run once the control has loaded; ExecuteOnUnload is the matching
       /// call for unloading.
       /// </summary>
       void ExecuteOnLoad(object control, System.Action action);

       void ExecuteOnUnload(object control, System.Action action);
       /// <summary>
       /// With asynch left at false, the caller does not ask for asynchronous execution.
       /// </summary>
       void ExecuteInBackground(Action action, bool asynch = false);

       object GetParent(object control);

       void SetHandleChangesEnabled(object item, bool value);

       void ClearHandleChangesEnabled(object item);

       void ClearMaxSize(object obj);
       void SetItemName(object item, string name);
       string GetItemName(object item);
       bool GetOverrideLabelColor(object equationVisualElement);
       IDictionary<IdLabels, ExtendedFont> GetLabeledIdFormatProperty(object equationVisualElement);
       void SetOverrideLabelColor(object item, bool overideLabelColor);
       void SetLabeledIdFormatProperty(object item, object labelIdFormatDictionary);
    }
}
