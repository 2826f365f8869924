using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace DalroDex.Core.Utility;

/// <summary>
/// Remember-me store: one small file in the user's local application data folder holding
/// "user|password", protected with ProtectedData for the current Windows user.
/// </summary>
public class Orca
{
    private readonly string _filePath;

    public Orca(string filePath = null)
    {
        _filePath = filePath ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "DalroDex", "orca.dat");
    }

    /// <summary>
    /// Replaces the stored value; false when it could not be written.
    /// </summary>
    public bool SaveOrcaValue(string value)
    {
        try
        {
            Directory.CreateDirectory(Path.GetDirectoryName(_filePath));
            File.WriteAllBytes(_filePath, ProtectedData.Protect(Encoding.UTF8.GetBytes(value), null, DataProtectionScope.CurrentUser));
            return true;
        }
        catch (Exception e)
        {
            Console.WriteLine("Orca save error: " + e.Message);
        }
        return false;
    }

    /// <summary>
    /// The stored password when it was stored for this user name; otherwise an empty string.
    /// </summary>
    public string GetOrcaValue(string userName)
    {
        try
        {
            if (!File.Exists(_filePath))
                return string.Empty;

            var value = Encoding.UTF8.GetString(ProtectedData.Unprotect(File.ReadAllBytes(_filePath), null, DataProtectionScope.CurrentUser));
            // The user name ends at the first '|', so a password may hold the separator.
            var separator = value.IndexOf('|');
            return separator > 0 && value[..separator] == userName ? value[(separator + 1)..] : string.Empty;
        }
        catch (Exception e)
        {
            Console.WriteLine("Orca read error: " + e.Message);
        }
        return string.Empty;
    }

    /// <summary>
    /// Deletes the stored value and returns the text the Login window shows.
    /// </summary>
    public string DeleteOrcaFile()
    {
        try
        {
            if (!File.Exists(_filePath))
                return "Signed out: no remembered password.";

            File.Delete(_filePath);
            return "Signed out: remembered password removed.";
        }
        catch (Exception e)
        {
            Console.WriteLine("Orca delete error: " + e.Message);
        }
        return "Signed out: the remembered password could not be removed.";
    }
}
