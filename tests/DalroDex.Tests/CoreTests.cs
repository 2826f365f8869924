/*
 * Round-trips a URL through the Aes helper and a password through the Orca file store, each keyed
 * by a user, and checks the messages Orca gives on deletion.
 */
using DalroDex.Core.Cryptography;
using DalroDex.Core.Utility;

namespace DalroDex.Tests;

public class CoreTests
{
    [Fact]
    public void Aes_DecryptsWithTheSameUserId_LeavingOnlyZeroPadding()
    {
        const string url = "http://localhost:5080/cards/new/u1";
        var hash = Aes.Encrypt(url, "u1");

        var decrypted = Aes.Decrypt(hash, "u1");
        // Decryption returns whole 16-byte blocks, so the text carries trailing zero characters
        // that must be trimmed before comparing.
        Assert.Equal(0, decrypted.Length % 16);
        Assert.Equal(url, decrypted.TrimEnd('\0'));
        Assert.NotEqual(url, Aes.Decrypt(hash, "u2").TrimEnd('\0'));
    }

    [Fact]
    public void Orca_GivesThePasswordOnlyToItsUser_UntilDeleted()
    {
        var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".dat");
        var orca = new Orca(path);

        // The saved value is the user, then the password after the first bar, and the password may
        // itself hold bars.
        Assert.True(orca.SaveOrcaValue("owner@dalrodex.test|pa|ss"));
        Assert.DoesNotContain("pa|ss", File.ReadAllText(path));
        Assert.Equal("pa|ss", orca.GetOrcaValue("owner@dalrodex.test"));
        Assert.Equal(string.Empty, orca.GetOrcaValue("driver@dalrodex.test"));

        Assert.Equal("Signed out: remembered password removed.", orca.DeleteOrcaFile());
        Assert.Equal(string.Empty, orca.GetOrcaValue("owner@dalrodex.test"));
        Assert.Equal("Signed out: no remembered password.", orca.DeleteOrcaFile());
    }
}
