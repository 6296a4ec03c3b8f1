/*
 * Reads the configuration file that sits next to the calling assembly, named after that assembly
 * with a .dll.config suffix, and looks up connection strings and app settings in it by key. If
 * either kind of lookup fails, it is rethrown as a plain Exception whose message starts with the
 * setting name, so the caller sees which key failed. GetProPath returns the folder that holds the
 * calling assembly's code base.
 */
using System;
using System.Configuration;

namespace EldaTec
{
	class Config
	{
		public string GetConnectionStrings(Configuration cfg, string name)
		{
			string result;
			try
			{
				// For a name that is not in the file the indexer yields null, so the failure shows
				// up when .ConnectionString is read and is reported by the catch below.
				result = cfg.ConnectionStrings.ConnectionStrings[name].ConnectionString;
			}
			catch (Exception e)
			{
				throw new Exception("Setting " + name + ": " + e.Message);
			}
			return result;
		}

		public string GetAppSettings(Configuration cfg, string name)
		{
			string result;
			try
			{
				result = cfg.AppSettings.Settings[name].Value;
			}
			catch (Exception e)
			{
				throw new Exception("Setting " + name + ": " + e.Message);
			}
			return result;
		}

		public Configuration GetConfiguration()
		{
			System.Reflection.Assembly assembly;
			Uri dir;
			ExeConfigurationFileMap configMap = new ExeConfigurationFileMap();

			// The file is found from the assembly that called this method, e.g. Foo.dll in C:\app
			// resolves to C:\app\Foo.dll.config.
			assembly = System.Reflection.Assembly.GetCallingAssembly();
			dir = new Uri(System.IO.Path.GetDirectoryName(assembly.Location));
			configMap.ExeConfigFilename = System.IO.Path.Combine(dir.LocalPath, assembly.GetName().Name + ".dll.config");
			return ConfigurationManager.OpenMappedExeConfiguration(configMap, ConfigurationUserLevel.None);
		}

		public string GetProPath()
		{
			System.Reflection.Assembly assembly = System.Reflection.Assembly.GetCallingAssembly();
			string path = System.IO.Path.GetDirectoryName(assembly.CodeBase);
			// CodeBase is a file: URI, and GetDirectoryName turns its slashes into backslashes, so
			// removing the file:\ prefix leaves a local folder path.
			path = path.Replace("file:\\", "");
			return path;
		}
	}
}
