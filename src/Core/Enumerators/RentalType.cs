namespace DalroDex.Core.Enumerators;

/// <summary>
/// Rental period of a booking request and of a car's booking list.
/// </summary>
public enum RentalType
{
    Daily = 2
}
