/*
 * Shows address fields filled once, at construction, from the shared Singleton's address values.
 */
using System.Windows;
using DalroDex.Core;
using TextBox = System.Windows.Controls.TextBox;
using DalroDex.ViewModel;

namespace DalroDex.View;

/// <summary>
/// Interaction logic for WindowAddress.xaml
/// </summary>
public partial class WindowAddress : Window
{
    public WindowAddress()
    {
        InitializeComponent();
        AssignAddress();
    }

    /// <summary>
    /// Each null value becomes an empty string, so the boxes never hold null. Changes made to the
    /// Singleton after the window opens are not picked up.
    /// </summary>
    private void AssignAddress()
    {
        Address1.Text = Singleton.Instance.Address1 == null ? string.Empty : Singleton.Instance.Address1;
        Address2.Text = Singleton.Instance.Address2 == null ? string.Empty : Singleton.Instance.Address2;
        City.Text = Singleton.Instance.City == null ? string.Empty : Singleton.Instance.City;
        State.Text = Singleton.Instance.State == null ? string.Empty : Singleton.Instance.State;
        Zip.Text = Singleton.Instance.Zip == null ? string.Empty : Singleton.Instance.Zip;
    }
}
