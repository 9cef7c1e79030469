// <summary>
//     Makes some operations for Windchill.
// </summary>

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Xml.Linq;
using Microsoft.Win32;

namespace manageApp
{
	/// <summary>
	/// This class makes some operations for Windchill.
	/// </summary>
	class ModifyApplicationSettings
	{
		#region Local_Variables
		/// <summary>
		/// Constant variable, represents link file format filter
		/// </summary>
		private const string LinkFileTypeFilter = @"*.lnk";

		/// <summary>
		/// Constant variable, represents application settings node
		/// in config file.
		/// </summary>
		private const string AppSettingsNode = @"applicationSettings";

		/// <summary>
		/// Constant variable, represents user settings node
		/// in config file.
		/// </summary>
		private const string UserSettingsNode = @"userSettings";

		/// <summary>
		/// Constant variable, represents "There were no arguments passed." message.
		/// </summary>
		private const string ArgumentsExceptionMessage = @"There were no arguments passed. The Program will be closed";

		/// <summary>
		/// Constant variable, represents "name" attribute.
		/// </summary>
		private const string AttName = @"name";

		/// <summary>
		/// Constant variable, represents "InstallPath" attribute.
		/// </summary>
		private const string AttInstallPathName = @"InstallPath";

		/// <summary>
		/// Constant variable, represents "NSEX_MSI_Location_Path" attribute.
		/// </summary>
		private const string AttNSEXName = @"NSEX_MSI_Location_Path";

		/// <summary>
		/// Constant variable, represents "setting" node.
		/// </summary>
		private const string SettingNode = @"setting";

		/// <summary>
		/// Constant variable, represents Set license case name.
		/// </summary>
		private const string SetLicense = @"setlicense";

		/// <summary>
		/// Constant variable, represents "LicenseType" name.
		/// </summary>
		private const string LicenseType = @"LicenseType";

		/// <summary>
		/// Constant variable, represents "LicensePathForm" name.
		/// </summary>
		private const string LicensePathForm = @"LicensePathForm";

		/// <summary>
		/// Constant variable, represents "LicensePath" name.
		/// </summary>
		private const string LicensePath = @"LicensePath";

		/// <summary>
		/// Constant variable, represents remove links case name.
		/// </summary>
		private const string RemoveLinks = @"removelinks";

		/// <summary>
		/// Constant variable, represents apply COM registries case name.
		/// </summary>
		private const string ApplyCOMRegistries = @"applycomregistries";

		/// <summary>
		/// Constant variable, represents remove COM registries case name.
		/// </summary>
		private const string RemoveCOMRegistries = @"removecomregistries";

		/// <summary>
		/// Constant variable, represents "CreateAppDataFolders" case name.
		/// </summary>
		private const string CreateAppDataFolders = @"createappdatafolders";

		/// <summary>
		/// Constant variable, "--on-install" parameter.
		/// </summary>
		private const string OnInstallFlag = @"--on-install";

		/// <summary>
		/// Constant variable, "--on-uninstall" parameter.
		/// </summary>
		private const string OnUninstallFlag = @"--on-uninstall";

		/// <summary>
		/// Constant variable, "--from <dir>" parameter.
		/// </summary>
		private const string FromDirFlag = @"--from <dir>";

		/// <summary>
		/// Constant variable, HKEY_CURRENT_USER\Software\Classes\ registry path.
		/// </summary>
		private const string UserRoot = @"Software\Classes\";
		
		/// <summary>
		/// Constant variable, represents TLB id.
		/// </summary>
		private const string Guid_Tlb = "{A24EB614-A183-400F-8207-1E58D61945D6}";
		
		/// <summary>
		/// Constant variable, represents MathcadPrimeApplication id.
		/// </summary>
		private const string Guid_MathcadPrimeApplication = "{A00E8B95-D415-433F-A04E-D298A54A7BB7}";
		
		/// <summary>
		/// Constant variable, represents MathcadPrimeApplicationObsolete id.
		/// </summary>
		private const string Guid_MathcadPrimeApplicationObsolete = "{A3E4E622-5CFF-4973-96EB-1E3EAB5151C8}";
		
		/// <summary>
		/// Constant variable, represents Implemented Category id.
		/// </summary>
		private const string Guid_ImplementedCategories = "{62C8FE65-4EBB-45e7-B440-6E39B2CDBF29}";
		
		/// <summary>
		/// Constant variable, represents software classes interface id.
		/// </summary>
		private const string Guid_Software_Classes_Interface = "{00020424-0000-0000-C000-000000000046}";
		
		/// <summary>
		/// Constant variable, represents IMathcadPrimeApplication id.
		/// </summary>
		private const string Guid_IMathcadPrimeApplication = "{A027C8B4-F77A-4b1e-BE41-8B76FC865F25}";
		
		/// <summary>
		/// Constant variable, represents IMathcadPrimeEvents id.
		/// </summary>
		private const string Guid_IMathcadPrimeEvents = "{A170C6A4-3DEB-43a7-A5C4-9164EF85D1C2}";
		
		/// <summary>
		/// Constant variable, represents IMathcadPrimeWorksheetReadonlyOptions id.
		/// </summary>
		private const string Guid_IMathcadPrimeWorksheetReadonlyOptions = "{A11258FF-2491-480C-9E3B-EBBF08AF1B72}";
		
		/// <summary>
		/// Constant variable, represents Valbeza_MathcadPrime_Automation_WorksheetOperation id.
		/// </summary>
		private const string Guid_Valbeza_MathcadPrime_Automation_WorksheetOperation = "{A6F2972D-1063-4BA4-BCEF-8BE357759897}";
		
		/// <summary>
		/// Constant variable, represents Valbeza_MathcadPrime_Automation_WorksheetReadonlyOptionNames id.
		/// </summary>
		private const string Guid_Valbeza_MathcadPrime_Automation_WorksheetReadonlyOptionNames = "{A07B4F49-17EB-4908-AB8F-C78478154541}";
		
		/// <summary>
		/// Constant variable, represents Valbeza_MathcadPrime_Automation_SaveOption id.
		/// </summary>
		private const string Guid_Valbeza_MathcadPrime_Automation_SaveOption = "{A0ECE3EF-0E9F-4f71-BB94-D3F082B8E0D0}";
		
		/// <summary>
		/// Constant variable, represents Valbeza_MathcadPrime_Automation_MathcadPrimeEvents id.
		/// </summary>
		private const string Guid_Valbeza_MathcadPrime_Automation_MathcadPrimeEvents = "{A180AE70-6351-44F2-B483-DE42FFCA297B}";
		
		/// <summary>
		/// Constant variable, represents Valbeza_MathcadPrime_Automation_ValueResultTypes id.
		/// </summary>
		private const string Guid_Valbeza_MathcadPrime_Automation_ValueResultTypes = "{AF5935B2-9625-4639-8E46-6B9127CEA00D}";
		
		/// <summary>
		/// Constant variable, represents IMathcadPrimeGetValueResult id.
		/// </summary>
		private const string Guid_IMathcadPrimeGetValueResult = "{A6EB629A-AE39-4902-AFA8-76E1EFE632B6}";
		
		/// <summary>
		/// Constant variable, represents IMathcadPrimeInputsOutputsConflicts id.
		/// </summary>
		private const string Guid_IMathcadPrimeInputsOutputsConflicts = "{AB9C0902-3570-4697-89B4-F3887C6E978F}";
		
		/// <summary>
		/// Constant variable, represents IMathcadPrimeSetValueResults id.
		/// </summary>
		private const string Guid_IMathcadPrimeSetValueResults = "{AB5A25C9-8DFA-4F90-8C9F-FC297F3EDDB2}";
		
		/// <summary>
		/// Constant variable, represents IMathcadPrimeValuesSetter id.
		/// </summary>
		private const string Guid_IMathcadPrimeValuesSetter = "{A9E81270-B96E-4AD0-9037-9D4BFD11CCC1}";
		
		/// <summary>
		/// Constant variable, represents IMathcadPrimeInputsOutputsStates id.
		/// </summary>
		private const string Guid_IMathcadPrimeInputsOutputsStates = "{A72DE956-7106-4921-BFE0-90FCBE0DCA5B}";
		
		/// <summary>
		/// Constant variable, represents IMathcadPrimeWorksheet3 id.
		/// </summary>
		private const string Guid_IMathcadPrimeWorksheet3 = "{A27AD87C-6F4E-4B8A-8827-06A22ED16F35}";
		
		/// <summary>
		/// Constant variable, represents IMathcadPrimeEvents2 id.
		/// </summary>
		private const string Guid_IMathcadPrimeEvents2 = "{A0ECA09F-83C8-4536-B841-A33D981FBAFA}";
		
		/// <summary>
		/// Constant variable, represents IMathcadPrimeApplication3 id.
		/// </summary>
		private const string Guid_IMathcadPrimeApplication3 = "{A010504B-2FE6-402E-AD27-E24A8DE5C467}";
		
		/// <summary>
		/// Constant variable, represents IMathcadPrimeWorksheets id.
		/// </summary>
		private const string Guid_IMathcadPrimeWorksheets = "{A2E041D6-4946-40ad-9AC9-56F0A2FFA3FF}";
		
		/// <summary>
		/// Constant variable, represents IMathcadPrimeWorksheet2 id.
		/// </summary>
		private const string Guid_IMathcadPrimeWorksheet2 = "{A04DC5F4-5E16-4d82-AF5A-C8A4CA2EAF8C}";
		
		/// <summary>
		/// Constant variable, represents IMathcadPrimeApplication2 id.
		/// </summary>
		private const string Guid_IMathcadPrimeApplication2 = "{A297208B-C701-4a2a-85B9-FCEC8115F0C6}";
		
		/// <summary>
		/// Constant variable, represents IMathcadPrimeOutputMatrixResultAs id.
		/// </summary>
		private const string Guid_IMathcadPrimeOutputMatrixResultAs = "{A3E6D703-E828-4ebf-BE27-8AE915CC97C7}";
		
		/// <summary>
		/// Constant variable, represents IMathcadPrimeOutputMatrixResult id.
		/// </summary>
		private const string Guid_IMathcadPrimeOutputMatrixResult = "{A3C56254-B233-48cd-86F7-5D8CE19A7097}";
		
		/// <summary>
		/// Constant variable, represents IMathcadPrimeInputMatrixResult id.
		/// </summary>
		private const string Guid_IMathcadPrimeInputMatrixResult = "{A318D148-5D1D-4dfe-A0DE-A4AE28A4F3C2}";
		
		/// <summary>
		/// Constant variable, represents IMathcadPrimeMatrix id.
		/// </summary>
		private const string Guid_IMathcadPrimeMatrix = "{A17D73E0-B985-470f-ABA9-D2298799A950}";
		
		/// <summary>
		/// Constant variable, represents IMathcadPrimeOutputResultAs id.
		/// </summary>
		private const string Guid_IMathcadPrimeOutputResultAs = "{A3D8B0C9-9468-4650-804F-BF6D08297DE4}";
		
		/// <summary>
		/// Constant variable, represents IMathcadPrimeOutputResult id.
		/// </summary>
		private const string Guid_IMathcadPrimeOutputResult = "{A3740C2B-8863-420b-8AFC-086488EE7DBF}";
		
		/// <summary>
		/// Constant variable, represents IMathcadPrimeOutputs id.
		/// </summary>
		private const string Guid_IMathcadPrimeOutputs = "{A354B202-81A1-4ec9-A920-1876641ACF26}";
		
		/// <summary>
		/// Constant variable, represents IMathcadPrimeInputResult id.
		/// </summary>
		private const string Guid_IMathcadPrimeInputResult = "{A31F2589-4FAD-4ca4-AB33-49672071CF29}";
		
		/// <summary>
		/// Constant variable, represents IMathcadPrimeInputs id.
		/// </summary>
		private const string Guid_IMathcadPrimeInputs = "{A317A530-6337-4309-8F1C-C155488EFE96}";
		
		/// <summary>
		/// Constant variable, represents IMathcadPrimeWorksheet id.
		/// </summary>
		private const string Guid_IMathcadPrimeWorksheet = "{A17F8C1D-A683-488d-AE43-3B0860FB5B2F}";

		
		/// <summary>
		/// Flag shows if it is Windchill install/upgrade or not.
		/// </summary>
		private static bool _isItInstallProcess = false;

		/// <summary>
		/// Flag shows if the keys belong to the machine-wide hive (HKLM) instead of the user's (HKCU).
		/// The install verbs write under HKCU only, so nothing sets it.
		/// </summary>
		internal static bool IsOnPrem { get; }

		private const string PrimeVersion = "10.0.0.0";
		private const string Valbeza = "VALBEZA";
		private const string MathcadPrime = "Mathcad Prime";
		#endregion // Local_Variables



		private static void Main(string[] args)
		{
			// The argument count selects the command group. A known count with an unrecognised
			// first argument does nothing. Any other count throws.
			switch (args.Length)
			{
				case 1:
					var arg1 = args[0].ToLower();
					// This is the folder holding the running executable. ApplyComRegistries
					// expects the type library and MathcadPrime.exe to sit directly inside it.
					var dir = Path.GetDirectoryName(Assembly.GetEntryAssembly()?.Location);
					switch (arg1)
					{
						case OnInstallFlag:
							ApplyComRegistries(dir);
							break;
						case OnUninstallFlag:
							ApplyComRegistries(dir, false);
							break;
					}

					break;
				case 2:
					var arg2 = args[0].ToLower();
					switch (arg2)
					{
						case RemoveLinks:
							RemoveNonRelevantLinks(args[1]);
							break;
					}

					break;
				case 3:
					var arg3 = args[0].ToLower();
					var dir3 = Path.GetDirectoryName(Assembly.GetEntryAssembly()?.Location);
					switch (arg3)
					{
						case CreateAppDataFolders:
							var val = args[1];
							var val1 = args[2];
							CreateApplicationCommonDataFolders(false, val, val1);
							break;
                        // The three-argument install form also creates the per-user folders
                        // VALBEZA\Mathcad Prime under local application data.
                        case OnInstallFlag:
	                        ApplyComRegistries(dir3);
	                        CreateApplicationCommonDataFolders(true,Valbeza,MathcadPrime);
	                        break;
						case OnUninstallFlag:
							ApplyComRegistries(dir3,false);
							break;
					}
					break;
				case 4:
					var arg_4 = args[0].ToLower();
					switch (arg_4)
					{
						case ApplyCOMRegistries:
							ApplyComRegistriesWPaths(args[1], args[2], args[3], true);
							break;
						case RemoveCOMRegistries:
							ApplyComRegistriesWPaths(args[1], args[2], args[3], false);
							break;
					}
					break;
				case 7:
					/*
					 * param0 - regular value "SetLicense"
					 * param1 - LicenseType
					 * param2 - LicensePathForm
					 * param3 - LicensePath
					 * param4 - System Folder Installation Path
					 * param5 - Config file path
					 * param6 - INSTALLFOLDER
					 */
					var arg1_ = args[0].ToLower();
					switch (arg1_)
					{
						case SetLicense:
							var licType = args[1];
							var licFormType = args[2];
							var licPathVal = args[3];
							var licInstFolder = args[4];
							var path4Cfg = args[5];
							var installDir = args[6];

							// Only the file name is kept, with ".V7" put before the extension. For
							// example, @"C:\cfg\App.config" becomes "App.V7.config" and its
							// directory is dropped.
							var v7filePath = Path.GetFileNameWithoutExtension(path4Cfg) + ".V7" + Path.GetExtension(path4Cfg);

							var licTypeVal = new SettingsPair(LicenseType, licType);
							var licPathFormVal = new SettingsPair(LicensePathForm, licFormType);
							var licPathTypeVal = new SettingsPair(LicensePath, licPathVal);

							var settingsPair = new List<SettingsPair>
							{
								licTypeVal,
								licPathFormVal,
								licPathTypeVal
							};

							// The second copy goes to
							// CommonApplicationData\installDir\licInstFolder\App.V7.config, using
							// the example above.
							var subFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);

							subFolder = Path.Combine(subFolder, installDir);
							subFolder = Path.Combine(subFolder, licInstFolder);
							subFolder = Path.Combine(subFolder, v7filePath);

							// The same three settings go to both files. SetConfigValue only traces
							// load and save errors, so a missing first file does not stop the
							// second write.
							SetConfigValue(settingsPair, path4Cfg);
							SetConfigValue(settingsPair, subFolder);
							break;
					}

					break;
				default:
					throw new NotImplementedException(ArgumentsExceptionMessage);
			}
		}
		
		
		#region COM_Registration

		private static void CreateWindchillRegistries(string installDir, bool isItInstallProcess)
		{
			var tmp = installDir.Trim('"');

			// Windchill needs to set "InstallPath" registry key.
			SetValueIntoOpenKey(
				Registry.CurrentUser.CreateSubKey(@"Software\VALBEZA\Mathcad Prime\Mathcad Prime 10.0.0.0"),
				AttInstallPathName,
				tmp, true);

			var key = Registry.CurrentUser.CreateSubKey(@"Software\VALBEZA\Mathcad Prime\Mathcad Prime 1.0");
			SetValueIntoOpenKey(key, AttInstallPathName, tmp, false);
			SetValueIntoOpenKey(key, AttNSEXName, string.Empty, true);

			SetValueIntoOpenKey(
				Registry.CurrentUser.CreateSubKey(@"Software\VALBEZA\Mathcad Prime\Mathcad Prime 1.0\Addons"),
				AttInstallPathName, string.Empty, true);
		}
		
		private static void RemoveMathcadPrimeReg()
		{
			// The same key CreateWindchillRegistries writes under HKCU, with its Addons subkey.
			const string keyPath = @"Software\VALBEZA\Mathcad Prime\Mathcad Prime 1.0";

			Registry.CurrentUser.DeleteSubKeyTree(keyPath, false);
		}

		private static void ApplyComRegistries(string installDir, bool isItInstallProcess = true)
        {
            //Tlb file
            const string tlbFName = @"\Ptc.MathcadPrime.Automation.tlb";

            // Use file name as it is.
            var tlbFile = installDir + tlbFName;

            //Mathcad prime executable
            const string exeFName = @"\MathcadPrime.exe";
            var exeFile = installDir + exeFName;

            ApplyComRegistriesWPaths(tlbFile, exeFile, installDir, isItInstallProcess);
        }

        private static void ApplyComRegistriesWPaths(string tlb_file_path, string mathcad_exe_file_path, string installDir, bool isItInstallProcess = true)
		{
            // SetValueIntoOpenKey reads this static flag, so it must be set before any registry
            // call below. Install and removal walk the same key list: install writes values, and
            // removal deletes those same values.
            _isItInstallProcess = isItInstallProcess;

            // The "a.0" version segment here must match the "Version" value written in
            // CreateInterfaceRegistryKeys. Otherwise the interfaces point at a type library
            // version that is not registered.
            var root_tlb = @"TypeLib\" + Guid_Tlb + @"\a.0\";
			var root_appl = @"CLSID\" + Guid_MathcadPrimeApplication + @"\";
			var root_appl_obs = @"CLSID\" + Guid_MathcadPrimeApplicationObsolete + @"\";

			CreateRegistryKey(root_tlb, string.Empty, null, "VALBEZA Mathcad Prime COM Automation");
			CreateRegistryKey(root_tlb, "0", null, string.Empty);
			// Only a win64 type library path is registered under locale 0.
			CreateRegistryKey(root_tlb +  @"0\", "win64", null, tlb_file_path);
			CreateRegistryKey(root_tlb,"FLAGS", null, "0");
			// Surrounding double quotes are removed for HELPDIR. The tlb and exe paths keep
			// whatever quoting the caller passed.
			CreateRegistryKey(root_tlb,"HELPDIR", null, installDir.Trim('"'));

			CreateRegistryKey(@"MathcadPrime.Application\", "CLSID", null, Guid_MathcadPrimeApplication);

			CreateRegistryKey(root_appl, string.Empty, null, "Valbeza.MathcadPrime.Automation.Application");
			CreateRegistryKey(root_appl, "Implemented Categories", null, string.Empty);
			CreateRegistryKey(root_appl +  @"Implemented Categories\", Guid_ImplementedCategories, null, string.Empty);
			CreateRegistryKey(root_appl, "LocalServer32", null, mathcad_exe_file_path);
			CreateRegistryKey(root_appl,"ProgId", null, "MathcadPrime.Application");

			CreateRegistryKey(@"MathcadPrime.ApplicationObsolete\", "CLSID", null, Guid_MathcadPrimeApplicationObsolete);

			CreateRegistryKey(root_appl_obs, string.Empty, null, "Valbeza.MathcadPrime.Automation.ApplicationObsolete");
			CreateRegistryKey(root_appl_obs, "Implemented Categories", null, string.Empty);
			CreateRegistryKey(root_appl_obs + @"Implemented Categories\", Guid_ImplementedCategories, null, string.Empty);
			// The obsolete class starts the same executable, with one extra command-line argument
			// appended after a space.
			CreateRegistryKey(root_appl_obs, "LocalServer32", null, mathcad_exe_file_path + " -EmbeddingObsolete");
			CreateRegistryKey(root_appl_obs, "ProgId", null, "MathcadPrime.ApplicationObsolete");



			CreateInterfaceRegistryKeys("IMathcadPrimeApplication", Guid_IMathcadPrimeApplication);
			CreateInterfaceRegistryKeys("IMathcadPrimeEvents", Guid_IMathcadPrimeEvents);
			CreateInterfaceRegistryKeys("IMathcadPrimeWorksheet", Guid_IMathcadPrimeWorksheet);
			CreateInterfaceRegistryKeys("IMathcadPrimeInputs", Guid_IMathcadPrimeInputs);
			CreateInterfaceRegistryKeys("IMathcadPrimeInputResult", Guid_IMathcadPrimeInputResult);
			CreateInterfaceRegistryKeys("IMathcadPrimeOutputs", Guid_IMathcadPrimeOutputs);
			CreateInterfaceRegistryKeys("IMathcadPrimeOutputResult", Guid_IMathcadPrimeOutputResult);
			CreateInterfaceRegistryKeys("IMathcadPrimeOutputResultAs", Guid_IMathcadPrimeOutputResultAs);
			CreateInterfaceRegistryKeys("IMathcadPrimeMatrix", Guid_IMathcadPrimeMatrix);
			CreateInterfaceRegistryKeys("IMathcadPrimeInputMatrixResult", Guid_IMathcadPrimeInputMatrixResult);
			CreateInterfaceRegistryKeys("IMathcadPrimeOutputMatrixResult", Guid_IMathcadPrimeOutputMatrixResult);
			CreateInterfaceRegistryKeys("IMathcadPrimeOutputMatrixResultAs", Guid_IMathcadPrimeOutputMatrixResultAs);
			CreateInterfaceRegistryKeys("IMathcadPrimeApplication2", Guid_IMathcadPrimeApplication2);
			CreateInterfaceRegistryKeys("IMathcadPrimeWorksheet2", Guid_IMathcadPrimeWorksheet2);
			CreateInterfaceRegistryKeys("IMathcadPrimeWorksheets", Guid_IMathcadPrimeWorksheets);
			CreateInterfaceRegistryKeys("IMathcadPrimeApplication3", Guid_IMathcadPrimeApplication3);
			CreateInterfaceRegistryKeys("IMathcadPrimeEvents2", Guid_IMathcadPrimeEvents2);
			CreateInterfaceRegistryKeys("IMathcadPrimeWorksheet3", Guid_IMathcadPrimeWorksheet3);
			CreateInterfaceRegistryKeys("IMathcadPrimeWorksheetReadonlyOptions", Guid_IMathcadPrimeWorksheetReadonlyOptions);
			CreateInterfaceRegistryKeys("IMathcadPrimeInputsOutputsStates", Guid_IMathcadPrimeInputsOutputsStates);
			CreateInterfaceRegistryKeys("IMathcadPrimeValuesSetter", Guid_IMathcadPrimeValuesSetter);
			CreateInterfaceRegistryKeys("IMathcadPrimeSetValueResults", Guid_IMathcadPrimeSetValueResults);
			CreateInterfaceRegistryKeys("IMathcadPrimeInputsOutputsConflicts", Guid_IMathcadPrimeInputsOutputsConflicts);
			CreateInterfaceRegistryKeys("IMathcadPrimeGetValueResult", Guid_IMathcadPrimeGetValueResult);


			CreateRecordRegistryKeys(PrimeVersion, "Valbeza.MathcadPrime.Automation.SaveOption", Guid_Valbeza_MathcadPrime_Automation_SaveOption);
			CreateRecordRegistryKeys(PrimeVersion, "Valbeza.MathcadPrime.Automation.MathcadPrimeEvents", Guid_Valbeza_MathcadPrime_Automation_MathcadPrimeEvents);
			CreateRecordRegistryKeys(PrimeVersion, "Valbeza.MathcadPrime.Automation.ValueResultTypes", Guid_Valbeza_MathcadPrime_Automation_ValueResultTypes);
			CreateRecordRegistryKeys(PrimeVersion, "Valbeza.MathcadPrime.Automation.WorksheetReadonlyOptionNames", Guid_Valbeza_MathcadPrime_Automation_WorksheetReadonlyOptionNames);
			CreateRecordRegistryKeys(PrimeVersion, "Valbeza.MathcadPrime.Automation.WorksheetOperations", Guid_Valbeza_MathcadPrime_Automation_WorksheetOperation);


			// The Windchill keys follow the COM keys and obey the same install or removal flag.
			CreateWindchillRegistries(installDir, isItInstallProcess);
			
			if(!isItInstallProcess)
                RemoveMathcadPrimeReg();
        }

		private static void CreateInterfaceRegistryKeys(string interface_name, string guid)
		{
			// Each interface gets its name as the default value, a ProxyStubClsid32 entry, and a
			// TypeLib subkey that links back to Guid_Tlb.
			var root_interf = @"Interface\" + guid + @"\";
			CreateRegistryKey(root_interf, string.Empty, null, interface_name);
			CreateRegistryKey(root_interf, "ProxyStubClsid32", null, Guid_Software_Classes_Interface);
			var path = UserRoot + root_interf + @"TypeLib\";
			// The key stays open across two value writes and is closed by the second one.
			var key = Registry.CurrentUser.CreateSubKey(path);
			SetValueIntoOpenKey(key, null, Guid_Tlb, false);
			SetValueIntoOpenKey(key, "Version", "a.0", true);
		}

		private static void CreateRecordRegistryKeys(string PrimeVersion, string class_name, string guid)
		{
			// Each record type gets a version subkey whose values name the managed class, its
			// assembly, and the runtime version.
			var root_record = @"Record\" + guid + @"\";
			CreateRegistryKey(root_record, PrimeVersion, null, string.Empty);
			CreateRegistryKey(root_record, string.Empty, null, string.Empty);
			var path = UserRoot + root_record + PrimeVersion + @"\";
			var key = Registry.CurrentUser.CreateSubKey(path);
			SetValueIntoOpenKey(key, "Class", class_name, false);
			// The Version in this assembly string matches the PrimeVersion passed in by the only
			// caller.
			SetValueIntoOpenKey(key, "Assembly", "Valbeza.MathcadPrime.Automation, Version=10.0.0.0, Culture=neutral, PublicKeyToken=null", false);
			SetValueIntoOpenKey(key, "RuntimeVersion", "v4.0.30319", true);
		}

		private static void SetValueIntoOpenKey(RegistryKey key, string name, string value, bool closeKey)
		{
			if (key != null)
			{
				// During removal the value argument is ignored and the named value is deleted
				// instead of written; a null name addresses the key's default value, which
				// DeleteValue takes as an empty name (Mono refuses null). Which branch
				// runs depends only on the static flag, not on any parameter.
				if(!_isItInstallProcess) 
					key.DeleteValue(name ?? string.Empty);
                else
                {
					key.SetValue(name, value);
                }

				// Callers pass false when the next call reuses the same key. The last call on that
				// key passes true so the handle is closed exactly once.
				if(closeKey)
					key.Close();
			}
		}
		
		/// <summary>
		/// Regular method to create registries
		/// </summary>
		/// <param name="path"></param>
		/// <param name="subDir"></param>
		/// <param name="name"></param>
		/// <param name="value"></param>
		private static void CreateRegistryKey(string path, string subDir, string name, string value)
		{
			// An empty subDir targets the path key itself. For example, UserRoot +
			// @"CLSID\{A00E...}\" + "LocalServer32" gives
			// @"Software\Classes\CLSID\{A00E...}\LocalServer32" under HKEY_CURRENT_USER.
			var path_to_use = UserRoot + path + subDir;
			// CreateSubKey opens or creates the key on both paths. After a removal the keys
			// therefore still exist, with their values deleted.
			var key = Registry.CurrentUser.CreateSubKey(path_to_use);
			SetValueIntoOpenKey(key, name, value, true);
		}
        #endregion // COM_Registration

        #region Create_ApplicationCommonData_Folders

		/// <summary>
		/// This method creates ApplicationCommonData folders for application
		/// </summary>
		/// <param name="IsEng">Engineering flag</param>
		/// <param name="pathComponents">Strings, which represent path components.</param>
		private static void CreateApplicationCommonDataFolders(bool IsEng, params string[] pathComponents)
        {
            // When IsEng is true the folders go under the current user's local application data.
            // Otherwise they go under the machine-wide common application data.
            var fullSpecFolderPath = 
				IsEng ? 
				Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) :
				Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
			
            // Any failure is swallowed, and folders already created stay in place.
            try
            {
				// Each component is one nesting level, created in turn. For example, "VALBEZA",
				// "Mathcad Prime" handles ...\VALBEZA first and then ...\VALBEZA\Mathcad Prime.
				// Existing folders are reused.
				foreach (var folder in pathComponents)
				{
					fullSpecFolderPath = Path.Combine(fullSpecFolderPath, folder);

					if (Directory.Exists(fullSpecFolderPath) == false)
						Directory.CreateDirectory(fullSpecFolderPath);

					var folderInfo = new DirectoryInfo(fullSpecFolderPath);

					var folderSecurity = folderInfo.GetAccessControl();

					// Turning protection off makes the folder inherit its parent's rules again.
					// The preserveInheritance argument only matters when protection is turned on.
					if (folderSecurity.AreAccessRulesProtected)
					{
						folderSecurity.SetAccessRuleProtection(isProtected: false, preserveInheritance: false);
					}

					folderInfo.SetAccessControl(folderSecurity);
				}

				// After the loop, the path points at the deepest folder, so the Users rule below
				// is added there only.
				var directoryInfo = new DirectoryInfo(fullSpecFolderPath);

				var directorySecurity = directoryInfo.GetAccessControl();

				// InheritOnly means the rule does not apply to the folder itself. It applies only
				// to files and subfolders created inside it, which inherit Modify for built-in
				// Users.
				var buildinUserAccountAccessRule =
					new FileSystemAccessRule(
						new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null),
						FileSystemRights.Modify,
						InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit,
						PropagationFlags.InheritOnly,
						AccessControlType.Allow);

				directorySecurity.ModifyAccessRule(AccessControlModification.Add, buildinUserAccountAccessRule, out var modificationResult);

				directoryInfo.SetAccessControl(directorySecurity);
			}
            catch
            {}
        }
		#endregion // Create_ApplicationCommonData_Folders

		/// <summary>
		/// This method removes non-relevant links in users profile Start Menu folder
		/// </summary>
		/// <param name="pathToStartMenuFolder">Profile Start Menu folder</param>
		private static void RemoveNonRelevantLinks(string pathToStartMenuFolder)
        {
            if (Directory.Exists(pathToStartMenuFolder))
            {
                // Only the top level of the folder is searched, not its subfolders.
                var lnkFiles = Directory.GetFiles(pathToStartMenuFolder, LinkFileTypeFilter);
			    const string targetStr = "XMCD";

				// A link is deleted only if its name contains both "XMCD" and one of these
				// strings.
				var hiddenPidStrings = new[]{ "7.0.0.0", "8.0.0.0", "9.0.0.0" };

                foreach (var lnk in lnkFiles)
                {
                    var fileName = Path.GetFileName(lnk);
                    
                    if (!fileName.Contains(targetStr))
                        continue;

                    //remove
                    foreach (var hppts in hiddenPidStrings)
	                    if (fileName.Contains(hppts))
	                    {
		                    File.Delete(lnk);
		                    break;
	                    }
                }
			}
        }

		/// <summary>
		/// Changes config (xml) settings
		/// </summary>
		/// <param name="settingsPair">A List of SettingsPair objects. Every SettingsPair object is a pair 
		/// of a setting name and a setting value.</param>
		/// <param name="configFileName">Path of the config file.</param>
		private static void SetConfigValue(List<SettingsPair> settingsPair, string configFileName)
		{
			XDocument doc = null;

			try
			{
				doc = XDocument.Load(configFileName);
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex.Message);
			}

			if (doc != null)
			{
				// This matches setting elements at any depth under applicationSettings and
				// userSettings, in either section.
				var query = doc
					.Descendants(AppSettingsNode).Descendants(SettingNode)
					.Concat(doc.Descendants(UserSettingsNode).Descendants(SettingNode));

				// Count() runs the query, and each pass of the loop below runs it again, so
				// elements are looked up fresh for every pair.
				if (query.Count() > 0)
				{
					foreach (var settingPair in settingsPair)
					{
						foreach (var item in query)
						{
							// Every matched setting element must carry a name attribute; one
							// without it throws here.
							if (item.Attribute(AttName).Value == settingPair.PropertyName)
							{
								// The first child node is taken to be the value element. A text or
								// comment node in that position makes the cast throw.
								if(item.FirstNode != null)
									((XElement) item.FirstNode).Value = settingPair.Value;
							}
						}
					}
				}
				// The document is saved even when no setting matched, which rewrites the file with
				// the same content.
				try
				{
					doc.Save(configFileName);
				}
				catch (Exception ex)
				{
					Trace.WriteLine(ex.Message);
				}
			}
		}

		/// <summary>
		/// Inner class represents as settings property-value pair.
		/// </summary>
		internal class SettingsPair
		{
			public SettingsPair(string propertyName, string value)
			{
				PropertyName = propertyName;
				Value = value;
			}

			/// <summary>
			/// Gets or sets property name
			/// </summary>
			public string PropertyName { get; set; }

			/// <summary>
			/// Gets or sets property value string presentation
			/// </summary>
			public string Value { get; set; }
		}
	}
}
