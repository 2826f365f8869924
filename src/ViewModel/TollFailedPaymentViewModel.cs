/*
 * Backs a WPF screen for the current owner's failed toll payments. It fetches the payments, splits
 * them into rows where the owner is set as payer and rows tied to a booking, and totals each list.
 * From a selection it opens a payment window, picks a Stripe card for the owner or for a single
 * renter, sends the payment update, and then polls the process results until none is left
 * unprocessed. _paidBy is set when the payment form opens and steers every later card and payment
 * call, so ShowPaymentFormAsync must run before them. _dataSource keeps the last full fetch so
 * search can filter it without another request.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;

using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using DalroDex.Core.Entity;
using DalroDex.Model;
using DalroDex.Core;
using DalroDex.View;

#endregion

namespace DalroDex.ViewModel;

public class TollFailedPaymentViewModel : ObservableObject
{
	#region Data Members

	/// <summary>
	/// Holds the cards from the last GetTollPaymentCards call. CardRenterViewList is a copy taken
	/// at chosen points, so the two can differ until the next copy.
	/// </summary>
	private readonly List<CardView> _cardList = [];

	private readonly BookingModel _bookingModel = new();
	private readonly TollPaymentModel _tollPaymentModel = new();

	/// <summary>
	/// Holds the full unfiltered result of the last fetch. Search filters this list, while the two
	/// bound collections hold only the rows on display.
	/// </summary>
	private List<VerraTollDailyPaymentInfoRequest> _dataSource = [];
	private ObservableCollection<VerraTollDailyInvoiceDTO> _tollInvoiceDataSource = [];

	private ObservableCollection<VerraTollDailyPaymentInfoRequest> _tollFailedPaymentsDataSource = [];
	private ObservableCollection<VerraTollDailyPaymentInfoRequest> _tollFailedPaymentsAssignedDataSource = [];
	private ObservableCollection<VerraTollDailyPaymentInfoRequest> _selectedTollFailedPayments = [];
	private ObservableCollection<VerraTollDailyPaymentInfoRequest> _selectedTollAssignedFailedPayments = [];
	private VerraTollDailyPaymentInfoRequest _selectedTollFailedPayment = new();
	private ObservableCollection<VerraTollDailyPaymentProcessRequest> _paymentProcessList = [];
	private ObservableCollection<CardView> _cardRenterViewList = [];

	/// <summary>
	/// ShowPaymentFormAsync sets this to "owner_not_assigned", "renter" or "owner". The card and
	/// payment methods read it to choose rows, ids and keys.
	/// </summary>
	private string? _paidBy;
	private string _paymentInfoHeader = "Process was not started...";
	private Brush _paymentInfoBrush = Brushes.LightYellow;
	private CardView _selectedCard = new();
	private Visibility _deleteCardButtonVisibility;
	private bool _ableToChangeCard;

	private bool _windowPaymentButtonsEnabled = true;

	private string _driverName;
	private string _licPlate;
	private string _driverEmail;
	private string _driverAddress;
	private string _totalAmount;
	private string _totalOwnerAmount;
	private string _totalRenterAmount;

	private string _cancelOrCloseButtonCaption = "Cancel";

	private bool _buttonProceedPaymentEnabled = true;
	private bool _applyOrDeleteCardButtonEnabled;
	private string? _searchFailedPaymentListingValue;

	/// <summary>
	/// Invoked after polling ends with no row left unprocessed, once the in-place ProcessStatus
	/// changes are made.
	/// </summary>
	internal Action? RefreshPaymentRows { get; set; }

	#endregion

	#region Public Properties

	public ObservableCollection<VerraTollDailyInvoiceDTO> TollInvoiceDataSource
	{
		get => _tollInvoiceDataSource;
		private set => SetProperty(ref _tollInvoiceDataSource, value);
	}

	public ObservableCollection<VerraTollDailyPaymentInfoRequest> TollFailedPaymentsDataSource
	{
		get => _tollFailedPaymentsDataSource;
		private set => SetProperty(ref _tollFailedPaymentsDataSource, value);
	}

	public ObservableCollection<VerraTollDailyPaymentInfoRequest> TollFailedPaymentsAssignedDataSource
	{
		get => _tollFailedPaymentsAssignedDataSource;
		private set => SetProperty(ref _tollFailedPaymentsAssignedDataSource, value);
	}

	public ObservableCollection<VerraTollDailyPaymentInfoRequest> SelectedTollFailedPayments
	{
		get => _selectedTollFailedPayments;
		set => SetProperty(ref _selectedTollFailedPayments, value);
	}

	public ObservableCollection<VerraTollDailyPaymentInfoRequest> SelectedTollAssignedFailedPayments
	{
		get => _selectedTollAssignedFailedPayments;
		set => SetProperty(ref _selectedTollAssignedFailedPayments, value);
	}

	public VerraTollDailyPaymentInfoRequest? SelectedTollFailedPayment
	{
		get => _selectedTollFailedPayment;
		set => SetProperty(ref _selectedTollFailedPayment, value);
	}

	public ObservableCollection<VerraTollDailyPaymentProcessRequest> PaymentProcessList
	{
		get => _paymentProcessList;
		private set => SetProperty(ref _paymentProcessList, value);
	}

	public ObservableCollection<CardView> CardRenterViewList
	{
		get => _cardRenterViewList;
		set => SetProperty(ref _cardRenterViewList, value);
	}

	public Visibility DeleteCardButtonVisibility
	{
		get => _deleteCardButtonVisibility;
		set => SetProperty(ref _deleteCardButtonVisibility, value);
	}

	public string PaymentInfoHeader
	{
		get => _paymentInfoHeader;
		private set => SetProperty(ref _paymentInfoHeader, value);
	}

	public Brush PaymentInfoBrush
	{
		get => _paymentInfoBrush;
		private set => SetProperty(ref _paymentInfoBrush, value);
	}

	public CardView SelectedCard
	{
		get => _selectedCard;
		set => SetProperty(ref _selectedCard, value);
	}

	/// <summary>
	/// While the payment buttons are disabled, a request to allow card changes is stored as false.
	/// For example, setting true during an update run leaves it false.
	/// </summary>
	public bool AbleToChangeCard
	{
		get => _ableToChangeCard;
		set
		{
			if (value && !WindowPaymentButtonsEnabled)
			{
				value = false;
			}

			SetProperty(ref _ableToChangeCard, value);
		}
	}

	public string DriverName
	{
		get => _driverName;
		private set => SetProperty(ref _driverName, value);
	}

	public string LicPlate
	{
		get => _licPlate;
		private set => SetProperty(ref _licPlate, value);
	}

	public string DriverEmail
	{
		get => _driverEmail;
		private set => SetProperty(ref _driverEmail, value);
	}

	public string DriverAddress
	{
		get => _driverAddress;
		private set => SetProperty(ref _driverAddress, value);
	}

	public string TotalAmount
	{
		get => _totalAmount;
		private set => SetProperty(ref _totalAmount, value);
	}

	/// <summary>
	/// Each total setter also raises a change notice for the other total, so both bound totals
	/// refresh together.
	/// </summary>
	public string TotalOwnerAmount
	{
		get => _totalOwnerAmount;
		private set
		{
			SetProperty(ref _totalOwnerAmount, value);
			OnPropertyChanged(nameof(TotalRenterAmount));
		}
	}

	public string TotalRenterAmount
	{
		get => _totalRenterAmount;
		private set
		{
			SetProperty(ref _totalRenterAmount, value);
			OnPropertyChanged(nameof(TotalOwnerAmount));
		}
	}

	public bool WindowPaymentButtonsEnabled
	{
		get => _windowPaymentButtonsEnabled;
		set => SetProperty(ref _windowPaymentButtonsEnabled, value);
	}

	public string CancelOrCloseButtonCaption
	{
		get => _cancelOrCloseButtonCaption;
		set => SetProperty(ref _cancelOrCloseButtonCaption, value);
	}

	public bool ButtonProceedPaymentEnabled
	{
		get => _buttonProceedPaymentEnabled;
		set => SetProperty(ref _buttonProceedPaymentEnabled, value);
	}

	public bool ApplyOrDeleteCardButtonEnabled
	{
		get => _applyOrDeleteCardButtonEnabled;
		set => SetProperty(ref _applyOrDeleteCardButtonEnabled, value);
	}

	public string? SearchFailedPaymentListValue
	{
		get => _searchFailedPaymentListingValue;
		set
		{
			SetProperty(ref _searchFailedPaymentListingValue, value);
			OnPropertyChanging(nameof(SearchFailedPaymentListValue));
		}
	}

	/// <summary>
	/// Each command getter builds a new command object on every read.
	/// </summary>
	public IAsyncRelayCommand ShowInvoiceCommandAsync
	{
		get
		{
			return new AsyncRelayCommand(ShowInvoiceAsync);
		}
	}

	public IAsyncRelayCommand ShowPaymentFormCommandAsync
	{
		get
		{
			return new AsyncRelayCommand<object>(ShowPaymentFormAsync);
		}
	}

	public IAsyncRelayCommand UpdateVerraTollPaymentCommandAsync
	{
		get
		{
			return new AsyncRelayCommand(UpdateVerraTollPaymentAsync);
		}
	}

	public IAsyncRelayCommand SetActiveStripeCardCommandAsync
	{
		get
		{
			return new AsyncRelayCommand<object>(SetActiveCardAsync);
		}
	}

	public IAsyncRelayCommand ChangeActiveCardCommandAsync
	{
		get
		{
			return new AsyncRelayCommand(ShowCardsFormAsync);
		}
	}

	public IAsyncRelayCommand AddStripeCardCommandAsync
	{
		get
		{
			return new AsyncRelayCommand(AddStripeCardAsync);
		}
	}

	public IAsyncRelayCommand RemoveStripeCardCommandAsync
	{
		get
		{
			return new AsyncRelayCommand(RemoveStripeCardAsync);
		}
	}

	public IAsyncRelayCommand ReloadAllFailedPaymentsCommandAsync
	{
		get
		{
			return new AsyncRelayCommand(LoadTollFailedPaymentsAsync);
		}
	}

	public IRelayCommand SearchFailedPaymentCommand
	{
		get
		{
			return new RelayCommand(SearchFailedPayments);
		}
	}

	public IRelayCommand ClearSearchResultCommand
	{
		get
		{
			return new RelayCommand(ClearSearchResult);
		}
	}

	#endregion

	#region Private Methods

	/// <summary>
	/// The load starts here and is not awaited, so the constructor may return while the fetch still
	/// runs. The delete-card button is visible only when OwnerId equals one fixed value and is
	/// collapsed otherwise.
	/// </summary>
	public TollFailedPaymentViewModel()
	{
		InitializeAsync();
		DeleteCardButtonVisibility = Singleton.Instance.OwnerId == "bc7ab4b7-1434-40ab-a4a6-20fc4c3025af"
			? Visibility.Visible
			: Visibility.Collapsed;
	}

	private async Task InitializeAsync()
	{
		await LoadTollFailedPaymentsAsync();
	}

	private async Task LoadTollFailedPaymentsAsync()
	{
		// With no OwnerId, the lists and totals stay as they were.
		if (string.IsNullOrWhiteSpace(Singleton.Instance.OwnerId))
		{
			return;
		}

		// Both lists are cleared before the await, so they are empty while the fetch runs.
		TollFailedPaymentsDataSource.Clear();
		TollFailedPaymentsAssignedDataSource.Clear();
		_dataSource = await _tollPaymentModel.GetTollFailedPaymentsAsync(Singleton.Instance.OwnerId);

		foreach (var item in _dataSource)
		{
			// Rows carrying this marker text in BookingId go to the owner-as-payer list; any other
			// BookingId goes to the assigned list.
			if (item.BookingId == "Booking Not Found Owner set as Payer...")
			{
				TollFailedPaymentsDataSource.Add(item);
			}
			else
			{
				TollFailedPaymentsAssignedDataSource.Add(item);
			}
		}

		// The literal "$" comes before the sum, so amounts 3 and 4 give "Total: $7".
		TotalOwnerAmount = $"Total: ${TollFailedPaymentsDataSource.Sum(item => item.Amount)}";
		TotalRenterAmount = $"Total: ${TollFailedPaymentsAssignedDataSource.Sum(item => item.Amount)}";
	}

	private async Task LoadTollInvoicesAsync(string vin, DateTime dateInvoiceDeployed, string dailyPaymentId, string userId)
	{
		var getInvoiceData = await GetInvoicePayerInfo(vin, dateInvoiceDeployed, dailyPaymentId, userId);

		// A new collection is assigned rather than filled in place, and the setter raises one
		// change notice.
		TollInvoiceDataSource = [.. getInvoiceData];
		// Sums AdjustedAmount rather than Amount, so this total can differ from the list totals.
		var totalAmount = getInvoiceData.Sum(item => item.AdjustedAmount);
		TotalAmount = "Total: $" + totalAmount;
	}

	/// <summary>
	/// Driver details come from the first invoice row only; an empty result leaves them as they
	/// were. A missing first name gives "n/a" even when a last name exists.
	/// </summary>
	private async Task<List<VerraTollDailyInvoiceDTO>> GetInvoicePayerInfo(string vin, DateTime dateInvoiceDeployed, string dailyPaymentId, string userId)
	{
		var getInvoiceData = await _tollPaymentModel.GetTollInvoiceAsync(vin, dateInvoiceDeployed, dailyPaymentId, userId);

		if (getInvoiceData.Count == 0)
		{
			return getInvoiceData;
		}

		// The last name is added after a space and may be null, which leaves a trailing space:
		// "Ann" with a null last name gives "Ann ".
		DriverName = (!string.IsNullOrWhiteSpace(getInvoiceData[0].DriverFirstName?.Trim()))
			? getInvoiceData[0].DriverFirstName?.Trim() + " " + getInvoiceData[0].DriverLastName?.Trim()
			: "n/a";

		LicPlate = getInvoiceData[0].PlateNumber;

		DriverEmail = (!string.IsNullOrWhiteSpace(getInvoiceData[0].DriverEmailAddress?.Trim()))
			? getInvoiceData[0].DriverEmailAddress!.Trim()
			: "n/a";

		var address = "n/a";

		if (!string.IsNullOrWhiteSpace(getInvoiceData[0].Address1))
		{
			address = string.IsNullOrWhiteSpace(getInvoiceData[0].Address2?.Trim())
				? getInvoiceData[0].Address1?.Trim()
				: getInvoiceData[0].Address1?.Trim() + " " + getInvoiceData[0].Address2?.Trim();

			// A null or blank City, State or Zip still keeps its separator. Address1 "12 Oak St",
			// a blank Address2, City "Reno", State "NV" and a null Zip give "12 Oak St, Reno, NV,
			// ".
			DriverAddress = $"{address}, {getInvoiceData[0].City?.Trim()}, {getInvoiceData[0].State?.Trim()}, {getInvoiceData[0].Zip?.Trim()}";
		}
		else
		{
			DriverAddress = address;
		}

		return getInvoiceData;
	}

	private async Task ShowInvoiceAsync()
	{
		// Assumes a row is selected; a blank DailyPaymentId stops before any request.
		if (string.IsNullOrWhiteSpace(SelectedTollFailedPayment!.DailyPaymentId))
		{
			return;
		}

		var payItem = SelectedTollFailedPayment;

		// The row's PaymentFlowId is passed as the user id for the invoice query.
		await LoadTollInvoicesAsync(payItem.VIN, payItem.InvoiceDateDeployed, payItem.DailyPaymentId, payItem.PaymentFlowId);

		// No invoice rows: there is nothing to show.
		if (TollInvoiceDataSource.Count == 0)
		{
			return;
		}

		// The control receives this view model, whose invoice list and driver fields were just
		// filled.
		var invoiceControl = new InvoiceDetailsControl(this) { Padding = new(10) };

		Window window = new()
		{
			Title = "Toll Invoice [" + TollInvoiceDataSource[0].PlateNumber + "]",
			Content = invoiceControl,
			Width = 1000,
			Height = 400,
			Tag = "FailedInvoices_" + TollInvoiceDataSource[0].PlateNumber,
			ShowInTaskbar = true,
			WindowStartupLocation = WindowStartupLocation.CenterOwner
		};

		// Blocks until the window is closed.
		window.ShowDialog();
	}

	private async Task ShowPaymentFormAsync(object param)
	{
		// The parameter chooses the payer mode; any value other than the three case strings
		// reaches the default branch.
		if (param == null || string.IsNullOrWhiteSpace(param.ToString()))
		{
			return;
		}

		_paidBy = param.ToString();
		WindowPayment frm;
		List<string> dailyPaymentIdList = [];

		// "owner_not_assigned" pays owner-as-payer rows with the owner's cards. "renter" pays
		// assigned rows with the renter's cards. "owner" pays assigned rows with the owner's
		// cards, after an extra confirmation when the update runs.
		switch (_paidBy)
		{
			case "owner_not_assigned":
			{
				if (SelectedTollFailedPayments.Count == 0)
				{
					MessageBox.Show("At list one row must be selected", "Invoice Payment by OWNER", MessageBoxButton.OK, MessageBoxImage.Warning);
					return;
				}

				dailyPaymentIdList.AddRange(SelectedTollFailedPayments.Select(item => item.DailyPaymentId));
				await GetTollPaymentCards();
				AbleToChangeCard = true;
				frm = new WindowPayment(this) { Title = "Invoice Payment by OWNER" };
				break;
			}
			case "renter":
			{
				if (SelectedTollAssignedFailedPayments.Count == 0)
				{
					MessageBox.Show("At list one row must be selected", "Invoice Payment by RENTER", MessageBoxButton.OK, MessageBoxImage.Warning);
					return;
				}

				dailyPaymentIdList.AddRange(SelectedTollAssignedFailedPayments.Select(item => item.DailyPaymentId));

				// Renter cards load only when all selected rows share one PaymentFlowId, which is
				// taken from the first row. Otherwise a placeholder card with "[n/a]" fields is
				// used, and CanShowCardList has already turned card changes off.
				if (CanShowCardList(SelectedTollAssignedFailedPayments, "renter"))
				{
					var renterId = SelectedTollAssignedFailedPayments[0].PaymentFlowId;
					await GetTollPaymentCards(renterId);
				}
				else
				{
					SelectedCard = new()
					{
						Brand = "[n/a]",
						Last4 = "[n/a]",
						IsActive = false,
						ExpirationMonthYear = "[n/a]",
						StripePaymentMethodId = "[n/a]"
					};
				}

				frm = new WindowPayment(this) { Title = "Invoice Payment by RENTER" };
				break;
			}
			case "owner":
			{
				if (SelectedTollAssignedFailedPayments.Count == 0)
				{
					MessageBox.Show("At list one row must be selected", "Invoice Payment by RENTER");
					return;
				}

				dailyPaymentIdList.AddRange(SelectedTollAssignedFailedPayments.Select(item => item.DailyPaymentId));
				await GetTollPaymentCards();
				AbleToChangeCard = true;
				frm = new WindowPayment(this) { Title = "Invoice Payment by OWNER" };
				break;
			}
			default:
			{
				MessageBox.Show("Show Payment Form parameter is null param", "Argument Null Exception", MessageBoxButton.OK,
					MessageBoxImage.Stop);

				return;
			}
		}

		// Loads the current process entries and resets the brush, proceed button, info header and
		// Cancel caption, so an earlier run's state does not show in the new window.
		var getPaymentResult = await _tollPaymentModel.GetTollProcessedPaymentsByIdListAsync(dailyPaymentIdList);
		PaymentProcessList = [.. getPaymentResult];
		PaymentInfoBrush = Brushes.LightYellow;
		ButtonProceedPaymentEnabled = true;
		PaymentInfoHeader = "Process was not started...";
		CancelOrCloseButtonCaption = "Cancel";
		// Blocks until the payment window closes; ProcessCancelled then tells whether the user
		// backed out.
		frm.ShowDialog();

		if (frm.ProcessCancelled)
		{
			MessageBox.Show("Payment process is cancelled by user.", "Payment Cancelled", MessageBoxButton.OK, MessageBoxImage.Information);
			return;
		}

		if (string.IsNullOrWhiteSpace(Singleton.Instance.OwnerId))
		{
			MessageBox.Show("OwnerId is required. 2", "Argument Null Exception", MessageBoxButton.OK, MessageBoxImage.Stop);
			return;
		}

		// The shared busy flag is set for the whole reload of the lists.
		Singleton.Instance.IsBusy = true;
		await LoadTollFailedPaymentsAsync();
		Singleton.Instance.IsBusy = false;
	}

	/// <summary>
	/// Returns true when the list holds at most one distinct PaymentFlowId, and stores the same
	/// value in AbleToChangeCard. For paidBy "owner", it instead writes OwnerId into each row's
	/// PaymentFlowId, changing the shared row objects, and returns true. An empty list returns
	/// true.
	/// </summary>
	private bool CanShowCardList(IList<VerraTollDailyPaymentInfoRequest> paymentList, string? paidBy)
	{
		if (string.IsNullOrWhiteSpace(Singleton.Instance.OwnerId))
		{
			MessageBox.Show("OwnerId is required. 3", "Argument Null Exception", MessageBoxButton.OK, MessageBoxImage.Stop);
			return false;
		}

		var isRenterUnique = true;
		HashSet<string> renterIdSet = [];

		foreach (var payment in paymentList)
		{
			if (paidBy == "owner")
			{
				payment.PaymentFlowId = Singleton.Instance.OwnerId;
			}
			else
			{
				if (isRenterUnique)
				{
					// The first id seeds the set, and any later Add that returns true has found a
					// new id. For ids A, A, B: A is added, the second A returns false, and B
					// returns true, so the result is false.
					if (renterIdSet.Count == 0)
					{
						renterIdSet.Add(payment.PaymentFlowId);
					}
					else if (renterIdSet.Add(payment.PaymentFlowId))
					{
						isRenterUnique = false;
					}
				}
			}
		}

		AbleToChangeCard = isRenterUnique;
		return isRenterUnique;
	}

	private async Task UpdateVerraTollPaymentAsync()
	{
		// Only "owner_not_assigned" uses the owner-as-payer selection; "renter" and "owner" both
		// pay the assigned selection.
		var paymentList = _paidBy == "owner_not_assigned"
			? SelectedTollFailedPayments.ToList()
			: SelectedTollAssignedFailedPayments.ToList();

		if (paymentList == null || paymentList.Count == 0)
		{
			MessageBox.Show("paymentList is required", "Argument Null Exception", MessageBoxButton.OK, MessageBoxImage.Stop);
			return;
		}

		var verraTollDailyPaymentHash = new Dictionary<string, string?>();

		if (string.IsNullOrWhiteSpace(Singleton.Instance.OwnerId))
		{
			MessageBox.Show("OwnerId is required", "Argument Null Exception", MessageBoxButton.OK, MessageBoxImage.Stop);
			return;
		}

		// Only owner payment of assigned rows asks for this extra confirmation.
		if (_paidBy == "owner")
		{
			var confirmation = new WindowPaymentByOwnerConfirmation();
			confirmation.ShowDialog();

			if (confirmation.ProcessCanceled)
			{
				MessageBox.Show("Payment by OWNER was cancelled.", "Pay by OWNER", MessageBoxButton.OK, MessageBoxImage.Information);
				return;
			}
		}

		Singleton.Instance.IsBusy = true;
		// Card changes stay off after the run, because only WindowPaymentButtonsEnabled is
		// restored at the end.
		WindowPaymentButtonsEnabled = false;
		AbleToChangeCard = false;
		CancelOrCloseButtonCaption = "Cancel";

		foreach (var item in paymentList)
		{
			// The value is OwnerId only when the owner pays assigned rows, and null otherwise. A
			// repeated DailyPaymentId makes Dictionary.Add throw.
			verraTollDailyPaymentHash.Add(item.DailyPaymentId, _paidBy == "owner" ? Singleton.Instance.OwnerId : null);
		}

		var (isSuccess, message) = await _tollPaymentModel.UpdateVerraTollPaymentAsync(verraTollDailyPaymentHash);

		if (isSuccess)
		{
			PaymentInfoHeader = "Payment updated successfully, wait for the payment process result...";
			PaymentInfoBrush = Brushes.Salmon;

			var paymentProcessIdList = paymentList.Select(x => x.DailyPaymentId).ToList();
			// The whole polling loop is awaited, so the buttons come back and the caption turns to
			// "Close" only after polling ends or gives up.
			await LoadProcessedPaymentsResult(paymentProcessIdList);
		}
		else
		{
			PaymentInfoHeader = "Failed to update the payment, the process is stopped...";
			PaymentInfoBrush = Brushes.Red;
		}

		Singleton.Instance.IsBusy = false;
		WindowPaymentButtonsEnabled = true;
		CancelOrCloseButtonCaption = "Close";
	}

	/// <summary>
	/// Each round waits 15 seconds, then maps each result's Details text to a status on the
	/// PaymentProcessList entry whose PaymentId equals the result Id. The checks run in a fixed
	/// order and the first phrase found wins, so text containing both "insufficient" and "declined"
	/// is marked "Insufficient Funds".
	/// </summary>
	private async Task LoadProcessedPaymentsResult(List<string> dailyPaymentIdList, int execCount = 0)
	{
		await Task.Delay(15000);
		var restartProcess = false;
		var getResultProcess = await _tollPaymentModel.GetTollProcessedPaymentsAsync(dailyPaymentIdList);

		foreach (var processItem in getResultProcess)
		{
			// A handled payment also disables the proceed button.
			if (processItem.Details.Contains("handled", StringComparison.CurrentCultureIgnoreCase))
			{
				foreach (var item in PaymentProcessList)
				{
					if (item.PaymentId != processItem.Id)
					{
						continue;
					}

					item.ProcessStatus = "Handled Payment";
					ButtonProceedPaymentEnabled = false;
				}

				continue;
			}

			if (processItem.Details.Contains("insufficient", StringComparison.CurrentCultureIgnoreCase))
			{
				foreach (var item in PaymentProcessList)
				{
					if (item.PaymentId != processItem.Id)
					{
						continue;
					}

					item.ProcessStatus = "Insufficient Funds";
				}

				continue;
			}

			if (processItem.Details.Contains("manually", StringComparison.CurrentCultureIgnoreCase))
			{
				foreach (var item in PaymentProcessList)
				{
					if (item.PaymentId != processItem.Id)
					{
						continue;
					}

					item.ProcessStatus = "Manually Paid";
				}

				continue;
			}

			if (processItem.Details.Contains("declined", StringComparison.CurrentCultureIgnoreCase))
			{
				foreach (var item in PaymentProcessList)
				{
					if (item.PaymentId != processItem.Id)
					{
						continue;
					}

					item.ProcessStatus = "Card declined";
				}

				continue;
			}

			if (processItem.Details.Contains("Invalid account", StringComparison.CurrentCultureIgnoreCase))
			{
				foreach (var item in PaymentProcessList)
				{
					if (item.PaymentId != processItem.Id)
					{
						continue;
					}

					item.ProcessStatus = "Invalid account";
				}

				continue;
			}

			if (processItem.Details.Contains("Your card does not support this type of purchase",
				    StringComparison.CurrentCultureIgnoreCase))
			{
				foreach (var item in PaymentProcessList)
				{
					if (item.PaymentId != processItem.Id)
					{
						continue;
					}

					item.ProcessStatus = "Card does not support this type of purchase";
				}

				continue;
			}

			// An unprocessed result changes no status; it only requests another round after this
			// one.
			if (processItem.Details.Contains("unprocessed", StringComparison.CurrentCultureIgnoreCase))
			{
				restartProcess = true;
				continue;
			}

			// Details that match none of the checked phrases are marked "Other Error".
			foreach (var item in PaymentProcessList)
			{
				if (item.PaymentId != processItem.Id)
				{
					continue;
				}

				item.ProcessStatus = "Other Error";
			}
		}

		if (restartProcess)
		{
			// execCount starts at 0 and rises by one per round, so the give-up branch runs on the
			// round where execCount is 11. That means at most 12 rounds and about 180 seconds of
			// waiting.
			if (execCount > 10)
			{
				MessageBox.Show("Failed to update payment system, contact the application administrator", "Payment Error", MessageBoxButton.OK,
					MessageBoxImage.Error);

				PaymentInfoHeader = "Failed to update payment system";
				PaymentInfoBrush = Brushes.Red;
				// IsBusy is also cleared here; the caller clears it again and re-enables the
				// buttons when this returns.
				Singleton.Instance.IsBusy = false;
				return;
			}

			execCount += 1;
			await LoadProcessedPaymentsResult(dailyPaymentIdList, execCount);
			return;
		}

		// Reached only when no result in this round was unprocessed.
		RefreshPaymentRows?.Invoke();
		PaymentInfoHeader = "Payment process is complete...";
		PaymentInfoBrush = Brushes.LightGreen;
	}

	/// <summary>
	/// A null renterId loads the owner's cards. SelectedCard ends on the last active card; if none
	/// is active, it stays cleared. Callers copy _cardList into CardRenterViewList themselves.
	/// </summary>
	private async Task GetTollPaymentCards(string? renterId = null)
	{
		_cardList.Clear();
		SelectedCard = null;
		List<CardDTO> cardsList;

		if (renterId == null)
		{
			cardsList = await _bookingModel.GetTollOwnerCardListAsync();
		}
		else
		{
			cardsList = await _bookingModel.GetTollRenterCardListAsync(renterId);
		}

		foreach (var card in cardsList)
		{
			// Brand is upper-cased, and month and year are joined with a slash without padding, so
			// month 3 gives a value starting "3/".
			var cardView = new CardView
			{
				Brand = card.Brand.ToUpper(),
				Last4 = card.Last4,
				ExpirationMonthYear = $"{card.ExpirationMonth}/{card.ExpirationYear}",
				IsActive = card.IsActive,
				StripePaymentMethodId = card.StripePaymentMethodId
			};

			_cardList.Add(cardView);

			if (card.IsActive)
			{
				SelectedCard = cardView;
			}
		}
	}

	/// <summary>
	/// Opens the given link in a modal window; nothing here reloads the cards after it closes.
	/// </summary>
	private void ShowStripeCardRegistrationForm(string link)
	{
		var frm = new WindowStripeView(link);
		frm.ShowDialog();
	}

	private async Task AddStripeCardAsync()
	{
		string queryId;

		// Renter mode uses the first selected assigned row's PaymentFlowId; every other mode uses
		// OwnerId.
		if (_paidBy == "renter")
		{
			queryId = SelectedTollAssignedFailedPayments[0].PaymentFlowId;
		}
		else
		{
			if (string.IsNullOrWhiteSpace(Singleton.Instance.OwnerId))
			{
				MessageBox.Show("Owner Id is not set.", "Error", MessageBoxButton.OK, MessageBoxImage.Stop);
				return;
			}

			queryId = Singleton.Instance.OwnerId;
		}

		var link = await _bookingModel.GetCheckoutSessionUrlAsync(queryId);

		if (link == null)
		{
			MessageBox.Show("Failed to get STRIPE customer link.", "Error", MessageBoxButton.OK, MessageBoxImage.Stop);
			return;
		}

		ShowStripeCardRegistrationForm(link);
	}

	/// <summary>
	/// When the shown list holds one inactive card, that card is applied straight away. Otherwise
	/// every fetched card is marked inactive and the given one active, and its Stripe method id
	/// must not be blank before the call. On success, CardRenterViewList is rebuilt from the
	/// reloaded _cardList.
	/// </summary>
	private async Task<bool> SetActiveCardAsync(object? param)
	{
		if (param is not CardView cardView)
		{
			MessageBox.Show("Set Active Card failed, no Card found.", "Set Active Card Error", MessageBoxButton.OK, MessageBoxImage.Stop);
			return false;
		}

		if (string.IsNullOrWhiteSpace(Singleton.Instance.OwnerId))
		{
			MessageBox.Show("Owner Id is not set.", "Error", MessageBoxButton.OK, MessageBoxImage.Stop);
			return false;
		}

		if (CardRenterViewList.Count == 1 && !CardRenterViewList[0].IsActive)
		{
			return await ApplyActiveCard(cardView);
		}

		foreach (var item in _cardList)
		{
			item.IsActive = false;
		}

		cardView.IsActive = true;

		// Checks that the card now marked active has a Stripe method id; a blank id stops before
		// any request.
		var activeStripeCardId = _cardList
			.Where(x => x.IsActive)
			.Select(x => x.StripePaymentMethodId)
			.FirstOrDefault();

		if (string.IsNullOrWhiteSpace(activeStripeCardId))
		{
			MessageBox.Show("Failed to get active card.", "Error", MessageBoxButton.OK, MessageBoxImage.Stop);
			return false;
		}

		var result = await ApplyActiveCard(cardView);

		if (result)
		{
			CardRenterViewList = [.. _cardList];
		}

		return result;
	}

	/// <summary>
	/// In renter mode the key is "methodId~renterId" and the renter is passed as the target.
	/// Otherwise the key is the bare method id, or empty when it is null, and OwnerId is passed
	/// twice. After a successful call the cards are fetched again, which moves SelectedCard to the
	/// newly fetched active card.
	/// </summary>
	private async Task<bool> ApplyActiveCard(CardView cardView)
	{
		if (string.IsNullOrWhiteSpace(Singleton.Instance.OwnerId))
		{
			MessageBox.Show("Owner Id is not set.", "Error", MessageBoxButton.OK, MessageBoxImage.Stop);
			return false;
		}

		string? renterId = null;

		bool success;
		ActivePaymentDTO activePayment;

		if (_paidBy == "renter")
		{
			renterId = SelectedTollAssignedFailedPayments[0].PaymentFlowId;
			activePayment = new() { ActiveId = cardView.StripePaymentMethodId + "~" + renterId };
			success = await _bookingModel.SetActiveCardAsync(
				activePayment,
				Singleton.Instance.OwnerId,
				renterId);
		}
		else
		{
			activePayment = new() { ActiveId = cardView.StripePaymentMethodId ?? "" };
			success = await _bookingModel.SetActiveCardAsync(
				activePayment,
				Singleton.Instance.OwnerId,
				Singleton.Instance.OwnerId);
		}

		if (!success)
		{
			return success;
		}

		if (_paidBy == "renter")
		{
			// The renter id check runs only after the call has already succeeded.
			if (string.IsNullOrWhiteSpace(renterId))
			{
				MessageBox.Show("Renter Id is not set.", "Error", MessageBoxButton.OK, MessageBoxImage.Stop);
				return false;
			}

			await GetTollPaymentCards(renterId);
		}
		else
		{
			await GetTollPaymentCards();
		}

		return success;
	}

	private async Task<bool> RemoveStripeCardAsync()
	{
		// Deletion acts on SelectedCard, not on a row chosen in the card list.
		if (SelectedCard == null)
		{
			MessageBox.Show("Select the card to delete.", "Delete Card Error", MessageBoxButton.OK, MessageBoxImage.Stop);
			return false;
		}

		// Only "No" stops the deletion; the dialog offers just Yes and No.
		if (MessageBox.Show("Confirm delete card.", "Delete Card", MessageBoxButton.YesNo, MessageBoxImage.Information) == MessageBoxResult.No)
		{
			return false;
		}

		string renterId;

		if (_paidBy == "renter")
		{
			renterId = SelectedTollAssignedFailedPayments[0].PaymentFlowId;
		}
		else
		{
			if (string.IsNullOrWhiteSpace(Singleton.Instance.OwnerId))
			{
				MessageBox.Show("Owner Id is not set.", "Error", MessageBoxButton.OK, MessageBoxImage.Stop);
				return false;
			}

			renterId = Singleton.Instance.OwnerId;
		}

		// Both modes build "methodId~id", using OwnerId as the id outside renter mode.
		var cardKey = SelectedCard.StripePaymentMethodId + "~" + renterId;
		var success = await _bookingModel.RemoveRenterCardAsync(cardKey, renterId, default, true);

		if (success)
		{
			// The renter id is passed only in renter mode; otherwise null reloads the owner's
			// cards.
			await GetTollPaymentCards(_paidBy == "renter" ? renterId : null);
			CardRenterViewList = [.. _cardList];
		}

		return success;
	}

	private async Task ShowCardsFormAsync()
	{
		// The returned invoice rows are discarded. The call is made only to refresh the driver
		// name, plate, email and address from the single selected row.
		await GetInvoicePayerInfo(
			SelectedTollFailedPayment!.VIN,
			SelectedTollFailedPayment.InvoiceDateDeployed,
			SelectedTollFailedPayment.DailyPaymentId,
			SelectedTollFailedPayment.PaymentFlowId);

		// A lone inactive card is made active before the list opens.
		if (_cardList.Count == 1 && !_cardList[0].IsActive)
		{
			await ApplyActiveCard(_cardList[0]);
		}

		CardRenterViewList = [.. _cardList];
		// The window receives this view model; its title is set here only outside renter mode.
		var frm = new StripeCardList(null, this);

		if (_paidBy != "renter")
		{
			frm.Title = "Stripe Owner's Card List";
		}

		frm.ShowDialog();

		// Checked after the dialog closes, against the list as it stands then.
		if (CardRenterViewList.Count == 0)
		{
			MessageBox.Show("No active card found, please add a new one.", "Stripe Card", MessageBoxButton.OK, MessageBoxImage.Stop);
			return;
		}

		if (CardRenterViewList.Count == 1)
		{
			// With one card left, it goes through SetActiveCardAsync even when already active,
			// which marks it active again and resends it.
			var isSet = await SetActiveCardAsync(CardRenterViewList[0]);

			if (!isSet)
			{
				MessageBox.Show("Failed to set active card.", "Stripe Card", MessageBoxButton.OK, MessageBoxImage.Stop);
			}
		}
	}

	private void SearchFailedPayments()
	{
		// Null becomes empty, and a whitespace or one-character value is rejected: "a" fails and
		// "ab" passes.
		var searchValue = SearchFailedPaymentListValue?.ToLower() ?? string.Empty;

		if (string.IsNullOrWhiteSpace(searchValue) || searchValue.Length < 2)
		{
			MessageBox.Show("Please enter at least 2 characters to search.", "Search Error", MessageBoxButton.OK, MessageBoxImage.Warning);
			return;
		}

		// With nothing fetched yet, the current lists stay as they are.
		if (_dataSource.Count == 0)
		{
			return;
		}

		TollFailedPaymentsDataSource.Clear();
		TollFailedPaymentsAssignedDataSource.Clear();

		// Matching ignores case across plate, first name, last name and phone, so "ab" matches
		// plate "XAB12". The matches are then split and totalled the same way as a fresh load.
		var failedPaymentItems = _dataSource.Where(x =>
			x.CarPlateNumber.Contains(searchValue, StringComparison.OrdinalIgnoreCase) ||
			x.FirstName.Contains(searchValue, StringComparison.OrdinalIgnoreCase) ||
			x.LastName.Contains(searchValue, StringComparison.OrdinalIgnoreCase) ||
			x.Phone.Contains(searchValue, StringComparison.OrdinalIgnoreCase)
		).ToList();

		foreach (var item in failedPaymentItems)
		{
			if (item.BookingId == "Booking Not Found Owner set as Payer...")
			{
				TollFailedPaymentsDataSource.Add(item);
			}
			else
			{
				TollFailedPaymentsAssignedDataSource.Add(item);
			}
		}

		TotalOwnerAmount = $"Total: ${TollFailedPaymentsDataSource.Sum(item => item.Amount)}";
		TotalRenterAmount = $"Total: ${TollFailedPaymentsAssignedDataSource.Sum(item => item.Amount)}";
	}

	private void ClearSearchResult()
	{
		// Clears the text and lists, then fetches from the service again rather than restoring
		// _dataSource. The reload is not awaited, so the lists fill after this method returns.
		SearchFailedPaymentListValue = string.Empty;
		TollFailedPaymentsDataSource.Clear();
		TollFailedPaymentsAssignedDataSource.Clear();
		LoadTollFailedPaymentsAsync();
	}

	#endregion
}
