/*
 * Command-line front end that reads, writes and deletes registry values, mostly under the current
 * user's hive. The first argument picks a verb (set, get, getval or remove), and the remaining
 * positional arguments are passed on to RegistryData calls. Any exception is printed instead of
 * propagating, such as one from a missing argument or a non-numeric DWORD.
 */
using System;

namespace SybeRel
{
	class Program
	{
		static void Main(string[] args)
		{
			try
			{
				if (args[0] == "set")
				{
					string type = args[1];
					string path = null;
					string value = "";
					// Arguments are set TYPE NAME [VALUE [PATH]]. A missing value writes an empty
					// string, and a null path makes RegistryData use its default client subkey.
					if(args.Length > 3)
					{
						value = args[3];
					}
					if (args.Length > 4)
					{
						path = args[4];
					}
					// Types other than these two fall through without writing or printing
					// anything.
					switch (type)
					{
						case "REG_SZ":
							RegistryData.SetUserString(path, args[2], value);
							break;
						case "REG_DWORD":
							// For example, "set REG_DWORD Count" parses "" and throws
							// FormatException, which the catch prints.
							int num = int.Parse(value);
							RegistryData.SetUserInt(path, args[2], num);
							break;
					}
				}
				else if (args[0] == "get")
				{
					// "get TYPE NAME [PATH]" reads one value, while a bare "get" lists every value
					// name and value of the default subkey.
					if (args.Length > 2)
					{
						string type = args[1];
						string path = null;
						if (args.Length > 3)
						{
							path = args[3];
						}
						switch (type)
						{
							case "REG_SZ":
								Console.WriteLine(RegistryData.GetUserString(path, args[2], ""));
								break;
							case "REG_DWORD":
								Console.WriteLine(RegistryData.GetUserInt(args[2], path, 0));
								break;
						}
					}
					else
					{
						var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Software\EvroTro\Client");
						if (key != null)
						{
							var names = key.GetValueNames();
							foreach (string name in names)
							{
								Console.WriteLine(name + " " + key.GetValue(name));
							}
						}
					}
				}

				else if (args[0] == "getval")
				{
					Console.WriteLine(RegistryData.GetUserStringforPresenter(args[1], ""));
				}
				else if (args[0] == "remove")
				{
					if (args.Length > 2)
					{
						RegistryData.RemoveString(args[1], args[2]);
					}
				}
			}
			catch (Exception e)
			{
				Console.WriteLine(e);
			}
		}
	}
}
