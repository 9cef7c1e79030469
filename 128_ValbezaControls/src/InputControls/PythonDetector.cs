/*
 * Locates the Python DLL that Python.Runtime can load. It looks for a directory in three sources
 * in turn: subfolders of two common install roots, then environment variables, then registry
 * entries. A directory counts only if it holds python.exe and that executable, run with --version,
 * reports a version inside PythonEngine's supported range. From the chosen directory it builds the
 * pythonXY.dll name from the reported version and returns its full path, or null.
 */
using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;

namespace Valbeza.Controls.InputControls
{
    public static class PythonDetector
    {
        /// <summary>
        /// Bounds are read once when the type is initialised and are inclusive at both ends in
        /// IsVersionInRange.
        /// </summary>
        private static Version minVersion = Python.Runtime.PythonEngine.MinSupportedVersion;
        private static Version maxVersion = Python.Runtime.PythonEngine.MaxSupportedVersion;
        /// <summary>
        /// Each path is opened under LocalMachine first and under CurrentUser only when the
        /// LocalMachine open returns null.
        /// </summary>
        private static string[] possibleRegistryKeys = {
            @"SOFTWARE\Python\PythonCore",
            @"SOFTWARE\WOW6432Node\Python\PythonCore",
            @"Software\Python\PythonCore"
        };

        private const string PythonExecutable = "python.exe";

        /// <summary>
        /// Returns a DLL file path, not a directory; null if no source gives a directory or the
        /// expected DLL is absent.
        /// </summary>
        public static string FindPythonPath()
        {
            // Check common installation paths first
            string pythonPath = GetPythonPathFromCommonLocations();
            if (string.IsNullOrEmpty(pythonPath))
            {
                // If not found, check environment variables
                pythonPath = GetPythonPathFromEnvironmentVariables();
            }
            if (string.IsNullOrEmpty(pythonPath))
            {
                // Lastly check upon Installation path
                pythonPath = GetPythonInstallationPath();
            }

            if (string.IsNullOrEmpty(pythonPath))
                return null;

            // Example: a directory whose python.exe prints "Python 3.11.4" yields
            // <dir>\python311.dll.
            return FindPythonDllPath(pythonPath);
        }

        private static string? GetPythonInstallationPath()
        {
            string? pythonPath = null;

            foreach (string registryKey in possibleRegistryKeys)
            {
                using RegistryKey? key = Registry.LocalMachine.OpenSubKey(registryKey) ??
                                       Registry.CurrentUser.OpenSubKey(registryKey);

                if (key is not null)
                {
                    // Get the versions here, we want to reverse the registry versions, so we get the
                    // most recent version first!
                    string[] versions = key.GetSubKeyNames();
                    // The first in-range version with a valid install directory is returned, so
                    // this order decides which installation wins.
                    Array.Reverse(versions);
                    // Check all available versions
                    foreach (string currVersion in versions)
                    {
                        using (RegistryKey? subKey = key.OpenSubKey(currVersion))
                        {
                            // The subkey name itself is parsed as the version, e.g. "3.11"; a name
                            // with a suffix such as "3.11-32" fails Version.TryParse and is
                            // skipped.
                            if (subKey != null && IsVersionInRange(currVersion))
                            {
                                string? installPath = null;

                                using (RegistryKey? installKey = subKey.OpenSubKey("InstallPath"))
                                {
                                    // GetValue(null) reads the key's default value.
                                    installPath = installKey?.GetValue(null) as string;
                                }

                                // Python with default Registry
                                if (installPath == null)
                                {
                                    installPath = subKey.GetValue("InstallLocation") as string;
                                }

                                // Validation runs python.exe again, so a registry entry is
                                // accepted only if the executable confirms an in-range version.
                                if (!string.IsNullOrEmpty(installPath) && IsValidPythonDirectory(installPath))
                                {
                                    return installPath;
                                }
                            }
                        }
                    }
                }
            }

            // Reached only when no key produced a valid directory, so null is returned.
            return pythonPath;
        }

        private static string? GetPythonPathFromEnvironmentVariables()
        {
            // https://docs.python.org/3.12/using/cmdline.html#environment-variables
            string? pythonHome = Environment.GetEnvironmentVariable("PYTHONHOME");
            // The whole variable value is tested as one directory, so a value listing several
            // paths fails Directory.Exists.
            if (!string.IsNullOrEmpty(pythonHome) && IsValidPythonDirectory(pythonHome))
                return pythonHome;

            string? pythonPath = Environment.GetEnvironmentVariable("PYTHONPATH");
            if (!string.IsNullOrEmpty(pythonPath) && IsValidPythonDirectory(pythonPath))
                return pythonPath;

            string? pathEnv = Environment.GetEnvironmentVariable("PATH");
            if (pathEnv != null)
            {
                // Split on the Windows path separator; entries are tested in PATH order and the
                // first valid one wins, while empty entries fail Directory.Exists.
                string[] paths = pathEnv.Split(';');
                foreach (string path in paths)
                {
                    if (IsValidPythonDirectory(path))
                        return path;
                }
            }

            return null;
        }

        private static string? GetPythonPathFromCommonLocations()
        {
            // Only the immediate subdirectories of each root are checked, e.g.
            // C:\Python\Python311.
            string[] possiblePaths = {
                @"C:\Python",
                Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"Programs\Python\")
            };

            Version? latestVersion = null;
            string? latestVersionBase = null;

            // Keeps the highest valid version across both roots; because the comparison is strict,
            // a tie keeps the directory found first.
            foreach (string basePath in possiblePaths)
            {
                if (Directory.Exists(basePath))
                {
                    var directories = Directory.GetDirectories(basePath);

                    foreach (string pythonDirectory in directories)
                    {
                        // Check whether Python is present in the path and has needed versions installed
                        if (IsValidPythonDirectory(pythonDirectory, out Version? pythonVersion))
                        {
                            // Choose the latest version which lies within the correct version range!
                            if (latestVersion is null || pythonVersion > latestVersion)
                            {
                                latestVersion = pythonVersion;
                                latestVersionBase = pythonDirectory;
                            }
                        }
                    }
                }
            }
            
            return latestVersionBase;
        }

        private static string? ExtractVersionFromFolderName(string folderName)
        {
            // Assuming folder name is something like Python39 or Python310
            int startIndex = folderName.IndexOf("Python", StringComparison.OrdinalIgnoreCase) + "Python".Length;

            if (startIndex >= folderName.Length)
                return null;  // Not a valid Python folder name to begin with!

            // Get the major and minor version from the Folder name!
            string versionPart = folderName.Substring(startIndex);

            // It is expected to have a Version at the end of at least two chars
            if (versionPart.Length < 2)
                return null;

            // Format: x.y 
            return $"{versionPart[0]}.{versionPart.Substring(1)}";
        }

        /// <summary>
        /// Empty or unparsable strings, including the empty result of a failed version probe, give
        /// false.
        /// </summary>
        public static bool IsVersionInRange(string targetVersionString)
        {
            if (Version.TryParse(targetVersionString, out Version? targetVersion))
            {
                return (targetVersion >= minVersion && targetVersion <= maxVersion);
            }

            return false;
        }

        /// <summary>
        /// pythonVersion holds the parsed value even when it is out of range; callers should trust
        /// it only when true is returned.
        /// </summary>
        public static bool IsVersionInRange(string targetVersionString, out Version? pythonVersion)
        {
            if (Version.TryParse(targetVersionString, out pythonVersion))
            {
                return (pythonVersion >= minVersion && pythonVersion <= maxVersion);
            }

            return false;
        }

        internal static bool IsValidPythonDirectory(string path)
        {
            // Short-circuit order means python.exe is only launched once the directory and the
            // file are confirmed to exist.
            return Directory.Exists(path) && File.Exists(Path.Combine(path, PythonExecutable)) && IsVersionInRange(GetPythonVersionFromExecutable(Path.Combine(path, PythonExecutable)));
        }

        internal static bool IsValidPythonDirectory(string path, out Version? pythonVersion)
        {
            pythonVersion = null;
            // pythonVersion is reset first because the && chain may stop before the out parameter
            // is written.
            return Directory.Exists(path) && File.Exists(Path.Combine(path, PythonExecutable)) && IsVersionInRange(GetPythonVersionFromExecutable(Path.Combine(path, PythonExecutable)), out pythonVersion);
        }
        internal static string? FindPythonDllPath(string pythonPath)
        {
            // The executable is run once more here; "3.11.4" is reduced to "3.11", and removing
            // the dot gives "311".
            string majorMinorVersion = GetMajorMinorVersion(GetPythonVersionFromExecutable(Path.Combine(pythonPath, PythonExecutable)));

            string dllName = "python" + majorMinorVersion.Replace(".", "") + ".dll";
            string fullPath = Path.Combine(pythonPath, dllName);
            if (File.Exists(fullPath))
            {
                return fullPath;
            }

            return null;
        }
        public static string GetMajorMinorVersion(string versionString)
        {
            // Ensure format of Python version Major.Minor.x
            Match match = Regex.Match(versionString, @"^\d+\.\d+");
            // Requires leading digits, a dot and digits; otherwise the result is empty and the DLL
            // name becomes "python.dll".
            if (match.Success)
            {
                return match.Value;
            }
            return string.Empty;
        }
        /// <summary>
        /// Starts python.exe without a window and reads standard output to its end before waiting
        /// for exit. "Python 3.11.4" split on spaces gives "3.11.4" at index 1. Any exception,
        /// including a missing second token, falls through to the empty-string result.
        /// </summary>
        private static string GetPythonVersionFromExecutable(string pythonExecutablePath)
        {
            try
            {
                // Create the new ProcessStartInfo
                ProcessStartInfo startInfo = new ProcessStartInfo
                {
                    FileName = pythonExecutablePath,
                    Arguments = "--version",
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                    UseShellExecute = false,
                    CreateNoWindow = true
                };

                using Process? process = Process.Start(startInfo);

                if (process is not null)
                {
                    string output = process.StandardOutput.ReadToEnd();
                    process.WaitForExit();

                    // Output looks like: Python 3.9.7 (base)
                    return output.Split(' ')[1].Trim();
                }
            }
            catch
            {
            }

            // Also returned when Process.Start gives null.
            return string.Empty;
        }
    }
}
