namespace DalroDex.Core.Enumerators;

/// <summary>
/// The role a booking call is made in.
/// </summary>
public enum UserRole
{
    Owner
}
