namespace DalroDex.Core.Entity;

/// <summary>
/// Carries an Aes-encrypted payload as Base64 text.
/// </summary>
public class HashDTO
{
    public string Hash { get; set; }
}
