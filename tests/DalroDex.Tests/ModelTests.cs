/*
 * Runs the mapping, login, booking and toll-payment models against either no server or the
 * one-shot listener in Serve. The mapping tests build the same saved car and vary only the monthly
 * flag. The others check how a canned answer becomes a message, or which URL a call requests.
 */
using DalroDex.Core;
using DalroDex.Core.Entity;
using DalroDex.Model;
using System.Net;

namespace DalroDex.Tests;

/// <summary>
/// No server is needed: where a call cannot reach one, the model takes its failure branch. Where
/// a test needs an answer, Serve stands at Singleton.BaseUrl for one request.
/// </summary>
public class ModelTests
{
    // Answers the first request with the given JSON and gives back its path and query.
    private static async Task<string> Serve(string answer, Func<Task> call)
    {
        // The listener starts and waits for a context before the call runs, so the model's request
        // cannot arrive first. ContinueWith plus Unwrap turns the nested task into the raw URL,
        // and WaitAsync fails the test after 30 seconds if no request comes.
        using var listener = new HttpListener();
        listener.Prefixes.Add(Singleton.BaseUrl + "/");
        listener.Start();
        var served = listener.GetContextAsync().ContinueWith(async context =>
        {
            var body = System.Text.Encoding.UTF8.GetBytes(answer);
            await context.Result.Response.OutputStream.WriteAsync(body);
            context.Result.Response.Close();
            return context.Result.Request.RawUrl!;
        }).Unwrap();
        await call();
        return await served.WaitAsync(TimeSpan.FromSeconds(30));
    }

    /// <summary>
    /// Liability insurance has a name but no Id, while full coverage has an Id, so each test can
    /// tell which request field each one lands in.
    /// </summary>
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
        // Without a server the geocoding call fails, and the car's own coordinates, 40.5 and
        // -73.5, are sent unchanged.
        var request = await new CarModel().MapCarToCarDetail(SavedCar(monthly: false));

        Assert.Equal(("New Insurer", null), (request.NewLiabilityInsurance, request.LiabilityInsuranceId));
        Assert.Equal(("f1", null), (request.FullCoverageId, request.NewFullCoverage));
        Assert.Matches("^[0-9A-F]{20}$", request.VIN);
        // Plate "abc1" and state "ny" are sent uppercased.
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

    [Fact]
    public async Task RequestReservation_RefusedAsADuplicate_GivesItsReason()
    {
        // Item3 starts true, so the assertion proves the call set it to false.
        var reservation = Tuple.Create("", "", true);
        // Reason 1 in the refused answer selects the duplicate-booking message.
        await Serve("{\"isSuccess\":false,\"reason\":1,\"result\":null}", async () => reservation = await new BookingModel().RequestReservationAsync(new OrderRequest()));

        Assert.Equal(("You already have a booking request for this car", false), (reservation.Item1, reservation.Item3));
    }

    [Fact]
    public async Task TollPaymentLists_SendTheUserIdByName()
    {
        var model = new TollPaymentModel();
        const string empty = "{\"result\":[]}";

        // Serve returns RawUrl, so the path and the userId query are compared exactly.
        Assert.Equal("/TollPayment/get-failed-payments?userId=u1", await Serve(empty, () => model.GetTollFailedPaymentsAsync("u1")));
        Assert.Equal("/TollPayment/get-complete-payments?userId=u1", await Serve(empty, () => model.GetTollCompletePaymentsAsync("u1")));
    }
}
