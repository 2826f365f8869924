namespace DalroDex.Core.Enumerators;

/// <summary>
/// Payment state of a daily toll payment.
/// </summary>
public enum ETransactionStatus
{
    WaitingUserAuthorization
}
