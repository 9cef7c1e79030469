using System;
using System.Linq;
using System.Reflection;
using Valbeza.Services;
using Valbeza.SpiritAutomation;
using Valbeza.TestFramework;

namespace Valbeza.FeLines
{
	/// <summary>
	/// The object test scripts reach as $felines: the host that creates the application or
	/// control under test, the current test, and the constants and enums a script can use.
	/// </summary>
	public class FeLines : IFeLines
	{
		public FeLines(IApplicationHost appHost)
		{
			AppHost = appHost;
		}

		/// <summary>
		/// Creates the application or control under test (NewSpiritApplicationApi...).
		/// </summary>
		public IApplicationHost AppHost { get; }

		public event Func<ICustomerTest> RequestCurrentCustomerTestDelegate;

		/// <summary>
		/// The test that is running now, as the runner answers it.
		/// </summary>
		public ICustomerTest CurrentTest => RequestCurrentCustomerTestDelegate?.Invoke();

		/// <summary>
		/// The public enums of the automation API, the values scripts pass to it.
		/// </summary>
		public Type[] EnumsToConvert =>
			typeof(SpiritApplicationApi).Assembly.GetExportedTypes().Where(type => type.IsEnum).ToArray();

		/// <summary>
		/// Prints the values of the enum or the public constants of the type named (full or short
		/// name); with no name, those of every enum in <see cref="EnumsToConvert"/>.
		/// </summary>
		public void ListConstantsAndEnums(string typeName)
		{
			IResponseHandler output = AppServiceRegistry.GetService<IResponseHandler>();
			Type[] types = string.IsNullOrEmpty(typeName)
				? EnumsToConvert
				: AppDomain.CurrentDomain.GetAssemblies().SelectMany(GetLoadableTypes)
					.Where(type => type.FullName == typeName || type.Name == typeName).ToArray();
			if (types.Length == 0)
			{
				output.ShowError(string.Format("Unknown type {0}", typeName));
				return;
			}
			foreach (Type type in types)
			{
				output.ShowInfo(type.FullName);
				if (type.IsEnum)
				{
					foreach (string name in Enum.GetNames(type))
					{
						output.WriteLine(string.Format("  {0}.{1}", type.Name, name));
					}
					continue;
				}
				foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Static)
					.Where(field => field.IsLiteral || field.IsInitOnly))
				{
					output.WriteLine(string.Format("  {0}.{1} = {2}", type.Name, field.Name, field.GetValue(null)));
				}
			}
		}

		private static Type[] GetLoadableTypes(Assembly assembly)
		{
			try
			{
				return assembly.GetTypes();
			}
			catch (ReflectionTypeLoadException e)
			{
				return e.Types.Where(type => type != null).ToArray();
			}
		}
	}
}
