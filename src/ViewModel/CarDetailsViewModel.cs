using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using DalroDex.Core.Entity;
using DalroDex.Core.Enumerators;
using DalroDex.Model;
using System.Threading.Tasks;
using System.Windows;

namespace DalroDex.ViewModel
{
    /// <summary>
    /// ViewModel for hosting the car details when the owner wants
    /// to enter a new car (that is not already on their list of cars),
    /// or wants to edit the info of an existing car
    /// </summary>
    public class CarDetailsViewModel : ObservableObject
    {
        #region Attributes

        private Car _car;

        public Car Car
        {
            get => _car;
            private set => SetProperty(ref _car, value);
        }

        internal bool UpdateSuccess { get; set; }

        #endregion

        private readonly CarModel _carModel = new();

        #region Relay commands
        public IAsyncRelayCommand SaveCarCommandAsync =>
            new AsyncRelayCommand(SaveCar);
        #endregion


        #region Methods to load car information
        /// <summary>
        /// Loads the car details for the given car id
        /// </summary>
        public async Task LoadCarDetailsAsync(string carId)
        {
            // Blank ids and ids containing "new-100" are treated as a new car, so nothing is
            // loaded and Car keeps its current value.
            if (string.IsNullOrWhiteSpace(carId) || carId.Contains("new-100"))
            { 
                return;
            }

            Car = await _carModel.GetCarAsync(carId);
        }
        #endregion


        private async Task SaveCar()
        {
            // No car is loaded for a new id, or while the load runs or after it failed.
            if (string.IsNullOrWhiteSpace(Car?.Id))
            {
                MessageBox.Show("Failed to save car.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            // Terms are always marked accepted before mapping, so every saved request carries
            // TermsAndConditions = true.
            Car.TermsAndConditions = true;

            CarDetailsRequest carDetail = await _carModel.MapCarToCarDetail(Car);
            // Set after mapping, so it overrides any role the mapper set.
            carDetail.Role = RequestRole.Owner;

            bool updated = await _carModel.UpdateCarAsync(carDetail, 
                "NoCarWhite.jpg");

            // UpdateSuccess holds only the result of the latest save, and each save overwrites it.
            if (updated)
            {
                UpdateSuccess = true;
                MessageBox.Show("Car saved successfully.", "Success", MessageBoxButton.OK, MessageBoxImage.Information);
            }
            else
            {
                UpdateSuccess = false;
                MessageBox.Show("Failed to save car.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
    }
}
