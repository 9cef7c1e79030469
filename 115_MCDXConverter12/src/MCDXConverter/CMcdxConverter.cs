/*
 * COM-visible entry point that a caller drives to build a new worksheet. AddSettings supplies the
 * document settings and header and footer file paths. CreateRegion and CreateEmbeddedRegions build
 * region objects from XML strings or an owner id, and AddRegion or AddRegionAsImage hand them to
 * the wrapped Document. CreateMcdxFile then writes the package. The static constructor registers a
 * file-operations provider and an exception logger in AppServiceRegistry and hooks the app
 * domain's unhandled-exception event. CreateMcdxFile calls McdxConverterHelper.Release in its
 * finally block, whether the file was written, skipped for an abort, or failed.
 */
using System;
using System.Runtime.InteropServices;
using ConverterShared;
using MCDXConverter.ConverterShared.TemporaryFilesCollector;
using Valbeza.Controls;
using Ptc.IO;
using Valbeza.PersistentData;
using Valbeza.PersistentDataObjects;
using Ptc.Serialization;
using Ptc.Services;
using Keys = Valbeza.PersistentDataObjects.Keys;

namespace MCDXConverter
{
    [ComVisible(true)]
    [Guid("AC2BE91D-4115-4e96-9E2C-62F03E66CC5A")]
    [ClassInterface(ClassInterfaceType.None)]
    public class CMcdxConverter : IMcdxConverter
    {
        /// <summary>
        /// Each converter instance owns one Document, which accumulates the settings and regions of
        /// one worksheet until CreateMcdxFile writes them.
        /// </summary>
        [ComVisible(false)]
        private readonly Document _document;

        /// <summary>
        /// Runs once per app domain, before the first instance or static use. The logger writes to
        /// the system temp folder at first.
        /// </summary>
        static CMcdxConverter()
        {
	        AppServiceRegistry.AddService<IFileOperationsProvider>(new FileOperationsProvider());
	        
            var logger = new ExceptionLogger
			             	{
			             		SubProduct = "WorksheetConverter",
			             		LogFolder = System.IO.Path.GetTempPath()
			             	};
			AppServiceRegistry.AddService<IExceptionLogger>(logger);

            // The handler is attached once, because a static constructor runs only once.
            AppDomain.CurrentDomain.UnhandledException +=
                (sender, args) => UnhandledExceptionHandler(args);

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
                exceptionLogger.LogFolder=null;
                exceptionLogger.LogException(exception);
            }

            throw exception ?? new Exception();
        }

        [ComVisible(false)]
        private static void LogConversionException(Exception ex)
        {
            var exceptionLogger = AppServiceRegistry.GetService<IExceptionLogger>();
            if (exceptionLogger == null)
            {
                return;
            }

            exceptionLogger.LogException(ex);
            var lastLogFile = exceptionLogger.GetLastApplicationLogPath();
            var destination = LogUtilities.TempExceptionsLogFile;
            try
            {
                if (System.IO.File.Exists(destination))
                {
                    System.IO.File.Delete(destination);
                }

                if (System.IO.File.Exists(lastLogFile))
                {
                    System.IO.File.Copy(lastLogFile, destination);
                    System.IO.File.Delete(lastLogFile);
                }
            }
            catch
            {
                //app is slightly corrupted, so ignore the log file move
            }
        }

        [ComVisible(false)]
        private static bool ShouldLogAllExceptions()
        {
            return false;
        }

        [ComVisible(false)]
        private static void UpdateFileNameAccordingWorksheetType(string oldFileName, ref string newFileName)
        {
            // Change extension in case of mct or xmct only Mathcad 3-14
            switch (System.IO.Path.GetExtension(oldFileName).ToLower())
            {
                case ".mct":
                case ".xmct":
                    newFileName = System.IO.Path.ChangeExtension(newFileName, ".mctx");
                    break;
            }
        }

        /// <summary>
        /// The paths are registered as temporary files even when settings is null or empty; only
        /// non-empty settings reach the document. Exceptions are logged and then rethrown to the
        /// caller.
        /// </summary>
        public void AddSettings([MarshalAs(UnmanagedType.BStr)] string settings, [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_BSTR)] string[] paths)
        {
            try
            {
                McdxConverterHelper.TemporaryFileCollector.AddTemporaryFilesPaths(paths);
                if (!string.IsNullOrEmpty(settings))
                {
                    _document.AddSettings(settings, paths);
                }
            }
            catch (Exception ex)
            {
                LogConversionException(ex);
                throw;
            }
        }

        /// <summary>
        /// Maps each RegionType to a region class, with Lock and CollapseBar both giving
        /// AreaRegion. Returns null for empty data, for an unmapped type, or when a constructor
        /// throws, for instance on an attribute that will not parse.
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
            // A null region returns false without reaching the document.
            return region != null && _document.AddRegion(region);
        }

        public bool AddRegionAsImage(IRegion region,
                                     string imagePath)
        {
        	try
            {
                // The image path is registered before the checks, so it is collected even when the
                // region is null or the file is missing. Those cases, and any exception, return
                // false.
                McdxConverterHelper.TemporaryFileCollector.AddTemporaryFilePath(imagePath);
                return region != null && System.IO.File.Exists(imagePath) && _document.AddRegionAsImage(region, imagePath);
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


        public void CreateMcdxFile([MarshalAs(UnmanagedType.BStr)] string newFileName,
                                    [MarshalAs(UnmanagedType.BStr)] string oldFileName)
        {
            try
            {
                // When an abort has been flagged, only the termination causes are logged and no
                // file is written.
                if (McdxConverterHelper.AbortConversionHelper.ConversionShouldBeAborted)
                {
                    McdxConverterHelper.AbortConversionHelper.LogConversionTerminationCauses();
                }
                else
                {
                    UpdateFileNameAccordingWorksheetType(oldFileName, ref newFileName);
                    _document.CreateMcdxFile(newFileName, oldFileName);
                }
            }
            catch (Exception ex)
            {
                LogConversionException(ex);
                throw;
            }
            finally
            {
                // Runs after success, abort and failure alike.
                McdxConverterHelper.Release();
            }
        }
    }
}
