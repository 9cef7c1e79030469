/*
 * Loads one native add-on library, then forwards host events to the functions it exports, such as
 * initialization, cleanup, idle time, document open, close and save, menu commands, directory and
 * path queries, and an activity check. LoadAddon stores the module handle in _hModule and runs the
 * initialize export. Every later call resolves its export by name through GetAddressOfFunction,
 * turns the address into a Cdecl delegate and invokes it. When the handle is zero or an export is
 * absent, a call does nothing and returns its default of false or null. Exceptions are swallowed
 * throughout, so callers see failure only through those defaults.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Interop;
using Valbeza.MathcadPrime.Automation;

namespace Spirit
{
    public class Addon
    {
        /// <summary>
        /// Module handle of the loaded library; zero means nothing is loaded, and
        /// GetAddressOfFunction checks it before every export lookup, so all Call methods do
        /// nothing until LoadAddon succeeds and again after UnloadAddon.
        /// </summary>
        private nint _hModule = IntPtr.Zero;

        /// <summary>
        /// Internal, so only code in this assembly can create instances; the id is only stored here
        /// and is never used by the loading or calling logic.
        /// </summary>
        internal Addon(string addOnId)
        {
            AddOnId = addOnId;
        }

        public string AddOnId { get; private set; }

        /// <summary>
        /// Returns true only when the library handle is nonzero and CallAddonInitialize reports
        /// success; a zero handle, a missing initialize export, or any exception leaves the result
        /// false.
        /// </summary>
        public bool LoadAddon(string pathToAddonLoader, IMathcadPrimeApplication mathcadPrimeApplicationPtr)
        {
            bool addonLoaded = false;
            try
            {
                _hModule = AddonsLoaderHelper.LoadLibrary(pathToAddonLoader);

                if (_hModule != IntPtr.Zero)
                {
                    addonLoaded = CallAddonInitialize(mathcadPrimeApplicationPtr);
                }
            }
            catch
            {
            }
            return addonLoaded;
        }


        /// <summary>
        /// Runs the cleanup export before freeing the library, because the export's code lives
        /// inside the module and cannot be called once the module is freed.
        /// </summary>
        public void UnloadAddon()
        {
            if (_hModule != IntPtr.Zero)
            {
                CallAddonCleanup();
                try
                {
                    AddonsLoaderHelper.FreeLibrary(_hModule);
                    // Resetting the handle makes a second UnloadAddon call, and any later Call
                    // method, find zero and do nothing.
                    _hModule = IntPtr.Zero;
                }
                catch
                {
                }
            }
        }


         /// <summary>
         /// Counts as success once the export is found and the call returns without throwing; if
         /// initialize throws, the catch leaves success false, so LoadAddon also reports false.
         /// </summary>
         private bool CallAddonInitialize(IMathcadPrimeApplication cMathcadPrimeApplicationPtr)
         {
            bool success = false;
            try
            {
                IntPtr ptr = GetAddressOfFunction(FnInitializeAddOnForPrime);
                if (ptr != IntPtr.Zero)
                {
                    Initialize initialize = Marshal.GetDelegateForFunctionPointer(ptr, typeof(Initialize)) as Initialize;
                    if (initialize != null)
                    {
                        initialize(cMathcadPrimeApplicationPtr);
                    }
                    success = true;
                }
            }
            catch
            {
            }
            return success;
         }


         private void CallAddonCleanup()
         {
            try
            {
                IntPtr ptr = GetAddressOfFunction(FnCleanup);
                if (ptr != IntPtr.Zero)
                {
                    Cleanup cleanup = Marshal.GetDelegateForFunctionPointer(ptr, typeof(Cleanup)) as Cleanup;
                    if (cleanup != null)
                    {
                        cleanup();
                    }
                }
            }
            catch
            {
            }
        }


        /// <summary>
        /// Resolves the export again on each call; no delegate or address is cached, so every
        /// invocation pays for one export lookup.
        /// </summary>
        public void CallAddonOnIdle()
        {
            try
            {
                IntPtr ptr = GetAddressOfFunction(FnOnIdleTime);
                if (ptr != IntPtr.Zero)
                {
                    OnIdle onidle = Marshal.GetDelegateForFunctionPointer(ptr, typeof(OnIdle)) as OnIdle;
                    if (onidle != null)
                    {
                        onidle();
                    }
                }
            }
            catch
            {
            }
        }


        public void CallAddonWhenDocumentOpened(string documentPath)
        {
            try
            {
                IntPtr ptr = GetAddressOfFunction(FnDocumentOpened);
                if (ptr != IntPtr.Zero)
                {
                    DocumentOpened documentOpened = Marshal.GetDelegateForFunctionPointer(ptr, typeof(DocumentOpened)) as DocumentOpened;
                    if (documentOpened != null)
                    {
                        documentOpened(documentPath);
                    }
                }
            }
            catch
            {
            }
        }


        public void CallAddonWhenDocumentClosing(string documentPath)
        {
            try
            {
                IntPtr ptr = GetAddressOfFunction(FnDocumentClosing);
                if (ptr != IntPtr.Zero)
                {
                    DocumentClosing documentClosing = Marshal.GetDelegateForFunctionPointer(ptr, typeof(DocumentClosing)) as DocumentClosing;
                    if (documentClosing != null)
                    {
                        documentClosing(documentPath);
                    }
                }
            }
            catch
            {
            }
        }


        public void CallAddonWhenDocumentSaving(string documentPath)
        {
            try
            {
                IntPtr ptr = GetAddressOfFunction(FnDocumentSaving);
                if (ptr != IntPtr.Zero)
                {
                    DocumentSaving documentSaving = Marshal.GetDelegateForFunctionPointer(ptr, typeof(DocumentSaving)) as DocumentSaving;
                    if (documentSaving != null)
                    {
                        documentSaving(documentPath);
                    }
                }
            }
            catch
            {
            }
        }


        public void CallAddonWhenDocumentSaved(string documentPath)
        {
            try
            {
                IntPtr ptr = GetAddressOfFunction(FnDocumentSaved);
                if (ptr != IntPtr.Zero)
                {
                    DocumentSaved documentSaved = Marshal.GetDelegateForFunctionPointer(ptr, typeof(DocumentSaved)) as DocumentSaved;
                    if (documentSaved != null)
                    {
                        documentSaved(documentPath);
                    }
                }
            }
            catch
            {
            }
        }


        /// <summary>
        /// Passes 0 as the first argument to the export and reads the returned pointer as a
        /// platform string; a missing export, an exception, or a zero pointer all yield null, since
        /// Marshal.PtrToStringAuto returns null for IntPtr.Zero.
        /// </summary>
        public string CallAddonToGetResolvedFileNameForOpenAlloc(string documentPath)
        {
            string pathToAddonPlacesFile = null;
            try
            {
                IntPtr ptr = GetAddressOfFunction(FnGetResolvedFileNameAlloc);
                if (ptr != IntPtr.Zero)
                {
                    GetResolvedFileNameAlloc getResolvedFileNameAlloc = Marshal.GetDelegateForFunctionPointer(ptr, typeof(GetResolvedFileNameAlloc)) as GetResolvedFileNameAlloc;
                    if (getResolvedFileNameAlloc != null)
                    {
                        pathToAddonPlacesFile = Marshal.PtrToStringAuto(getResolvedFileNameAlloc(0, documentPath));
                    }
                }
            }
            catch
            {
            }
            return pathToAddonPlacesFile;
        }


        /// <summary>
        /// Forwards dlgType unchanged and converts the returned pointer to a string; callers get
        /// null when the export is absent or returns a zero pointer.
        /// </summary>
        public string CallAddonToGetDefaultDirectory(int dlgType)
        {
            string defaultDirectory = null;
            try
            {
                IntPtr ptr = GetAddressOfFunction(FnGetDefaultDirectoryForPrime);
                if (ptr != IntPtr.Zero)
                {
                    GetDefaultDirectory getDefaultDirectory = Marshal.GetDelegateForFunctionPointer(ptr, typeof(GetDefaultDirectory)) as GetDefaultDirectory;
                    if (getDefaultDirectory != null)
                    {
                        defaultDirectory = Marshal.PtrToStringAuto(getDefaultDirectory(dlgType));
                    }
                }
            }
            catch
            {
            }
            return defaultDirectory;
        }


        /// <summary>
        /// Calls the export bound to FnOpenFromWindchill, which takes no arguments, and returns its
        /// pointer result as a string, or null when the export is absent, throws, or returns zero.
        /// </summary>
        public string CallAddonToOpenFromWindchill()
        {
            string documentPath = null;
            try
            {
                IntPtr ptr = GetAddressOfFunction(FnOpenFromWindchill);
                if (ptr != IntPtr.Zero)
                {
                    OpenFromWindchill openFromWindchill = Marshal.GetDelegateForFunctionPointer(ptr, typeof(OpenFromWindchill)) as OpenFromWindchill;
                    if (openFromWindchill != null)
                    {
                        documentPath = Marshal.PtrToStringAuto(openFromWindchill());
                    }
                }
            }
            catch
            {
            }
            return documentPath;
        }


        /// <summary>
        /// The bool is marshaled as a 4-byte BOOL, per the EnableValbezaPlaces delegate
        /// declaration.
        /// </summary>
        public void CallAddonToEnableValbezaPlaces(bool enable)
        {
            try
            {
                IntPtr ptr = GetAddressOfFunction(FnEnableValbezaPlaces);
                if (ptr != IntPtr.Zero)
                {
                    EnableValbezaPlaces enableValbezaPlaces = Marshal.GetDelegateForFunctionPointer(ptr, typeof(EnableValbezaPlaces)) as EnableValbezaPlaces;
                    if (enableValbezaPlaces != null)
                    {
                        enableValbezaPlaces(enable);
                    }
                }
            }
            catch
            {
            }
        }



        /// <summary>
        /// The result is true only when the export returns a nonzero value; an absent export or an
        /// exception gives false, so callers continue with their normal save path.
        /// </summary>
        public bool CallAddonSaveToValbezaServer(string currentDocumentPath, string newDocumentPath)
        {
            bool bCancel = false;
            try
            {
                IntPtr ptr = GetAddressOfFunction(FnSaveToValbezaServerForPrime);
                if (ptr != IntPtr.Zero)
                {
                    SaveToValbezaServer saveToValbezaServer = Marshal.GetDelegateForFunctionPointer(ptr, typeof(SaveToValbezaServer)) as SaveToValbezaServer;
                    if (saveToValbezaServer != null)
                    {
                        bCancel = saveToValbezaServer(currentDocumentPath, newDocumentPath) != 0;
                    }
                }
            }
            catch
            {
            }
            return bCancel;
        }



        public void CallAddonOnCommand(int cmdID)
        {
            try
            {
                IntPtr ptr = GetAddressOfFunction(FnOnCommand);
                if (ptr != IntPtr.Zero)
                {
                    OnCommand onCommand = Marshal.GetDelegateForFunctionPointer(ptr, typeof(OnCommand)) as OnCommand;
                    if (onCommand != null)
                    {
                        onCommand(cmdID);
                    }
                }
            }
            catch
            {
            }
        }


        /// <summary>
        /// Returns true when the export answers nonzero for cmdID; with no export, every command is
        /// reported as not belonging to the add-on.
        /// </summary>
        public bool CallAddonUpdateMenuItem(int cmdID)
        {
            bool isAddonCommand = false;
            try
            {
                IntPtr ptr = GetAddressOfFunction(FnOnUpdateUIForPrime);
                if (ptr != IntPtr.Zero)
                {
                    UpdateMenuItem updateMenuItem = Marshal.GetDelegateForFunctionPointer(ptr, typeof(UpdateMenuItem)) as UpdateMenuItem;
                    if (updateMenuItem != null)
                    {
                        isAddonCommand = updateMenuItem(cmdID) != 0;
                    }
                }
            }
            catch
            {
            }
            return isAddonCommand;
        }


        /// <summary>
        /// A nonzero uint from the export means active; a missing export gives false.
        /// </summary>
        public bool CallAddonToCheckIsAddOnActive()
        {
            bool isAddonActive = false;
            try
            {
                IntPtr ptr = GetAddressOfFunction(FnIsAddOnActive);
                if (ptr != IntPtr.Zero)
                {
                    IsAddOnActive isAddOnActive = Marshal.GetDelegateForFunctionPointer(ptr, typeof(IsAddOnActive)) as IsAddOnActive;
                    if (isAddOnActive != null)
                    {
                        isAddonActive = isAddOnActive() != 0;
                    }
                }
            }
            catch
            {
            }
            return isAddonActive;
        }


        /// <summary>
        /// The lookup uses the string value of the constant passed in, so a name that differs from
        /// the library's actual export yields zero and the calling method quietly skips the call.
        /// </summary>
        private nint GetAddressOfFunction(string functionName)
        {
            if (_hModule == IntPtr.Zero)
            {
                return IntPtr.Zero;
            }

            return AddonsLoaderHelper.GetProcAddress(_hModule, functionName);
        }


        /// <summary>
        /// Every delegate uses Cdecl, so the native exports must use that calling convention too; a
        /// mismatch would corrupt the stack rather than raise a managed error.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate void Cleanup();


        /// <summary>
        /// Strings are marshaled as BSTRs, which the marshaler allocates for the duration of the
        /// call.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate void DocumentClosing([MarshalAs(UnmanagedType.BStr)] string documentPath);


        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate void DocumentOpened([MarshalAs(UnmanagedType.BStr)] string documentPath);


        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate void DocumentSaved([MarshalAs(UnmanagedType.BStr)] string documentPath);


        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate void DocumentSaving([MarshalAs(UnmanagedType.BStr)] string documentPath);


        /// <summary>
        /// UnmanagedType.Bool sends the value as a 32-bit integer, nonzero for true.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate void EnableValbezaPlaces([MarshalAs(UnmanagedType.Bool)] bool enable);


        /// <summary>
        /// The returned nint is a pointer to a native string, which the calling method reads with
        /// Marshal.PtrToStringAuto.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate nint GetDefaultDirectory([MarshalAs(UnmanagedType.I4)] int dlgType);


        /// <summary>
        /// The uint argument is always 0 when called from
        /// CallAddonToGetResolvedFileNameForOpenAlloc.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate nint GetResolvedFileNameAlloc([MarshalAs(UnmanagedType.U4)] uint i, [MarshalAs(UnmanagedType.BStr)] string documentPath);


        /// <summary>
        /// The application object is passed as a COM interface pointer rather than as a managed
        /// reference.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate void Initialize([MarshalAs(UnmanagedType.Interface)] IMathcadPrimeApplication ptr);


        /// <summary>
        /// Returns a uint instead of bool, so the caller maps any nonzero value to true.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate uint IsAddOnActive();


        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate void OnCommand([MarshalAs(UnmanagedType.I4)] int cmdID);


        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate void OnIdle();


        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate nint OpenFromWindchill();


        /// <summary>
        /// The uint result is converted to bool by CallAddonSaveToValbezaServer, where nonzero
        /// becomes true.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate uint SaveToValbezaServer([MarshalAs(UnmanagedType.BStr)] string pathToOpenedDocument, [MarshalAs(UnmanagedType.BStr)] string pathToSavedDocument);


        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate uint UpdateMenuItem([MarshalAs(UnmanagedType.I4)] int cmdID);



        /// <summary>
        /// Export names passed to GetAddressOfFunction; the string values, not the constant names,
        /// must match the library's exports exactly.
        /// </summary>
        const string FnInitializeAddOnForPrime = "initializeAddOnForPrime";
        const string FnCleanup = "cleanup";
        const string FnOnIdleTime = "onIdleTime";
        const string FnDocumentOpened = "documentOpened";
        const string FnDocumentClosing = "documentClosing";
        const string FnDocumentSaving = "documentSaving";
        const string FnDocumentSaved = "documentSaved";
        const string FnGetResolvedFileNameAlloc = "getResolvedFileNameAlloc";
        const string FnGetDefaultDirectoryForPrime = "getDefaultDirectoryForPrime";
        /// <summary>
        /// The constant's name and its export string differ; only the string value is used for the
        /// lookup.
        /// </summary>
        const string FnOpenFromWindchill = "getVALBEZAPlacesLocation";
        const string FnEnableValbezaPlaces = "enableVALBEZAPlaces";
        const string FnSaveToValbezaServerForPrime = "saveToVALBEZAServerForPrime";
        const string FnOnCommand = "onCommand";
        const string FnOnUpdateUIForPrime = "onUpdateUIForPrime";
        const string FnIsAddOnActive = "isAddOnActive";        
    }
}
