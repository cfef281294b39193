/*
 * Manages the user dictionaries of an installed OBRIZO through the registry. The constructor reads
 * the installed version once, and every other method builds its registry paths under
 * SOFTWARE\Informatic\Obrizo\<version> from that string. ListObrizoDictionaries reads the
 * registered dictionaries, and ConnectDictionary registers a local dictionary file.
 * ConnectDictionary also reads the file's language ID from its header and stores that ID only when
 * OBRIZO already has an Options key for that language.
 */
using System;
using System.IO;
using Microsoft.Win32;
using System.Windows.Forms;

namespace CloudDictionaries
{
	/// <summary>
	/// Spravuje uživatelské slovníky programu OBRIZO.
	/// </summary>
	internal class ObrizoUD
	{
		/// <summary>
		/// Stays empty unless the registry reports major version 12 or higher; the constructor
		/// relies on this to detect a missing installation.
		/// </summary>
		private string obrizoVersion = "";
		public ObrizoUD()
		{
			GetObrizoVersion();

			if (obrizoVersion=="")
			{
				throw new NotSupportedException("OBRIZO not installed!");
			}
		}

		/// <summary>
		/// Vrací seznam uživatelských slovníkaů programu OBRIZO.
		/// </summary>
		/// <returns>Pole uživatelských slovníkaů programu OBRIZO.</returns>
		public OBRIZODictionary[] ListObrizoDictionaries()
		{
			OBRIZODictionary[] UDlist = new OBRIZODictionary[0];
			// Any registry or file error stops the scan, and the entries collected so far are
			// returned.
			try
			{
				// Get user dictionaries installed for OBRIZO
				RegistryKey udKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Informatic\Obrizo\" + obrizoVersion + @"\User Dictionaries");
				string[] dKeys = udKey.GetSubKeyNames();
				RegistryKey rdKey;
				foreach (string dKey in dKeys)
				{
					rdKey = udKey.OpenSubKey(dKey);
					string UdPath = rdKey.GetValue("Dictionary", "").ToString();
					// Registered entries whose dictionary file no longer exists are skipped.
					if (File.Exists(UdPath))
					{
						// Add new user dictionary
						Array.Resize (ref UDlist, UDlist.Length + 1);
						UDlist[UDlist.Length - 1].Name		= dKey;
						UDlist[UDlist.Length - 1].Path		= UdPath;
						FileInfo finfo					= new FileInfo(UdPath);
						UDlist[UDlist.Length - 1].Modified	= finfo.LastWriteTime;
						UDlist[UDlist.Length - 1].Size		= finfo.Length;
					}
					rdKey.Close();
				}
				udKey.Close();
			}
			catch (Exception)
			{}
			return UDlist;
		}

		private void GetObrizoVersion()
		{
			try
			{
				// Missing values default to 0, so a missing version leaves the version string
				// empty and the constructor throws.
				uint major = Convert.ToUInt32 (Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\Obrizo", "VersionMajor", 0));
				uint minor = Convert.ToUInt32 (Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\Obrizo", "VersionMinor", 0));
				// For example, major 12 and minor 3 give "12.3", which matches the version subkey
				// name used in the other registry paths.
				if (major>=12) obrizoVersion = major.ToString() + "." + minor.ToString();
			}
			catch (Exception)
			{}
		}

		public string GetObrizoDirectory()
		{
			string path = Application.StartupPath;
			try
			{
				// If the value can't be read, the application's startup directory is kept.
				path = Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Informatic\Obrizo\" + obrizoVersion + @"\Options", "Obrizo startup dir", path).ToString();
			}
			catch (Exception)
			{}
			// A trailing backslash is ensured, so callers can append a file name directly, as
			// ConnectDictionary does for the engine DLL.
			path += (path.EndsWith(@"\")) ? "" : @"\";
			return path;
		}

		// Get language ID from VoCapture dictionary's file
		private short GetVocDictionaryLanguage (string path)
		{
			short id = 0;
			try
			{
				FileStream voc = File.OpenRead (path);
				byte[] header = new byte[1024];
				voc.Read (header, 0, header.Length);
				voc.Close ();
				if (header[0x1E8] == 'V' && header[0x1E9] == 0x34)
				{
					// VoCapture slovník pro OBRIZO 8.0
					id = 1049;	//ru-RU
				}
				else
				{
					// VoCapture slovník pro OBRIZO >= 9.0
					id = (short) (header[0x1F2] + (header[0x1F3] << 8));
				}
			}
			catch (Exception)
			{}
			return id;
		}

		// Get language ID from OBRIZO dictionary's file
		private short GetDicDictionaryLanguage (string path)
		{
			short id = 0;
			try
			{
				TextReader dic = File.OpenText (path);
				string cfgline = dic.ReadLine();
				dic.Close ();
				// The characters from index 5 onward are parsed as the ID; a line shorter than
				// that or with a non-numeric tail leaves the ID at 0.
				id = Convert.ToInt16 (cfgline.Substring(5));
			}
			catch (Exception)
			{}
			return id;
		}

		/// <summary>
		/// Připojí uživatelský slovník k programu OBRIZO.
		/// </summary>
		/// <param name="localDic">Lokální slovník k připojení k programu OBRIZO.</param>
		public void ConnectDictionary (OBRIZODictionary localDic)
		{
			RegistryKey udkey = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Informatic\Obrizo\" + obrizoVersion + @"\User Dictionaries");
			RegistryKey orfodic = udkey.CreateSubKey(localDic.Name);
			orfodic.SetValue("Active", 1);
			orfodic.SetValue("Engine", GetObrizoDirectory() + "insp32ml.dll");
			orfodic.SetValue("Dictionary", localDic.Path);
			// The extension check is case-sensitive, so any other ending is read as a text
			// dictionary.
			int languageID = (localDic.Path.EndsWith("voc")) ? GetVocDictionaryLanguage (localDic.Path) : GetDicDictionaryLanguage (localDic.Path);
			// Check if language exists
			RegistryKey langKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Informatic\Obrizo\" + obrizoVersion + @"\Options\" + languageID.ToString(), false);
			// LID is written only for a language OBRIZO already has under Options; otherwise the
			// entry has no LID.
			if (langKey != null) { orfodic.SetValue("LID", languageID); langKey.Close(); }
			orfodic.Close();
			udkey.Close();
		}
	}
}
