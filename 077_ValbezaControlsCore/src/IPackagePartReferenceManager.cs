/*
 * Manages a file referenced from a package: it writes the file as a package part and exposes its
 * full path and last-saved date.
 */
#region Using directives

using System;
using System.IO.Packaging;

#endregion

namespace Valbeza.Controls.Core
{
    public interface IPackagePartReferenceManager
    {
        #region Delegates and Events

        /// <summary>
        /// Because this event is typed as a Func, raising it returns only the last subscriber's
        /// result.
        /// </summary>
        event Func<string, PackagePart> GetPackagePartByRefId;
        event Func<IPackagePartReferenceManager, string> GetRefIdForReferencedFile;
	    #endregion
		
        #region Methods
        PackagePart WriteToPackage(Package package);
        #endregion

		#region Properties
        string FullFilePath { get; }

		DateTime LastSavedDate { get; } 
        #endregion
    }
}
