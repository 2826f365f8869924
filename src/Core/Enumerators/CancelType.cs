namespace DalroDex.Core.Enumerators;

/// <summary>
/// Who or what cancels a booking.
/// </summary>
public enum CancelType
{
    None
}
