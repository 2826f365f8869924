/*
 * Runs an owner's car and license-plate screen in WPF, with four grids: vehicles and plates (type
 * TlcPlateId), each split into tasked rows with no current booking and assigned rows with one. The
 * constructor starts InitializeAsync, which loads car types, brands and two insurance lists
 * concurrently, then LoadCarListing fetches cars and bookings, picks one booking per car and sorts
 * each car into a grid. Every row added to a grid has its PropertyChanged routed to
 * Record_PropertyChanged, which records edited rows in _modifiedRecords, toggles the two save
 * buttons and opens the ship-tag dialogs. SaveRow validates the tracked rows and uploads them
 * through CarModel before reloading. Search, new-row creation, booking and cancellation all work
 * on the shared _dataSource list, and read or set the Singleton.Instance busy flags and default
 * address.
 */
#nullable enable
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using DalroDex.Core;
using DalroDex.Core.Entity;
using DalroDex.Core.Enumerators;
using DalroDex.Core.Utility;
using DalroDex.Model;
using DalroDex.View;

namespace DalroDex.ViewModel;
public class CarViewModel : ObservableObject {
    /// <summary>
    /// Type id that marks a row as a license plate rather than a vehicle. Most checks compare it
    /// case-insensitively, SearchRecord compares it with plain equality, and it is stored
    /// upper-cased in _modifiedRecords and in new plate rows.
    /// </summary>
    private const string TlcPlateId = "E4F089DA-5CF3-4383-BD8D-BFFFCF18ECCC";
    private const string TlcPlate = "TLC Plate";
    /// <summary>
    /// Placeholder written into all four renter fields of a car for which no booking is chosen. It
    /// is also what new rows start with.
    /// </summary>
    private const string NoReservation = "n/a";
    /// <summary>
    /// Prefix of the ids given to rows not yet saved, such as "new-100". StartsWith on it decides
    /// upload versus update in UpdateRow, the server plate check in SaveRow, and the refusals in
    /// ShowItemDetails and BookingReservation.
    /// </summary>
    private const string NewPropertyName = "new-";
    /// <summary>
    /// Property name that Record_PropertyChanged matches to decide whether to open the request or
    /// cancel ship-tag dialog.
    /// </summary>
    private const string RequestShipTagPropertyName = nameof(Car.RequestShipTag);
    /// <summary>
    /// Command parameters: "vehicle" selects the vehicle grid for refresh, search and clear, where
    /// any other value means plates. "car" and "plate" select which tracked rows SaveRow handles.
    /// </summary>
    private const string VehicleCommand = "vehicle";
    private const string CarCommand = "car";
    private const string PlateCommand = "plate";
    private const string DefaultCarImageName = "NoCarWhite.jpg";
    private const string DefaultCity = "New York";
    private const string DefaultState = "NY";
    private const string SaveValidationError = "Save NEW Vehicle row validation Error";

    /// <summary>
    /// Source of the lookup lists, the full car listing, the plate lookup, the car-to-request
    /// mapping and the upload and update calls.
    /// </summary>
    private readonly CarModel _model;
    /// <summary>
    /// Used for the owner's full booking list, the bookings of one car, and the cancellation
    /// request.
    /// </summary>
    private readonly BookingModel _bookingModel;
    /// <summary>
    /// Every car from the last server fetch plus rows added by NewVehicleRow or NewPlateRow. The
    /// four grid collections are rebuilt from it by LoadCarListing and filtered from it by
    /// SearchRecord.
    /// </summary>
    private List<Car> _dataSource;
    /// <summary>
    /// Owner bookings from the last server fetch. They are reused when the grids are rebuilt
    /// without fetching, and by SearchRecord and CancelReservation.
    /// </summary>
    private List<BookingsDTO> _allBookingsData;
    /// <summary>
    /// Rows edited since the last load. The key is the upper-cased car id and the value is the
    /// upper-cased type id, so the save buttons and SaveRow can tell plates from vehicles without
    /// looking up the rows. It is emptied on every LoadCarListing.
    /// </summary>
    private readonly Dictionary<string, string> _modifiedRecords;

    // Cancel Reservation Window
    private bool _showingCancelReservationForm;
    /// <summary>
    /// Grid collections. The constructor hooks DataSource_CollectionChanged to each one, so a row's
    /// edits are seen only while it has been added to one of them.
    /// </summary>
    private ObservableCollection<Car> _dataSourceAssignedVehicles;
    private ObservableCollection<Car> _dataSourceTaskedVehicles;
    private ObservableCollection<Car> _dataSourceAssignedPlates;
    private ObservableCollection<Car> _dataSourceTaskedPlates;
    private bool _vehicleGridEnabled;
    private bool _plateGridEnabled;
    private Car? _selectedItem;
    private List<string> _brands;
    private List<CarType> _carTypes;
    private List<CarInsurance> _insurancesList;
    private List<CarInsurance> _fullInsuranceList;
    private Visibility _carListingGridDetailsVisibility;
    private Visibility _plateListingGridDetailsVisibility;
    private string? _searchCarListValue;
    private string? _searchPlateListValue;
    /// <summary>
    /// Counter behind NewRowValue. Because it starts at 99, the first id handed out is "new-100".
    /// </summary>
    private int _increment;
    /// <summary>
    /// Invoked after a plate row is added and after a search is cleared, to move focus in the
    /// plates grid.
    /// </summary>
    internal Action? DataSourceTaskedPlatesSetFocus; // Initialized later,CS8618 message
    internal Action? DataSourceTaskedVehiclesSetFocus; // Initialized later,CS8618 message

    #region Datagrid checkbox status property for enable disable buttons

    /// <summary>
    /// Save button states, recomputed from _modifiedRecords by Record_PropertyChanged,
    /// LoadCarListing and SaveRow.
    /// </summary>
    private bool _saveVehicleRowButtonEnabled;
    private bool _saveLicensePlateRowButtonEnabled;

    public ObservableCollection<Car> DataSourceAssignedVehicles {
        get => _dataSourceAssignedVehicles;
        private set => SetProperty(ref _dataSourceAssignedVehicles, value);
    }

    public ObservableCollection<Car> DataSourceTaskedVehicles {
        get => _dataSourceTaskedVehicles;
        private set {
            SetProperty(ref _dataSourceTaskedVehicles, value);
            OnPropertyChanging(nameof(DataSourceTaskedVehicles));
        }
    }

    public ObservableCollection<Car> DataSourceAssignedPlates {
        get => _dataSourceAssignedPlates;
        private set => SetProperty(ref _dataSourceAssignedPlates, value);
    }

    public ObservableCollection<Car> DataSourceTaskedPlates {
        get => _dataSourceTaskedPlates;
        private set {
            SetProperty(ref _dataSourceTaskedPlates, value);
            OnPropertyChanging(nameof(DataSourceTaskedPlates));
        }
    }

    public bool VehicleGridEnabled {
        get => _vehicleGridEnabled;
        set => SetProperty(ref _vehicleGridEnabled, value);
    }

    public bool PlateGridEnabled {
        get => _plateGridEnabled;
        set => SetProperty(ref _plateGridEnabled, value);
    }

    /// <summary>
    /// Grid selection that the booking, cancellation, ship-tag and details actions work on. New
    /// rows copy its insurance. Most of these actions set it back to null when they finish.
    /// </summary>
    public Car? SelectedItemRow {
        get => _selectedItem;
        set {
            SetProperty(ref _selectedItem, value);
            OnPropertyChanged(nameof(SelectedItemRow));
        }
    }

    public List<string> BrandList {
        get => _brands;
        private set => SetProperty(ref _brands, value);
    }

    /// <summary>
    /// CarAdjustedTypes is computed from _carTypes on every read, so replacing the list must also
    /// notify that property.
    /// </summary>
    public List<CarType> CarTypes {
        get => _carTypes;
        private set {
            SetProperty(ref _carTypes, value);
            OnPropertyChanged(nameof(CarAdjustedTypes));
        }
    }

    /// <summary>
    /// Types offered for vehicles: the plate type and three fixed ids are dropped. Matching is a
    /// case-sensitive substring test, so any type id containing one of them is excluded as well.
    /// </summary>
    public List<CarType> CarAdjustedTypes => [.. _carTypes.Where(x => !x.Id.Contains("B1046D77-B9C5-46FE-B6B8-2A1B0088FD00") &&
                                                                      !x.Id.Contains("B3BFC733-682F-47DB-8B57-572FE9491FAC") &&
                                                                      !x.Id.Contains("ce9482df-61db-4b0a-9288-ceb33d5e748e") &&
                                                                      !x.Id.Contains(TlcPlateId))];

    public List<string> InteriorColors { get; } = ["Gray", "Black", "White"];

    public List<string> ExteriorColors { get; } = ["Gray", "Black", "White", "Blue", "Red", "Silver", "Orange", "Green", "Bronze", "Yellow"];

    public List<CarInsurance> InsurancesList {
        get => _insurancesList;
        private set => SetProperty(ref _insurancesList, value);
    }

    /// <summary>
    /// Full-coverage choices, with "No coverage" moved to the front by LoadCarFullInsuranceAsync.
    /// </summary>
    public List<CarInsurance> FullInsuranceList {
        get => _fullInsuranceList;
        private set => SetProperty(ref _fullInsuranceList, value);
    }

    public Visibility CarListingGridDetailsVisibility {
        get => _carListingGridDetailsVisibility;
        private set {
            SetProperty(ref _carListingGridDetailsVisibility, value);
            OnPropertyChanging(nameof(CarListingGridDetailsVisibility));
        }
    }

    public Visibility PlateListingGridDetailsVisibility {
        get => _plateListingGridDetailsVisibility;
        private set {
            SetProperty(ref _plateListingGridDetailsVisibility, value);
            OnPropertyChanging(nameof(PlateListingGridDetailsVisibility));
        }
    }

    /// <summary>
    /// Search text for the vehicle grids. SearchRecord lower-cases it and needs at least two
    /// characters.
    /// </summary>
    public string? SearchCarListValue {
        get => _searchCarListValue;
        set => SetProperty(ref _searchCarListValue, value);
    }

    public string? SearchPlateListValue {
        get => _searchPlateListValue;
        set {
            SetProperty(ref _searchPlateListValue, value);
            OnPropertyChanging(nameof(SearchPlateListValue));
        }
    }

    public bool SaveVehicleRowButtonEnabled {
        get => _saveVehicleRowButtonEnabled;
        set => SetProperty(ref _saveVehicleRowButtonEnabled, value);
    }

    public bool SaveLicensePlateRowButtonEnabled {
        get => _saveLicensePlateRowButtonEnabled;
        set => SetProperty(ref _saveLicensePlateRowButtonEnabled, value);
    }

    #endregion Datagrid checkbox status property for enable disable buttons

    #region Datagrid data info header

    /// <summary>
    /// Status lines shown above each grid. Load, save, validation and cancellation messages are
    /// written here instead of in message boxes.
    /// </summary>
    private string _dataGridVehiclesTaskedInfoHeader;
    private string _dataGridVehiclesAssignedInfoHeader;
    private string _dataGridPlatesTaskedInfoHeader;
    private string _dataGridPlatesAssignedInfoHeader;

    public string? DataGridVehiclesTaskedInfoHeader {
        get => _dataGridVehiclesTaskedInfoHeader;
        set => SetProperty(ref _dataGridVehiclesTaskedInfoHeader, value);
    }

    public string? DataGridVehiclesAssignedInfoHeader {
        get => _dataGridVehiclesAssignedInfoHeader;
        set => SetProperty(ref _dataGridVehiclesAssignedInfoHeader, value);
    }

    public string? DataGridPlatesTaskedInfoHeader {
        get => _dataGridPlatesTaskedInfoHeader;
        set => SetProperty(ref _dataGridPlatesTaskedInfoHeader, value);
    }

    public string? DataGridPlatesAssignedInfoHeader {
        get => _dataGridPlatesAssignedInfoHeader;
        set => SetProperty(ref _dataGridPlatesAssignedInfoHeader, value);
    }

    #endregion Datagrid data info header

    /// <summary>
    /// Each read advances the counter, so reading it twice gives two different ids. With the
    /// counter at 99, a read returns "new-100" and the next one "new-101".
    /// </summary>
    private string NewRowValue {
        get {
            _increment++;
            return $"{NewPropertyName}{_increment}";
        }
    }

    #region Commands

    /// <summary>
    /// These expression-bodied properties build a new command object on every read.
    /// </summary>
    public IRelayCommand BookReservationCommand => new RelayCommand(BookingReservation);
    public IAsyncRelayCommand CancelReservationCommand => new AsyncRelayCommand(CancelReservation);
    public IAsyncRelayCommand SaveRowCommandAsync => new AsyncRelayCommand<string>(SaveRow);
    public IRelayCommand NewVehicleRowCommand => new RelayCommand(NewVehicleRow, CanExecuteNewVehicleRowCommand);
    /// <summary>
    /// Clears the search of the grid named by the parameter, then reloads everything from the
    /// server.
    /// </summary>
    public IAsyncRelayCommand RefreshDataListCommandAsync => new AsyncRelayCommand<string>(async (x) => await LoadCarListingExecuteAsync(x));
    public IRelayCommand SearchLicensePlateCommand => new RelayCommand<string>(SearchRecord);
    public IRelayCommand ClearSearchResultCommand => new RelayCommand<string>(ClearSearchResult);
    /// <summary>
    /// Toggles the vehicle details panel between Collapsed and Visible.
    /// </summary>
    public IRelayCommand ShowCarListingGridDetailsCommand => new RelayCommand(() => CarListingGridDetailsVisibility = CarListingGridDetailsVisibility == Visibility.Collapsed ? Visibility.Visible : Visibility.Collapsed);
    public IRelayCommand NewPlateRowCommand => new RelayCommand(NewPlateRow, CanExecuteNewPlateRowCommand);
    public IRelayCommand ShowPlateListingGridDetailsCommand => new RelayCommand(() => PlateListingGridDetailsVisibility = PlateListingGridDetailsVisibility == Visibility.Collapsed ? Visibility.Visible : Visibility.Collapsed);
    /// <summary>
    /// Receives the result of the cancel ship-tag dialog as a string.
    /// </summary>
    public IRelayCommand CancelRequestShipTagCommand => new RelayCommand<string>(CancelRequestShipTag);
    public IRelayCommand ShowItemDetailsCommand => new RelayCommand<object>(param => ShowItemDetails(param!));

    #endregion Commands

    /// <summary>
    /// All backing fields are set before the handlers are attached and before loading starts,
    /// because the load writes into these collections at once.
    /// </summary>
    public CarViewModel() {
        _model = new CarModel();
        _bookingModel = new BookingModel();
        _dataSource = [];
        _allBookingsData = [];
        _modifiedRecords = new Dictionary<string, string>();
        _dataSourceAssignedVehicles = [];
        _dataSourceTaskedVehicles = [];
        _dataSourceAssignedPlates = [];
        _dataSourceTaskedPlates = [];
        _vehicleGridEnabled = true;
        _plateGridEnabled = true;
        _brands = [];
        _carTypes = [];
        _insurancesList = [];
        _fullInsuranceList = [];
        _carListingGridDetailsVisibility = Visibility.Collapsed;
        _plateListingGridDetailsVisibility = Visibility.Collapsed;
        _increment = 99;

        // All four grids share one handler, so an edit in any grid reaches Record_PropertyChanged.
        DataSourceTaskedPlates.CollectionChanged += DataSource_CollectionChanged;
        DataSourceAssignedPlates.CollectionChanged += DataSource_CollectionChanged;
        DataSourceTaskedVehicles.CollectionChanged += DataSource_CollectionChanged;
        DataSourceAssignedVehicles.CollectionChanged += DataSource_CollectionChanged;

        // Inits. A failed load clears the busy flags and is shown once the task ends.
        _ = InitializeAsync().ContinueWith(t => {
            // The continuation runs on the synchronization context current at construction, so the
            // view model has to be built on the UI thread, since FromCurrentSynchronizationContext
            // throws when there is none. Only a faulted load is handled here, and on success
            // LoadCarListing clears the flags itself.
            if (t.Exception is not null) {
                Singleton.Instance.IsBusy = false;
                Singleton.Instance.CarListingIsLoading = false;
                _ = MessageBox.Show("Failed to load the car listing.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }, TaskScheduler.FromCurrentSynchronizationContext());
    }

    /// <summary>
    /// Initialize, get all the fields info asynchronously.
    /// </summary>
    private async Task InitializeAsync() {
        // Set before the lookups start. It is cleared at the end of LoadCarListing, on its
        // empty-list return, or by the fault handler in the constructor.
        Singleton.Instance.IsBusy = true;
        // Execute all data retrieval tasks concurrently to improve performance
        Task carTypesTask = GetCarTypesAsync();
        Task brandsTask = GetCarBrandsAsync();
        Task insurancesTask = LoadCarInsuranceAsync();
        Task fullInsuranceTask = LoadCarFullInsuranceAsync();

        // Await the completion of all tasks
        await Task.WhenAll(carTypesTask, brandsTask, insurancesTask, fullInsuranceTask);

        // load all cars
        await LoadCarListing();
    }

    /// <summary>
    /// Asynchronous execution command for refreshing the data list.<br/>
    /// Clears the search value of the grid given by the parameter and reloads the car listing from the server.
    /// </summary>
    /// <param name="param">
    /// "vehicle" to clear the vehicle grid search; any other value clears the plate grid search.
    /// </param>
    /// <returns>
    /// A task representing the asynchronous operation.
    /// </returns>
    private async Task LoadCarListingExecuteAsync(string? param) {
        // A missing or blank parameter does nothing: no flag is raised and nothing is reloaded.
        if (string.IsNullOrWhiteSpace(param)) {
            return;
        }

        // Raised before the search text is reset. LoadCarListing raises it again and clears it
        // when done.
        Singleton.Instance.CarListingIsLoading = true;

        // Only the exact, case-sensitive "vehicle" selects the vehicle search, so "Vehicle" clears
        // the plate search.
        bool isCarGridCommand = !string.IsNullOrWhiteSpace(param) && param == VehicleCommand;
        // Only the named grid's search text is cleared, and only when either box has text. The
        // reload that follows rebuilds all four grids without any filter.
        if (!string.IsNullOrWhiteSpace(SearchCarListValue) || !string.IsNullOrWhiteSpace(SearchPlateListValue)) {
            if (isCarGridCommand) {
                SearchCarListValue = null;
            }
            else {
                SearchPlateListValue = null;
            }
        }

        await LoadCarListing();
    }

    /// <summary>
    /// Handles changes to the data source collection by attaching or detaching PropertyChanged
    /// event handlers from Car objects as items are added or removed.
    /// </summary>
    /// <remarks>
    /// When new Car items are added to the collection, this method registers to their
    /// PropertyChanged events. When Car items are removed, their event handlers are removed to
    /// prevent memory leaks. This ensures that data change notifications are properly managed
    /// throughout the collection lifecycle.
    /// </remarks>
    /// <param name="sender">
    /// The source of the event, typically the collection that was changed.
    /// </param>
    /// <param name="e">
    /// Event data that contains information about the collection change.<br/>
    /// This includes details about whether an item was added or removed.
    /// </param>
    #region Datasource collection changed

    private void DataSource_CollectionChanged(object? sender, NotifyCollectionChangedEventArgs e) {
        // NewItems is filled on Add, so every row placed into a grid from here on reports its
        // property changes.
        if (e.NewItems != null) {
            foreach (Car item in e.NewItems) {
                // Clear() raises Reset with no OldItems, so a row added again is unsubscribed first.
                item.PropertyChanged -= Record_PropertyChanged;
                item.PropertyChanged += Record_PropertyChanged;
            }
        }

        // Remove supplies OldItems, so the placeholder rows that LoadCarListing adds and removes
        // at once are unsubscribed again straight away.
        if (e.OldItems != null) {
            foreach (Car item in e.OldItems) {
                item.PropertyChanged -= Record_PropertyChanged;
            }
        }
    }

    /// <summary>
    /// Runs for every property change of any subscribed row: it tracks the edit first and only then
    /// decides whether a ship-tag dialog is needed.
    /// </summary>
    private void Record_PropertyChanged(object? sender, PropertyChangedEventArgs e) {
        if (sender is not Car record) {
            return;
        }

        // Only the first change of a row is recorded, so its type as seen at that moment is kept
        // even if the type is changed later. Recording happens before the loading check below, so
        // it also happens while a listing is loading.
        if (!_modifiedRecords.ContainsKey(record.Id.ToUpper())) {
            _modifiedRecords.Add(record.Id.ToUpper(), record.Type.Id.ToUpper());
        }

        // The two buttons are exclusive. With one vehicle and one plate edited, the set holds the
        // plate type, so the vehicle button turns off and the plate button on. With only vehicles
        // edited, the vehicle button is on and the plate button off.
        SaveVehicleRowButtonEnabled = !_modifiedRecords.ContainsValue(TlcPlateId.ToUpper());
        SaveLicensePlateRowButtonEnabled = _modifiedRecords.ContainsValue(TlcPlateId.ToUpper());

        // Raised again even when SetProperty saw no change in value.
        OnPropertyChanged(nameof(SaveVehicleRowButtonEnabled));
        OnPropertyChanged(nameof(SaveLicensePlateRowButtonEnabled));

        // Do not involve any event when datagrid is in loading process
        if (Singleton.Instance.CarListingIsLoading) {
            return;
        }

        // Show Request ship tag form for the current row if is checked == TRUE
        if (e.PropertyName == RequestShipTagPropertyName) {
            // Updated is set to DateTime.MinValue to mark the row. If the box is then unchecked
            // while this row is selected, the branch below skips the cancel dialog. The request
            // dialog receives this view model and blocks until closed.
            if (record.RequestShipTag) {
                record.Updated = DateTime.MinValue;
                new WindowRequestShipTag(this)
                    .ShowDialog();
            }
            else {
                // Skip when the selected row is marked as not updated yet
                if (SelectedItemRow is not null && SelectedItemRow.Updated == DateTime.MinValue) {
                    return;
                }

                // Show Cancel request ship tag form for the current row if is checked == FALSE
                new WindowCancelRequestShipTag()
                    .ShowDialog();
            }
        }
    }
    #endregion Datasource collection changed

    #region loadListing

    /// <summary>
    /// Loads a car listing, optionally fetching data from the server and categorizing cars by their booking status.
    /// </summary>
    /// <remarks>Cars are organized into four collections based on their booking and type status:<br/>
    /// assigned and unassigned, vehicles and plates. The default address for new rows is taken from the last car only when data is fetched from the server.</remarks>
    /// <param name="fetchFromServer">
    /// A value indicating whether to retrieve car details from the server.
    /// If <see langword="true"/>, fetches fresh data from server; otherwise rebuilds the grids
    /// from the data already loaded.
    /// </param>
    /// <returns>A task that represents the asynchronous operation.</returns>
    private async Task LoadCarListing(bool fetchFromServer = true) {
        // Raised first so the renter and status assignments below are not treated as user edits
        // that open dialogs. IsBusy is cleared again at the end.
        Singleton.Instance.CarListingIsLoading = true;
        if (!Singleton.Instance.IsBusy) {
            Singleton.Instance.IsBusy = true;
        }

        // Every reload, including one without fetching, drops the tracking of unsaved edits and
        // turns off both save buttons.
        _modifiedRecords.Clear();

        SaveVehicleRowButtonEnabled = false;
        SaveLicensePlateRowButtonEnabled = false;
        OnPropertyChanged(nameof(SaveVehicleRowButtonEnabled));
        OnPropertyChanged(nameof(SaveLicensePlateRowButtonEnabled));

        // Make sure to sync singleton Car list when any save was done outside this ViewModel.
        if (fetchFromServer) {
            // The list reference is replaced by the model's result, so the new rows are different
            // objects from those shown before.
            _dataSource.Clear();
            _dataSource = await _model.GetCarDetailsListingAllAsync();
            // With no cars, the flags are cleared, all four headers report no records, and the
            // method returns before the grids are cleared. The placeholder, default-address and
            // tab-callback steps are skipped.
            if (_dataSource.Count == 0) {
                if (Singleton.Instance.IsBusy) {
                    Singleton.Instance.IsBusy = false;
                }

                Singleton.Instance.CarListingIsLoading = false;

                DataGridPlatesAssignedInfoHeader = "No Records Found...";
                DataGridPlatesTaskedInfoHeader = "No Records Found...";
                DataGridVehiclesTaskedInfoHeader = "No Records Found...";
                DataGridVehiclesAssignedInfoHeader = "No Records Found...";
                return;
            }

            // Bookings are fetched only after a non-empty car list. Without fetching, the bookings
            // from the previous fetch are used.
            _allBookingsData.Clear();
            _allBookingsData = await GetAllBookings();
        }

        // Clear all data sources
        DataSourceTaskedVehicles.Clear();
        DataSourceAssignedVehicles.Clear();
        DataSourceTaskedPlates.Clear();
        DataSourceAssignedPlates.Clear();

        // Search all assigned cars
        if (_allBookingsData.Count > 0) {
            // Booking choice: the car's bookings are sorted by DateFrom. A single booking is used
            // whatever its status. With several, the earliest Approved wins, else the earliest
            // ApprovedWaitingForInsuranceApproval, else the earliest Completed, else none. For
            // example, one Completed and one later Approved booking give Approved, and the car
            // goes to an assigned grid.
            foreach (Car item in _dataSource) {
                BookingsDTO? booking = null;
                List<BookingsDTO> bookings = [.. _allBookingsData.Where(x => x.CarId == item.Id).OrderBy(x => x.DateFrom)];
                if (bookings.Count == 1) {
                    booking = bookings[0];
                }
                else if (bookings.Count > 1) {
                    booking = bookings.FirstOrDefault(x => x.Status == BookingStatus.Approved) ??
                              bookings.FirstOrDefault(x => x.Status == BookingStatus.ApprovedWaitingForInsuranceApproval) ??
                              bookings.FirstOrDefault(x => x.Status == BookingStatus.Completed);
                }

                // Three outcomes. With no chosen booking the renter fields become "n/a", the
                // status NotBooked, and the row goes to a tasked grid. A Completed booking copies
                // the renter and status into a tasked grid. Any other status copies them into an
                // assigned grid. Plate-type rows are also flagged IsMonthlyCar.
                if (booking is null) {
                    item.RenterFirstName = NoReservation;
                    item.RenterLastName = NoReservation;
                    item.RenterPhoneNumber = NoReservation;
                    item.RenterEmail = NoReservation;
                    item.BookingStatus = BookingStatus.NotBooked;
                    if (item.Type.Id.Equals(TlcPlateId, StringComparison.CurrentCultureIgnoreCase)) {
                        item.IsMonthlyCar = true;
                        DataSourceTaskedPlates.Add(item);
                    }
                    else {
                        DataSourceTaskedVehicles.Add(item);
                    }
                }
                else if (booking.Status == BookingStatus.Completed) {
                    item.RenterFirstName = booking.RenterFirstName;
                    item.RenterLastName = booking.RenterLastName;
                    item.RenterPhoneNumber = booking.RenterPhoneNumber;
                    item.RenterEmail = booking.RenterEmail;
                    item.BookingStatus = booking.Status;
                    if (item.Type.Id.Equals(TlcPlateId, StringComparison.CurrentCultureIgnoreCase)) {
                        item.IsMonthlyCar = true;
                        DataSourceTaskedPlates.Add(item);
                    }
                    else {
                        DataSourceTaskedVehicles.Add(item);
                    }
                }
                else {
                    item.RenterFirstName = booking.RenterFirstName;
                    item.RenterLastName = booking.RenterLastName;
                    item.RenterPhoneNumber = booking.RenterPhoneNumber;
                    item.RenterEmail = booking.RenterEmail;
                    item.BookingStatus = booking.Status;
                    if (item.Type.Id.Equals(TlcPlateId, StringComparison.CurrentCultureIgnoreCase)) {
                        item.IsMonthlyCar = true;
                        DataSourceAssignedPlates.Add(item);
                    }
                    else {
                        DataSourceAssignedVehicles.Add(item);
                    }
                }
            }
        }
        else {
            // With no bookings at all, every car is shown as not booked in a tasked grid.
            foreach (Car item in _dataSource) {
                item.RenterFirstName = NoReservation;
                item.RenterLastName = NoReservation;
                item.RenterPhoneNumber = NoReservation;
                item.RenterEmail = NoReservation;
                item.BookingStatus = BookingStatus.NotBooked;
                if (item.Type.Id.Equals(TlcPlateId, StringComparison.CurrentCultureIgnoreCase)) {
                    item.IsMonthlyCar = true;
                    DataSourceTaskedPlates.Add(item);
                }
                else {
                    DataSourceTaskedVehicles.Add(item);
                }
            }
        }

        // Retrieve the last added property info for prefilling the add new row item data.
        if (fetchFromServer) {
            // The last car in server order supplies the defaults for new rows. The list is
            // non-empty here because of the early return above. Only a non-blank Address1 triggers
            // the copy, and Address2, Zip and Phone are copied as they are.
            int lastIndex = _dataSource.Count - 1;
            // For prefilling the add new row item vehicle address from any selected row above.
            if (!string.IsNullOrWhiteSpace(_dataSource[lastIndex].Address1)) {
                Singleton.Instance.Address1 = _dataSource[lastIndex].Address1;
                Singleton.Instance.Address2 = _dataSource[lastIndex].Address2;
                Singleton.Instance.City = _dataSource[lastIndex].City.Name;
                Singleton.Instance.State = _dataSource[lastIndex].City.StateId;
                Singleton.Instance.Zip = _dataSource[lastIndex].Zip;
                Singleton.Instance.Phone = _dataSource[lastIndex].Phone;

                // Notify listeners that the default address is available.
                Singleton.Instance.ShowAddress?.Invoke();
            }
        }

        // Organize the datasource with at least one item for data grid button status visibility feature
        if (DataSourceTaskedPlates.Count == 0) {
            Car newCar = new() {
                Id = NewRowValue,
                Title = "New License Plate",
                Type = new CarType() { Id = TlcPlateId.ToUpper(), Name = TlcPlate },
                ImageURL = GetImagePath("CarImage"),
                IsMonthlyCar = true,
            };

            // Enable data grid button visibility
            DataSourceTaskedPlates.Add(newCar);
            DataSourceTaskedPlates.Remove(newCar);
        }

        if (DataSourceAssignedPlates.Count == 0) {
            Car newCar = new() {
                Id = NewRowValue,
                Title = "New License Plate",
                Type = new CarType() { Id = TlcPlateId.ToUpper(), Name = TlcPlate },
                ImageURL = GetImagePath("CarImage"),
                IsMonthlyCar = true,
            };

            // Enable data grid button visibility
            DataSourceAssignedPlates.Add(newCar);
            DataSourceAssignedPlates.Remove(newCar);
        }

        if (DataSourceTaskedVehicles.Count == 0) {
            Car newCar = new() {
                Id = NewRowValue,
                Title = "New License Plate",
                Type = new CarType() { Id = TlcPlateId.ToUpper(), Name = TlcPlate },
                ImageURL = GetImagePath("CarImage"),
                IsMonthlyCar = true,
            };

            // Enable save button visibility
            DataSourceTaskedVehicles.Add(newCar);
            DataSourceTaskedVehicles.Remove(newCar);
        }

        if (DataSourceAssignedVehicles.Count == 0) {
            Car newCar = new() {
                Id = NewRowValue,
                Title = "New License Plate",
                Type = new CarType() { Id = TlcPlateId.ToUpper(), Name = TlcPlate },
                ImageURL = GetImagePath("CarImage"),
                IsMonthlyCar = true,
            };

            // Enable save button visibility
            DataSourceAssignedVehicles.Add(newCar);
            DataSourceAssignedVehicles.Remove(newCar);
        }

        // Enable grids
        PlateGridEnabled = true;
        VehicleGridEnabled = true;

        // Hide Details grid on tab changed
        Singleton.Instance.MainTabControlSelectionChanged = MainTabControlSelectionChanged;
        Singleton.Instance.IsBusy = false;
        Singleton.Instance.CarListingIsLoading = false;
    }

    #endregion loadListing

    #region loadDropDownData

    /// <summary>
    /// Loads the combo box options from database website.
    /// </summary>
    private async Task LoadCarInsuranceAsync() {
        // The liability list is stored in Singleton.Instance and then read back into the bound
        // property.
        Singleton.Instance.InsurancesList = await _model.GetCarInsurancesAsync(InsuranceType.Liability);
        InsurancesList = Singleton.Instance.InsurancesList!;
    }

    /// <summary>
    /// Loads the combo box options from database website.
    /// </summary>
    private async Task LoadCarFullInsuranceAsync() {
        // The list is copied so that reordering does not touch the model's result. Only the first
        // exact "No coverage" entry moves to index 0: [A, No coverage, B] becomes [No coverage, A,
        // B], and a list without it keeps its order.
        List<CarInsurance> insuranceList = new(await _model.GetCarInsurancesAsync(InsuranceType.FullCoverage));
        CarInsurance? customCoverageInsurance = insuranceList.FirstOrDefault(x => x.Name == "No coverage");
        if (customCoverageInsurance is not null) {
            // Remove it from its current position
            insuranceList.Remove(customCoverageInsurance);

            // Insert it at index 0
            insuranceList.Insert(0, customCoverageInsurance);
        }

        Singleton.Instance.FullInsuranceList = insuranceList;
        FullInsuranceList = Singleton.Instance.FullInsuranceList!;
    }

    private async Task GetCarBrandsAsync() {
        BrandList = await _model.GetCarBrandsAsync();
    }

    private async Task GetCarTypesAsync() {
        CarTypes = await _model.GetCarTypesAsync();
    }

    /// <summary>
    /// Fetches every booking visible in the owner role. LoadCarListing then matches them to cars by
    /// CarId.
    /// </summary>
    private async Task<List<BookingsDTO>> GetAllBookings() {
        return await _bookingModel.GetAllBookingsAsync(UserRole.Owner);
    }

    #endregion loadDropDownData

    /// <summary>
    /// Only saved rows open details. A null parameter, a non-Car value, a blank id or a "new-" id
    /// shows the no-selection error.
    /// </summary>
    private void ShowItemDetails(object param) {
        if (param is Car record && !string.IsNullOrWhiteSpace(record.Id) && !record.Id.StartsWith(NewPropertyName)) {
            CarDetailsViewModel carDetailsViewModel = new();
            CarDetailsControl carDetailsControl = new() { DataContext = carDetailsViewModel };
            Window window = new() {
                Title = "Car Details",
                Content = carDetailsControl,
                Width = 1000,
                Height = 800,
                ShowInTaskbar = true,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
            };

            // The details load starts before the modal window opens. Its fault handler is posted
            // to the UI context, which the modal window's message loop keeps serving.
            _ = carDetailsViewModel.LoadCarDetailsAsync(record.Id).ContinueWith(t => {
                if (t.Exception is not null) {
                    _ = MessageBox.Show("Failed to load car details.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }, TaskScheduler.FromCurrentSynchronizationContext());

            // ShowDialog blocks until the window closes. Only then is UpdateSuccess read, and a
            // reload is started without awaiting it.
            window.ShowDialog();

            // Reload the list if some changes was made to the car details.
            if (carDetailsViewModel.UpdateSuccess) {
                _ = LoadCarListing();
            }
        }
        else {
            ShowNoCarSelectedError();
        }
    }

    private void BookingReservation() {
        // A missing row or a null id stops here, before any status check.
        if (SelectedItemRow?.Id is null) {
            ShowNoCarSelectedError();
            return;
        }

        // Booking is allowed only for Completed, NotBooked or the enum's zero value. Any other
        // status counts as already booked and clears the selection.
        if (SelectedItemRow.BookingStatus != BookingStatus.Completed && SelectedItemRow.BookingStatus != BookingStatus.NotBooked && SelectedItemRow.BookingStatus != 0) {
            string vehicle = SelectedItemRow.IsMonthlyCar ? "License Plate" : "Vehicle";
            _ = MessageBox.Show($"The current {vehicle} is already booked." +
                                $"\nPlease cancel reservation for plate: {SelectedItemRow.PlateNumber} first.",
                                "Booking Error", MessageBoxButton.OK, MessageBoxImage.Error);

            SelectedItemRow = null;
            return;
        }

        if (string.IsNullOrWhiteSpace(SelectedItemRow?.Id)) {
            ShowNoCarSelectedError();
            SelectedItemRow = null;
            return;
        }

        // Unsaved rows keep their "new-" id until a reload, so they cannot be booked.
        if (SelectedItemRow?.Id.StartsWith(NewPropertyName) == true) {
            _ = MessageBox.Show("Please save the NEW Car/Plate before book the reservation.", "Booking Reservation", MessageBoxButton.OK, MessageBoxImage.Information);
            return;
        }

        if (SelectedItemRow is not null) {
            // The driver-email dialog receives the row and blocks until it is closed, and then the
            // selection is cleared.
            new BookingDriverEmail(SelectedItemRow).ShowDialog();
        }

        SelectedItemRow = null;
    }

    private async Task CancelReservation() {
        // The flag stops a second run while one is waiting on the server or on the confirmation
        // dialog. Each early return after it is set resets it.
        if (_showingCancelReservationForm) {
            return;
        }

        if (SelectedItemRow?.Id is null) {
            ShowNoCarSelectedError();
            return;
        }

        _showingCancelReservationForm = true;

        // Can not apply cancel reservation if the booking status for current plate is either Complete or NotBooked <===> row status History or Pending
        if (SelectedItemRow.BookingStatus is BookingStatus.Completed or BookingStatus.NotBooked) {
            string vehicle = SelectedItemRow.IsMonthlyCar ? "License Plate" : "Vehicle";
            string cancelErrorHeader = "The current " + vehicle + " is not booked. Cancel Reservation could not be applied.";

            if (SelectedItemRow.IsMonthlyCar) {
                DataGridPlatesTaskedInfoHeader = cancelErrorHeader;
            }
            else {
                DataGridVehiclesTaskedInfoHeader = cancelErrorHeader;
            }

            SelectedItemRow = null;
            _showingCancelReservationForm = false;
            return;
        }

        // Get last booking info
        List<BookingsDTO> bookingsList = await _bookingModel.GetBookingsOfCarAsync(SelectedItemRow.Id, (int)RentalType.Daily);
        if (bookingsList.Count == 0) {
            string cancelErrorHeader = "Cancel Reservation Failed, Error: no booking found for Plates: " + SelectedItemRow.PlateNumber;
            if (SelectedItemRow.IsMonthlyCar) {
                DataGridPlatesTaskedInfoHeader = cancelErrorHeader;
            }
            else {
                DataGridVehiclesTaskedInfoHeader = cancelErrorHeader;
            }

            SelectedItemRow = null;
            _showingCancelReservationForm = false;
            return;
        }

        // When the server returns several bookings, the local selection rule from LoadCarListing
        // is applied to the cached bookings. If it picks a Completed one, the cancellation is
        // refused.
        if (bookingsList.Count > 1) {
            BookingsDTO? lastBooking = null;
            List<BookingsDTO> bookings = [.. _allBookingsData.Where(x => x.CarId == SelectedItemRow.Id).OrderBy(x => x.DateFrom)];
            if (bookings.Count == 1) {
                lastBooking = bookings[0];
            }
            else if (bookings.Count > 1) {
                lastBooking = bookings.FirstOrDefault(x => x.Status == BookingStatus.Approved) ??
                              bookings.FirstOrDefault(x => x.Status == BookingStatus.ApprovedWaitingForInsuranceApproval) ??
                              bookings.FirstOrDefault(x => x.Status == BookingStatus.Completed);
            }

            // Can not apply cancel reservation if the booking status for current plate is Complete.
            if (lastBooking?.Status is BookingStatus.Completed) {
                string cancelErrorHeader = "Cancel Reservation Failed, Error: all booking records found for Plates: " + SelectedItemRow.PlateNumber + " are COMPLETE. Please contact support team.";
                if (SelectedItemRow.IsMonthlyCar) {
                    DataGridPlatesAssignedInfoHeader = cancelErrorHeader;
                }
                else {
                    DataGridVehiclesAssignedInfoHeader = cancelErrorHeader;
                }

                SelectedItemRow = null;
                _showingCancelReservationForm = false;
                return;
            }
        }

        // Prompt message to confirm if the user want to proceed request cancellation for registered rider/driver.
        WindowBooking dlg = new ("Confirmation for Reservation Cancellation." +
            $"\r\rTitle: {SelectedItemRow.Title}\rLicense Plate: {SelectedItemRow.PlateNumber}\rDriver: {SelectedItemRow.RenterFirstName} {SelectedItemRow.RenterLastName} - Phone: {SelectedItemRow.RenterPhoneNumber}\r\rBooked Period From: {bookingsList[0].DateFrom} To: {bookingsList[0].DateTo}");
        // Both the period shown here and the booking cancelled below come from the first entry the
        // server returned. The guard flag is reset as soon as the dialog closes.
        dlg.ShowDialog();
        _showingCancelReservationForm = false;

        // Abort request cancellation
        if (!dlg.ApplyCancellation) {
            string cancelErrorHeader = "Booking cancellation, License Plate: [" + SelectedItemRow.PlateNumber + "] aborted by the user.";
            if (SelectedItemRow.IsMonthlyCar) {
                DataGridPlatesAssignedInfoHeader = cancelErrorHeader;
            }
            else {
                DataGridVehiclesAssignedInfoHeader = cancelErrorHeader;
            }

            SelectedItemRow = null;
            return;
        }

        // Apply request cancellation for the registered rider/driver
        if ((await _bookingModel.CancelBookingRequestAsync(bookingsList[0].BookingId, UserRole.Owner, SelectedItemRow.RenterFirstName, SelectedItemRow.RenterLastName, CancelType.None)).IsSuccess) {
            string cancelSuccessHeader = "Booking reservation for License Plate: [" + SelectedItemRow.PlateNumber + "] was successfully cancelled.";
            if (SelectedItemRow.IsMonthlyCar) {
                DataGridPlatesAssignedInfoHeader = cancelSuccessHeader;
            }
            else {
                DataGridVehiclesAssignedInfoHeader = cancelSuccessHeader;
            }

            await LoadCarListing();
            SelectedItemRow = null;
        }
        else {
            string cancelFailedHeader = "Failed to cancel booking reservation for License Plate: [" + SelectedItemRow.PlateNumber + "].";
            if (SelectedItemRow.IsMonthlyCar) {
                DataGridPlatesAssignedInfoHeader = cancelFailedHeader;
            }
            else {
                DataGridVehiclesAssignedInfoHeader = cancelFailedHeader;
            }

            SelectedItemRow = null;
        }
    }

    /// <summary>
    /// Saves only rows recorded in _modifiedRecords. A new row that has never been edited is not
    /// tracked and is not saved.
    /// </summary>
    private async Task SaveRow(string? param) {
        // With nothing tracked, the buttons are not recomputed either, because the finally block
        // is never entered.
        if (_modifiedRecords.Count == 0) {
            return;
        }

        bool updateSuccess = false;
        try {
            // "car" handles tracked rows whose type is not the plate type, and "plate" handles
            // plate rows. Any other parameter saves nothing but still refreshes the buttons.
            if (param?.ToLowerInvariant() == CarCommand) {
                foreach (KeyValuePair<string, string> item in _modifiedRecords.Where(x => !x.Value.Equals(TlcPlateId, StringComparison.CurrentCultureIgnoreCase))) {
                    // Check if current item is in the Tasked vehicles list
                    var record = _dataSourceTaskedVehicles.FirstOrDefault(x => x.Id.Equals(item.Key, StringComparison.CurrentCultureIgnoreCase));
                    if (record is not null) {
                        // Only new rows get the server duplicate-plate check, and only in the
                        // tasked grid. Any failed check ends the whole save at once and leaves
                        // later rows tracked.
                        if (record.Id.StartsWith(NewPropertyName) && !await ValidateLicensePlate(record.PlateNumber, DataGridType.CarUnassigned)) {
                            return;
                        }

                        if (!ValidateRowSuccess(record, param)) {
                            return;
                        }

                        // The flag holds the last row's result, so the reload below depends on the
                        // last row only. With two rows, the first saved and the second failed, no
                        // reload is started.
                        updateSuccess = await UpdateRow(record, param);
                        if (updateSuccess) {
                            _ = _modifiedRecords.Remove(item.Key);
                        }
                    }
                    else {
                        // Check if current item is in the Assigned vehicles list
                        record = _dataSourceAssignedVehicles.FirstOrDefault(x => x.Id.Equals(item.Key, StringComparison.CurrentCultureIgnoreCase));
                        if (record is not null) {
                            if (!ValidateRowSuccess(record, param)) {
                                return;
                            }

                            updateSuccess = await UpdateRow(record, param);
                            if (updateSuccess) {
                                _ = _modifiedRecords.Remove(item.Key);
                            }
                        }
                    }
                }
            }

            if (param?.ToLowerInvariant() == PlateCommand) {
                // Same sequence for plates, reporting duplicate plates on the tasked plates
                // header.
                foreach (KeyValuePair<string, string> item in _modifiedRecords.Where(x => x.Value.Equals(TlcPlateId, StringComparison.CurrentCultureIgnoreCase))) {
                    // Check if current item is in the Tasked Plates list
                    var record = _dataSourceTaskedPlates.FirstOrDefault(x => x.Id.Equals(item.Key, StringComparison.CurrentCultureIgnoreCase));
                    if (record is not null) {
                        if (record.Id.StartsWith(NewPropertyName) && !await ValidateLicensePlate(record.PlateNumber, DataGridType.PlateUnassigned)) {
                            return;
                        }

                        if (!ValidateRowSuccess(record, param)) {
                            return;
                        }

                        updateSuccess = await UpdateRow(record, param);
                        if (updateSuccess) {
                            _ = _modifiedRecords.Remove(item.Key);
                        }
                    }
                    else {
                        // Check if current item is in the Assigned Plates list
                        record = _dataSourceAssignedPlates.FirstOrDefault(x => x.Id.Equals(item.Key, StringComparison.CurrentCultureIgnoreCase));
                        if (record is not null) {
                            if (!ValidateRowSuccess(record, param)) {
                                return;
                            }

                            updateSuccess = await UpdateRow(record, param);
                            if (updateSuccess) {
                                _ = _modifiedRecords.Remove(item.Key);
                            }
                        }
                    }
                }
            }

            // IsBusy is raised before the reload, which is started without awaiting. The reload
            // clears all tracking, including rows that failed.
            if (updateSuccess) {
                Singleton.Instance.IsBusy = true;
                _ = LoadCarListing(true);
            }
        }
        finally {
            // Update the button enabled state after saving
            SaveVehicleRowButtonEnabled = _modifiedRecords.Count > 0 && !_modifiedRecords.ContainsValue(TlcPlateId.ToUpper());
            SaveLicensePlateRowButtonEnabled = _modifiedRecords.Count > 0 && _modifiedRecords.ContainsValue(TlcPlateId.ToUpper());
            OnPropertyChanged(nameof(SaveVehicleRowButtonEnabled));
            OnPropertyChanged(nameof(SaveLicensePlateRowButtonEnabled));
        }
    }

    /// <summary>
    /// Any server match for the plate, owned by this owner or by another, rejects the row. Only the
    /// first match is reported, on the info header of the given grid.
    /// </summary>
    private async Task<bool> ValidateLicensePlate(string plateList, DataGridType dataGridType) {
        // The whole plate text goes to the server as given. The owner test only chooses the
        // wording, and either match rejects the row.
        var list = await _model.GetCarListByPlates(plateList);
        if (list.Count > 0) {
            foreach (Car item in list) {
                if (item.OwnerId == Singleton.Instance.OwnerId) {
                    string message = "License Plate [" + item.PlateNumber + "] is already linked to your account.";
                    SetInfoMessage(dataGridType, message);
                }
                else {
                    string message = "License Plate [" + item.PlateNumber + "] is already registered under a different user. Please check your entry or contact support if you believe this is an error.";
                    SetInfoMessage(dataGridType, message);
                }

                return false;
            }
        }

        return true;
    }

    private static bool ValidateRowSuccess(Car record, string? param) {
        // SaveRow calls this only inside its "car" and "plate" branches, so the parameter is set
        // there.
        if (param is null) {
            throw new ArgumentNullException(nameof(param), "Validate row parameter cannot be null.");
        }

        // All rows need plate, plate state, Address1, city, state, zip, VIN, title, a weekly price
        // above zero and minimum reservation days above zero. Brand, model, both colours, year and
        // both insurance names are required only for "car", so a plate row without a brand passes.
        bool isCarCommand = param.ToLowerInvariant() == CarCommand;
        List<string> missingFields = [];
        if (string.IsNullOrWhiteSpace(record?.PlateNumber)) {
            missingFields.Add("License Plate");
        }

        if (string.IsNullOrWhiteSpace(record?.PlateNumberState?.Abbreviation)) {
            missingFields.Add("License Plate State");
        }

        if (string.IsNullOrWhiteSpace(record?.Address1)) {
            missingFields.Add("Address Line 1");
        }

        if (string.IsNullOrWhiteSpace(record?.City?.Name)) {
            missingFields.Add("City");
        }

        if (string.IsNullOrWhiteSpace(record?.City?.StateId)) {
            missingFields.Add("State");
        }

        if (string.IsNullOrWhiteSpace(record?.Zip)) {
            missingFields.Add("Zip Code");
        }

        if (string.IsNullOrWhiteSpace(record?.Vin)) {
            missingFields.Add("VIN");
        }

        if (string.IsNullOrWhiteSpace(record?.Title)) {
            missingFields.Add("Title");
        }

        if (string.IsNullOrWhiteSpace(record?.Brand) && isCarCommand) {
            missingFields.Add("Brand");
        }

        if (string.IsNullOrWhiteSpace(record?.Model) && isCarCommand) {
            missingFields.Add("Model");
        }

        if (record is not null && record.PriceFullTimePerWeek <= 0.00m) {
            missingFields.Add("Price Per Week");
        }

        if (string.IsNullOrWhiteSpace(record?.Color) && isCarCommand) {
            missingFields.Add("Exterior Color");
        }

        if (string.IsNullOrWhiteSpace(record?.InteriorColor) && isCarCommand) {
            missingFields.Add("Interior Color");
        }

        // The year must be above 2000: 2000 is rejected and 2001 accepted.
        if ((record?.Year == null || record.Year <= 2000) && isCarCommand) {
            missingFields.Add("Year");
        }

        if (string.IsNullOrWhiteSpace(record?.Insurance.Name) && isCarCommand) {
            missingFields.Add("Insurance");
        }

        if (string.IsNullOrWhiteSpace(record?.FullCoverageInsurance.Name) && isCarCommand) {
            missingFields.Add("Full Coverage");
        }

        // The lifted comparison adds nothing when the value is null. New plate rows start at 30,
        // so they pass.
        if (record?.MinReservationDays <= 0) {
            missingFields.Add("Min Reservation Days");
        }

        // All missing fields are listed in one box, but the checks below still run. A row missing
        // its zip with a 15-character VIN shows the missing-fields box and then the VIN box, and
        // returns false at the VIN check.
        if (missingFields.Count > 0) {
            _ = MessageBox.Show(missingFields.Aggregate("Missing required fields:\n\n", (current, item) => current + ("• " + item + "\n")) +
                                "\nPlease complete the required fields before save new vehicle.", SaveValidationError, MessageBoxButton.OK, MessageBoxImage.Error);
        }

        // Validate state in the system
        string? state = record?.City?.StateId;
        // A null state was already reported as missing and is skipped here. A non-null value must
        // be in State.ShortStateList, or the save stops with a message.
        string? plateState = record?.PlateNumberState?.Abbreviation;
        if (state is not null && !State.ShortStateList.Contains(state)) {
            _ = MessageBox.Show($"State [{state}] is not valid.\nPlease select a valid state for plate: [{record?.PlateNumber}].", SaveValidationError, MessageBoxButton.OK, MessageBoxImage.Error);
            return false;
        }

        if (plateState is not null && !State.ShortStateList.Contains(plateState)) {
            _ = MessageBox.Show($"*Plate State [{plateState}] is not valid.\nPlease select a valid state for plate: [{record?.PlateNumber}].", SaveValidationError, MessageBoxButton.OK, MessageBoxImage.Error);
            return false;
        }

        // Additional check for VIN must be between 17 - 20 characters
        if (!string.IsNullOrWhiteSpace(record?.Vin) && (record?.Vin.Length is < 17 or > 20)) {
            _ = MessageBox.Show("The VIN should be between 17 and 20 characters." + "\n\r" +
                "Please correct VIN for plate: [" + record?.PlateNumber + "].", SaveValidationError, MessageBoxButton.OK, MessageBoxImage.Error);
            return false;
        }

        return missingFields.Count == 0;
    }

    /// <summary>
    /// Reports progress on the tasked header. A parameter other than "car" counts as plates, and
    /// the result tells SaveRow whether to drop the row from tracking.
    /// </summary>
    private async Task<bool> UpdateRow(Car record, string? param) {
        string basicInfo = "Uploading record with Plate: [" + record.PlateNumber + "], please wait...";
        bool carGridModified;
        if (param?.ToLowerInvariant() == CarCommand) {
            carGridModified = true;
            DataGridVehiclesTaskedInfoHeader = basicInfo;
        }
        else {
            carGridModified = false;
            DataGridPlatesTaskedInfoHeader = basicInfo;
        }

        // A one-second pause before the upload and another after a success, so each saved row
        // takes at least two seconds.
        await Task.Delay(TimeSpan.FromSeconds(1));

        // The row is marked as accepting the terms before mapping, so every upload carries it.
        record.TermsAndConditions = true;
        CarDetailsRequest carDTO = await _model.MapCarToCarDetail(record, param);

        bool updateSuccess;
        // New rows get a fresh GUID on the request only, and the grid row keeps its "new-" id
        // until a reload replaces it. New rows upload their own image path, while updates pass the
        // default image name.
        if (record.Id.StartsWith(NewPropertyName)) {
            // Save Car
            carDTO.Id = Guid.NewGuid().ToString();
            updateSuccess = await _model.UploadCarAsync(carDTO, record.ImageURL, null, null );
        }
        else {
            // Update existing car
            updateSuccess = await _model.UpdateCarAsync(carDTO, DefaultCarImageName, null, null);
        }

        // The header keeps the success or failure text after the save ends.
        if (updateSuccess) {
            basicInfo = "\"" + record.Title + "\", License Plate: [" + record.PlateNumber + "] saved successfully.";
            if (carGridModified) {
                DataGridVehiclesTaskedInfoHeader = basicInfo;
            }
            else {
                DataGridPlatesTaskedInfoHeader = basicInfo;
            }

            await Task.Delay(TimeSpan.FromSeconds(1));
            return true;
        }
        else {
            basicInfo = $"Failed to save \"{record.Title}\", License Plate: [{record.PlateNumber}].";
            if (carGridModified) {
                DataGridVehiclesTaskedInfoHeader = basicInfo;
            } else {
                DataGridPlatesTaskedInfoHeader = basicInfo;
            }

            return false;
        }
    }

    #region Not used feature because we don't update any image anymore

    private async Task<List<CarDetailsResponse>> UpdatedRowList(List<Car> uploadList) {
        foreach (Car item in uploadList) {
            item.TermsAndConditions = true;
            await _model.MapCarToCarDetail(item, null);
        }

        return [];
    }

    #endregion Not used feature because we don't update any image anymore

    /// <summary>
    /// Goes three folders up from the executable folder into Images. With the base folder
    /// C:\p\a\b\c\, the name X resolves to C:\p\Images\X. Whether the file exists is not checked.
    /// </summary>
    private string GetImagePath(string imageName) {
        string exeDirectory = AppContext.BaseDirectory;
        string relativePath = Path.Combine("..", "..", "..", "Images", imageName);
        return Path.GetFullPath(Path.Combine(exeDirectory, relativePath));
    }

    private static void ShowNoCarSelectedError() => _ = MessageBox.Show("No row selected.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);

    private void NewVehicleRow() {
        // The vehicle grid stays disabled until the next LoadCarListing enables it.
        VehicleGridEnabled = false;

        City? city = null;
        StateInfo? stateInfo = null;
        string? address1 = null, address2 = null, zipCode = null, phone = null;
        // Defaults from the last load are used when Address1 is not blank. A missing city name or
        // state becomes "n/a". Without defaults, New York, NY is used.
        if (!string.IsNullOrWhiteSpace(Singleton.Instance.Address1)) {
            address1 = Singleton.Instance.Address1;
            address2 = Singleton.Instance.Address2;
            city = new City {
                Name = Singleton.Instance.City ?? "n/a",
                StateId = !string.IsNullOrWhiteSpace(Singleton.Instance.State) ? Singleton.Instance.State : "n/a"
            };

            zipCode = Singleton.Instance.Zip;
            phone = Singleton.Instance.Phone;
        }

        city ??= new City {
            Name = DefaultCity,
            StateId = DefaultState
        };

        // stateInfo is still null here, so the plate state is always NY with a newly generated id.
        stateInfo ??= new StateInfo {
            Id = Guid.NewGuid().ToString(),
            Abbreviation = DefaultState
        };

        // The VIN is an upper-case GUID with its dashes removed, which gives 32 hex digits, cut to
        // the first 20. It passes the 17-to-20 length check, and the fixed type id keeps the row
        // out of the plate grids.
        var newVehicleCar = new Car {
            Id = NewRowValue,
            ImageURL = GetImagePath(DefaultCarImageName),
            IsGoingToDelete = false,
            OwnerId = Singleton.Instance.OwnerId ?? string.Empty,
            IsPedicabCar = false,
            IsPublished = true,
            TermsAndConditions = true,
            Updated = DateTime.MinValue,
            RentalType = EnumRentalType.FullTime,
            Type = new CarType() { Id = "3ddc7eaf-5717-4175-8ea2-154892f6bad6".ToLower(), Name = "X" },
            Address1 = string.IsNullOrWhiteSpace(address1) ? string.Empty : address1,
            Address2 = string.IsNullOrWhiteSpace(address2) ? string.Empty : address2,
            City = city,
            Zip = string.IsNullOrWhiteSpace(zipCode) ? string.Empty : zipCode,
            PlateNumberState = stateInfo,
            Phone = string.IsNullOrWhiteSpace(phone) ? string.Empty : phone,
            RenterFirstName = NoReservation,
            RenterLastName = NoReservation,
            RenterPhoneNumber = NoReservation,
            RenterEmail = NoReservation,
            IsMonthlyCar = false,
            TollTagAttached = true,
            RentersTag = true,
            RequestShipTag = false,
            Vin = Guid.NewGuid().ToString().ToUpper().Replace("-", string.Empty).Substring(0, 20),
            IsExternal = true,
        };

        // Injects the insurance info selected by the user.
        newVehicleCar.Insurance = SelectedItemRow?.Insurance is null
            ? new CarInsurance()
            : new CarInsurance { Id = SelectedItemRow.Insurance.Id, Name = SelectedItemRow.Insurance.Name };
        // Insurance is copied as new objects from the selected row, so editing the new row leaves
        // the selected one unchanged. Without a selection, empty objects are used.
        newVehicleCar.FullCoverageInsurance = SelectedItemRow?.FullCoverageInsurance is null
            ? new CarInsurance()
            : new CarInsurance { Id = SelectedItemRow.FullCoverageInsurance.Id, Name = SelectedItemRow.FullCoverageInsurance.Name };

        // Adding the row to _dataSource keeps it through searches and rebuilds without fetching.
        // Adding it to the grid subscribes its edits.
        _dataSource.Add(newVehicleCar);
        DataSourceTaskedVehicles.Add(newVehicleCar);

        // Enable details grid visibility
        if (CarListingGridDetailsVisibility == Visibility.Collapsed) {
            CarListingGridDetailsVisibility = Visibility.Visible;
        }

        // Set focus to new row
        DataSourceTaskedVehiclesSetFocus();
    }

    /// <summary>
    /// Always executable.
    /// </summary>
    private bool CanExecuteNewVehicleRowCommand() => true;

    private void NewPlateRow() {
        PlateGridEnabled = false;

        City? city = null;
        StateInfo? stateInfo = null;
        string? address1 = null, address2 = null, zipCode = null, phone = null;
        // Unlike the vehicle row, defaults are used whenever Address1 is not null, even if blank.
        // City and state are then taken as they are, without the "n/a" fallback.
        if (Singleton.Instance.Address1 is not null) {
            address1 = Singleton.Instance.Address1;
            address2 = Singleton.Instance.Address2;
            city = new City {
                Name = Singleton.Instance.City!,
                StateId = Singleton.Instance.State!
            };

            zipCode = Singleton.Instance.Zip;
            phone = Singleton.Instance.Phone;
        }

        city ??= new City {
            Name = DefaultCity,
            StateId = DefaultState
        };

        stateInfo ??= new StateInfo {
            Id = Guid.NewGuid().ToString(),
            Abbreviation = DefaultState
        };

        // Plate rows start with 30 minimum reservation days, the upper-cased plate type,
        // IsMonthlyCar set and the plate image, and then go to the tasked plates grid.
        var newPlateCar = new Car {
            Id = NewRowValue,
            ImageURL = GetImagePath("TlcPlate.png"),
            IsGoingToDelete = false,
            OwnerId = Singleton.Instance.OwnerId ?? string.Empty,
            IsPedicabCar = false,
            IsPublished = true,
            TermsAndConditions = true,
            Updated = DateTime.MinValue,
            RentalType = EnumRentalType.FullTime,
            MinReservationDays = 30,
            Type = new CarType() { Id = TlcPlateId.ToUpper(), Name = TlcPlate },
            Address1 = string.IsNullOrWhiteSpace(address1) ? string.Empty : address1,
            Address2 = string.IsNullOrWhiteSpace(address2) ? string.Empty : address2,
            City = city,
            Zip = string.IsNullOrWhiteSpace(zipCode) ? string.Empty : zipCode,
            PlateNumberState = stateInfo,
            Phone = string.IsNullOrWhiteSpace(phone) ? string.Empty : phone,
            RenterFirstName = NoReservation,
            RenterLastName = NoReservation,
            RenterPhoneNumber = NoReservation,
            RenterEmail = NoReservation,
            TollTagAttached = false,
            IsExternal = false,
            RentersTag = false,
            RequestShipTag = false,
            Vin = Guid.NewGuid().ToString().ToUpper().Replace("-", string.Empty).Substring(0, 20),
            IsMonthlyCar = true,
        };

        // Injects the insurance info selected by the user.
        newPlateCar.Insurance = SelectedItemRow?.Insurance is null
            ? new CarInsurance()
            : new CarInsurance { Id = SelectedItemRow.Insurance.Id, Name = SelectedItemRow.Insurance.Name };
        newPlateCar.FullCoverageInsurance = SelectedItemRow?.FullCoverageInsurance is null
            ? new CarInsurance()
            : new CarInsurance { Id = SelectedItemRow.FullCoverageInsurance.Id, Name = SelectedItemRow.FullCoverageInsurance.Name };

        _dataSource.Add(newPlateCar);
        DataSourceTaskedPlates.Add(newPlateCar);

        // Enable data details grid
        if (PlateListingGridDetailsVisibility == Visibility.Collapsed) {
            PlateListingGridDetailsVisibility = Visibility.Visible;
        }

        // Set focus to new row
        DataSourceTaskedPlatesSetFocus();
    }

    private bool CanExecuteNewPlateRowCommand() => true;

    /// <summary>
    /// Hide the details car grid form.
    /// </summary>
    private void MainTabControlSelectionChanged() {
        // Clears the selection when the main tab changes. LoadCarListing registers this method
        // with Singleton.Instance.
        if (SelectedItemRow is not null) {
            SelectedItemRow = null;
        }
    }

    private void SearchRecord(string? param) {
        if (string.IsNullOrWhiteSpace(param)) {
            _ = MessageBox.Show("Missing search licence plate parameter", "Search Error", MessageBoxButton.OK, MessageBoxImage.Error);
            return;
        }

        // Determine specific search filter
        string? searchValue = param?.ToLowerInvariant() == VehicleCommand ? SearchCarListValue?.ToLower() : SearchPlateListValue?.ToLower();

        // Build search list box filter
        bool isCarGridCommand = !string.IsNullOrWhiteSpace(param) && param == VehicleCommand;

        // Must have at least 2 chars at least for search
        if (string.IsNullOrWhiteSpace(searchValue) || searchValue.Length < 2) {
            _ = MessageBox.Show("Please enter at least 2 characters to search.", "Search Error", MessageBoxButton.OK, MessageBoxImage.Warning);
            return;
        }

        if (string.IsNullOrWhiteSpace(searchValue)) {
            _ = MessageBox.Show("Please enter a license plate number to search.", "Search Error", MessageBoxButton.OK, MessageBoxImage.Warning);
            return;
        }

        // Both vehicle grids are emptied and refilled from _dataSource. A row matches when its
        // plate number or renter first or last name contains the text in any case, or its renter
        // phone contains it exactly. Searching "ab" finds plate "XAB123".
        if (isCarGridCommand) {
            // Clean up last search
            DataSourceTaskedVehicles.Clear();
            DataSourceAssignedVehicles.Clear();

            var cars = _dataSource
                .Where(x =>
                    x.Type.Id != TlcPlateId && (x.PlateNumber != null && x.PlateNumber.Contains(searchValue, StringComparison.OrdinalIgnoreCase) ||
                    x.RenterFirstName.Contains(searchValue, StringComparison.OrdinalIgnoreCase) ||
                    x.RenterLastName.Contains(searchValue, StringComparison.OrdinalIgnoreCase) ||
                    x.RenterPhoneNumber.Contains(searchValue)))
                .ToList();
            if (cars.Count > 0) {
                // The same booking choice as in LoadCarListing sorts the matches into the grids.
                // Here BookingStatus is written only for Completed bookings, and IsMonthlyCar is
                // not touched.
                if (_allBookingsData.Count > 0) {
                    foreach (Car item in cars) {
                        BookingsDTO? booking = null;
                        List<BookingsDTO> bookings = [.. _allBookingsData.Where(x => x.CarId == item.Id).OrderBy(x => x.DateFrom)];
                        if (bookings.Count == 1) {
                            booking = bookings[0];
                        }
                        else if (bookings.Count > 1) {
                            booking = bookings.FirstOrDefault(x => x.Status == BookingStatus.Approved) ??
                                      bookings.FirstOrDefault(x => x.Status == BookingStatus.ApprovedWaitingForInsuranceApproval) ??
                                      bookings.FirstOrDefault(x => x.Status == BookingStatus.Completed);
                        }

                        if (booking is null) {
                            item.RenterFirstName = NoReservation;
                            item.RenterLastName = NoReservation;
                            item.RenterPhoneNumber = NoReservation;
                            item.RenterEmail = NoReservation;
                            DataSourceTaskedVehicles.Add(item);
                        }
                        else if (booking.Status == BookingStatus.Completed) {
                            item.RenterFirstName = booking.RenterFirstName;
                            item.RenterLastName = booking.RenterLastName;
                            item.RenterPhoneNumber = booking.RenterPhoneNumber;
                            item.RenterEmail = booking.RenterEmail;
                            item.BookingStatus = booking.Status;
                            DataSourceTaskedVehicles.Add(item);
                        }
                        else {
                            item.RenterFirstName = booking.RenterFirstName;
                            item.RenterLastName = booking.RenterLastName;
                            item.RenterPhoneNumber = booking.RenterPhoneNumber;
                            item.RenterEmail = booking.RenterEmail;
                            DataSourceAssignedVehicles.Add(item);
                        }
                    }
                }
                else {
                    foreach (Car item in cars) {
                        item.RenterFirstName = NoReservation;
                        item.RenterLastName = NoReservation;
                        item.RenterPhoneNumber = NoReservation;
                        item.RenterEmail = NoReservation;
                        DataSourceTaskedVehicles.Add(item);
                    }
                }
            }

            // With no match, both grids stay empty. These notifications are raised in every case.
            OnPropertyChanged(nameof(DataSourceTaskedVehicles));
            OnPropertyChanged(nameof(DataSourceAssignedVehicles));
            return;
        }

        // Clean up last search
        DataSourceTaskedPlates.Clear();
        DataSourceAssignedPlates.Clear();

        var licensePlates = _dataSource
            .Where(x =>
                x.Type.Id == TlcPlateId && (x.PlateNumber != null && x.PlateNumber.Contains(searchValue, StringComparison.OrdinalIgnoreCase) ||
                x.RenterFirstName.Contains(searchValue, StringComparison.OrdinalIgnoreCase) ||
                x.RenterLastName.Contains(searchValue, StringComparison.OrdinalIgnoreCase) ||
                x.RenterPhoneNumber.Contains(searchValue)))
            .ToList();

        if (licensePlates.Count > 0) {
            if (_allBookingsData.Count > 0) {
                foreach (Car item in licensePlates) {
                    BookingsDTO? booking = null;
                    List<BookingsDTO> bookings = [.. _allBookingsData.Where(x => x.CarId == item.Id).OrderBy(x => x.DateFrom)];
                    if (bookings.Count == 1) {
                        booking = bookings[0];
                    }
                    else if (bookings.Count > 1) {
                        booking = bookings.FirstOrDefault(x => x.Status == BookingStatus.Approved) ??
                                  bookings.FirstOrDefault(x => x.Status == BookingStatus.ApprovedWaitingForInsuranceApproval) ??
                                  bookings.FirstOrDefault(x => x.Status == BookingStatus.Completed);
                    }

                    if (booking is null) {
                        item.RenterFirstName = NoReservation;
                        item.RenterLastName = NoReservation;
                        item.RenterPhoneNumber = NoReservation;
                        item.RenterEmail = NoReservation;
                        DataSourceTaskedPlates.Add(item);
                    }
                    else if (booking.Status == BookingStatus.Completed) {
                        item.RenterFirstName = booking.RenterFirstName;
                        item.RenterLastName = booking.RenterLastName;
                        item.RenterPhoneNumber = booking.RenterPhoneNumber;
                        item.RenterEmail = booking.RenterEmail;
                        item.BookingStatus = booking.Status;
                        DataSourceTaskedPlates.Add(item);
                    }
                    else {
                        item.RenterFirstName = booking.RenterFirstName;
                        item.RenterLastName = booking.RenterLastName;
                        item.RenterPhoneNumber = booking.RenterPhoneNumber;
                        item.RenterEmail = booking.RenterEmail;
                        DataSourceAssignedPlates.Add(item);
                    }
                }
            }
            else {
                foreach (Car item in licensePlates) {
                    item.RenterFirstName = NoReservation;
                    item.RenterLastName = NoReservation;
                    item.RenterPhoneNumber = NoReservation;
                    item.RenterEmail = NoReservation;
                    DataSourceTaskedPlates.Add(item);
                }
            }
        }

        OnPropertyChanged(nameof(DataSourceTaskedPlates));
        OnPropertyChanged(nameof(DataSourceAssignedPlates));
    }

    private void ClearSearchResult(string? param) {
        // Only the exact "vehicle" clears the vehicle search. Any other value, null included,
        // clears the plate search.
        if (!string.IsNullOrWhiteSpace(param) && param == VehicleCommand) {
            // retain any new added row not saved in the db yet.
            Car? newCar = DataSourceTaskedVehicles.FirstOrDefault(x => x.Id.StartsWith(NewPropertyName));
            // The first unsaved row is put back into _dataSource if it is missing, so the rebuild
            // below still shows it.
            if (newCar is not null && !_dataSource.Contains(newCar)) {
                _dataSource.Add(newCar);
            }

            // Clear data source search values
            SearchCarListValue = string.Empty;

            DataSourceTaskedVehicles.Clear();
            DataSourceAssignedVehicles.Clear();
        }
        else {
            // retain any new added row not saved in the db yet.
            Car? newCar = DataSourceTaskedPlates.FirstOrDefault(x => x.Id.StartsWith(NewPropertyName));
            if (newCar is not null && !_dataSource.Contains(newCar)) {
                _dataSource.Add(newCar);
            }

            // Clear data source search values
            SearchPlateListValue = string.Empty;

            DataSourceTaskedPlates.Clear();
            DataSourceAssignedPlates.Clear();
        }

        // Without fetching there is no await in LoadCarListing, so it finishes before this line
        // returns. The rebuild drops edit tracking and reapplies the cached bookings.
        LoadCarListing(false);

        DataSourceTaskedPlatesSetFocus?.Invoke();
        DataSourceTaskedVehiclesSetFocus?.Invoke();
    }

    /// <summary>
    /// Does nothing without a selected row.
    /// </summary>
    private void CancelRequestShipTag(string? cancelRequestShipTag) {
        if (SelectedItemRow is null) {
            return;
        }

        // Convert.ToBoolean reads "true" or "false" in any case and turns null into false. Other
        // text throws FormatException.
        bool selValue = Convert.ToBoolean(cancelRequestShipTag);
        if (selValue) {
            SelectedItemRow.RequestShipTag = false;
        }
    }

    /// <summary>
    /// Sets the information message for the specified grid type.
    /// </summary>
    /// <param name="dataGridType">The grid whose info header receives the message.</param>
    /// <param name="msg">The message to show; ignored when empty.</param>
    private void SetInfoMessage(DataGridType dataGridType, string? msg) {
        if (!string.IsNullOrWhiteSpace(msg)) {
            // Each grid kind maps to one header. The default branch is reached only by a value
            // outside the four names, such as a cast integer.
            switch (dataGridType) {
                case DataGridType.PlateAssigned:
                    DataGridPlatesAssignedInfoHeader = msg;
                    break;
                case DataGridType.PlateUnassigned:
                    DataGridPlatesTaskedInfoHeader = msg;
                    break;
                case DataGridType.CarAssigned:
                    DataGridVehiclesAssignedInfoHeader = msg;
                    break;
                case DataGridType.CarUnassigned:
                    DataGridVehiclesTaskedInfoHeader = msg;
                    break;
                default:
                    _ = MessageBox.Show("Invalid DataGridType provided.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    break;
            }
        }
    }

    /// <summary>
    /// Identifies the data grid an information message is shown on.
    /// </summary>
    private enum DataGridType
    {
        /// <summary>
        /// The unassigned values name the tasked grids, and the assigned ones name the grids
        /// holding booked rows.
        /// </summary>
        CarAssigned,
        CarUnassigned,
        PlateAssigned,
        PlateUnassigned
    }
}
