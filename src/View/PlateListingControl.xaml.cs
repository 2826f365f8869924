using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DalroDex.Core.Entity;
using DalroDex.ViewModel;

namespace DalroDex.View;

/// <summary>
/// Interaction logic for PlateListingControl.xaml
/// </summary>
public partial class PlateListingControl : UserControl
{
    public PlateListingControl(CarViewModel viewModel)
    {
        if (viewModel is null)
        {
            MessageBox.Show("CarViewModel cannot be null", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            return;
        }
        InitializeComponent();
        DataContext = viewModel;
        // Gives the view model a way to select and focus the newest unassigned row.
        viewModel.DataSourceTaskedPlatesSetFocus = UnassignedPlatesSetRowFocus;
    }
    private void UnassignedPlatesGrid_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
        if (sender is not DataGrid grid)
        {
            return;
        }

        // Only read-only columns react to a double-click, so editable cells can still be edited in
        // place. A click with no current column does nothing.
        if (grid.CurrentCell.Column?.IsReadOnly != true)
        {
            return;
        }

        if (DataContext is not CarViewModel viewModel)
        {
            return;
        }
        viewModel.BookReservationCommand.Execute(null);
    }

    private void AssignedPlatesGrid_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
        if (sender is not DataGrid grid)
        {
            return;
        }

        if (grid.CurrentCell.Column?.IsReadOnly != true)
        {
            return;
        }

        if (DataContext is not CarViewModel viewModel)
        {
            return;
        }
        viewModel.CancelReservationCommand.Execute(null);
    }

    /// <summary>
    /// Both grids bind SelectedItemRow; the focused grid's row becomes the selected row again.
    /// </summary>
    private void PlatesGrid_OnGotFocus(object sender, RoutedEventArgs e)
    {
        if (sender is DataGrid { SelectedItem: Car row } && DataContext is CarViewModel viewModel
            && viewModel.SelectedItemRow != row)
        {
            viewModel.SelectedItemRow = row;
        }
    }

    private void UnassignedPlatesSetRowFocus()
    {
        if (DataContext is not CarViewModel viewModel)
        {
            return;
        }
        // Selects the last not-booked plate, which is the row NewPlateRow has just added; for
        // example, 5 plates give index 4. An empty list gives -1, which clears the selection.
        var index = viewModel.DataSourceTaskedPlates.Count - 1;
        UnassignedPlatesGrid.SelectedIndex = index;
        UnassignedPlatesGrid.Focus();
    }

    #region Add/Edit Restrictions

    private void UppercaseTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
    {
        if (sender is not TextBox textBox)
        {
            return;
        }
        int caretIndex = textBox.SelectionStart;

        // Insert the uppercase character at the caret position
        // This also accommodates the pasting of text
        string newText = textBox.Text
            .Remove(caretIndex, textBox.SelectionLength)
            .Insert(caretIndex, e.Text.ToUpper());

        textBox.Text = newText;
        // Puts the caret after the inserted text. For example, "MI" with the caret at 1 and "x"
        // typed becomes "MXI" with the caret at 2. Pasted text replaces any selection the same
        // way.
        textBox.SelectionStart = caretIndex + e.Text.Length;

        e.Handled = true; // Prevent the default text input behavior
    }

    private void StateTextBox_LostFocus(object sender, RoutedEventArgs e)
    {
        if (sender is not TextBox textBox)
        {
            return;
        }

        // for right now, we are only allowing US states, we
        // also want to make sure it's upper case
        // MI | TX | CA
        if (textBox.Text.Length <= 2)
        {
            return;
        }

        // Keeps only the first two characters, e.g. "TEX" becomes "TE". Focus then returns to the
        // box.
        textBox.Text = textBox.Text.Substring(0, 2);
        textBox.Focus();
    }

    #endregion

    private void TextBlockDataGridPlatesTaskedInfoHeader_OnMouseUp(object sender, MouseButtonEventArgs e)
    {
        if (DataContext is not CarViewModel viewModel)
        {
            return;
        }
        // Clicking the header text clears it.
        viewModel.DataGridPlatesTaskedInfoHeader = string.Empty;
    }

    private void TextBlockDataGridPlatesAssignedInfoHeader_OnMouseUp(object sender, MouseButtonEventArgs e)
    {
        if (DataContext is not CarViewModel viewModel)
        {
            return;
        }
        viewModel.DataGridPlatesAssignedInfoHeader = string.Empty;
    }
}
