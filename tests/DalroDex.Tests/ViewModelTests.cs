/*
 * Checks that reading back UserViewModel.PhoneNumber gives a form chosen by digit count: seven,
 * ten and eleven digits get punctuation, outer spaces go, six stay unchanged.
 */
using DalroDex.ViewModel;

namespace DalroDex.Tests;

public class ViewModelTests
{
    [Theory]
    [InlineData("5551234", "555-1234")]
    [InlineData(" 5551234567 ", "(555) 123-4567")]
    [InlineData("15551234567", "1-555-123-4567")]
    [InlineData("555123", "555123")]
    public void PhoneNumber_IsFormattedByItsLength(string typed, string shown)
    {
        var viewModel = new UserViewModel { PhoneNumber = typed };

        Assert.Equal(shown, viewModel.PhoneNumber);
    }
}
