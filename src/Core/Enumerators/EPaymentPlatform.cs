namespace DalroDex.Core.Enumerators;

/// <summary>
/// How a booking is paid.
/// </summary>
public enum EPaymentPlatform
{
    Cash
}
