using DalroDex.Core.Entity;
using DalroDex.Model;

namespace DalroDex.Tests;

/// <summary>
/// No server is needed: where a call cannot reach one, the model takes its failure branch.
/// </summary>
public class ModelTests
{
    private static Car SavedCar(bool monthly) => new()
    {
        Id = "c1", Type = new CarType { Id = "t1" }, City = new City { Name = "Nowhere", StateId = "NY" }, Address1 = "1 Main St",
        Zip = "00000", PlateNumber = "abc1", PlateNumberState = new StateInfo { Abbreviation = "ny" }, IsMonthlyCar = monthly,
        Year = 2021, Insurance = new CarInsurance { Name = "New Insurer" }, FullCoverageInsurance = new CarInsurance { Id = "f1", Name = "Acme" },
        Latitude = 40.5, Longitude = -73.5
    };

    [Fact]
    public async Task MapCarToCarDetail_Vehicle_SendsANewInsurerForABlankId_GeneratesTheVin_AndKeepsCoordinatesWhenGeocodingFails()
    {
        var request = await new CarModel().MapCarToCarDetail(SavedCar(monthly: false));

        Assert.Equal(("New Insurer", null), (request.NewLiabilityInsurance, request.LiabilityInsuranceId));
        Assert.Equal(("f1", null), (request.FullCoverageId, request.NewFullCoverage));
        Assert.Matches("^[0-9A-F]{20}$", request.VIN);
        Assert.Equal((2021, "ABC1", "NY"), (request.Year, request.CarPlateNumber, request.CarPlateNumberState));
        Assert.Equal((40.5, -73.5), (request.Latitude, request.Longitude));
    }

    [Fact]
    public async Task MapCarToCarDetail_MonthlyCar_SendsYearZeroAndNoInsurance()
    {
        var request = await new CarModel().MapCarToCarDetail(SavedCar(monthly: true));

        Assert.Equal(0, request.Year);
        Assert.Null(request.LiabilityInsuranceId);
        Assert.Null(request.FullCoverageId);
        Assert.Null(request.NewLiabilityInsurance);
    }

    [Fact]
    public async Task UserAuthentication_WithAWrongPassword_GivesTheLoginMessage()
    {
        var (authenticated, message) = await new LoginModel().UserAuthentication("owner@dalrodex.test", "wrong password");

        Assert.False(authenticated);
        Assert.Equal("Incorrect Login OR Password.", message);
    }
}
