namespace DalroDex.Core.Enumerators;

/// <summary>
/// The role a car call is made in.
/// </summary>
public enum RequestRole
{
    Owner
}
