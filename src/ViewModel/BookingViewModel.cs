/*
 * Wraps one booking as bindable properties, all copied from a BookingsDTO by the constructor. Each
 * setter goes through SetProperty, which stores the value and raises PropertyChanged only when it
 * differs from the current one. String setters call Trim on the value directly before storing it,
 * so they need a non-null argument, and the constructor supplies empty strings for null DTO
 * fields.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using DalroDex.Core.Entity;
using System;
using DalroDex.Core.Enumerators;

namespace DalroDex.ViewModel;

/// <summary>
/// ViewModel for hosting the individual renters booking information pertinent to the owner
/// </summary>

public class BookingViewModel : ObservableObject
{
    #region fields
    /// <summary>
    /// String fields start empty rather than null, matching what the constructor stores for missing
    /// DTO values.
    /// </summary>
    private string _bookingId = string.Empty;
    private BookingStatus _status;
    private string _carId = string.Empty;
    private string _carTitle = string.Empty;
    private string _carModel = string.Empty;
    private string _carPlateNumber = string.Empty;
    private string _carPlateNumberState = string.Empty;
    private string _carBrand = string.Empty;
    private string _carType = string.Empty;
    private int _carYear;
    private string _carImage = string.Empty;
    private DateTime _dateFrom;
    private DateTime _dateTo;
    private string _renterNick = string.Empty;
    private string _renterImage = string.Empty;
    private decimal _price;
    /// <summary>
    /// This is nullable, so a null from the DTO is kept and not replaced by zero.
    /// </summary>
    private int? _minimumReservationDays;
    private bool _isApproved;
    private bool _isCompleted;
    private string _shiftTypeStringRepresentation = string.Empty;
    private string _carShiftTypeIcon = string.Empty;
    private EnumRentalType _rentalType;

    #endregion

    #region properties
    public string BookingId
    {
        get => _bookingId;
        // Trim runs before the equality check, so assigning " B7 " when the value is already "B7"
        // stores nothing and raises no notification.
        set => SetProperty(ref _bookingId, value.Trim());
    }

    public BookingStatus Status
    {
        get => _status;
        // Enum and other value-type setters store the value unchanged, with no range or validity
        // check.
        set => SetProperty(ref _status, value);
    }

    public string CarId
    {
        get => _carId;
        set => SetProperty(ref _carId, value.Trim());
    }

    public string CarTitle
    {
        get => _carTitle;
        set => SetProperty(ref _carTitle, value.Trim());
    }

    public string CarModel
    {
        get => _carModel;
        set => SetProperty(ref _carModel, value.Trim());
    }

    public string CarPlateNumber
    {
        get => _carPlateNumber;
        set => SetProperty(ref _carPlateNumber, value.Trim());
    }


    public string CarPlateNumberState
    {
        get => _carPlateNumberState;
        set => SetProperty(ref _carPlateNumberState, value.Trim());
    }

    public string CarBrand
    {
        get => _carBrand;
        set => SetProperty(ref _carBrand, value.Trim());
    }

    public string CarType
    {
        get => _carType;
        set => SetProperty(ref _carType, value.Trim());
    }

    public int CarYear
    {
        get => _carYear;
        set => SetProperty(ref _carYear, value);
    }

    public string CarImage
    {
        get => _carImage;
        set => SetProperty(ref _carImage, value.Trim());
    }

    /// <summary>
    /// DateFrom and DateTo are set independently, and nothing here requires DateFrom to come before
    /// DateTo.
    /// </summary>
    public DateTime DateFrom
    {
        get => _dateFrom;
        set => SetProperty(ref _dateFrom, value);
    }

    public DateTime DateTo
    {
        get => _dateTo;
        set => SetProperty(ref _dateTo, value);
    }

    public string RenterNick
    {
        get => _renterNick;
        set => SetProperty(ref _renterNick, value.Trim());
    }

    public string RenterImage
    {
        get => _renterImage;
        set => SetProperty(ref _renterImage, value.Trim());
    }

    public decimal Price
    {
        get => _price;
        // The price is stored with no rounding or sign check.
        set => SetProperty(ref _price, value);
    }

    public int? MinimumReservationDays
    {
        get => _minimumReservationDays;
        set => SetProperty(ref _minimumReservationDays, value);
    }

    public bool IsApproved
    {
        get => _isApproved;
        set => SetProperty(ref _isApproved, value);
    }

    public bool IsCompleted
    {
        get => _isCompleted;
        set => SetProperty(ref _isCompleted, value);
    }

    public string ShiftTypeStringRepresentation
    {
        get => _shiftTypeStringRepresentation;
        set => SetProperty(ref _shiftTypeStringRepresentation, value.Trim());
    }

    public string CarShiftTypeIcon
    {
        get => _carShiftTypeIcon;
        set => SetProperty(ref _carShiftTypeIcon, value.Trim());
    }

    public EnumRentalType RentalType
    {
        get => _rentalType;
        set => SetProperty(ref _rentalType, value);
    }

    private bool _isTLCMedallionCar;
    /// <summary>
    /// Bindings and mapping use this lower-case name exactly as spelled, matching the DTO member it
    /// is copied from.
    /// </summary>
    public bool isTLCMedallionCar
    {
        get => _isTLCMedallionCar;
        set => SetProperty(ref _isTLCMedallionCar, value);
    }
    #endregion

    #region constructor
    /// <summary>
    /// All state comes from SetBookingInfo, and there is no parameterless way to build this view
    /// model.
    /// </summary>
    public BookingViewModel(BookingsDTO booking) =>
        SetBookingInfo(booking);
    #endregion

    /// <summary>
    /// Assigns through the public setters, so every property runs its trim and SetProperty logic;
    /// the notifications raised here reach no handler, since none can subscribe before the
    /// constructor returns.
    /// </summary>
    private void SetBookingInfo(BookingsDTO booking)
    {
        // A null DTO is rejected before any property changes.
        if (booking == null)
        {
            throw new ArgumentNullException(nameof(booking));
        }

        // ?.Trim returns null for a null field and ?? turns that into empty, giving the setter the
        // non-null string it needs; the setter then trims again, which leaves the result
        // unchanged.
        BookingId = booking.BookingId?.Trim() ?? string.Empty;
        Status = booking.Status;
        CarId = booking.CarId?.Trim() ?? string.Empty;
        CarTitle = booking.CarTitle?.Trim() ?? string.Empty;
        CarModel = booking.CarModel?.Trim() ?? string.Empty;
        CarPlateNumber = booking.CarPlateNumber?.Trim() ?? string.Empty;
        CarPlateNumberState = booking.CarPlateNumberState?.Trim() ?? string.Empty;
        CarBrand = booking.CarBrand?.Trim() ?? string.Empty;
        CarType = booking.CarType?.Trim() ?? string.Empty;
        // Value types are copied directly, so a default DTO value such as 0 or DateTime.MinValue
        // passes through as it is.
        CarYear = booking.CarYear;
        CarImage = booking.CarImage?.Trim() ?? string.Empty;
        DateFrom = booking.DateFrom;
        DateTo = booking.DateTo;
        RenterNick = booking.RenterNick?.Trim() ?? string.Empty;
        RenterImage = booking.RenterImage?.Trim() ?? string.Empty;
        Price = booking.Price;
        MinimumReservationDays = booking.MinimumReservationDays;
        IsApproved = booking.IsApproved;
        IsCompleted = booking.IsCompleted;
        ShiftTypeStringRepresentation = booking.ShiftTypeStringRepresentation?.Trim() ?? string.Empty;
        CarShiftTypeIcon = booking.CarShiftTypeIcon?.Trim() ?? string.Empty;
        RentalType = booking.RentalType;
        isTLCMedallionCar = booking.isTLCMedallionCar;
    }
}
