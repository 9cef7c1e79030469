namespace Engine
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Reflection;

	/// <summary>
	/// The factory of engine factories: it finds the engine front end assembly (MCFront12) in the
	/// folders appended, then in the program's folder, and makes a new instance of its public
	/// IFactory class.
	/// </summary>
	public class Factory : IFactoryFactory
	{
		private const string FrontEndAssembly = "MCFront12";
		private readonly List<string> m_paths = new List<string>();

		public void AppendPath(string path)
		{
			if (!String.IsNullOrEmpty(path))
				m_paths.Add(path);
		}

		public IFactory NewFactory()
		{
			Assembly front_end = LoadFrontEnd();
			foreach (Type t in front_end.GetExportedTypes())
			{
				if (t.IsClass && !t.IsAbstract && typeof(IFactory).IsAssignableFrom(t))
					return (IFactory)Activator.CreateInstance(t);
			}
			throw new TypeLoadException(String.Format("{0} has no public engine factory", front_end.Location));
		}

		private Assembly LoadFrontEnd()
		{
			List<string> folders = new List<string>(m_paths);
			folders.Add(AppDomain.CurrentDomain.BaseDirectory);
			foreach (string folder in folders)
			{
				string file = Path.Combine(folder, FrontEndAssembly + ".dll");
				if (File.Exists(file))
					return Assembly.LoadFrom(file);
			}
			throw new FileNotFoundException(String.Format("{0}.dll is in none of: {1}", FrontEndAssembly, String.Join(", ", folders.ToArray())), FrontEndAssembly + ".dll");
		}
	}
}
