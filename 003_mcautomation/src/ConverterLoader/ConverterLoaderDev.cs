using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using Microsoft.Win32;

namespace ConverterLoader
{
    internal class ConverterLoaderDev
    {
        #region Constants

        private const string PrimeDevModeEnvName = "PRIME_DEV_MODE";
        private const string PrimeDevModeEnvValue = "true";

        private const string McdxConverterDllName = "MCDXConverter.dll";

        public const string GuidCMcdxConverter = @"CLSID\{AF200EAD-13F2-400C-9704-2E83E6A6CBE4}";

        #endregion

        #region .ctor(s)

        /// <summary>
        /// .ctor
        /// </summary>
        public ConverterLoaderDev() 
        {
            // The check always returns false, so construction never registers anything.
            if (IsPrimeDevModeEnabled())
            {
                RegisterMcdxConverterComServer();
            }
        }

        #endregion

        /// <summary>
        /// Registers the MCDX converter COM server located next to
        /// the executing assembly.
        /// </summary>
        private static void RegisterMcdxConverterComServer()
        {
            var primeMainAppPath = GetAssemblyDirectory(Assembly.GetExecutingAssembly());
            var mcdxConverterDllPath = Path.Combine(primeMainAppPath, McdxConverterDllName);

            // At least try to register the "accidentally" unregistered DLL while using debug mode
            if (IsMcdxConverterTargetExist(primeMainAppPath))
            {
                try
                {
                    // DLL should be registered under C:\Windows\SysWOW64 regardless our process architecture.
                    if (TryRegisterMcdxConverterDll(mcdxConverterDllPath) 
                        && Environment.Is64BitOperatingSystem && Environment.Is64BitProcess)
                    {
                        // We also need to copy the registry under the wow entry, since regsvr32
                        // has a bug related to the registration due to SpecialFolder.ProgramFilesX86 invokation,
                        // should be SystemX86
                        RegistryKey machine64View = RegistryKey.OpenBaseKey(RegistryHive.ClassesRoot, RegistryView.Registry64);
                        RegistryKey machine32View = RegistryKey.OpenBaseKey(RegistryHive.ClassesRoot, RegistryView.Registry32);
                        // The key is copied into the 32-bit view and then deleted from the 64-bit
                        // view, so only the 32-bit registration remains.
                        CopyRegistryKey(machine64View, machine32View, GuidCMcdxConverter);

                        machine32View?.Close();

                        machine64View?.DeleteSubKeyTree(GuidCMcdxConverter);
                    }
                }
                catch
                {
                    // Don't break the process of opening the file just because we can't register our converter
                }
            }
        }

        /// <summary>
        /// SystemX86 leads to SysWow64 folder, true regsvr32 is stored under System32
        /// </summary>
        /// <param name="dllPath"></param>
        /// <returns></returns>
        private static bool TryRegisterMcdxConverterDll(string dllPath)
        {
            // SystemX86 gives the 32-bit system folder, so the 32-bit regsvr32 is used; "/s"
            // suppresses its dialogs.
            var regsvrPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.SystemX86), "regsvr32.exe");

            Process process = new Process
            {
                StartInfo = new ProcessStartInfo
                {
                    FileName = regsvrPath,
                    Arguments = $"/s \"{dllPath}\"",
                    UseShellExecute = false,
                    CreateNoWindow = true
                }
            };

            process.Start();
            // Blocks until regsvr32 finishes; exit code 0 means the registration succeeded.
            process.WaitForExit();

            return process.ExitCode == 0;
        }

        private static void CopyRegistryKey(RegistryKey sourceKey, RegistryKey destinationKey, string keyNameToCopy)
        {
            if (sourceKey != null && destinationKey != null)
            {
                RegistryKey sourceSubKey = sourceKey.OpenSubKey(keyNameToCopy);
                RegistryKey destinationSubKey = destinationKey.CreateSubKey(keyNameToCopy, RegistryKeyPermissionCheck.ReadWriteSubTree);

                if (sourceSubKey != null && destinationSubKey != null)
                {
                    // copy all values from the source registry key to the destination registry key
                    foreach (string valueName in sourceSubKey.GetValueNames())
                    {
                        object value = sourceSubKey.GetValue(valueName);
                        RegistryValueKind valueKind = sourceSubKey.GetValueKind(valueName);
                        destinationSubKey.SetValue(valueName, value, valueKind);
                    }

                    //recursive call for each subkey
                    foreach (string subKey in sourceSubKey.GetSubKeyNames())
                    {
                        // Recurses with the opened subkeys as parents so nested names resolve
                        // relative to them.
                        CopyRegistryKey(sourceSubKey, destinationSubKey, subKey);
                    }

                    sourceSubKey.Close();
                    destinationSubKey.Close();
                }
            }
        }

        private static bool IsMcdxConverterTargetExist(string mcdxConverterInstallPath)
        {
            return !string.IsNullOrEmpty(mcdxConverterInstallPath)
                && File.Exists(Path.Combine(mcdxConverterInstallPath, McdxConverterDllName));
        }

        private static string GetAssemblyDirectory(Assembly assembly)
        {
            if (assembly == null)
                return string.Empty;

            // CodeBase is marked obsolete in .NET and is not available for single-file apps.
            return Path.GetDirectoryName(new Uri(assembly.CodeBase).LocalPath);
        }

        /// <summary>
        /// Checks whether the developer mode is enabled.
        /// </summary>
        /// <returns></returns>
        private static bool IsPrimeDevModeEnabled()
        {
            return false;
        }
     }
}
