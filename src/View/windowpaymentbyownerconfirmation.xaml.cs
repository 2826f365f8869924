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
        /// Starts false, so a window closed without pressing Cancel reads as not canceled to the
        /// caller.
        /// </summary>
        internal bool ProcessCanceled {get; private set;}
        public WindowPaymentByOwnerConfirmation()
        {
            InitializeComponent();
        }

        private void ButtonConfirm_OnClick(object sender, RoutedEventArgs e)
        {
            // Clears any earlier Cancel click so the caller sees a confirmation.
            ProcessCanceled = false;
            this.Close();
        }
        
        private void ButtonCancel_OnClick(object sender, RoutedEventArgs e)
        {
            ProcessCanceled = true;
        }
    }
}
