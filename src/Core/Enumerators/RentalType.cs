namespace DalroDex.Core.Enumerators;

/// <summary>
/// Rental period of a booking request; CarViewModel passes the same value as the literal 2.
/// </summary>
public enum RentalType
{
    Daily = 2
}
