/*
 * Display form of a card, with the expiry as one combined string.
 */
namespace DalroDex.Core.Entity;

public class CardView
{
    public string Brand { get; set; }
    public string Last4 { get; set; }
    public string ExpirationMonthYear { get; set; }
    public bool IsActive { get; set; }
    public string StripePaymentMethodId { get; set; }
}
