using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Xml;
using System.Xml.Xsl;
using ConverterShared;

namespace ConverterLoader
{
    /// <summary>
    /// Wraps one shared COM automation server kept in static fields, so every instance drives the
    /// same server process, status and abort flags.
    /// </summary>
    public class XmcdToMcdxConverter : IConverterLoader, IDisposable
    {
        private const string MATHCAD_CONVERTER_VERSION = "12.0.0.1";

        private const string MATHCAD_CONVERTER_PREFERENCES_REG_KEY = @"SOFTWARE\VALBEZA\Mathcad Converter\Preferences";
        private const string MATHCAD_CONVERTER_SCRIPT_SECURITY_LEVEL = "ScriptSecurityLevel";
        private const string TEMP_FOLDER_MATHCADCONVERSION = "MathcadConversion";

        /// <summary>
        /// Both references point at the same COM object; the second cast exposes the extra members
        /// used here, and both must be non-null for the server to count as initialized.
        /// </summary>
        private static mcautomation.Application _mathcadConverterApplicationClass;
        private static mcautomation.IMathcadApplication2 _mathcadConverterdApplication2;
        // In case of using MC15 COM Server we need to watch it by process in case 
        // we lost connection with it and have to restart;
        private static ConverterResults _mathcadConverterComServerStatus;
        /// <summary>
        /// Resolved from the server's window handle once the version check passes; null when the id
        /// lookup returns zero, which disables crash detection and abort-by-kill.
        /// </summary>
        private static Process _mathcadConverterComServerProcess;

        private readonly ResourceDictionary _resourceDictionary;
        private readonly List<string> _includedWorksheets;

        // Prime and Mathcad application can run simultaneously.
        // Correct handling (when applicable) should be:
        // - save the original security level
        // - set the security level to "low"
        // <if handling is required> while worksheet handling
        // - restore the original security level on the host application closing
        private const int SCRIPT_SECURITY_STATUS_LOW = 2;

        /// <summary>
        /// Static and shared by all instances until the server is stopped, so the value saved by
        /// the first instance, not a value already lowered by it, is restored on Dispose.
        /// </summary>
        private static MathcadConverterRegistryKeysHelper _scriptSecurity;

        // Prime and Mathcad can run simultaneously. Foreign converter 
        // is exclusive-wanted process and should be directly killed 
        // if Prime is closed.
        // This flag demonstrates the converting is in progress now.
        private static bool _onConverting;

        // This variable provides aborting the process we are wait for.
        // If flag is ON these shouldn't be a waiting for the complete
        // converting the worksheet;
        private static bool _onAborting;


        #region W15 COM Server Functionality

        /// <summary>
        /// We can use the process to watch if Mathcad 15 Converter com object is damaged.
        /// </summary>
        /// <param name="hWnd"></param>
        /// <param name="lpdwProcessId"></param>
        /// <returns></returns>
        [DllImport("user32", SetLastError = true)]
        private static extern uint GetWindowThreadProcessId(IntPtr hWnd, out uint lpdwProcessId);

        #endregion W15 COM Server Functionality

        /// <summary>
        /// Xmcd to mcdx converter
        /// </summary>
        public XmcdToMcdxConverter(ResourceDictionary resourceDictionary)
        {
            // Resets the shared status, so a new instance forces a fresh server start even if an
            // earlier instance left one running.
            UpdateMathcadConverterStatus(ConverterResults.S_NOT_STARTED);
            _includedWorksheets = new List<string>(0);
            new ConverterLoaderDev();

            // The constructor changes the registry value immediately, so the lowered setting is in
            // effect before any server start and stays lowered until StopMathcadConverterComServer
            // calls OnFinalize; a helper still held from an earlier instance is kept.
            _scriptSecurity ??= new MathcadConverterRegistryKeysHelper(
                MATHCAD_CONVERTER_PREFERENCES_REG_KEY,
                MATHCAD_CONVERTER_SCRIPT_SECURITY_LEVEL,
                SCRIPT_SECURITY_STATUS_LOW);

            _resourceDictionary = resourceDictionary;
        }

        #region IConverterLoader implementation

        /// <summary>
        /// Dispose of all resources.
        /// </summary>
        public void Dispose()
        {
            // Stop Mathcad 15 Converter COM server if previous was false
            StopMathcadConverterComServer();
        }

        /// <summary>
        /// Gets included worksheets.
        /// </summary>
        /// <param name="fileName"><filename /></param>
        /// <returns></returns>
        public string[] GetIncludedWorksheets(string fileName)
        {
            try
            {
                // Checking for destination file name
                if (!string.IsNullOrEmpty(fileName) && File.Exists(fileName) && StartMathcadConverterComServer())
                {
                    // The list is an instance field reused across calls and the recursion only
                    // appends, so it must be emptied before each walk.
                    if (_includedWorksheets.Count > 0)
                    {
                        _includedWorksheets.Clear();
                    }

                    // Recursion for preparing the included files list
                    PrepareIncludeWorksheetsList(fileName, fileName);

                    // Returns null rather than an empty array when there are no includes, the same
                    // value returned on every failure path.
                    return _includedWorksheets.Count > 0 ? _includedWorksheets.ToArray() : null;
                }
            }
            catch (COMException)
            {
                // ignore Mathcad COM errors and exceptions and returns null
            }
            catch (Exception)
            {
                // ignore Exceptions and returns null
            }

            return null;
        }

        /// <summary>
        /// Every included worksheet is compared against the top-level file name, not against its
        /// direct parent, so a cycle back to the root is cut and duplicates are skipped via the
        /// list.
        /// </summary>
        private void PrepareIncludeWorksheetsList(string fileName, string ownerName)
        {
            mcautomation.IMathcadWorksheet mathcadWorksheet = _mathcadConverterdApplication2.Worksheets.Open(fileName);

            if (mathcadWorksheet != null)
            {
                mcautomation.IMathcadRegions mathcadRegions = mathcadWorksheet.Regions;

                if (mathcadRegions != null)
                {
                    for (int i = 0; i < mathcadRegions.Count; i++)
                    {
                        // Regions are indexed from zero; items that are not IMathcadRegion3 are
                        // skipped and never released here.
                        mcautomation.IMathcadRegion3 region3 = mathcadRegions.Item(i) as mcautomation.IMathcadRegion3;

                        if (region3 != null)
                        {
                            // Find the Includes
                            if (region3.Type == mcautomation.MCRegionType.mcIncludeRegion)
                            {
                                // The text is expected to start with two characters before the
                                // path, e.g. "((C:\a.xmcd" becomes "C:\a.xmcd"; text of two
                                // characters or fewer is ignored.
                                string regionText = region3.ToString();

                                if (!string.IsNullOrEmpty(regionText))
                                {
                                    // it is  "((filename")
                                    if (regionText.Length > 2)
                                    {
                                        // remove ( ( simbols 
                                        regionText = regionText.Remove(0, 2);

                                        if (!regionText.Equals(ownerName) && !_includedWorksheets.Contains(regionText))
                                        {
                                            _includedWorksheets.Add(regionText);

                                            // Names are recorded even when the file is missing,
                                            // but only existing files are opened to look for
                                            // nested includes.
                                            if (File.Exists(regionText))
                                            {
                                                // A failure inside a nested include is swallowed so
                                                // the rest of the parent's regions are still
                                                // scanned.
                                                try
                                                {
                                                    PrepareIncludeWorksheetsList(regionText, ownerName);
                                                }
                                                catch (Exception) { }
                                            }
                                        }
                                    }
                                }
                            }

                            Marshal.ReleaseComObject(region3);
                            region3 = null;
                        }
                    }

                    Marshal.ReleaseComObject(mathcadRegions);
                    mathcadRegions = null;
                }

                // The worksheet is only read, so it is closed without saving to leave the source
                // untouched.
                mathcadWorksheet.Close(mcautomation.MCSaveOption.mcDiscardChanges);

                Marshal.ReleaseComObject(mathcadWorksheet);
                mathcadWorksheet = null;
            }
        }

        /// <summary>
        /// Convert original-file to destination-file specified 
        /// by format of the destination-file.
        /// If the destination-file contain HTML extension,
        /// the html-file will be created, else the mcdx-file
        /// will be created and encrypted. 
        /// </summary>
        /// <param name="originalFileName">Path to original file to convert
        /// from.</param>
        /// <param name="destinationFileName">String to store the extension of
        /// resulting(converted) file.</param>
        /// <param name="mathcadVersion">Version of original Mathcad file</param>
        public ConverterResults ConvertWorksheet(string originalFileName, string destinationFileName, string mathcadVersion,
            FileSystemWatcher watcherMcdx, FileSystemWatcher watcherHtml)
        {
            var tempLogFile = LogUtilities.TempLogFile;
            var logFile = LogUtilities.GetLogFile(destinationFileName);

            var tempExceptionsLogFile = LogUtilities.TempExceptionsLogFile;
            var exceptionsLogFile = LogUtilities.GetExceptionsLogFile(destinationFileName);
            var exceptionsLogFile1 = LogUtilities.GetExceptionsLogFile(destinationFileName, 1);

            // Old logs are deleted first so that the existence checks below reflect only this run.
            CleanupOldLogs(tempLogFile, logFile, tempExceptionsLogFile, exceptionsLogFile, exceptionsLogFile1);

            // The comparison is already case-insensitive; for example "Out.HTML" selects HTML
            // output and anything else selects mcdx.
            var isSaveToHtml = Path.GetExtension(destinationFileName)
                .ToLower().Equals(SharedConstants.ExtHTML, StringComparison.InvariantCultureIgnoreCase);

            ConverterResults result;
            try
            {
                // Exceptions from the server start are rethrown with a ConverterResults name as
                // message, which ConvertStringToResult turns back into that value; other messages
                // map to E_FAIL_UNKNOWN.
                result = TryConvertWorksheet(originalFileName, destinationFileName, isSaveToHtml, watcherMcdx, watcherHtml);

                if (isSaveToHtml && result == ConverterResults.S_OK)
                {
                    // The HTML path writes its own temp log here; for mcdx output the temp log is
                    // expected to be produced by the save itself, so its absence is treated as
                    // failure below.
                    LogSaveToHtmlResult(tempLogFile, originalFileName, destinationFileName);
                }
            }
            catch (COMException ex)
            {
                LogException(ex);
                result = ConvertStringToResult(ex.Message);
            }
            catch (Exception ex)
            {
                LogException(ex);
                result = ConvertStringToResult(ex.Message);
            }

            // The temp log decides which log is written: the transformed one, or a fatal-error log
            // built from the result code, even when the result is S_OK.
            if (File.Exists(tempLogFile))
            {
                ProcessLogFile(tempLogFile, logFile, mathcadVersion);
            }
            else
            {
                ProcessLogFileWhenConvertingFailed(logFile, destinationFileName, result);
            }

            if (File.Exists(tempExceptionsLogFile))
            {
                try
                {
                    // File.Copy does not overwrite, so this depends on CleanupOldLogs having
                    // removed the previous exceptions log.
                    File.Copy(tempExceptionsLogFile, exceptionsLogFile);
                    File.Delete(tempExceptionsLogFile);
                }
                catch { }
            }

            var exceptionLogger = Valbeza.Services.AppServiceRegistry.GetService<Valbeza.Services.IExceptionLogger>();
            // The exception logger is cast to IApplicationLogger without a check, so a logger
            // lacking that interface throws here, outside any try.
            var applicationLogPath = exceptionLogger == null ? null : ((Valbeza.Services.IApplicationLogger)exceptionLogger).GetLastApplicationLogPath();

            if (applicationLogPath != null && File.Exists(applicationLogPath))
            {
                try
                {
                    // The application log is moved next to the destination as the "_1" exceptions
                    // log, e.g. "a.mcdx_1_exceptions_log.txt".
                    File.Copy(applicationLogPath, exceptionsLogFile1);
                    File.Delete(applicationLogPath);
                }
                catch { }
            }

            return result;
        }

        private static ConverterResults TryConvertWorksheet(string originalFileName, string destinationFileName, bool isSaveToHtml,
            FileSystemWatcher watcherMcdx, FileSystemWatcher watcherHtml)
        {
            // Stays E_FAIL_UNKNOWN only if the overwrite check fails without setting a code, which
            // the shown check never does.
            var checkResult = ConverterResults.E_FAIL_UNKNOWN;

            // Checking for destination file name
            if (string.IsNullOrEmpty(originalFileName) || string.IsNullOrEmpty(destinationFileName))
            {
                return ConverterResults.E_FAIL_WORKSHEET_NAME_ERROR;
            }

            if (!File.Exists(originalFileName))
            {
                return ConverterResults.E_FAIL_WORKSHEET_WAS_NOT_FOUND;
            }

            // Checking for the destination-file is overwritable or not
            if (IsDestinationFileOverwritable(destinationFileName, ref checkResult))
            {
                // On failure the shared status value is returned, so the caller sees why the
                // server could not be used.
                if (!StartMathcadConverterComServer())
                {
                    return _mathcadConverterComServerStatus;
                }

                return StartConverting(originalFileName, destinationFileName, isSaveToHtml, watcherMcdx, watcherHtml);
            }

            return checkResult;
        }

        /// <summary>
        /// The main converting process. 
        /// This method gets the original and destination path.
        /// Opens the original xmcd-file(using Mathcad COM-server) 
        /// and save the content to destination file.
        /// In case of modify the destination path to protected file,
        /// the resulting file will be store in other directoty in
        /// User-file temproray folder.
        /// </summary>
        /// <param name="originalFileName">Path to original file to convert
        /// from.</param>
        /// <param name="destinationFileName">String to store the extension of
        /// resulting(converted) file.</param>
        private static ConverterResults StartConverting(string originalFileName, string destinationFileName, bool isSaveToHtml,
            FileSystemWatcher watcherMcdx, FileSystemWatcher watcherHtml)
        {
            // Once an abort is requested, every conversion returns S_ABORTED_BY_CLIENT until the
            // server is stopped.
            if (_onAborting)
            {
                return ConverterResults.S_ABORTED_BY_CLIENT;
            }

            // Marks the window in which AbortConversionIfRunning may kill the server process; if
            // an exception escapes below, the flag stays set.
            _onConverting = true;
            ConverterResults result;
            // Try to open the original-file
            // Make the different conversion stream depends on destination-file parameter
            // In case of HTML file will be created
            // Else MCDX file will be created and Encrypted    
            mcautomation.IMathcadWorksheet mathcadWorksheet = _mathcadConverterdApplication2.Worksheets.Open(originalFileName);

            // Catching the original-files was opened or not
            if (mathcadWorksheet != null)
            {
                // Snapshot of any existing file at the destination, taken before saving, so
                // validation can tell whether the save actually changed it.
                var checkFile = GetPropertiesOfMcdxFileWithSameName(destinationFileName);

                if (isSaveToHtml)
                {
                    mathcadWorksheet.SaveAs(Path.ChangeExtension(destinationFileName, SharedConstants.ExtHTML), mcautomation.MCFileFormat.mcHtml);

                    // The watcher filter is the destination file name as given, not the path with
                    // the changed extension that was saved.
                    watcherHtml.Filter = Path.GetFileName(destinationFileName);
                }
                else
                {
                    // Converting the mcd to mcdx.
                    // Set the key and init vector for the encryption algorithm
                    mathcadWorksheet.SetValue(
                        "ConverterLoaderData{270909DE-7BAC-4E00-B575-E0D27887C990}",
                        Convert.ToBase64String(Valbeza.License.LicenseManager.Instance.GetEncryptionKey(Valbeza.License.EncryptorVersion.V1)));

                    mathcadWorksheet.SetValue(
                        "ConverterLoaderData{32376F57-657B-4202-82CA-D4C8108E907D}",
                        Convert.ToBase64String(Valbeza.License.LicenseManager.Instance.GetEncryptionInitVector(Valbeza.License.EncryptorVersion.V1)));

                    // We have to store our file with different extension
                    var saveToPath = Path.ChangeExtension(destinationFileName, SharedConstants.ExtMCDX);
                    mathcadWorksheet.SaveAs(saveToPath, mcautomation.MCFileFormat.mcMCDX);

                    watcherMcdx.Filter = Path.GetFileName(destinationFileName);
                }

                mathcadWorksheet.Close(mcautomation.MCSaveOption.mcDiscardChanges);

                Marshal.ReleaseComObject(mathcadWorksheet);
                mathcadWorksheet = null;

                // Validation inspects destinationFileName itself, so it only matches the saved
                // file when that name already ends in the saved extension.
                result = ConvertedFileValidation(new FileInfo(destinationFileName), checkFile) ? ConverterResults.S_OK : ConverterResults.E_FAIL_MCDX_CONVERTER_INTERNAL_ERROR;
            }
            else
            {
                result = ConverterResults.E_FAIL_MATHCAD_COM_UNKNOWN_ERROR;
            }

            // Not reached when SaveAs or Close throws, leaving _onConverting set.
            _onConverting = false;

            return result;
        }

        /// <summary>
        /// Verify whether applied destination path is 
        /// installed with user's rights. If not then we get Isolated FS.
        /// We cann't write log to protected area without useer's permission.
        /// If destination path is protected we will store the resulting content to 
        /// temporary user's file.
        /// </summary>
        /// <param name="destinationFileName"></param>
        /// <returns></returns>
        public string GetUpdatedDestinationPath(string destinationFileName)
        {
            try
            {
                // Probing writes a ".tmp" file beside the destination; if that fails the output is
                // redirected to the per-user temp folder under the same file name.
                if (!IsFolderWritable(destinationFileName))
                {
                    // Get Temp folder
                    var tempFolder = Path.Combine(Path.GetTempPath(), TEMP_FOLDER_MATHCADCONVERSION);

                    if (!Directory.Exists(tempFolder))
                    {
                        Directory.CreateDirectory(tempFolder);
                    }

                    // Files with the same name from different folders map to the same temp path
                    // and overwrite each other.
                    return Path.Combine(tempFolder, Path.GetFileName(destinationFileName));
                }
            }
            catch (Exception) { }

            return destinationFileName;
        }

        /// <summary>
        /// Verify whether applied destination path is installed with user's rights.
        /// In other case will return False.
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        private static bool IsFolderWritable(string filePath)
        {
            var isWritable = false;

            try
            {
                // For example "C:\out\a.mcdx" probes "C:\out\a.tmp"; an existing file of that name
                // is overwritten and then deleted.
                var tempFileName = Path.ChangeExtension(filePath, ".tmp");

                // Write temp file
                FileStream fs = File.Create(tempFileName);

                if (File.Exists(tempFileName))
                {
                    // Close the file stream, delete the temp file and return valid result
                    fs.Close();
                    File.Delete(tempFileName);
                    isWritable = true;
                }
            }
            catch (Exception) { }

            return isWritable;
        }

        /// <summary>
        /// This method does the breaking the converting process.
        /// This method kills the Mathcad 15 COM Server.
        /// </summary>
        public void AbortConversionIfRunning()
        {
            // Set even when nothing is running, so it also blocks conversions that start
            // afterwards.
            _onAborting = true;

            // Mathcad is running exclusively and we need to kill it manually
            if (_onConverting && IsMcdConverterComServerInitialized() && IsMathcadConverterComServerStarted() && _mathcadConverterComServerProcess != null)
            {
                try
                {
                    _mathcadConverterComServerProcess.Kill();
                    // Afterwards the status is neither started nor not-started, so
                    // IfMathcadConverterComServerShouldBeStarted returns false and the server is
                    // not restarted automatically.
                    UpdateMathcadConverterStatus(ConverterResults.S_ABORTED_BY_CLIENT);
                }
                catch { }
            }
        }

        #endregion

        /// <summary>
        /// log html conversion result in temp file
        /// </summary>
        /// <param name="tempLogFile"></param>
        /// <param name="originalFileName"></param>
        /// <param name="destinationFileName"></param>
        private void LogSaveToHtmlResult(string tempLogFile, string originalFileName, string destinationFileName)
        {
            try
            {
                // The SourceVersion attribute is written empty here and filled in later by
                // UpdateWorksheetVersion before the XSLT runs.
                using (XmlTextWriter xmlWriter = new XmlTextWriter(tempLogFile, null))
                {
                    // Opens a file to write the log into it.
                    xmlWriter.Formatting = Formatting.Indented;
                    xmlWriter.WriteStartDocument();

                    xmlWriter.WriteStartElement("ConversionLog");
                    xmlWriter.WriteStartAttribute("Date");
                    xmlWriter.WriteString($"{DateTime.Now}");
                    xmlWriter.WriteEndAttribute();

                    // Write the worksheet data.
                    xmlWriter.WriteStartElement("WorksheetData");
                    xmlWriter.WriteStartAttribute("SourceVersion");
                    xmlWriter.WriteString($"{string.Empty}");
                    xmlWriter.WriteEndAttribute();
                    xmlWriter.WriteStartAttribute("Source");
                    xmlWriter.WriteString($"{originalFileName}");
                    xmlWriter.WriteEndAttribute();
                    xmlWriter.WriteStartAttribute("Destination");
                    xmlWriter.WriteString($"{destinationFileName}");
                    xmlWriter.WriteEndAttribute();
                    xmlWriter.WriteEndElement();
                    xmlWriter.WriteEndElement();

                    xmlWriter.WriteEndDocument();
                }
            }
            catch (Exception) { }
        }

        private static void LogException(Exception ex)
        {
            var exceptionLogger = Valbeza.Services.AppServiceRegistry.GetService<Valbeza.Services.IExceptionLogger>();
            if (exceptionLogger != null && ex != null)
            {
                exceptionLogger.LogException(ex);
            }
        }

        /// <summary>
        /// Stops at the first file that cannot be deleted; the remaining files in the list are left
        /// in place.
        /// </summary>
        private static void CleanupOldLogs(params string[] logFiles)
        {
            if (logFiles == null)
            {
                return;
            }

            try
            {
                foreach (var logFile in logFiles)
                {
                    if (File.Exists(logFile))
                    {
                        File.Delete(logFile);
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// XSLT transform of the log file.
        /// </summary>
        /// <param name="tempLogFile">The temp log file.</param>
        /// <param name="logFile">The log file.</param>
        private static void ProcessLogFile(string tempLogFile, string logFile, string fileVersion)
        {
            try
            {
                // Loading an XSLT converting the log file.
                XslCompiledTransform xslt = new XslCompiledTransform();
                using (XmlReader xmlReader =
                    new XmlTextReader(
                        Application.GetResourceStream(
                                new Uri("pack://application:,,,/ConverterLoader;component/xslt/aggregate-conversion-log.xslt"))
                            .Stream))
                {
                    // The version has to be written into the temp log before the transform reads
                    // it.
                    UpdateWorksheetVersion(tempLogFile, fileVersion);
                    xslt.Load(xmlReader);
                    // The transform writes the final log next to the destination; the temp log is
                    // then removed and the result marked hidden.
                    xslt.Transform(tempLogFile, logFile);
                }

                // Delete the temporary log file.
                if (File.Exists(tempLogFile))
                {
                    File.Delete(tempLogFile);
                }

                // Make log file as hidden
                File.SetAttributes(logFile, FileAttributes.Hidden | File.GetAttributes(logFile));
            }
            catch { }
        }

        /// <summary>
        /// Create log after converting failed.
        /// </summary>
        private void ProcessLogFileWhenConvertingFailed(string logFile, string destinationFileName, ConverterResults converterResult)
        {
            // Not wrapped in try, so a non-writable log location throws out of ConvertWorksheet.
            using (XmlTextWriter xmlWriter = new XmlTextWriter(logFile, null))
            {
                // Opens a file to write the log into it.
                xmlWriter.Formatting = Formatting.Indented;
                xmlWriter.WriteStartDocument();

                xmlWriter.WriteStartElement("ConversionLog");
                xmlWriter.WriteStartAttribute("Date");
                xmlWriter.WriteString($"{DateTime.Now}");
                xmlWriter.WriteEndAttribute();

                // Log fatal errors, if any.
                xmlWriter.WriteStartElement("Errors");
                xmlWriter.WriteStartElement("FatalError");
                xmlWriter.WriteStartAttribute("Text");
                // Only these two messages take the destination file name as format argument {0}.
                if (converterResult == ConverterResults.E_FAIL_DESTINATION_FILE_IS_READONLY
                    || converterResult == ConverterResults.E_FAIL_DESTINATION_FILE_USED_BY_OTHER_PROCESS)
                {
                    xmlWriter.WriteString($"{string.Format(_resourceDictionary[converterResult].ToString(), destinationFileName)}");
                }
                else
                {
                    xmlWriter.WriteString($"{_resourceDictionary[converterResult]}");
                }
                xmlWriter.WriteEndAttribute();
                xmlWriter.WriteEndElement();
                xmlWriter.WriteEndElement();

                xmlWriter.WriteEndElement();

                xmlWriter.WriteEndDocument();
            }
        }

        /// <summary>
        /// Updates only the first SourceVersion attribute under the first WorksheetData found, then
        /// saves and stops.
        /// </summary>
        private static void UpdateWorksheetVersion(string tempLogFile, string fileVersion)
        {
            try
            {
                var doc = new XmlDocument();
                if (tempLogFile != null)
                {
                    doc.Load(tempLogFile);
                    foreach (XmlNode node01 in doc.ChildNodes)
                    {
                        if (node01.Name.Equals("ConversionLog"))
                        {
                            foreach (XmlNode node02 in node01.ChildNodes)
                            {
                                if (node02.Name.Equals("WorksheetData"))
                                {
                                    foreach (XmlAttribute att in node02.Attributes)
                                    {
                                        if (att.Name.Equals("SourceVersion"))
                                        {
                                            att.Value = !string.IsNullOrEmpty(fileVersion) ? fileVersion : string.Empty;
                                            doc.Save(tempLogFile);
                                            return;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception) { }
        }

        #region W15 COM Server Functionality

        /// <summary>
        /// Start Mathcad MC15 Converter COM server if it was not started.
        /// </summary>
        private static bool StartMathcadConverterComServer()
        {
            // Starts the server only when none is running or the watched process has exited;
            // otherwise the current status decides.
            if (IfMathcadConverterComServerShouldBeStarted())
            {
                try
                {
                    // mathcadConverterApplicationClass contains accept;
                    // IMathcadApplication2 lets access to some new methods and properties like System
                    _mathcadConverterApplicationClass =
                        (mcautomation.Application)Activator.CreateInstance(
                            ComClassLocator.GetTypeFromCLSID(new Guid("E62DA93B-5050-41EC-8A8C-18F3AB1B40E9")));
                    _mathcadConverterdApplication2 = _mathcadConverterApplicationClass as mcautomation.IMathcadApplication2;

                    // Check Mathcad Converter COM capabilities
                    if (IsMcdConverterComServerInitialized())
                    {
                        // Checking the version of Mathcad converter server to distinguage this and DEM converter
                        try
                        {
                            if (new Version(_mathcadConverterdApplication2.Version).CompareTo(new Version(MATHCAD_CONVERTER_VERSION)) == 0)
                            {
                                // Message boxes are turned off so the automated server does not
                                // wait for user input during conversion.
                                SetMathcad15ComServerProcessData(new IntPtr(_mathcadConverterdApplication2.HWND));

                                // So start hiding the new MessageBox!
                                _mathcadConverterdApplication2.SetOption(mcautomation.MCAppOption.mcShowMessageBoxes, false);

                                UpdateMathcadConverterStatus(ConverterResults.S_STARTED);
                                return true;
                            }
                        }
                        catch (COMException)
                        {
                            // ignore Mathcad COM errors and exceptions and returns null
                        }
                        catch (Exception)
                        {
                            // ignore Exceptions and returns null
                        }

                        UpdateMathcadConverterStatus(ConverterResults.E_FAIL_MATHCAD_COM_UNKNOWN_ERROR);
                    }
                    else
                    {
                        UpdateMathcadConverterStatus(ConverterResults.E_FAIL_MATHCAD_COM_WAS_NOT_STARTED);
                    }
                }
                catch (COMException comEx)
                {
                    UpdateMathcadConverterStatus(ConverterResults.E_FAIL_MATHCAD_COM_WAS_NOT_STARTED);
                    // The message is the enum name so ConvertStringToResult in ConvertWorksheet
                    // can recover the result code.
                    throw new COMException(
                        ConvertResultToString(ConverterResults.E_FAIL_MATHCAD_COM_WAS_NOT_STARTED),
                        comEx);
                }
                catch (Exception ex)
                {
                    UpdateMathcadConverterStatus(ConverterResults.E_FAIL_MATHCAD_COM_WAS_NOT_STARTED);
                    throw new Exception(ConvertResultToString(ConverterResults.E_FAIL_MATHCAD_COM_WAS_NOT_STARTED), ex);
                }
            }

            // Also reached when no start was needed, returning whether the status is S_STARTED.
            return IsMathcadConverterComServerStarted();
        }

        /// <summary>
        /// Stop Mathcad MC15 converter server.
        /// </summary>
        private static void StopMathcadConverterComServer()
        {
            try
            {
                if (IsMcdConverterComServerInitialized())
                {
                    // Unsaved worksheets are discarded so Quit cannot block on a save prompt.
                    _mathcadConverterdApplication2.CloseAll(mcautomation.MCSaveOption.mcDiscardChanges);
                    _mathcadConverterdApplication2.Quit(mcautomation.MCSaveOption.mcDiscardChanges);

                    ReleaseComObjects();
                }
            }
            catch (COMException)
            {
                // ignore Mathcad COM errors and exceptions
            }
            catch (Exception)
            {
                // ignore any other exceptions
            }

            // Runs even if quitting the server failed, so the registry value is always restored on
            // Dispose.
            _scriptSecurity?.OnFinalize();
            _scriptSecurity = null;

            _mathcadConverterComServerProcess = null;

            UpdateMathcadConverterStatus(ConverterResults.S_NOT_STARTED);
            _onAborting = false;
        }

        private static void ReleaseComObjects()
        {
            if (_mathcadConverterdApplication2 != null)
            {
                Marshal.ReleaseComObject(_mathcadConverterdApplication2);
                _mathcadConverterdApplication2 = null;
            }

            if (_mathcadConverterApplicationClass != null)
            {
                Marshal.ReleaseComObject(_mathcadConverterApplicationClass);
                _mathcadConverterApplicationClass = null;
            }

            // Trigger manual GC to help clean up unneeded references immediately.
            GC.Collect();
        }

        /// <summary>
        /// Handle of current state of Mathcad 15 converter server.
        /// </summary>
        /// <param name="status"></param>
        private static void UpdateMathcadConverterStatus(ConverterResults status)
        {
            _mathcadConverterComServerStatus = status;
        }

        /// <summary>
        /// Check the Mathcad 15 Converter COM was initialized.
        /// </summary>
        /// <returns></returns>
        private static bool IsMcdConverterComServerInitialized()
        {
            return _mathcadConverterApplicationClass != null && _mathcadConverterdApplication2 != null;
        }

        /// <summary>
        /// Check the Mathcad 15 Converter COM was started.
        /// </summary>
        private static bool IsMathcadConverterComServerStarted()
        {
            return _mathcadConverterComServerStatus == ConverterResults.S_STARTED;
        }

        private static bool IsMathcadConverterComServerNotStarted()
        {
            return _mathcadConverterComServerStatus == ConverterResults.S_NOT_STARTED;
        }

        /// <summary>
        /// We should start MathcadConverterCOM if it isn't started by app or
        /// closed unexpectedly
        /// </summary>
        /// <returns></returns>
        private static bool IfMathcadConverterComServerShouldBeStarted()
        {
            // A status other than S_NOT_STARTED or S_STARTED, such as a start failure or abort,
            // never triggers a restart from here.
            if (IsMathcadConverterComServerNotStarted())
            {
                return true;
            }

            // We come here when server was started
            if (IsMathcadConverterComServerStarted())
            {
                // Restart the server if it is crashed after
                if (_mathcadConverterComServerProcess != null)
                {
                    // Refresh is required because Process caches its state and HasExited would
                    // otherwise be stale.
                    _mathcadConverterComServerProcess.Refresh();

                    // If it was crashed:
                    if (_mathcadConverterComServerProcess.HasExited)
                    {
                        // The old references point at a dead server, so they are dropped before a
                        // new instance is created.
                        if (IsMcdConverterComServerInitialized())
                        {
                            ReleaseComObjects();
                        }

                        _mathcadConverterComServerProcess = null;

                        UpdateMathcadConverterStatus(ConverterResults.S_NOT_STARTED);
                        return true;
                    }
                }

                // A started server with no watched process is assumed to be alive.
                return false;
            }

            return false;
        }

        private static FileInfo GetPropertiesOfMcdxFileWithSameName(string fileName)
        {
            var fileInfo = new FileInfo(fileName);

            if (!fileInfo.Exists)
            {
                return null;
            }

            return fileInfo;
        }

        private static bool ConvertedFileValidation(FileInfo newFile, FileInfo oldFile)
        {
            // Check if the file was really created (ex.: len != 0)
            if (newFile.Exists && newFile.Length > 0)
            {
                // No need to validate if the file does not exist
                if (oldFile == null)
                {
                    return true;
                }

                // Check if the temporary file was changed by comparing to the
                // saved attributes of the original resulting file before saving
                return oldFile.Length != newFile.Length
                    || oldFile.LastWriteTimeUtc != newFile.LastWriteTimeUtc;
            }

            return false;
        }

        /// <summary>
        /// Convert result of conversion from ConverterLoaderResult enum to
        /// string
        /// </summary>
        /// <param name="converterResult">Result of conversion</param>
        /// <returns></returns>
        private static string ConvertResultToString(ConverterResults converterResult)
        {
            return Enum.GetName(typeof(ConverterResults), converterResult);
        }

        private static ConverterResults ConvertStringToResult(string value)
        {
            var result = ConverterResults.E_FAIL_UNKNOWN;
            // Parsing ignores case; an empty message or an unknown name gives E_FAIL_UNKNOWN.
            if (!string.IsNullOrEmpty(value)
                && Enum.TryParse(value, true, out ConverterResults convertResult))
            {
                result = convertResult;
            }

            return result;
        }

        /// <summary>
        /// Add a flag to whether opened Mathcad 15 Converter COM Server
        /// process is crashed. In case
        /// </summary>
        private static void SetMathcad15ComServerProcessData(IntPtr hWnd)
        {
            uint pid = 0;
            // A zero pid means the window lookup failed, and the process stays unwatched.
            GetWindowThreadProcessId(hWnd, out pid);

            if (pid != 0)
            {
                _mathcadConverterComServerProcess = Process.GetProcessById((int)pid);
            }
        }

        /// <summary>
        /// If destination file exists checking the availability of overwriting 
        /// </summary>
        /// <param name="destinationFileName"></param>
        /// <param name="checkResult"></param>
        /// <returns></returns>
        private static bool IsDestinationFileOverwritable(string destinationFileName, ref ConverterResults checkResult)
        {
            // Do not allow overwrite the file is read-only
            if (File.Exists(destinationFileName))
            {
                // A read-only file is rejected before the open test, giving a distinct result
                // code.
                if ((File.GetAttributes(destinationFileName) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                {
                    checkResult = ConverterResults.E_FAIL_DESTINATION_FILE_IS_READONLY;
                    return false;
                }

                // Check if the file is used by this or any other process
                try
                {
                    // Opening for exclusive write fails with IOException when any process, this
                    // one included, holds the file.
                    using (File.Open(destinationFileName, FileMode.Open, FileAccess.Write, FileShare.None))
                    {
                        // do nothing
                    }
                }
                catch (IOException)
                {
                    checkResult = ConverterResults.E_FAIL_DESTINATION_FILE_USED_BY_OTHER_PROCESS;
                    return false;
                }
            }

            return true;
        }


        #endregion
    }
}
