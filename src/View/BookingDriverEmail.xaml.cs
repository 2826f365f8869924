using System.Windows;
using DalroDex.Core.Entity;
using DalroDex.ViewModel;

namespace DalroDex.View;

/// <summary>
/// Books a driver on the given car through a UserViewModel.
/// </summary>
public partial class BookingDriverEmail : Window
{
    public BookingDriverEmail(Car car)
    {
        InitializeComponent();
        DataContext = new UserViewModel { CarDetails = car };
        TextBlockCar.Text = $"{car.Title}  [{car.PlateNumber}]";
    }
}
