using System;
using Valbeza.Serialization;
using Valbeza.Controls.Core;


using System.Windows;
using System.ComponentModel;
using System.Linq.Expressions;
using Valbeza.IO;
using Valbeza.Undo;


namespace Valbeza.Controls.Include
{
    /// <summary>
    /// Interface to wrap the Include Worksheet functionality
    /// </summary>
    public interface IIncludeWorksheetControl : IWhiteboardItem, IHelpContext, INotifyPropertyChanged, IDitaRegion, IPersistentDataProvider, IPageWideSizable, IRegionFactoryOwner, IDisposable, IWorksheetPropertiesTarget
    {
        /// <summary>
        /// Included Path
        /// </summary>
        string IncludedFilePath { get; set; }

    }
}
