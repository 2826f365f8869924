using System.Windows;
using System.Windows.Controls;

namespace DalroDex.View
{
    /// <summary>
    /// Interaction logic for WindowPaymentByOwnerConfirmation.xaml
    /// </summary>
    public partial class WindowPaymentByOwnerConfirmation : Window
    {
        /// <summary>
        /// Starts true, so a window closed without pressing Confirm reads as canceled to the
        /// caller.
        /// </summary>
        internal bool ProcessCanceled {get; private set;} = true;
        public WindowPaymentByOwnerConfirmation()
        {
            InitializeComponent();
        }

        private void ButtonConfirm_OnClick(object sender, RoutedEventArgs e)
        {
            // Only Confirm clears the flag, so the caller sees a confirmation.
            ProcessCanceled = false;
            this.Close();
        }
        
        private void ButtonCancel_OnClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
