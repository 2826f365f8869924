/*
 * One booking as the booking lists answer it: the booking's own dates, price and status, plus a
 * copy of its car's and its renter's details, so a grid row can show all of them without looking
 * anything else up.
 */
using DalroDex.Core.Enumerators;

namespace DalroDex.Core.Entity;

/// <summary>
/// One booking of a car, with the car and renter details the fleet grids show.
/// </summary>
public class BookingsDTO
{
    public string BookingId { get; set; }
    /// <summary>
    /// Status stays 0 when the answer names no status, a value that no BookingStatus member takes,
    /// since the enum starts at 1.
    /// </summary>
    public BookingStatus Status { get; set; }
    public string CarId { get; set; }
    public string CarTitle { get; set; }
    public string CarModel { get; set; }
    public string CarPlateNumber { get; set; }
    public string CarPlateNumberState { get; set; }
    public string CarBrand { get; set; }
    public string CarType { get; set; }
    public int CarYear { get; set; }
    public string CarImage { get; set; }
    public DateTime DateFrom { get; set; }
    public DateTime DateTo { get; set; }
    public string RenterNick { get; set; }
    public string RenterImage { get; set; }
    public string RenterFirstName { get; set; }
    public string RenterLastName { get; set; }
    public string RenterPhoneNumber { get; set; }
    public string RenterEmail { get; set; }
    public decimal Price { get; set; }
    /// <summary>
    /// This is nullable, so a missing value stays null instead of becoming 0 days.
    /// </summary>
    public int? MinimumReservationDays { get; set; }
    public bool IsApproved { get; set; }
    public bool IsCompleted { get; set; }
    public string ShiftTypeStringRepresentation { get; set; }
    public string CarShiftTypeIcon { get; set; }
    public EnumRentalType RentalType { get; set; }
    public bool isTLCMedallionCar { get; set; }
}
