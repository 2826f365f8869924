namespace DalroDex.Core.Enumerators;

/// <summary>
/// How a listing is rented; the server sends it as a number.
/// </summary>
public enum EnumRentalType
{
    FullTime
}
