/*
 * Exposes the converter to COM clients as a stateful object that collects one document and writes
 * it out. A client adds settings, builds regions with CreateRegion or CreateEmbeddedRegions,
 * passes them to AddRegion or AddRegionAsImage, then calls CreateMcdxFile, which saves and then
 * replaces the collected Document so the same object can start another conversion. Every public
 * method routes its private Try counterpart through MCDXConverterComHelper.Invoke. AddSettings,
 * CreateMcdxFile, Quit and InitializePing swallow all exceptions, the region methods rethrow, and
 * IsAlive turns any exception into false. Shared services and an unhandled-exception hook are set
 * up once per AppDomain in the static constructor.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using Valbeza;
using Valbeza.Controls;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.Serialization;
using Valbeza.IO;
using Valbeza.PersistentData;
using Valbeza.PersistentDataObjects;
using Valbeza.Services;
using ConverterShared;
using static MCDXConverter12.McdxConverterHelper;
using MCDXSerializer;
using Valbeza.Serialization;

namespace MCDXConverter12
{
    /// <summary>
    /// Exposed with no generated class interface, so COM clients reach it only through
    /// IMcdxConverter; the same CLSID string is registered by Program and accepted by the class
    /// factory.
    /// </summary>
    [Guid("B595640E-357A-44DF-8EEC-54755248EEEE")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class CMcdxConverter : IMcdxConverter
    {
        /// <summary>
        /// Collects settings and regions for the file being built; TryCreateMcdxFile replaces it
        /// with a fresh instance after every save attempt, whether it succeeds or fails.
        /// </summary>
        [ComVisible(false)]
        private Document _document;

        /// <summary>
        /// Runs once before the first instance is used, registering hash, file-operation and
        /// exception-logging services in AppServiceRegistry, where LogConversionException and
        /// UnhandledExceptionHandler later fetch the logger, which starts out writing to the temp
        /// folder.
        /// </summary>
        static CMcdxConverter()
        {
            AppServiceRegistry.AddService<IHashAlgorithmProvider>(new HashAlgorithmProvider(), true);
            AppServiceRegistry.AddService<IFileOperationsProvider>(new FileOperationsProvider(), true);
            AppServiceRegistry.AddService<IExceptionLogger>(new ExceptionLogger { SubProduct = ProductInfo.Constants.ConverterProductName, LogFolder = Path.GetTempPath() }, true);
            // Hooks every unhandled exception in the AppDomain so that it reaches the exception
            // logger.
            AppDomain.CurrentDomain.UnhandledException += (sender, args) =>
            {
                UnhandledExceptionHandler(args);
            };
        }

        public CMcdxConverter()
        {
            _document = new Document();
        }

        [ComVisible(false)]
        private static void UnhandledExceptionHandler(UnhandledExceptionEventArgs args)
        {
            var exception = args.ExceptionObject as Exception;
            var exceptionLogger = AppServiceRegistry.GetService<IExceptionLogger>();
            if (exception != null && exceptionLogger != null)
            {
                // Clears the temp-folder LogFolder given in the static constructor before logging;
                // when the object is not an Exception or no logger is registered, nothing is
                // logged.
                exceptionLogger.LogFolder = null;
                exceptionLogger.LogException(exception);
            }
            throw exception ?? new Exception();
        }  

        /// <summary>
        /// Logs through the registered logger, then moves the logger's newest application log to
        /// the fixed temp exceptions-log path, deleting any earlier file there first so only the
        /// latest failure remains; file errors are ignored so the caller's own rethrow still
        /// happens.
        /// </summary>
        [ComVisible(false)]
        private static void LogConversionException(Exception ex)
        {
            var exceptionLogger = AppServiceRegistry.GetService<IExceptionLogger>();
            if (exceptionLogger == null)
            {
                return;
            }
            exceptionLogger.LogException(ex);
            var mostRecentGeneratedLog = exceptionLogger.GetLastApplicationLogPath();
            var exceptionsLog = LogUtilities.TempExceptionsLogFile;
            try
            {
                if (File.Exists(exceptionsLog))
                {
                    File.Delete(exceptionsLog);
                }
                if (File.Exists(mostRecentGeneratedLog))
                {
                    File.Copy(mostRecentGeneratedLog, exceptionsLog);
                    File.Delete(mostRecentGeneratedLog);
                }
            }
            catch { }
        }
        /// <summary>
        /// Returns false, so the Try methods that check it swallow their exceptions without
        /// logging.
        /// </summary>
        [ComVisible(false)]
        private static bool ShouldLogAllExceptions()
        {
            return false;
        }

        /// <summary>
        /// Lower-cases the old extension before comparing, so oldFileName a.MCT with newFileName
        /// b.mcdx gives b.mctx; any other old extension leaves newFileName unchanged.
        /// </summary>
        [ComVisible(false)]
        private static void UpdateFileNameAccordingWorksheetType(string oldFileName, ref string newFileName)
        {
            var extension = Path.GetExtension(oldFileName).ToLower();
            if (extension == ".mct" || extension == ".xmct")
            {
                newFileName = Path.ChangeExtension(newFileName, ".mctx");
            }
        }

        public void AddSettings([MarshalAs(UnmanagedType.BStr)] string settings, [MarshalAs(UnmanagedType.SafeArray)] string[] paths)
        {
            try
            {
                MCDXConverterComHelper.Invoke(TryAddSettings, settings, paths);
            }
            catch { }
        }

        /// <summary>
        /// Paths are registered with TemporaryFileCollector even when settings is empty; with null
        /// or empty settings the document's settings stay null and the output is built without
        /// them. Failures are logged and rethrown, and the public AddSettings then swallows them.
        /// </summary>
        private void TryAddSettings(string settings, string[] paths)
        {
            try
            {
                TemporaryFileCollector.AddTemporaryFilesPaths(paths);
                if (!string.IsNullOrEmpty(settings))
                {
                    _document.AddSettings(settings, paths);
                }
            }
            catch (Exception ex)
            {
                LogConversionException(ex);
                throw ex;
            }
        }

        public IRegion CreateRegion(RegionType regionType, [MarshalAs(UnmanagedType.BStr)] string regionData)
        {
            IRegion result = null;
            try
            {
                result = MCDXConverterComHelper.Invoke(TryCreateRegion, regionType, regionData);
            }
            catch   
            {
                throw;
            }
            return result;
        }

        /// <summary>
        /// Returns null for empty regionData, for a region type with no case, or when a constructor
        /// throws; Lock and CollapseBar both become AreaRegion.
        /// </summary>
        private IRegion TryCreateRegion(RegionType regionType, string regionData)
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
                            // Passes the hash code of whichever Document is current when the
                            // region is created.
                            return new MathControlRegion(regionData, _document.GetHashCode());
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
            IEmbeddedRegions result = null;
            try
            {
                result = MCDXConverterComHelper.Invoke(TryCreateEmbeddedRegions, ownerRegionID);
            }
            catch
            {
                throw;
            }
            return result;
        }

        /// <summary>
        /// Wraps ownerRegionID in a new EmbeddedRegions; if construction throws, null is returned.
        /// </summary>
        private IEmbeddedRegions TryCreateEmbeddedRegions(uint ownerRegionID)
        {
            try
            {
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
            bool result;
            try
            {
                result = MCDXConverterComHelper.Invoke(TryAddRegion, region);
            }
            catch
            {
                throw;
            }
            return result;
        }

        /// <summary>
        /// A null region returns false without reaching the document; exceptions from the document
        /// propagate to the caller through the rethrowing public method.
        /// </summary>
        private bool TryAddRegion(IRegion region)
        {
            try
            {
                return region != null && _document.AddRegion(region);
            }
            catch 
            {
                throw;
            }
        }

        public bool AddRegionAsImage(IRegion region, string imagePath)
        {
            bool result;
            try
            {
                result = MCDXConverterComHelper.Invoke(TryAddRegionAsImage, region, imagePath);
            }
            catch
            {
                throw;
            }
            return result;
        }

        /// <summary>
        /// The image path is recorded as temporary before the existence check, so it is collected
        /// even when the file is missing and false is returned; any exception also gives false.
        /// </summary>
        private bool TryAddRegionAsImage(IRegion region, string imagePath)
        {
            try
            {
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
                MCDXConverterComHelper.Invoke(TryCreateMcdxFile, newFileName, oldFileName);
            }
            catch { }
        }

        /// <summary>
        /// When an abort has been flagged, only the termination causes are logged and no file is
        /// written; otherwise the output name is adjusted and the document saved.
        /// </summary>
        private void TryCreateMcdxFile(string newFileName, string oldFileName)
        {
            try
            {
                if (AbortConversionHelper.ConversionShouldBeAborted)
                {
                    AbortConversionHelper.LogConversionTerminationCauses();
                }
                else
                {
                    UpdateFileNameAccordingWorksheetType(oldFileName, ref newFileName);
                    _document.CreateMcdxFile(newFileName, oldFileName);
                }
            }
            catch (Exception ex)
            {
                // Logged here because the public CreateMcdxFile discards the rethrown exception.
                LogConversionException(ex);
                throw ex;
            }
            finally
            {
                // Runs on success, abort and failure alike, so a later conversion on this object
                // starts from a new Document.
                McdxConverterHelper.Release();
                _document = new Document();
            }
        }

        public void Quit()
        {
            try { MCDXConverterComHelper.Invoke(TryQuit); }
            catch { }
        }

        /// <summary>
        /// Shutdown errors are ignored, so Quit never reports failure.
        /// </summary>
        private void TryQuit()
        {
            try
            {
                MCDXConverterComHelper.Shutdown();
            }
            catch { }
        }

        [return: MarshalAs(UnmanagedType.VariantBool)]
        public bool IsAlive()
        {
            // A call that fails inside Invoke reports false, so true means the helper could still
            // run the call.
            try { return MCDXConverterComHelper.Invoke(TryCheckIsAlive); }
            catch { return false; }
        }

        private bool TryCheckIsAlive()
        {
            try
            {
                return true;
            }
            catch { return false; }
        }

        public void InitializePing([MarshalAs(UnmanagedType.Interface)] IPing ping)
        {
            try { MCDXConverterComHelper.Invoke(TryInitializePing, ping); }
            catch { }
        }

        /// <summary>
        /// A null ping raises ArgumentException, which InitializePing discards, so no ping timer is
        /// started for it.
        /// </summary>
        private void TryInitializePing(IPing ping)
        {
            try
            {
                if (ping == null)
                {
                    throw new ArgumentException("Object does not implement IPing.");
                }

                MCDXConverterComHelper.StartPingTimer(ping);
            }
            catch
            {
                throw;
            }
        }
    }
}
