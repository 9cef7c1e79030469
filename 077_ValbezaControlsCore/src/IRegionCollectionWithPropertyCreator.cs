#region Using directives

using System.Collections.Generic;
using JetBrains.Annotations;
using Valbeza.Services;
using Valbeza.Controls.Core.Whiteboard;

#endregion

namespace Valbeza.Controls.Core
{
    /// <summary>
    /// A service that generates <see cref="IRegionCollectionWithProperty"></see> from a collection regions.
    /// </summary>
    public interface IRegionCollectionWithPropertyCreator : IService
    {
        /// <summary>
        /// Creates an <see cref="IRegionCollectionWithProperty"/>.
        /// </summary>
        /// <param name="regions">The set of regions from which the IRegionCollectionWithProperty is created.</param>
        /// <returns>An <see cref="IRegionCollectionWithProperty"/>.</returns>
        IRegionCollectionWithProperty CreateRegionCollection([NotNull] IEnumerable<IWhiteboardItem> regions);
    }
}
