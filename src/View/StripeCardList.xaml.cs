/*
 * Shows a card list bound to either a UserViewModel or a TollFailedPaymentViewModel. Only with a
 * UserViewModel can the Apply button be seen. Pressing it sets ApplyCard and closes the window, so
 * the caller reads ApplyCard after the window closes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DalroDex.Core;
using DalroDex.ViewModel;

namespace DalroDex.View;

/// <summary>
/// Interaction logic for StripeCardList.xaml
/// </summary>
public partial class StripeCardList : Window
{
     internal bool ApplyCard { get; private set; }
    public StripeCardList(UserViewModel userViewModel = null, TollFailedPaymentViewModel tollFailedPaymentViewModel = null)
    {
        InitializeComponent();
        if (userViewModel is null && tollFailedPaymentViewModel is null)
        {
            throw new ArgumentNullException(nameof(userViewModel), "StripeCardList form, ViewModel cannot be null");
        }
        DataContext = userViewModel is null ? tollFailedPaymentViewModel : userViewModel;
        
        // remove the apply card button if this is not the UserViewModel
        if (userViewModel is null)
        {
            // Hidden keeps the button's layout space, unlike Collapsed.
            ButtonApply.Visibility = Visibility.Hidden;
        }
    }

    private void ButtonApply_OnClick(object sender, RoutedEventArgs e)
    {
        ApplyCard = true;
        Close();
    }

}
