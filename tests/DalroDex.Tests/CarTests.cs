/*
 * Checks how Car builds itself from the two server responses and how its setters derive dependent
 * values. Car reads flags and insurance lists on the shared Singleton, so tests that change them
 * reset them in finally blocks, and the assembly attribute below keeps tests from running at once.
 * The last tests check JSON read-back order and VIN check-digit validation.
 */
using DalroDex.Core;
using DalroDex.Core.Entity;
using Newtonsoft.Json;

// Several tests switch Singleton flags that Car reads, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DalroDex.Tests;

public class CarTests
{
    [Theory]
    [InlineData("E4F089DA-5CF3-4383-BD8D-BFFFCF18ECCC", "TLC Plate", true, false, "TlcPlate.png", "TLC Plate")]
    [InlineData("B3BFC733-682F-47DB-8B57-572FE9491FAC", "Medallion", true, false, "MedallionPlate.png", "Medallion")]
    [InlineData("B1046D77-B9C5-46FE-B6B8-2A1B0088FD00", "Pedicab", true, true, "photo.jpg", "Pedicab 3 seats, Electric")]
    [InlineData("3ddc7eaf-5717-4175-8ea2-154892f6bad6", "Sedan", false, false, "photo.jpg", "Sedan Toyota, Camry, 2021")]
    public void ListItem_TakesListingIdAndPicksImageAndInformationByType(string typeId, string typeName, bool monthly, bool pedicab,
                                                                         string image, string information)
    {
        // Only TypeId, TypeName and the monthly and pedicab flags vary per row. The expected text
        // shows which fields each type draws on: the sedan row joins Brand, Model and Year after
        // the type name, while the pedicab row joins seater and engine type instead.
        var car = new Car(new CarItemResponse
        {
            Id = "1a2b3c4d-5e6f-7a8b-9c0d-112233445566", TypeId = typeId, TypeName = typeName, IsMonthlyCar = monthly,
            IsPedicabCar = pedicab, ImageURL = "photo.jpg", Brand = "Toyota", Model = "Camry", Year = 2021,
            SeaterType = "3 seats", EngineType = "Electric"
        });

        // ListingId keeps only the first eight characters of the Id.
        Assert.Equal("1a2b3c4d", car.ListingId);
        Assert.Equal(image, car.ImageURL);
        Assert.Equal(information, car.CarInformation);
    }

    [Fact]
    public void DetailsResponse_MatchesInsurancesByName_AndKeepsTheStoredDeposit()
    {
        // These lists stay on the Singleton after the test, and the details response is matched
        // against them by Name, not by Id.
        Singleton.Instance.InsurancesList = [new CarInsurance { Id = "l1", Name = "Acme Liability" }];
        Singleton.Instance.FullInsuranceList = [new CarInsurance { Id = "f1", Name = "Acme Full Coverage" }];

        var car = new Car(new CarDetailsResponse
        {
            Id = "c1", LiabilityInsurance = "Acme Liability", FullCoverage = "Unknown Insurer", PriceFullTimePerWeek = 250,
            PriceSecurityDeposit = 900, CarPlateNumber = "ab 12", CarPlateNumberState = "NY", CarTypeId = "t1", CarType = "Sedan"
        });

        Assert.Equal("Listing ID: c1", car.ListingId);
        Assert.Equal(("l1", "Acme Liability"), (car.Insurance.Id, car.Insurance.Name));
        // A name missing from FullInsuranceList gives an insurance object whose Id is null, not a
        // null object, since reading .Id does not throw.
        Assert.Null(car.FullCoverageInsurance.Id);
        Assert.Equal(900, car.PriceSecurityDeposit);
        Assert.Equal("AB12", car.PlateNumber);
        Assert.Empty(car.Images);
    }

    [Fact]
    public void WeeklyPrice_SetsTheDepositWithAFloorOf400_ButNotWhileBusy()
    {
        // 250 is below the floor, so the deposit becomes 400; 550 is above it and is copied as is.
        var car = new Car { PriceFullTimePerWeek = 250 };
        Assert.Equal(400, car.PriceSecurityDeposit);

        car.PriceFullTimePerWeek = 550;
        Assert.Equal(550, car.PriceSecurityDeposit);

        // While IsBusy is set the deposit stays at 550, and the finally block clears the flag so
        // later tests see it false.
        Singleton.Instance.IsBusy = true;
        try
        {
            car.PriceFullTimePerWeek = 700;
            Assert.Equal(550, car.PriceSecurityDeposit);
        }
        finally
        {
            Singleton.Instance.IsBusy = false;
        }
    }

    [Fact]
    public void RequestShipTag_ForcesAnExternalTollTag_ButNotWhileTheListingLoads()
    {
        var car = new Car { RentersTag = true };
        car.RequestShipTag = true;
        Assert.Equal((true, true, false), (car.TollTagAttached, car.IsExternal, car.RentersTag));

        // "Do Not Request" in the dialog opened by the change unticks it again: its flags stay.
        var other = new Car();
        // The handler runs inside the setter in place of the dialog's answer, and the tuple then
        // shows IsExternal false and RentersTag true.
        other.PropertyChanged += (_, e) =>
        {
            if (e.PropertyName == nameof(Car.RequestShipTag) && other.RequestShipTag)
            {
                other.RequestShipTag = false;
            }
        };
        other.RequestShipTag = true;
        Assert.Equal((false, false, true), (other.RequestShipTag, other.IsExternal, other.RentersTag));

        // While CarListingIsLoading is set, unticking leaves IsExternal and RentersTag as the
        // first car's tick set them.
        Singleton.Instance.CarListingIsLoading = true;
        try
        {
            car.RequestShipTag = false;
            Assert.Equal((true, false), (car.IsExternal, car.RentersTag));
        }
        finally
        {
            Singleton.Instance.CarListingIsLoading = false;
        }
    }

    [Fact]
    public void PlateNumber_DropsSpacesAndUppercases_AndStoresNullAsEmpty()
    {
        var car = new Car { PlateNumber = " ab 12 c" };
        Assert.Equal("AB12C", car.PlateNumber);

        car.PlateNumber = null;
        Assert.Equal(string.Empty, car.PlateNumber);
    }

    [Fact]
    public void State_IsReadBackFromJson_ThoughItComesBeforeCity()
    {
        // With State written before City, City's setter runs after State's on reading, and the
        // assertion expects the state already read to survive.
        var json = JsonConvert.SerializeObject(new Car { City = new City { Name = "Albany", StateId = "NY" }, State = new StateInfo { Abbreviation = "NY" } });

        var car = JsonConvert.DeserializeObject<Car>(json)!;
        Assert.Equal(("NY", "NY"), (car.State.Abbreviation, car.City.StateId));
    }

    /// <summary>
    /// The second VIN differs from the first only in its ninth character, the check digit, and the
    /// third drops the last character.
    /// </summary>
    [Theory]
    [InlineData("1M8GDM9AXKP042788", true)]
    [InlineData("1M8GDM9A1KP042788", false)]
    [InlineData("1M8GDM9AXKP04278", false)]
    public void ValidateVinNumber_ComparesTheCheckDigit(string vin, bool valid)
    {
        Assert.Equal(valid, Car.ValidateVinNumber(vin));
    }
}
