namespace DalroDex.Core.Entity;

/// <summary>
/// A driver as found by e-mail.
/// </summary>
public class PelvetoUser
{
    public string Id { get; set; }
    public string Email { get; set; }
    public string Phone { get; set; }
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public string MiddleName { get; set; }
}
