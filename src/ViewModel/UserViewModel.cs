/*
 * Runs a WPF workflow in which a car owner finds a driver by email, registers the driver if no
 * account exists, chooses or adds the driver's Stripe card, and then books the current car for
 * that driver through a chain of server calls. GetUserAsync, run by GetUserCommand, validates the
 * email, checks for an active booking, shows the card dialog, sets the date range and calls
 * RequestReservation. RequestReservation then runs owner approval, insurance approval and the
 * registration-fee payment in that order. Bindable properties hold the driver's profile, the
 * button states and the card list, and the dialogs share them by receiving this instance.
 * Singleton.Instance.IsBusy is set during server calls and cleared before the flow pauses on a
 * dialog or message box.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using DalroDex.Core;
using DalroDex.Core.Entity;
using DalroDex.Core.Enumerators;
using DalroDex.Core.Utility;
using DalroDex.Model;
using DalroDex.View;
using System;
using System.Windows;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace DalroDex.ViewModel
{
    /// <summary>
    /// Properties raise change notifications through ObservableObject.SetProperty. SetProperty
    /// names the changed property after the member whose setter called it, so each setter notifies
    /// only under its own name.
    /// </summary>
    public class UserViewModel : ObservableObject
    {
        /// <summary>
        /// User lookups and registration go through _userModel. Bookings, cards and payments go
        /// through _bookingModel, and both are created together with the view model.
        /// </summary>
        private readonly UserModel _userModel = new();
        private readonly BookingModel _bookingModel = new();

        /// <summary>
        /// The car being booked. GetUserAsync, RequestReservation, CancelReservation and
        /// MakeRegistrationPayment read its members without a null check, so it must be set before
        /// those commands run.
        /// </summary>
        internal Car? CarDetails { get; set; }
        /// <summary>
        /// Reset to empty by each GetUserAsync call that passes the email checks. It then holds
        /// either the daily bookings of the car the driver already booked, or this car's daily
        /// bookings that are not completed.
        /// </summary>
        private List<BookingsDTO> _carBookingInfo = [];
        
        /// <summary>
        /// Written only by SetStepsToExecute as profile properties change: 0 for the names and
        /// birth date, 1 for the address fields, 2 for the phone.
        /// </summary>
        private List<int> StepsToExecuteList { get; } = [];
        /// <summary>
        /// Status text shown to the user. Trim removes only leading and trailing white space, so
        /// the \r breaks inside the messages are kept.
        /// </summary>
        private string _info = "Enter the driver's email...";
        public string Info
        {
            get => _info;
            private set => SetProperty(ref _info, value.Trim());
        }

        private string _id = string.Empty;
        /// <summary>
        /// Identifier of the driver found or created. AssignData fills it and ClearAssignment
        /// empties it. It is sent as the renter id in reservations, card calls and cancellations,
        /// and as the payment flow id.
        /// </summary>
        internal string Id
        {
            get => _id;
            set => SetProperty(ref _id, value.Trim());
        }

        /// <summary>
        /// Email and DriverEmail read and write the same _email field. SetProperty raises a
        /// notification only for the property whose setter ran, so a view bound to one of them is
        /// not told when the other is set.
        /// </summary>
        private string _email = default!;
        public string Email
        {
            get => _email;
            set => SetProperty(ref _email, value.Trim());
        }

        public string DriverEmail
        {
            get => _email;
            set => SetProperty(ref _email, value.Trim());
        }

        /// <summary>
        /// Sent unchanged with every new-user submission unless the view assigns a password first.
        /// The setter trims it.
        /// </summary>
        private string _password = "<DEFAULT_PASSWORD>";
        public string Password
        {
            get => _password;
            set => SetProperty(ref _password, value.Trim());
        }

        /// <summary>
        /// The name and birth-date setters store the value and then record step 0.
        /// </summary>
        private string _firstName = default!;
        public string FirstName
        {
            get => _firstName;
            set
            {
                SetProperty(ref _firstName, value.Trim());
                SetStepsToExecute(0);
            }
        }

        private string _lastName = default!;
        public string LastName
        {
            get => _lastName;
            set
            {
                SetProperty(ref _lastName, value.Trim());
                SetStepsToExecute(0);
            }
        }

        /// <summary>
        /// Unlike the other text setters, this one stores the value without trimming it.
        /// </summary>
        private string _middleName = default!;
        public string MiddleName
        {
            get => _middleName;
            set
            {
                SetProperty(ref _middleName, value);
                SetStepsToExecute(0);
            }
        }

        /// <summary>
        /// Joins first and last name with one space, so empty names give a single space. It has no
        /// change notification of its own.
        /// </summary>
        public string DriverName => _firstName + " " + _lastName;

        private string? _phone;
        /// <summary>
        /// The setter stores the trimmed value and then overwrites the field with
        /// FormattedPhoneNumber, which reads the value just stored. This rewrite goes straight to
        /// the field, after SetProperty has already raised its notification. A null value throws at
        /// Trim.
        /// </summary>
        public string PhoneNumber
        {
            get => _phone!;
            set
            {
                SetProperty(ref _phone, value.Trim());
                _phone = FormattedPhoneNumber;
                SetStepsToExecute(2);
            }
        }

        /// <summary>
        /// Formats by length. "5551234" (7 characters) becomes "555-1234". "2125551234" (10)
        /// becomes "(212) 555-1234". "12125551234" (11) becomes "1-212-555-1234". Any other length
        /// is returned unchanged, including the 14-character "(212) 555-1234", so formatting a
        /// number a second time leaves it as it is.
        /// </summary>
        private string FormattedPhoneNumber
        {
            get
            {
                // _phone starts as null, so before the first assignment this returns an empty
                // string.
                if (PhoneNumber is null) return string.Empty;

                return PhoneNumber.Length switch
                {
                    7 => Regex.Replace(PhoneNumber, @"(\d{3})(\d{4})", "$1-$2"),
                    10 => Regex.Replace(PhoneNumber, @"(\d{3})(\d{3})(\d{4})", "($1) $2-$3"),
                    11 => Regex.Replace(PhoneNumber, @"(\d{1})(\d{3})(\d{3})(\d{4})", "$1-$2-$3-$4"),
                    _ => PhoneNumber,
                };
            }
        }

        /// <summary>
        /// The zip code, city, city id, state and address-line setters record step 1 after storing
        /// their value.
        /// </summary>
        private string _zipCode = default!;
        public string ZipCode
        {
            get => _zipCode;
            set
            {
                SetProperty(ref _zipCode, value.Trim());
                SetStepsToExecute(1);
            }
        }

        private DateTime _birthDate;
        public DateTime BirthDate
        {
            get => _birthDate;
            set
            {
                SetProperty(ref _birthDate, value);
                SetStepsToExecute(0);
            }
        }

        private string? _cityId;
        public string CityId
        {
            get => _cityId!;
            private set
            {
                SetProperty(ref _cityId, value);
                SetStepsToExecute(1);
            }
        }

        private string _city = default!;
        public string City
        {
            get => _city;
            set
            {
                SetProperty(ref _city, value.Trim());
                SetStepsToExecute(1);
            }
        }

        /// <summary>
        /// Defaults to "NY". Unlike the address lines, it is stored without trimming.
        /// </summary>
        private string _stateId = "NY";
        public string StateId
        {
            get => _stateId;
            set
            {
                SetProperty(ref _stateId, value);
                SetStepsToExecute(1);
            }
        }

        private string? _addressLine1;
        public string AddressLine1
        {
            get => _addressLine1!;
            set
            {
                SetProperty(ref _addressLine1, value.Trim());
                SetStepsToExecute(1);
            }
        }

        private string? _addressLine2;
        public string AddressLine2
        {
            get => _addressLine2!;
            set
            {
                SetProperty(ref _addressLine2, value.Trim());
                SetStepsToExecute(1);
            }
        }

        private bool _receiveNotification;
        public bool ReceiveNotification
        {
            get => _receiveNotification;
            set => SetProperty(ref _receiveNotification, value);
        }

        private bool _adsSubscriptions;
        public bool AdsSubscriptions
        {
            get => _adsSubscriptions;
            private set => SetProperty(ref _adsSubscriptions, value);
        }

        private string? _companyId;
        public string? CompanyId { get => _companyId!; private set => SetProperty(ref _companyId, value); }

        private string? _company;
        public string? Company
        {
            get => _company;
            private set => SetProperty(ref _company, value?.Trim());
        }

        private bool _isCompany;
        public bool IsCompany { get => _isCompany; private set => SetProperty(ref _isCompany, value); }

        /// <summary>
        /// These constants go into every CreateUserAsync call. Each new user is therefore
        /// registered with the renter flag set, the owner flag cleared and the age confirmation
        /// set.
        /// </summary>
        private const bool IsOwnerSelected = false; // owner
        private const bool IsRenterSelected = true; // renter
        private const bool ConfirmEighteenYearOld = true;

        /// <summary>
        /// NewUserButtonEnabled becomes true only after a lookup that finds no user or a failed
        /// submission. The reservation flags follow the booking checks, approvals and cancellations
        /// below.
        /// </summary>
        private bool _newUserButtonEnabled;
        public bool NewUserButtonEnabled
        {
            get => _newUserButtonEnabled;
            set => SetProperty(ref _newUserButtonEnabled, value);
        }

        private bool _requestReservationButtonEnabled;
        public bool RequestReservationButtonEnabled
        {
            get => _requestReservationButtonEnabled;
            set => SetProperty(ref _requestReservationButtonEnabled, value);
        }

        private bool _cancelReservationButtonEnabled;
        public bool CancelReservationButtonEnabled
        {
            get => _cancelReservationButtonEnabled;
            set => SetProperty(ref _cancelReservationButtonEnabled, value);
        }
        
        /// <summary>
        /// Both defaults are computed once, when the view model is built: tomorrow, and three years
        /// from today. GetUserAsync can move both so they start after an existing booking.
        /// </summary>
        private DateTime _dateFrom = DateTime.Today.AddDays(1);
        public DateTime DateFrom
        {
            get => _dateFrom;
            set => SetProperty(ref _dateFrom, value);
        }

        private DateTime _dateTo = DateTime.Today.AddYears(3);
        public DateTime DateTo
        {
            get => _dateTo;
            set => SetProperty(ref _dateTo, value);
        }

        /// <summary>
        /// Set by RequestReservation from the server's reply, whether or not the request succeeded.
        /// </summary>
        private string _reservationNewBookingId;
        public string ReservationNewBookingId
        {
            get => _reservationNewBookingId;
            set => SetProperty(ref _reservationNewBookingId, value);
        }

        private string _reservationNewChatId;
        public string ReservationNewChatId
        {
            get => _reservationNewChatId;
            set => SetProperty(ref _reservationNewChatId, value);
        }
        
        /// <summary>
        /// Holds the cards shown by the card dialogs. GetTollRenterCards clears and rebuilds it
        /// after each successful card change.
        /// </summary>
        private ObservableCollection<CardView> _cardRenterViewList = [];
        public ObservableCollection<CardView> CardRenterViewList
        {
            get => _cardRenterViewList;
            set => SetProperty(ref _cardRenterViewList, value);
        }

        /// <summary>
        /// Set once, in the constructor.
        /// </summary>
        private Visibility _deleteCardButtonVisibility;
        public Visibility DeleteCardButtonVisibility
        {
            get => _deleteCardButtonVisibility;
            set => SetProperty(ref _deleteCardButtonVisibility, value);
        }

        /// <summary>
        /// The card that RemoveStripeCard deletes.
        /// </summary>
        private CardView _selectedCard;
        public CardView SelectedCard
        {
            get => _selectedCard;
            set => SetProperty(ref _selectedCard, value);
        }

        /// <summary>
        /// Enabled after a card load that finds at least one card. Cleared when the card list
        /// dialog closes.
        /// </summary>
        private bool _applyOrDeleteCardButtonEnabled;
        public bool ApplyOrDeleteCardButtonEnabled
        {
            get => _applyOrDeleteCardButtonEnabled;
            set => SetProperty(ref _applyOrDeleteCardButtonEnabled, value);
        }

        // COMMANDS
        public IAsyncRelayCommand GetUserCommand => new AsyncRelayCommand(GetUserAsync);

        /// <summary>
        /// Each command property builds a new command object on every read. A binding that reads
        /// the property again gets a fresh instance with its own running state.
        /// </summary>
        public IAsyncRelayCommand CheckUserEmailCommand => new AsyncRelayCommand(CheckNewUserEmailAsync);

        public IRelayCommand CreateUserCommand => new RelayCommand(CreateUser);

        public IAsyncRelayCommand SubmitNewUserCommand => new AsyncRelayCommand(SubmitNewUser);

        public IAsyncRelayCommand RequestReservationCommand => new AsyncRelayCommand(RequestReservation);

        /// <summary>
        /// Despite its name, this command runs CancelReservation.
        /// </summary>
        public IAsyncRelayCommand ChangeActiveCardCommandAsync => new AsyncRelayCommand(CancelReservation);

        public IAsyncRelayCommand AddStripeCardCommandAsync => new AsyncRelayCommand(AddStripeCard);

        /// <summary>
        /// Passes the binding's CommandParameter to SetActiveRentersCard, which rejects any value
        /// that is not a CardView. The bool result is dropped.
        /// </summary>
        public IAsyncRelayCommand SetActiveStripeCardCommandAsync =>
            new AsyncRelayCommand<object>(SetActiveRentersCard);

        public IAsyncRelayCommand RemoveStripeCardCommandAsync => new AsyncRelayCommand(RemoveStripeCard);

        public UserViewModel()
        {
            // The delete button is shown only when the signed-in owner id equals this one fixed
            // id. The check runs once here, so a later change of OwnerId does not update it.
            DeleteCardButtonVisibility = Singleton.Instance.OwnerId == "bc7ab4b7-1434-40ab-a4a6-20fc4c3025af"
                ? Visibility.Visible
                : Visibility.Collapsed;
        }

        /// <summary>
        /// Opens the registration window modally with this instance as its view model. ShowDialog
        /// blocks until the window closes, so the busy flag is cleared first; otherwise it would
        /// stay set while the dialog waits.
        /// </summary>
        private void CreateUser()
        {
            var registrationWindow = new WindowPelvetoUser(this);
            
            Singleton.Instance.IsBusy = false;

            registrationWindow.ShowDialog();
        }

        /// <summary>
        /// Registers the driver from the bound fields. On success it runs the full GetUserAsync
        /// lookup for the same email, which now finds the user and can go on to show the card
        /// dialog and request a reservation before control returns here.
        /// </summary>
        private async Task SubmitNewUser()
        {
            // The assignments inside the arguments also write the properties. Every submission
            // resets CompanyId and Company to null and IsCompany to false before sending. The
            // email is sent as the new user's email.
            var response = await _userModel.CreateUserAsync(email: Email, password: Password, firstName: FirstName,
                                                            lastName: LastName, middleName: MiddleName,
                                                            companyId: CompanyId = null, company: Company = null,
                                                            isCompany: IsCompany = false, zipCode: ZipCode, phone: PhoneNumber,
                                                            birthDate: BirthDate.Date, cityId: CityId, city: City,
                                                            stateId: StateId, addressLine1: AddressLine1,
                                                            addressLine2: AddressLine2,
                                                            receiveNotification: ReceiveNotification, confirmEighteenYearOld: ConfirmEighteenYearOld,
                                                            isRenterSelected: IsRenterSelected, isOwnerSelected: IsOwnerSelected,
                                                            adsSubscriptions: AdsSubscriptions);

            // Success is judged only by a non-blank id in the response's result. A response with
            // no result takes the error path and shows its own message.
            if (!string.IsNullOrWhiteSpace(response?.Result?.Id))
            {
                Info = "New user created successfully.\r\rCard setup is in progress...";

                await GetUserAsync();

                // With no card listed, the buttons stay as the lookup left them.
                if (CardRenterViewList.Count > 0)
                {
                    // Activates the first listed card and then disables all three buttons,
                    // overriding whatever states the lookup left.
                    await SetActiveRentersCard(CardRenterViewList[0]);

                    NewUserButtonEnabled = false;
                    RequestReservationButtonEnabled = false;
                    CancelReservationButtonEnabled = false;
                }

                return;
            }

            // A null response is reported as "Unknown."; otherwise the response's message is
            // shown. The new-user button is then re-enabled so the user can try again.
            var error = response == null ? "Unknown." : response.Message;

            MessageBox.Show($"Failed to create new user.\rError: {error}", "Error", MessageBoxButton.OK, MessageBoxImage.Error);

            NewUserButtonEnabled = true;
            RequestReservationButtonEnabled = false;
            CancelReservationButtonEnabled = false;
        }

        private async Task CheckNewUserEmailAsync()
        {
            // Despite the method's name, it reports on whatever email is in Email, not only a new
            // user's.
            var exists = await CheckUserEmailAsync();

            if (exists)
            {
                MessageBox.Show("Email address is already registered.", "Registration Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            else
            {
                MessageBox.Show("Email address is not registered. Safe to continue.", "Registration", MessageBoxButton.OK, MessageBoxImage.Information);
            }
        }

        /// <summary>
        /// Returns the negation of the model's CheckEmailAsync result. Both callers treat true as
        /// "an account with this email exists", so the code reads a false result from the model as
        /// meaning the email is registered.
        /// </summary>
        private async Task<bool> CheckUserEmailAsync()
        {
            var exists = await _userModel.CheckEmailAsync(Email);
            return !exists;
        }

        /// <summary>
        /// The guards run in order. A blank email returns silently, a malformed one only updates
        /// Info, and the owner's own email is refused with a message. None of these touches the
        /// busy flag.
        /// </summary>
        private async Task GetUserAsync()
        {
            if (string.IsNullOrWhiteSpace(Email))
            {
                return;
            }

            if (!EmailValidation.IsValidEmail(Email))
            {
                Info = "Invalid email address.";

                return;
            }

            // String == is an ordinal, case-sensitive comparison.
            if (Email == Singleton.Instance.OwnerEmail)
            {
                MessageBox.Show("You cannot book your own car.", "Booking Error", MessageBoxButton.OK, MessageBoxImage.Error);

                return;
            }

            Singleton.Instance.IsBusy = true;

            var userExists = await CheckUserEmailAsync();

            // Runs before the lookup result is known, so a lookup of a missing email leaves no
            // earlier driver's id, phone or names behind.
            ClearAssignment();

            _carBookingInfo = [];
            
            if (userExists)
            {
                var user = await _userModel.GetUserAsync(Email);

                // AssignData throws ArgumentNullException if the model returns no user.
                AssignData(user);

                Info = "Found existing user";

                NewUserButtonEnabled = false;
                
                var booking = await _bookingModel.GetActiveBookingByRenterIdAsync(user.Id);

                // An active booking counts only when both the booking and its id are non-null.
                if (booking is not null && booking.Id is not null)
                {
                    // The driver already booked this car, so only cancellation is offered.
                    if (booking.CarId == CarDetails.Id)
                    {
                        Info = "The current user has already booked to this car.";

                        NewUserButtonEnabled = false;
                        RequestReservationButtonEnabled = false;
                        CancelReservationButtonEnabled = true;
                        
                        Singleton.Instance.IsBusy = false;

                        return;
                    }

                    if (booking.CarId != CarDetails.Id)
                    {
                        // The driver booked another car. That car's daily bookings and details are
                        // loaded so its plate can be reported.
                        _carBookingInfo = await _bookingModel.GetBookingsOfCarAsync(booking.CarId, (short)RentalType.Daily);

                        var bookedCarInfo = await new CarModel().GetCarAsync(booking.CarId);

                        if (bookedCarInfo is null)
                        {
                            throw new ArgumentNullException(nameof(bookedCarInfo));
                        }

                        // The booked car's phone is added only when that car's owner differs from
                        // CarDetails' owner. As set below, cancellation is enabled only when the
                        // same owner holds both cars.
                        var ownerPhoneNumber = CarDetails.OwnerId != booking.OwnerId
                                             ? $"\r\rCar Owner's License Plate: {bookedCarInfo.PlateNumber}\rOwner's Phone: {bookedCarInfo.Phone}"
                                             : $"\r\rCar Owner's License Plate: {bookedCarInfo.PlateNumber}";

                        Info = "The current user has already an active booking for a different car.\r" +
                               "Please cancel the booking before proceeding." + ownerPhoneNumber;

                        NewUserButtonEnabled = false;
                        RequestReservationButtonEnabled = false;
                        CancelReservationButtonEnabled = CarDetails.OwnerId == booking.OwnerId;

                        Singleton.Instance.IsBusy = false;

                        return;
                    }
                }

                // Cleared before the modal card dialog. If the dialog closes without applying a
                // card, the lookup stops here with the flag already clear.
                Singleton.Instance.IsBusy = false;

                var getCardResult = await ShowRenterStripeCardsForm();

                if (!getCardResult)
                {
                    return;
                }

                Singleton.Instance.IsBusy = true;

                // Re-reads this car's daily bookings, and the next line drops the completed ones.
                _carBookingInfo = await _bookingModel.GetBookingsOfCarAsync(CarDetails.Id, (short)RentalType.Daily);

                _carBookingInfo = _carBookingInfo.Where(x => x.Status != BookingStatus.Completed).ToList();

                // With more than one open booking, the lookup stops without choosing dates.
                if (_carBookingInfo.Count > 1)
                {
                    Singleton.Instance.IsBusy = false;

                    MessageBox.Show("The car has multiple bookings, please select a date range.", "Booking Error (DEVELOPMENT OBSERVATION)", MessageBoxButton.OK, MessageBoxImage.Error);

                    return;
                }
                if (_carBookingInfo.Count == 1)
                {
                    // A single booking in one of these four statuses moves the new range to start
                    // on that booking's DateTo and end 365 days later. For example, a booking
                    // ending on June 10 gives June 10 to 365 days after it. Any other status, or
                    // no open booking, keeps the current DateFrom and DateTo.
                    if (_carBookingInfo[0].Status == BookingStatus.Approved || _carBookingInfo[0].Status == BookingStatus.ApprovedWaitingForInsuranceApproval ||
                        _carBookingInfo[0].Status == BookingStatus.PaymentFailed || _carBookingInfo[0].Status == BookingStatus.PendingApproval)
                    {
                        DateFrom = _carBookingInfo[0].DateTo;
                        DateTo = DateFrom.AddDays(365);
                    }
                }

                NewUserButtonEnabled = false;
                RequestReservationButtonEnabled = false;


                // RequestReservation runs the rest of the chain: approval, insurance and payment.
                // The busy flag is cleared once it returns.
                await RequestReservation();

                Singleton.Instance.IsBusy = false;
            }
            else
            {
                // No account found, so the registration dialog opens at once through CreateUser.
                Info = "The user was not found, it is safe to add a new one.";

                NewUserButtonEnabled = true;
                RequestReservationButtonEnabled = false;
                CancelReservationButtonEnabled = false;
                
                Singleton.Instance.IsBusy = false;

                CreateUser();
            }
        }

        private async Task RequestReservation()
        {
            // Request Reservation
            var orderRequest = new OrderRequest()
            {
                CarId = CarDetails.Id,
                DateFrom = DateFrom,
                DateTo = DateTo,
                RentalType = (short)RentalType.Daily,
                BaseOfChatId = string.Empty,
                DesiredPrice = 1.00M,
                RenterId = Id,
            };

            // On failure, the first element of the returned tuple is shown below as the error
            // text.
            var (bookingId, chatId, isSuccess) = await _bookingModel.RequestReservationAsync(orderRequest);

            ReservationNewBookingId = bookingId;
            ReservationNewChatId = chatId;

            if (isSuccess)
            {
                // The busy flag is cleared around the message box and set again before the
                // approval step starts.
                Singleton.Instance.IsBusy = false;

                MessageBox.Show("Reservation request sent successfully.", "Success", MessageBoxButton.OK, MessageBoxImage.Information);

                Singleton.Instance.IsBusy = true;

                Info = "Reservation request sent successfully.\rApprove reservation is in progress...";
                
                await ReservationApproveRequest(bookingId);
            }
            else
            {
                Singleton.Instance.IsBusy = false;

                MessageBox.Show(bookingId, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private async Task ReservationApproveRequest(string newBookingId)
        {
            // Approves the new booking as the owner, with cash as the payment platform and the
            // driver's Id.
            var approveResult = await _bookingModel.ApproveBookingRequestAsync(newBookingId, Id, UserRole.Owner, EPaymentPlatform.Cash);

            if (!approveResult.IsSuccess)
            {
                Singleton.Instance.IsBusy = false;

                MessageBox.Show("Failed to approve reservation request.\r\r" +
                                $"Error: {approveResult.ErrorDetails}." +
                                $"\rRequest Status: {approveResult.Status}.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);

                // Enabling cancellation lets the user cancel the booking that was just created but
                // not approved.
                CancelReservationButtonEnabled = true;

                return;
            }
            
            if (approveResult.IsSuccess)
            {
                Singleton.Instance.IsBusy = false;

                MessageBox.Show("Reservation request approved insurance successfully.", "Success", MessageBoxButton.OK, MessageBoxImage.Information);

                Singleton.Instance.IsBusy = true;

                Info = "Reservation request approved insurance successfully.\r\rApprove insurance is in progress...";

                // Insurance approval runs only after the owner's approval has succeeded.
                await ReservationInsuranceApproveRequest(newBookingId);
            }
        }

        private async Task ReservationInsuranceApproveRequest(string newBookingId)
        {
            // Requests insurance approval as the owner. Only if it succeeds is the registration
            // fee charged.
            var request = await _bookingModel.InsuranceApprovalRequestAsync(newBookingId, UserRole.Owner);

            if (!request.IsSuccess)
            {
                Singleton.Instance.IsBusy = false;

                MessageBox.Show("Failed to insurance approve reservation request.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);

                return;
            }

            var isSuccessPayment = await MakeRegistrationPayment(newBookingId);

            // After a successful payment, only the request button and Info change here.
            // GetUserAsync clears the busy flag once the chain returns.
            if (isSuccessPayment)
            {
                RequestReservationButtonEnabled = false;

                Info = "Registration fee payment successfully added.\r" +
                       $"Sending Email: [{Email}] to the driver.\r" +
                       $"Status: Waiting for the confirmation by driver to complete registration fee.";
            }
        }

        private async Task CancelReservation()
        {
            Singleton.Instance.IsBusy = true;

            // Getting Active Booking ID
            var booking = await _bookingModel.GetActiveBookingByRenterIdAsync(Id);

            if (booking is null)
            {
                Singleton.Instance.IsBusy = false;

                MessageBox.Show("Failed to cancel reservation.", "Cancel Reservation Error", MessageBoxButton.OK, MessageBoxImage.Error);

                return;
            }

            // Lists the car's title and plate plus the driver's name and phone. The modal
            // WindowBooking reports the user's choice through ApplyCancellation.
            var confirmation = new WindowBooking($"Confirmation for Reservation Cancellation." +
                                                 $"\r\rTitle: {CarDetails.Title}\rLicense Plate: {CarDetails.PlateNumber}\rDriver: {FirstName} {LastName} - Phone: {PhoneNumber}");

            Singleton.Instance.IsBusy = false;

            confirmation.ShowDialog();

            // Declining leaves the cancel button as it was.
            if (!confirmation.ApplyCancellation)
            {
                MessageBox.Show("Booking reservation was not applied.", "Cancel Reservation", MessageBoxButton.OK, MessageBoxImage.Warning);

                return;
            }

            Singleton.Instance.IsBusy = true;
            
            // Cancels as the owner, passing the driver's names and CancelType.None.
            var result = await _bookingModel.CancelBookingRequestAsync(booking.Id, UserRole.Owner, FirstName, LastName, cancelType: CancelType.None);

            Singleton.Instance.IsBusy = false;

            if (result.IsSuccess)
            {
                MessageBox.Show("Booking reservation was successfully cancelled.", "Cancel Reservation", MessageBoxButton.OK, MessageBoxImage.Information);
            }
            else
            {
                MessageBox.Show("Failed to cancel booking reservation.", "Cancel Reservation", MessageBoxButton.OK, MessageBoxImage.Error);
            }

            // The cancel button stays enabled only after a failed cancellation, so the user can
            // retry.
            CancelReservationButtonEnabled = !result.IsSuccess;
        }

        private async Task<List<CardDTO>> GetTollRenterCards()
        {
            // Clearing first makes the list mirror the server after each reload, including its
            // IsActive flags.
            CardRenterViewList.Clear();

            // Loads the cards of the driver in Id and adds one CardView per card. The expiry shows
            // month and year joined by a slash.
            var cardList = await _bookingModel.GetTollRenterCardListAsync(Id);

            foreach (var card in cardList)
            {
                var cardView = new CardView()
                {
                    Brand = card.Brand,
                    Last4 = card.Last4,
                    ExpirationMonthYear = $"{card.ExpirationMonth}/{card.ExpirationYear}",
                    IsActive = card.IsActive,
                    StripePaymentMethodId = card.StripePaymentMethodId
                };

                CardRenterViewList.Add(cardView);
            }

            // The raw card list is returned, but the callers here ignore it.
            return cardList;
        }

        /// <summary>
        /// Unlike GetTollRenterCards, this appends to CardRenterViewList without clearing it, so
        /// its cards join whatever the list already holds.
        /// </summary>
        private async Task<List<CardDTO>> GetTollOwnerCards()
        {
            var cardList = await _bookingModel.GetTollOwnerCardListAsync();

            foreach (var card in cardList)
            {
                var cardView = new CardView()
                {
                    Brand = card.Brand,
                    Last4 = card.Last4,
                    ExpirationMonthYear = $"{card.ExpirationMonth}/{card.ExpirationYear}",
                    IsActive = card.IsActive,
                    StripePaymentMethodId = card.StripePaymentMethodId
                };

                CardRenterViewList.Add(cardView);
            }

            return cardList;
        }

        private async Task ShowStripeCardRegistrationForm(string link)
        {
            // Shows the Stripe page for the link in a modal window. Cards added on that page
            // appear in CardRenterViewList only through the reload that follows.
            var stripeView = new WindowStripeView(link);
            stripeView.ShowDialog();

            Singleton.Instance.IsBusy = true;

            await GetTollRenterCards();

            if (CardRenterViewList.Count >= 1)
            {
                ApplyOrDeleteCardButtonEnabled = true;
            }

            Singleton.Instance.IsBusy = false;
        }
        
        private async Task AddStripeCard()
        {
            // Gets a checkout session URL for the driver in Id. A null URL ends with an error
            // message.
            var link = await _bookingModel.GetCheckoutSessionUrlAsync(Id);

            if (link is null)
            {
                MessageBox.Show("Failed to get STRIPE customer link.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);

                return;
            }

            // The returned task is not awaited, so the command completes without waiting for the
            // card reload that follows the dialog. A failed reload clears the busy flag and is shown.
            _ = ShowStripeCardRegistrationForm(link).ContinueWith(t =>
            {
                if (t.Exception is not null)
                {
                    Singleton.Instance.IsBusy = false;
                    MessageBox.Show("Failed to load the cards.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        private async Task<bool> SetActiveRentersCard(object param)
        {
            // Anything other than a CardView fails at once. So does a missing owner id.
            if (param is not CardView cardView)
            {
                MessageBox.Show("Set Active Card failed, no Card found.", "Set Active Card Error", MessageBoxButton.OK, MessageBoxImage.Error);

                return false;
            }

            if (string.IsNullOrWhiteSpace(Singleton.Instance.OwnerId))
            {
                MessageBox.Show("Owner Id is not set.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);

                return false;
            }

            Singleton.Instance.IsBusy = true;

            // With exactly one card, and that card inactive, the passed card is sent to the server
            // directly and the local flags are left untouched.
            if (CardRenterViewList.Count == 1)
            {
                if (!CardRenterViewList[0].IsActive)
                {
                    var applied = await ApplyActiveRenterCard(cardView);

                    Singleton.Instance.IsBusy = false;

                    return applied;
                }
            }

            // Otherwise the local flags are reset so that only the passed card is active. The
            // active id is then read back from the list.
            foreach (var card in CardRenterViewList)
            {
                card.IsActive = false;
            }
            
            cardView.IsActive = true;

            var activeCardId = CardRenterViewList.Where(x => x.IsActive)
                                                 .Select(x => x.StripePaymentMethodId)
                                                 .FirstOrDefault();
            // If cardView is not an item of the list, no listed card is active and the call fails
            // here. It also fails if the card's payment method id is blank.
            if (string.IsNullOrWhiteSpace(activeCardId))
            {
                Singleton.Instance.IsBusy = false;

                MessageBox.Show("Failed to get active card.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);

                return false;
            }
            
            // On success ApplyActiveRenterCard reloads the list, replacing these local flags with
            // the server's.
            var result = await ApplyActiveRenterCard(cardView);
            
            Singleton.Instance.IsBusy = false;

            return result;
        }

        // apply active
        private async Task<bool> ApplyActiveRenterCard(CardView cardView)
        {
            // Refuses without an owner id. The owner id is passed to SetActiveCardAsync together
            // with the driver's Id.
            if (string.IsNullOrWhiteSpace(Singleton.Instance.OwnerId))
            {
                MessageBox.Show("Owner Id is not set.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);

                return false;
            }

            // Joins the card's payment method id and the driver id with "~", so "A" and "B" give
            // "A~B". RemoveStripeCard builds its key the same way.
            var entity = new ActivePaymentDTO
            {
                ActiveId = cardView.StripePaymentMethodId + "~" + Id
            };

            var success = await _bookingModel.SetActiveCardAsync(entity, Singleton.Instance.OwnerId, Id);

            // The reload after success replaces the local card flags with the server's.
            if (success)
            {
                await GetTollRenterCards();
            }

            return success;
        }
        
        // apply delete
        private async Task<bool> RemoveStripeCard()
        {
            // The count check blocks deleting the last listed card. A selection and a Yes answer
            // to the confirmation are also required.
            if (CardRenterViewList.Count <= 1)
            {
                MessageBox.Show("You can only delete a card if the driver has more than one.", "Delete Card", MessageBoxButton.OK, MessageBoxImage.Information);

                return false;
            }

            if (SelectedCard is null)
            {
                MessageBox.Show("Select the card to delete.", "Delete Card Error", MessageBoxButton.OK, MessageBoxImage.Error);

                return false;
            }

            if (MessageBox.Show($"Confirm delete card.", "Delete Card", MessageBoxButton.YesNo, MessageBoxImage.Information) == MessageBoxResult.No)
            {
                return false;
            }

            // Uses the same key format as ApplyActiveRenterCard. On success the list is reloaded;
            // on failure an error is shown.
            var cardKey = SelectedCard.StripePaymentMethodId + "~" + Id;
            var success = await _bookingModel.RemoveRenterCardAsync(cardKey, Id);

            if (success)
            {
                await GetTollRenterCards();
            }

            if (!success)
            {
                MessageBox.Show($"Delete card failed.", "Delete Card Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }

            return success;
        }

        private async Task<bool> ShowRenterStripeCardsForm()
        {
            // Loads the driver's cards and, when there is exactly one and it is inactive,
            // activates it before the dialog opens. The modal StripeCardList dialog works on this
            // instance, and its ApplyCard flag is the return value that GetUserAsync checks.
            await GetTollRenterCards();

            if (CardRenterViewList.Count >= 1)
            {
                ApplyOrDeleteCardButtonEnabled = true;
            }

            if (CardRenterViewList.Count == 1)
            {
                if (!CardRenterViewList[0].IsActive)
                {
                    // card is not active, set as active
                    await ApplyActiveRenterCard(CardRenterViewList[0]);
                }
            }

            var stripeCardListWindow = new StripeCardList(this);

            stripeCardListWindow.ShowDialog();

            // The apply/delete button is disabled as soon as the dialog closes.
            ApplyOrDeleteCardButtonEnabled = false;

            if (stripeCardListWindow.ApplyCard)
            {
                // After an apply, having no cards returns false. Exactly one card is activated
                // again through SetActiveRentersCard. With two or more cards, nothing further is
                // done here.
                if (CardRenterViewList.Count == 0)
                {
                    MessageBox.Show("No active card found, please add a new one.", "Stripe Card", MessageBoxButton.OK, MessageBoxImage.Error);

                    return false;
                }

                if (CardRenterViewList.Count == 1)
                {
                    var result = await SetActiveRentersCard(CardRenterViewList[0]);

                    if (!result)
                    {
                        MessageBox.Show("Failed to set active card.", "Stripe Card", MessageBoxButton.OK, MessageBoxImage.Error);

                        return false;
                    }
                }
            }

            return stripeCardListWindow.ApplyCard;
        }

        private async Task<bool> MakeRegistrationPayment(string newBookingId)
        {
            // Starts from the default RegistrationFee and replaces it when the signed-in owner id
            // matches one of the five owner ids below. The checks run in order, so if two matched,
            // the last would win.
            var amount = Singleton.RegistrationFee;

            if (Singleton.Instance.OwnerId == Singleton.MelrilioId)
            {
                amount = Singleton.MelrilioRegistrationFee;
            }

            if (Singleton.Instance.OwnerId == Singleton.ElvaTixId)
            {
                amount = Singleton.ElvaTixRegistrationFee;
            }
            
            if (Singleton.Instance.OwnerId == Singleton.ZenleZoId)
            {
                amount = Singleton.ZenleZoRegistrationFee;
            }
            
            if (Singleton.Instance.OwnerId == Singleton.PriraFenId)
            {
                amount = Singleton.PriraFenRegistrationFee;
            }
            
            if (Singleton.Instance.OwnerId == Singleton.BridaRixId)
            {
                amount = Singleton.BridaRixRegistrationFee;
            }

            // Builds a registration-fee-only record: a new GUID as id, the driver's Id as the
            // payment flow id, no tolls, and commission and total both equal to the fee. The UTC
            // date and time of day go in separate fields, and the status awaits the user's
            // authorization.
            var entity = new VerraTollDailyPaymentRequest
            {
                Id = Guid.NewGuid().ToString(),
                PaymentFlowId = Id,
                BookingId = newBookingId,
                CarId = CarDetails.Id,
                FleetName = "PELVETO",
                VIN = CarDetails.Vin,
                PlateNumber = CarDetails.PlateNumber,
                TollDate = DateTime.UtcNow.Date,
                TollTime = DateTime.UtcNow.TimeOfDay,
                NumberOfTolls = 0,
                TotalTollAmount = 0.00M,
                TotalCommision = amount,
                Total =  amount,
                Currency = "USD",
                Platform = "STRIPE",
                DateCreated = DateTime.UtcNow,
                LastUpdate = DateTime.UtcNow,
                InvoiceStatus = EVerraTollInvoiceStatus.RegistrationFee,
                PaymentStatus = ETransactionStatus.WaitingUserAuthorization,
                Details = "Registration fee payment"
            };

            // Returns the model's success flag unchanged. A false result changes nothing in the
            // caller.
            var result = await _bookingModel.MakeRegistrationPaymentAsync(entity);

            return result;
        }

        private void AssignData(PelvetoUser user)
        {
            // Copies the user's id, email, phone and names through the property setters. As a
            // result the email is trimmed, the phone is reformatted, and steps 0 and 2 are
            // recorded. A null user throws.
            if (user is null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            Id = user.Id;
            Email = user.Email;
            PhoneNumber = user.Phone;
            FirstName = user.FirstName;
            LastName = user.LastName;
            MiddleName = user.MiddleName;
        }

        private void ClearAssignment()
        {
            // Resets the id, phone and names through their setters, which records steps 0 and 2
            // again. Email and the address fields keep their values.
            Id = string.Empty;
            PhoneNumber = string.Empty;
            FirstName = string.Empty;
            LastName = string.Empty;
            MiddleName = string.Empty;
        }

        private void SetStepsToExecute(short step = -1)
        {
            // The default of -1 records nothing, and a step already in the list is not added
            // again, so each step appears once, in the order of its first change. For example,
            // setting LastName, ZipCode and then FirstName leaves [0, 1].
            if (step == -1) return;
            if (StepsToExecuteList.Contains(step)) return;

            StepsToExecuteList.Add(step);
        }
    }
}
