// Stand-in for OBRIZO, the host program that owns the user dictionaries (not rebuilt here): it
// writes into the registry what an installed OBRIZO 12.0 leaves there, and registers a dictionary
// file under a name as OBRIZO does.
// Usage: mono ObrizoStandIn.exe install STARTUP_DIR
//        mono ObrizoStandIn.exe register NAME FILE
using Microsoft.Win32;

public static class ObrizoStandIn
{
    const string ObrizoKey = @"SOFTWARE\Informatic\Obrizo\12.0\";

    public static void Install(string startupDir)
    {
        using (RegistryKey uninstall = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\Obrizo"))
        {
            uninstall.SetValue("VersionMajor", 12);
            uninstall.SetValue("VersionMinor", 0);
        }
        using (RegistryKey options = Registry.LocalMachine.CreateSubKey(ObrizoKey + "Options"))
        {
            options.SetValue("Obrizo startup dir", startupDir);
            // The languages OBRIZO knows: Czech, German, English, Russian.
            foreach (string languageID in new[] { "1029", "1031", "1033", "1049" })
                options.CreateSubKey(languageID).Close();
        }
        Registry.LocalMachine.CreateSubKey(ObrizoKey + "User Dictionaries").Close();
    }

    public static void Register(string name, string file)
    {
        using (RegistryKey dictionary = Registry.LocalMachine.CreateSubKey(ObrizoKey + @"User Dictionaries\" + name))
        {
            dictionary.SetValue("Active", 1);
            dictionary.SetValue("Dictionary", file);
        }
    }

    public static void Main(string[] args)
    {
        if (args[0] == "install")
            Install(args[1]);
        else
            Register(args[1], args[2]);
    }
}
