namespace DalroDex.Core.Enumerators;

/// <summary>
/// Why the API refused a request. No member is 0, so an answer without a reason matches none.
/// </summary>
public enum APIReasons
{
    BookingDuplicate = 1,
    CarAlreadyTaken
}
