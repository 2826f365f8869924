/*
 * Backs a view listing completed toll payments for the current owner, plus a dialog showing the
 * invoice rows behind one payment. The constructor starts InitializeAsync without waiting for it,
 * and that method loads the owner's payments into TollCompletePaymentsDataSource.
 * ShowInvoiceCommandAsync takes the selected payment and loads its invoices through
 * TollPaymentModel. It fills the driver header fields and the total from those rows, then opens a
 * modal window whose InvoiceDetailsControl is given this same view model. Each load assigns a new
 * collection instead of changing the existing one.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using DalroDex.Core;
using DalroDex.Core.Entity;
using DalroDex.Core.Utility;
using DalroDex.Model;
using DalroDex.View;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using CommunityToolkit.Mvvm.Input;

namespace DalroDex.ViewModel
{
    public class TollCompletePaymentsViewModel : ObservableObject
    {
        private readonly TollPaymentModel _model = new();

        private ObservableCollection<VerraTollDailyInvoiceDTO> _tollInvoiceDataSource = [];
        public ObservableCollection<VerraTollDailyInvoiceDTO> TollInvoiceDataSource
        {
            get => _tollInvoiceDataSource;
            private set => SetProperty(ref _tollInvoiceDataSource, value);
        }

        private ObservableCollection<VerraTollDailyPaymentDTO> _tollCompletePaymentsDataSource = [];
        public ObservableCollection<VerraTollDailyPaymentDTO> TollCompletePaymentsDataSource
        {
            get => _tollCompletePaymentsDataSource;
            private set => SetProperty(ref _tollCompletePaymentsDataSource, value);
        }

        private IList<VerraTollDailyPaymentDTO> _selectedTollCompletePayments = [];
        public IList<VerraTollDailyPaymentDTO> SelectedTollCompletePayments
        {
            get => _selectedTollCompletePayments;
            set => SetProperty(ref _selectedTollCompletePayments, value);
        }

        /// <summary>
        /// Starts as an empty DTO rather than null, so ShowInvoiceAsync can read its Id before any
        /// row is picked and returns until a payment with an Id is selected.
        /// </summary>
        private VerraTollDailyPaymentDTO _selectedTollCompletePayment = new();
        public VerraTollDailyPaymentDTO SelectedTollCompletePayment
        {
            get => _selectedTollCompletePayment;
            set => SetProperty(ref _selectedTollCompletePayment, value);
        }

        private string? _driverName;
        public string? DriverName
        {
            get => _driverName;
            private set => SetProperty(ref _driverName, value);
        }

        private string? _licPlate;
        public string? LicPlate
        {
            get => _licPlate;
            private set => SetProperty(ref _licPlate, value);
        }

        private string? _driverEmail;
        public string? DriverEmail
        {
            get => _driverEmail;
            private set => SetProperty(ref _driverEmail, value);
        }

        private string? _driverAddress;
        public string? DriverAddress
        {
            get => _driverAddress;
            private set => SetProperty(ref _driverAddress, value);
        }

        /// <summary>
        /// The header fields keep their last values when a later invoice load returns no rows.
        /// </summary>
        private string? _totalAmount;
        public string? TotalAmount
        {
            get => _totalAmount;
            private set => SetProperty(ref _totalAmount, value);
        }

        public TollCompletePaymentsViewModel()
        {
            // Not awaited. An exception from InitializeAsync, including the missing-owner check, is
            // shown once the task ends.
            _ = InitializeAsync().ContinueWith(t =>
            {
                if (t.Exception is not null)
                {
                    // Exception is an AggregateException; its InnerException carries the failure
                    // from InitializeAsync. Running the continuation on the constructor's
                    // synchronization context keeps the message box on the UI thread.
                    MessageBox.Show("Failed to load the completed toll payments.\r" + t.Exception.InnerException?.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        private async Task InitializeAsync()
        {
            if (string.IsNullOrWhiteSpace(Singleton.Instance.OwnerId))
            {
                // The single-string constructor takes this text as the parameter name, so the box
                // shows a message like "Value cannot be null. (Parameter 'OwnerId is required')".
                throw new ArgumentNullException("OwnerId is required");
            }

            await LoadTollCompletePaymentsAsync(Singleton.Instance.OwnerId);
        }

        private async Task LoadTollCompletePaymentsAsync(string userId)
        {
            var data = await _model.GetTollCompletePaymentsAsync(userId);
            // Assigning a new collection raises the property change, so bound lists pick up the
            // new rows.
            TollCompletePaymentsDataSource = new ObservableCollection<VerraTollDailyPaymentDTO>(data);
        }

        private async Task LoadTollInvoicesAsync(string vin, DateTime dateInvoiceDeployed, string dailyPaymentId, string driverEmailAddress)
        {
            var data = await _model.GetTollInvoiceAsync(vin, dateInvoiceDeployed, dailyPaymentId, driverEmailAddress);

            // Every header field is taken from the first row, so with no rows only the list is
            // emptied. A blank first name gives "n/a" even when a last name exists.
            if (data.Count == 0)
            {
                TollInvoiceDataSource = [];
                return;
            }

            // For example first name " Ann " and last name " Lee " give "Ann Lee"; a null last
            // name gives "Ann " with a trailing space.
            DriverName = (!string.IsNullOrWhiteSpace(data[0].DriverFirstName?.Trim()))
                ? data[0].DriverFirstName?.Trim() + " " + data[0].DriverLastName?.Trim()
                : "n/a";
            LicPlate = data[0].PlateNumber;
            DriverEmail = (!string.IsNullOrWhiteSpace(data[0].DriverEmailAddress?.Trim())) ? data[0].DriverEmailAddress?.Trim() : "n/a";

            string address = "n/a";
            // With Address1 "1 Main St", Address2 "Apt 2", City "Troy", State "NY" and Zip "12180"
            // the result is "1 Main St Apt 2, Troy, NY, 12180"; a missing city leaves an empty
            // part between commas.
            if (!string.IsNullOrWhiteSpace(data[0].Address1))
            {
                address = (string.IsNullOrWhiteSpace(data[0].Address2?.Trim())) ? data[0].Address1?.Trim() : data[0].Address1?.Trim() + " " + data[0].Address2?.Trim();
                DriverAddress = $"{address}, {data[0].City?.Trim()}, {data[0].State?.Trim()}, {data[0].Zip?.Trim()}";
            }
            else
            {
                DriverAddress = address;
            }

            TollInvoiceDataSource = new ObservableCollection<VerraTollDailyInvoiceDTO>(data);
            // AdjustedAmount is summed over every row and formatted by its default ToString, with
            // no format string, after "Total: $".
            TotalAmount = "Total: $" + data.Sum(item => item.AdjustedAmount).ToString();
        }

        private async Task ShowInvoiceAsync()
        {
            if (string.IsNullOrWhiteSpace(this.SelectedTollCompletePayment.Id))
            {
                return;
            }

            VerraTollDailyPaymentDTO payment = this.SelectedTollCompletePayment;

            // The payment's DateCreated is passed as the invoice date and its PaymentFlowId fills
            // the fourth argument.
            await LoadTollInvoicesAsync(payment.VIN, payment.DateCreated, payment.Id, payment.PaymentFlowId);

            // No invoice rows: there is nothing to show.
            if (TollInvoiceDataSource.Count == 0)
            {
                return;
            }

            // The control receives this view model, so it can show the invoice list and header
            // fields filled just above; its first argument is null.
            var invoiceDetailsControl = new InvoiceDetailsControl(null, this)
            {
                Padding = new Thickness(15)
            };
            var invoiceDetailsPage = new Window()
            {
                Title = $"Toll Invoice [{TollInvoiceDataSource[0].PlateNumber}]",
                Content = invoiceDetailsControl,
                Width = 1000,
                Height = 400,
                Tag = "CompleteInvoices_" + TollInvoiceDataSource[0].PlateNumber,
                ShowInTaskbar = true,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
            };
            // ShowDialog returns only when the window closes, so the command's task stays running
            // until then.
            invoiceDetailsPage.ShowDialog();
        }

        /// <summary>
        /// A new command is built on each read of this property.
        /// </summary>
        public IAsyncRelayCommand ShowInvoiceCommandAsync => new AsyncRelayCommand(ShowInvoiceAsync);
    }
}
