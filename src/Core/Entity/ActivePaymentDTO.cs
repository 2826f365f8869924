namespace DalroDex.Core.Entity;

/// <summary>
/// The card to make active, as "paymentMethodId~userId" or a bare payment method id.
/// </summary>
public class ActivePaymentDTO
{
    public string ActiveId { get; set; }
}
