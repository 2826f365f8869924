namespace DalroDex.Core.Entity;

/// <summary>
/// One toll of a daily payment's invoice, with the driver it is charged to.
/// </summary>
public class VerraTollDailyInvoiceDTO
{
    public string PlateNumber { get; set; }
    public DateTime TollDate { get; set; }
    public string Location { get; set; }
    public decimal AdjustedAmount { get; set; }
    public string DriverFirstName { get; set; }
    public string DriverLastName { get; set; }
    public string DriverEmailAddress { get; set; }
    public string Address1 { get; set; }
    public string Address2 { get; set; }
    public string City { get; set; }
    public string State { get; set; }
    public string Zip { get; set; }
}
