/*
 * A bindable list of I/O items that raises change notifications, can be searched by alias, and can
 * move an item from its old alias to a new one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using JetBrains.Annotations;

namespace Valbeza.Controls.Core.IORegions
{
    public interface IIOItemCollection : IList, INotifyCollectionChanged, IEnumerable<IIOItem>
    {        
        /// <summary>
        /// This may return null, so callers must check the result before using it.
        /// </summary>
        [CanBeNull]
        IIOItem GetItem(string alias, bool compareAliasCaseInsensitively);
        void ResetAlias(IIOItem item, string oldAlias, string newAlias);
        event Action AliasChanged;
    }
}
