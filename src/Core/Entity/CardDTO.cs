/*
 * Card record with payment-method id, last four digits, brand, expiry and active flag.
 */
namespace DalroDex.Core.Entity;

public class CardDTO
{
    public string StripePaymentMethodId { get; set; }
    public string Last4 { get; set; }
    public string Brand { get; set; }
    public long ExpirationYear { get; set; }
    public long ExpirationMonth { get; set; }
    public bool IsActive { get; set; }
}
