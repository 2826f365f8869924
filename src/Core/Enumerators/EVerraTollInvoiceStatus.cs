namespace DalroDex.Core.Enumerators;

/// <summary>
/// Kind of a daily toll payment.
/// </summary>
public enum EVerraTollInvoiceStatus
{
    RegistrationFee
}
