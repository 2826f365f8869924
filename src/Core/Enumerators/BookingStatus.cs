namespace DalroDex.Core.Enumerators;

/// <summary>
/// State of a booking. No member is 0, so 0 means the status was never set.
/// </summary>
public enum BookingStatus
{
    PendingApproval = 1,
    Approved,
    ApprovedWaitingForInsuranceApproval,
    PaymentFailed,
    Completed,
    NotBooked
}
