/*
 * Implements the COM-visible conversion entry point. A caller registers settings and temporary
 * file paths, builds region objects from XML strings with CreateRegion or CreateEmbeddedRegions,
 * and hands them back through AddRegion or AddRegionAsImage. It then calls CreateMcdxFile to write
 * the package. Each converter instance owns one Document that accumulates settings and regions
 * across these calls, so every call must go to the same instance and CreateMcdxFile must come
 * last. The static constructor registers shared hashing, file and exception-logging services once
 * per AppDomain, before any instance exists. CreateRegion, CreateEmbeddedRegions and
 * AddRegionAsImage swallow exceptions and return null or false, whereas AddSettings and
 * CreateMcdxFile log the exception and rethrow it.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using Valbeza;
using Ptc.ComponentModel;
using Ptc.ComponentModel.MathRegion;
using Ptc.Factories;
using Ptc.IO;
using Ptc.Services;
using McdxConverterHelper;
using TAL=Ptc.ComponentModel.Translation;

namespace MCDXConverter7
{
    /// <summary>
    /// Exposes creation of the mathcad 13 xml format 
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("AF200EAD-13F2-400C-9704-2E83E6A6CBE4")]
    [ComVisible(true)]
    public class CMcdxConverter : IMcdxConverter
    {
        #region Ctor/Dtor
        /// <summary>
        /// static constructor
        /// </summary>
        static CMcdxConverter()
        {
            // Registered in the static constructor so the services exist before any instance
            // method runs and every later GetService call in this class can find them.
            AppServiceRegistry.AddService<IHashAlgorithmProvider>(new HashAlgorithmProvider(), true);
            AppServiceRegistry.AddService<IFileOperationsProvider>(new FileOperationsProvider(), true);

            // The logger starts out writing to the user's temp folder under the WorksheetConverter
            // sub-product; UnhandledExceptionHandler clears LogFolder before it logs.
            AppServiceRegistry.AddService<IExceptionLogger>(new ExceptionLogger
            {
                SubProduct = "WorksheetConverter",
                LogFolder = Path.GetTempPath()
            }, true);

            // Hooks every unhandled exception in the AppDomain, not only those raised by this
            // class, so crashes that escape the COM calls still reach the logger.
            AppDomain.CurrentDomain.UnhandledException +=
                (sender, args) => UnhandledExceptionHandler(args);
        }

        /// <summary>
        /// constructor
        /// </summary>
        public CMcdxConverter()
        {
            // Each converter instance gets its own Document, which holds all settings and regions
            // until CreateMcdxFile writes them out.
            _document = new Document();
        }

        #endregion

        #region Private functionality

        [ComVisible(false)]
        private static void UnhandledExceptionHandler(UnhandledExceptionEventArgs args)
        {
            // ExceptionObject need not be an Exception, since a non-CLS object can be thrown; in
            // that case the cast yields null and nothing is logged.
            var ex = args.ExceptionObject as Exception;

            var exLogger = AppServiceRegistry.GetService<IExceptionLogger>();
            if (ex != null && exLogger != null)
            {
                // Setting LogFolder to null replaces the temp folder set in the static
                // constructor, for this call and for any later log call.
                exLogger.LogFolder = null;
                exLogger.LogException(ex);
            }

            throw ex ?? new Exception();
        }

        [ComVisible(false)]
        private static void LogConversionException(Exception ex)
        {
            // Without a registered logger the exception is ignored here, but callers such as
            // AddSettings still rethrow it.
            var exLogger = AppServiceRegistry.GetService<IExceptionLogger>();
            if (exLogger == null)
            {
                return;
            }
            exLogger.LogException(ex);

            // The log just written is moved to the shared TempExceptionsLogFile location. Any old
            // copy there is deleted first because File.Copy without overwrite fails when the
            // target exists, and the source log is deleted after copying.
            var log = exLogger.GetLastApplicationLogPath();
            var targetPath = ConverterShared.LogUtilities.TempExceptionsLogFile;
            // Any failure while moving the log is swallowed, so the caller still reaches its
            // rethrow of the conversion exception.
            try
            {
                if (File.Exists(targetPath))
                {
                    File.Delete(targetPath);
                }
                if (File.Exists(log))
                {
                    File.Copy(log, targetPath);
                    File.Delete(log);
                }
            }
            catch
            {
            }
        }

        [ComVisible(false)]
        static bool ShouldLogAllExceptions()
        {
            // Always false, so every catch block that consults it skips logging and falls through
            // to its null or false return.
            return false;
        }

        #endregion

        [ComVisible(false)]
        static void UpdateFileNameAccordingWorksheetType(string oldFileName, ref string newFileName)
        {
            // Lowercasing makes the match case-insensitive, so old.MCT and old.xmct both force a
            // .mctx extension; for example, out.mcdx becomes out.mctx. Any other extension leaves
            // newFileName unchanged. oldFileName must not be null, because a null extension cannot
            // be lowercased.
            string oldFileExtension = Path.GetExtension(oldFileName).ToLower();
            if (oldFileExtension == ".mct" || oldFileExtension == ".xmct")
            {
                newFileName = Path.ChangeExtension(newFileName, ".mctx");
            }
        }

        public void AddSettings([MarshalAs(UnmanagedType.BStr)] string settings, [MarshalAs(UnmanagedType.SafeArray)] string[] paths)
        {
            try
            {
                // Paths are registered as temporary files before the settings check, so they are
                // collected even when settings is null or empty.
                TemporaryFileCollector.AddTemporaryFilesPaths(paths);
                if (!string.IsNullOrEmpty(settings))
                {
                    // The same paths array is passed on, and DocumentSettings maps each existing,
                    // non-empty file by its array index to a header/footer slot.
                    _document.AddSettings(settings, paths);
                }
            }
            catch (Exception ex)
            {
                LogConversionException(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Maps the region type to the matching region class, whose constructor parses regionData.
        /// Null or empty data, Unknown or unlisted types, and any parse failure all yield null.
        /// </summary>
        public IRegion CreateRegion(RegionType regionType, [MarshalAs(UnmanagedType.BStr)] string regionData)
        {
            try
            {
                if (!string.IsNullOrEmpty(regionData))
                {
                    switch (regionType)
                    {
                        case RegionType.Math:
                            return new MathRegion(regionData);
                        case RegionType.Plot2D:
                            return new Plot2DRegion(regionData);
                        case RegionType.Picture:
                            return new PictureRegion(regionData);
                        case RegionType.Text:
                            return new TextRegion(regionData);
                        case RegionType.PageBreak:
                            return new PageBreakRegion(regionData);
                        case RegionType.Include:
                            return new IncludeRegion(regionData);
                        case RegionType.Lock:
                        // Lock and CollapseBar share one class, AreaRegion.
                        case RegionType.CollapseBar:
                            return new AreaRegion(regionData);
                        case RegionType.Plot3D:
                            return new Plot3DRegion(regionData);
                        case RegionType.PictureOperator:
                            return new PictureOperator(regionData);
                        case RegionType.InputTable:
                            return new InputTable(regionData);
                        case RegionType.FileInput:
                            return new FileInput(regionData);
                        case RegionType.FileOutput:
                            return new FileOutput(regionData);
                        case RegionType.ImportWizard:
                            return new ImportWizard(regionData);
                        case RegionType.OleObject:
                            return new OleObjectRegion(regionData);
                        case RegionType.UnsupportedComponent:
                            return new UnsupportedComponent(regionData);
                        case RegionType.ExcelComponent:
                            return new ExcelComponent(regionData);
                        case RegionType.WebControl:
                            return new WebControlRegion(regionData);
                        case RegionType.MathControl:
                            // MathControl is the one case that also receives the hash code of this
                            // converter's Document.
                            return new MathControlRegion(regionData, _document.GetHashCode());
                        case RegionType.Unknown:
                        default:
                            return null;
                    }
                }
            }
            catch (Exception ex)
            {
                if (ShouldLogAllExceptions())
                {
                    LogConversionException(ex);
                }
            }
            return null;
        }

        public IEmbeddedRegions CreateEmbeddedRegions(uint ownerRegionID)
        {
            try
            {
                // No XML is parsed here; the region is built from the owner's ID alone, and a
                // constructor failure yields null.
                return new EmbeddedRegions(ownerRegionID);
            }
            catch (Exception ex)
            {
                if (ShouldLogAllExceptions())
                {
                    LogConversionException(ex);
                }
            }
            return null;
        }

        public bool AddRegion(IRegion region)
        {
            // A null region is rejected with false without touching the document. Otherwise the
            // Document's result is returned, and exceptions propagate to the caller.
            return region != null && _document.AddRegion(region);
        }

        public bool AddRegionAsImage(IRegion region, string imagePath)
        {
            try
            {
                // The image path is registered as temporary before validation, so it is collected
                // even when the region is null or the file is missing; both of those cases return
                // false.
                TemporaryFileCollector.AddTemporaryFilePath(imagePath);
                return region != null && File.Exists(imagePath) && _document.AddRegionAsImage(region, imagePath);
            }
            catch (Exception ex)
            {
                if (ShouldLogAllExceptions())
                {
                    LogConversionException(ex);
                }
            }
            return false;
        }

        public void CreateMcdxFile([MarshalAs(UnmanagedType.BStr)] string newFileName, [MarshalAs(UnmanagedType.BStr)] string oldFileName)
        {
            try
            {
                // When an abort has been requested, only the termination causes are logged and no
                // file is written.
                if (AbortConversionHelper.ConversionShouldBeAborted)
                {
                    AbortConversionHelper.LogConversionTerminationCauses();
                }
                else
                {
                    // The extension is adjusted before saving; for example, a .xmct source turns
                    // out.mcdx into out.mctx.
                    UpdateFileNameAccordingWorksheetType(oldFileName, ref newFileName);
                    _document.CreateMcdxFile(newFileName, oldFileName);
                }
            }
            catch (Exception ex)
            {
                LogConversionException(ex);
                throw ex;
            }
            finally
            {
                // Runs on every path, so the helper is released whether the file was written,
                // skipped for an abort, or failed.
                McdxConverterHelper.Release();
            }
        }

        [ComVisible(false)]
        private readonly Document _document;
    }
}
