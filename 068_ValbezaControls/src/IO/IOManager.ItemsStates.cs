using System;
using System.Collections.Generic;
using Valbeza.Controls.Core.IORegions;

namespace Valbeza.Controls.IO
{
    public partial class IOManager
    {
        /// <summary>
        /// The input items with their original states and the output items with theirs, as they
        /// are collected for a save.
        /// </summary>
        public class InputOutputItemsStates : IInputOutputItemsStates
        {
            public InputOutputItemsStates(IList<IScalarItemWithOriginalState> inputItems, IList<IScalarItem> outputItems)
            {
                InputItems = inputItems;
                OutputItems = outputItems;
            }

            public IList<IScalarItemWithOriginalState> InputItems { get; }

            public IList<IScalarItem> OutputItems { get; }
        }

        /// <summary>
        /// Two items are equal when their aliases are, with or without regard to case.
        /// </summary>
        public class ItemAliasComparer : IEqualityComparer<IItemAlias>
        {
            private readonly StringComparer _aliasComparer;

            public ItemAliasComparer(bool ignoreCase)
            {
                _aliasComparer = ignoreCase ? StringComparer.OrdinalIgnoreCase : StringComparer.Ordinal;
            }

            public bool Equals(IItemAlias x, IItemAlias y)
            {
                return _aliasComparer.Equals(x?.Alias, y?.Alias);
            }

            public int GetHashCode(IItemAlias item)
            {
                return item?.Alias == null ? 0 : _aliasComparer.GetHashCode(item.Alias);
            }
        }
    }
}
