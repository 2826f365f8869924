using System.Net.Mail;

namespace DalroDex.Core.Utility;

public static class EmailValidation
{
    /// <summary>
    /// True for a bare address such as "name@example.com": no display name, and a dot in the host.
    /// </summary>
    public static bool IsValidEmail(string email) =>
        MailAddress.TryCreate(email, out var address) && address.Address == email && address.Host.Contains('.');
}
