// DalroDex.Api: a stand-in for the DalroDex backend API and its geocoder, for running the owner app
// locally. State lives in memory, seeded from seed.json; every answer is computed from that state and
// the request. Card checkout and charging are a billing stand-in: a plain page adds a card, and every
// charge is answered unpaid ("Invalid account" or "Your card was declined").
using System.Text.Json;
using System.Text.Json.Nodes;
using DalroDex.Core.Cryptography;

// Each request first passes a gate that lets one request run at a time, then a bearer-token check
// that stores the caller's user id for Me. After that, the endpoints read and change the Db lists
// in place. Nothing is written back to seed.json, so every start begins again from the seed.
// Booking status numbers 1 to 5 match BookingStatus, and 100 marks a cancelled booking, which no
// booking list returns.
const int Pending = 1, Approved = 2, WaitingInsurance = 3, PaymentFailed = 4, Completed = 5, Cancelled = 100;

var json = new JsonSerializerOptions(JsonSerializerDefaults.Web);
var db = JsonSerializer.Deserialize<Db>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "seed.json")), json)!;
var tokens = new Dictionary<string, string>();   // bearer token -> user id
var gate = new SemaphoreSlim(1);

var app = WebApplication.CreateBuilder(args).Build();

// One request at a time, so the in-memory state needs no further locking.
app.Use(async (c, next) =>
{
    await gate.WaitAsync();
    try { await next(); } finally { gate.Release(); }
});

// Every call but sign-in, the geocoder and the card page needs a token that sign-in issued.
app.Use(async (c, next) =>
{
    var path = c.Request.Path.Value ?? "";
    var open = path.Equals("/UserAuth/signin", StringComparison.OrdinalIgnoreCase)
               || path.StartsWith("/geocode", StringComparison.OrdinalIgnoreCase)
               || path.StartsWith("/cards/", StringComparison.OrdinalIgnoreCase);
    var auth = c.Request.Headers.Authorization.ToString();
    if (auth.StartsWith("Bearer ") && tokens.TryGetValue(auth[7..], out var userId))
    {
        c.Items["user"] = userId;
    }
    else if (!open)
    {
        c.Response.StatusCode = 401;
        return;
    }
    await next();
});

string Me(HttpContext c) => (string)c.Items["user"]!;
async Task<T> Body<T>(HttpRequest r) => (await JsonSerializer.DeserializeAsync<T>(r.Body, json))!;
// The APIResponse<T> shape the models read; an answer with no reason carries 0.
IResult Answer(object? result, bool isSuccess = true, string? message = null, int reason = 0, int status = 200) =>
    Results.Json(new { isSuccess, message, reason, result }, json, statusCode: status);
IResult Page(string body, int status = 200) =>
    Results.Content($"<!DOCTYPE html><html><head><title>Add card</title></head><body>{body}</body></html>", "text/html", statusCode: status);

User? UserById(string? id) => db.Users.FirstOrDefault(x => x.Id == id);
Car? CarById(string? id) => db.Cars.FirstOrDefault(x => x.Id == id);
bool IsOpen(Booking b) => b.Status is Pending or Approved or WaitingInsurance or PaymentFailed;
List<Card> CardsOf(string userId) => db.Cards.Where(x => x.UserId == userId).ToList();
object UserView(User u) => new { u.Id, u.Email, u.Phone, u.FirstName, u.LastName, u.MiddleName };

// A charge is never paid: no active card is an invalid account, an active one is declined.
string Charge(Payment p) => CardsOf(p.PayerId).Any(x => x.IsActive) ? "Your card was declined" : "Invalid account";
// Where a payment stands: queued (shown as the caller's text), or its stored details: as seeded, or
// the outcome of its last charge.
string Outcome(Payment p, string whileQueued) => p.Queued ? whileQueued : p.Details;

object BookingView(Booking b)
{
    var car = CarById(b.CarId)!;
    var renter = UserById(b.RenterId)!;
    return new
    {
        BookingId = b.Id, b.Status, b.CarId, CarTitle = car.Title, CarModel = car.CarModel, CarPlateNumber = car.CarPlateNumber,
        CarPlateNumberState = car.CarPlateNumberState, CarBrand = car.CarBrand, car.CarType, CarYear = car.Year, CarImage = car.ImageUrl,
        b.DateFrom, b.DateTo, RenterFirstName = renter.FirstName, RenterLastName = renter.LastName, RenterPhoneNumber = renter.Phone,
        RenterEmail = renter.Email, b.Price, car.MinimumReservationDays, IsApproved = b.Status == Approved, IsCompleted = b.Status == Completed,
        isTLCMedallionCar = car.IsMonthlyCar
    };
}

// A liability or full-coverage name from an id, or a typed name that is added as a new insurer.
string? InsuranceName(string? id, string? newName, int type)
{
    if (!string.IsNullOrWhiteSpace(id))
        return db.Insurances.FirstOrDefault(x => x.Id == id)?.Name;
    if (string.IsNullOrWhiteSpace(newName))
        return null;
    var insurance = db.Insurances.FirstOrDefault(x => x.Type == type && x.Name == newName);
    if (insurance is null)
        db.Insurances.Add(insurance = new Insurance { Id = Guid.NewGuid().ToString(), Name = newName, Type = type });
    return insurance.Name;
}

// Stores a CarDetailsRequest as the owner's car, replacing the stored one of the same id.
Car Save(Car request, string ownerId)
{
    var old = CarById(request.Id);
    var type = db.Types.FirstOrDefault(x => x.Id.Equals(request.CarTypeId, StringComparison.OrdinalIgnoreCase));
    request.Id = string.IsNullOrWhiteSpace(request.Id) ? Guid.NewGuid().ToString() : request.Id;
    request.OwnerId = ownerId;
    request.CarType = type?.Name;
    request.CarTypeColor = type?.HexColor;
    request.State = request.StateId;
    request.SeaterType = request.SeaterId;
    request.EngineType = request.EngineId;
    request.LiabilityInsurance = InsuranceName(request.LiabilityInsuranceId, request.NewLiabilityInsurance, 0);
    request.FullCoverage = InsuranceName(request.FullCoverageId, request.NewFullCoverage, 1);
    request.ImageUrl = old?.ImageUrl;
    request.Images = old?.Images ?? [];
    request.Rating = old?.Rating ?? 0;
    request.Frequency = old?.Frequency ?? 0;
    request.Updated = DateTime.UtcNow;
    if (old is null)
        db.Cars.Add(request);
    else
        db.Cars[db.Cars.IndexOf(old)] = request;
    return request;
}

// Sign-in and users
app.MapPost("/UserAuth/signin", async (HttpContext c) =>
{
    var login = await Body<JsonObject>(c.Request);
    var user = db.Users.FirstOrDefault(x => x.Email.Equals((string?)login["userName"], StringComparison.OrdinalIgnoreCase));
    if (user?.Password is null || user.Password != (string?)login["pass"])
        return Answer(null, false, "Incorrect user name or password.", status: 401);

    var token = Guid.NewGuid().ToString("N");
    tokens[token] = user.Id;
    return Answer(new { token, tokenExpired = DateTime.UtcNow.AddDays(1), user.Id, user.Email, user.FirstName, user.LastName });
});

app.MapPost("/UserAuth/signup", async (HttpContext c) =>
{
    var form = await Body<JsonObject>(c.Request);
    var email = ((string?)form["email"])?.Trim() ?? "";
    if (email.Length == 0 || db.Users.Any(x => x.Email.Equals(email, StringComparison.OrdinalIgnoreCase)))
        return Answer(null, false, "Email address is missing or already registered.");

    var user = new User
    {
        Id = Guid.NewGuid().ToString(), Email = email, FirstName = (string?)form["firstName"], LastName = (string?)form["lastName"],
        MiddleName = (string?)form["middleName"], Phone = (string?)form["phone"], Address1 = (string?)form["addressLine1"],
        Address2 = (string?)form["addressLine2"], City = (string?)form["city"], State = (string?)form["stateId"], Zip = (string?)form["zipCode"]
    };
    db.Users.Add(user);
    return Answer(UserView(user), message: "User created.");
});

app.MapPost("/Users/emails/free", async (HttpContext c) =>
{
    var email = await Body<string>(c.Request);
    return Answer(!db.Users.Any(x => x.Email.Equals(email, StringComparison.OrdinalIgnoreCase)));
});

app.MapGet("/Users/GetByEmail/{email}", (string email) =>
{
    var user = db.Users.FirstOrDefault(x => x.Email.Equals(email, StringComparison.OrdinalIgnoreCase));
    return user is null ? Answer(null, false, "User not found.", status: 404) : Answer(UserView(user));
});

// Cars
app.MapPost("/Cars/CarList", (HttpContext c) => Answer(db.Cars.Where(x => x.OwnerId == Me(c))));

app.MapGet("/Cars/{carId}", (string carId) =>
    CarById(carId) is { } car ? Answer(car) : Answer(null, false, "Car not found.", status: 404));

// Block bodies with return: an expression-bodied async lambda on HttpContext alone would bind as a
// RequestDelegate and drop its result.
app.MapPost("/Cars", async (HttpContext c) =>
{
    return Answer(Save(await Body<Car>(c.Request), Me(c)));
});

app.MapPost("/Cars/update", async (HttpContext c) =>
{
    var request = await Body<Car>(c.Request);
    if (CarById(request.Id)?.OwnerId != Me(c))
        return Answer(null, false, "Car not found.", status: 404);
    return Answer(Save(request, Me(c)));
});

app.MapPost("/Media/Car", async (HttpContext c) =>
{
    var form = await c.Request.ReadFormAsync();
    var target = JsonSerializer.Deserialize<JsonObject>(form["params"].ToString(), json)?["TargetId"]?.ToString();
    var car = CarById(target);
    var file = form.Files["file"];
    if (car?.OwnerId != Me(c) || file is null || file.Length == 0)
        return Results.Json(new { isSuccess = false, message = "Car or image missing." }, json);

    car.ImageUrl = file.FileName;
    car.Images = [file.FileName];
    return Results.Json(new { isSuccess = true, message = "Image stored." }, json);
});

app.MapGet("/Cars/insurance/{type:int}", (int type) =>
    Answer(db.Insurances.Where(x => x.Type == type).Select(x => new { x.Id, x.Name })));

app.MapGet("/Cars/brands", () => Answer(db.Brands));

app.MapGet("/Cars/types", () => Answer(db.Types.OrderBy(x => x.Position)));

app.MapPost("/Cars/CarListByLicensePlate", async (HttpContext c) =>
{
    var plate = (await Body<string>(c.Request)).Replace(" ", "");
    return Answer(db.Cars.Where(x => plate.Equals(x.CarPlateNumber, StringComparison.OrdinalIgnoreCase)));
});

// The geocoder: the place whose zip code ends the address.
app.MapGet("/geocode", (string address) =>
{
    var zip = address.Split(' ', StringSplitOptions.RemoveEmptyEntries).LastOrDefault();
    var place = db.Places.FirstOrDefault(x => x.Zip == zip);
    return place is null ? Results.NotFound() : Results.Json(new { place.Latitude, place.Longitude }, json);
});

// Bookings
app.MapGet("/Booking/GetActiveByRenterId/{renterId}", (string renterId) =>
{
    var booking = db.Bookings.FirstOrDefault(x => x.RenterId == renterId && IsOpen(x));
    return Answer(booking is null ? null : new { booking.Id, booking.CarId, CarById(booking.CarId)?.OwnerId });
});

// Latest first, without cancelled bookings.
app.MapGet("/Booking/allbookings/{carId}/{rentalType}", (string carId) => Answer(new
{
    Bookings = db.Bookings.Where(x => x.CarId == carId && x.Status != Cancelled).OrderByDescending(x => x.DateFrom).Select(BookingView).ToList()
}));

app.MapPost("/Booking/allbookings", (HttpContext c) => Answer(new
{
    Bookings = db.Bookings.Where(x => x.Status != Cancelled && CarById(x.CarId)?.OwnerId == Me(c)).Select(BookingView).ToList()
}));

app.MapPost("/Booking", async (HttpContext c) =>
{
    var order = await Body<JsonObject>(c.Request);
    var carId = (string?)order["CarId"];
    var renterId = (string?)order["RenterId"];
    if (CarById(carId) is null || UserById(renterId) is null)
        return Answer(null, false, "Car or renter not found.");
    if (db.Bookings.Any(x => x.CarId == carId && x.RenterId == renterId && IsOpen(x)))
        return Answer(null, false, "Booking already requested.", reason: 1);

    var booking = new Booking
    {
        Id = Guid.NewGuid().ToString(), CarId = carId!, RenterId = renterId!, Status = Pending,
        DateFrom = (DateTime)order["DateFrom"]!, DateTo = (DateTime)order["DateTo"]!, Price = (decimal?)order["DesiredPrice"] ?? 0
    };
    db.Bookings.Add(booking);
    return Answer(new { item1 = booking.Id, item2 = Guid.NewGuid().ToString() });
});

// The owner's booking named by a BookingInfoRequest.
async Task<Booking?> OwnersBooking(HttpContext c)
{
    var bookingId = (string?)(await Body<JsonObject>(c.Request))["BookingId"];
    return db.Bookings.FirstOrDefault(x => x.Id == bookingId && CarById(x.CarId)?.OwnerId == Me(c));
}

// A plate is approved at once; a vehicle waits for the insurance approval.
app.MapPost("/Booking/approve", async (HttpContext c) =>
{
    var booking = await OwnersBooking(c);
    if (booking?.Status != Pending)
        return Answer(new { isSuccess = false, status = booking?.Status ?? 0, errorDetails = "Booking is not waiting for approval" });

    booking.Status = CarById(booking.CarId)!.IsMonthlyCar ? Approved : WaitingInsurance;
    return Answer(new { isSuccess = true, status = booking.Status, errorDetails = (string?)null });
});

app.MapPost("/Booking/insuranceapproval", async (HttpContext c) =>
{
    var booking = await OwnersBooking(c);
    if (booking?.Status is not (WaitingInsurance or Approved))
        return Results.Json(new { isSuccess = false, message = "Booking is not approved." }, json);

    booking.Status = Approved;
    return Results.Json(new { isSuccess = true, message = "Insurance approved." }, json);
});

app.MapPost("/booking/cancel", async (HttpContext c) =>
{
    var booking = await OwnersBooking(c);
    if (booking is null || !IsOpen(booking))
        return Results.Json(new { isSuccess = false, message = "No open booking found." }, json);

    booking.Status = Cancelled;
    return Results.Json(new { isSuccess = true, message = "Booking cancelled." }, json);
});

// Cards
app.MapGet("/TollPayment/get-cards-byId/{id}", (string id) => Answer(CardsOf(id)));

app.MapGet("/TollPayment/get-cards", (HttpContext c) => Answer(CardsOf(Me(c))));

// The hash is encrypted with the signed-in owner's id, as BookingModel.SetActiveCardAsync does.
app.MapPost("/tollPayment/set-active-card", async (HttpContext c) =>
{
    var hash = (string?)(await Body<JsonObject>(c.Request))["Hash"] ?? "";
    string activeId;
    try
    {
        activeId = (string?)JsonNode.Parse(Aes.Decrypt(hash, Me(c)).TrimEnd('\0'))?["ActiveId"] ?? "";
    }
    catch (Exception)
    {
        return Answer(false, false, "The card data could not be read.");
    }

    // "paymentMethodId~userId" for a driver, a bare payment method id for the owner's own card.
    var parts = activeId.Split('~');
    var cards = CardsOf(parts.Length > 1 ? parts[1] : Me(c));
    if (!cards.Any(x => x.StripePaymentMethodId == parts[0]))
        return Answer(false, false, "Card not found.");

    cards.ForEach(x => x.IsActive = x.StripePaymentMethodId == parts[0]);
    return Answer(true);
});

app.MapPost("/tollPayment/delete-payment-method-card", async (HttpContext c) =>
{
    var parts = (await Body<string>(c.Request)).Split('~');
    var removed = db.Cards.RemoveAll(x => x.StripePaymentMethodId == parts[0] && x.UserId == parts.ElementAtOrDefault(1)) > 0;
    return Answer(removed);
});

app.MapGet("/tollPayment/get-checkout-session-url-byId/{userId}", (HttpContext c, string userId) =>
{
    if (UserById(userId) is null)
        return Answer(null, false, "User not found.", status: 404);
    var url = $"{c.Request.Scheme}://{c.Request.Host}/cards/new/{userId}";
    return Answer(new { hash = Aes.Encrypt(url, userId) });
});

// The card page (billing stand-in): adds an inactive card to the user.
const string CardForm = """
    <h1>Add a card</h1>
    <form method="post">
      <p><label>Brand <input name="brand" value="visa"></label></p>
      <p><label>Last 4 digits <input name="last4" maxlength="4"></label></p>
      <p><label>Expiry month <input name="month" type="number" min="1" max="12"></label>
         <label>year <input name="year" type="number"></label></p>
      <p><button type="submit">Add card</button></p>
    </form>
    """;

app.MapGet("/cards/new/{userId}", (string userId) =>
    UserById(userId) is null ? Page("<p>Unknown user.</p>", 404) : Page(CardForm));

app.MapPost("/cards/new/{userId}", async (HttpContext c, string userId) =>
{
    var form = await c.Request.ReadFormAsync();
    var last4 = form["last4"].ToString().Trim();
    var brand = form["brand"].ToString().Trim();
    if (UserById(userId) is null)
        return Page("<p>Unknown user.</p>", 404);
    if (brand.Length == 0 || last4.Length != 4 || !last4.All(char.IsDigit)
        || !int.TryParse(form["month"], out var month) || month is < 1 or > 12
        || !int.TryParse(form["year"], out var year) || new DateTime(year, month, 1).AddMonths(1) <= DateTime.Today)
        return Page("<p>Enter a brand, 4 digits and an expiry date that has not passed.</p>" + CardForm, 400);

    db.Cards.Add(new Card
    {
        UserId = userId, StripePaymentMethodId = "pm_" + Guid.NewGuid().ToString("N")[..14], Brand = brand, Last4 = last4,
        ExpirationMonth = month, ExpirationYear = year, IsActive = false
    });
    return Page($"<p>Card ending {last4} added. Close this window to go on.</p>");
});

// Toll payments
app.MapPost("/tollPayment/registration-payment", async (HttpContext c) =>
{
    var payment = await Body<JsonObject>(c.Request);
    var booking = db.Bookings.FirstOrDefault(x => x.Id == (string?)payment["BookingId"]);
    if (booking is null)
        return Answer(false, false, "Booking not found.");
    db.RegistrationPayments.Add(payment);
    return Answer(true);
});

app.MapGet("/TollPayment/get-failed-payments", (string userId) =>
{
    return Answer(db.Payments.Where(x => x.OwnerId == userId && !x.Complete).Select(x =>
    {
        var car = CarById(x.CarId)!;
        var payer = UserById(x.PayerId)!;
        return new
        {
            DailyPaymentId = x.Id, x.BookingId, PaymentFlowId = x.PayerId, car.VIN, car.CarPlateNumber, payer.FirstName, payer.LastName,
            payer.Phone, x.Amount, InvoiceDateDeployed = x.DateDeployed
        };
    }).ToList());
});

app.MapGet("/TollPayment/get-complete-payments", (string userId) =>
{
    return Answer(db.Payments.Where(x => x.OwnerId == userId && x.Complete).Select(x =>
    {
        var car = CarById(x.CarId)!;
        return new { x.Id, PaymentFlowId = x.PayerId, car.VIN, PlateNumber = car.CarPlateNumber, Total = x.Amount, DateCreated = x.DateDeployed, x.Details };
    }).ToList());
});

app.MapGet("/tollPayment/get-invoice-details", (string dailyPaymentId, string userId) =>
{
    var payment = db.Payments.FirstOrDefault(x => x.Id == dailyPaymentId);
    var driver = UserById(userId);
    if (payment is null || driver is null)
        return Answer(null, false, "Invoice not found.", status: 404);
    var plate = CarById(payment.CarId)!.CarPlateNumber;
    return Answer(db.Invoices.Where(x => x.PaymentId == payment.Id).Select(x => new
    {
        PlateNumber = plate, x.TollDate, x.Location, AdjustedAmount = x.Amount, DriverFirstName = driver.FirstName,
        DriverLastName = driver.LastName, DriverEmailAddress = driver.Email, driver.Address1, driver.Address2, driver.City, driver.State,
        driver.Zip
    }).ToList());
});

// The processing result: "unprocessed" on the first read after update-payment-info, which charges the
// payment once and stores the outcome that later reads answer.
app.MapPost("/TollPayment/get-payments-by-id", async (HttpContext c) =>
{
    var ids = await Body<List<string>>(c.Request);
    var results = new List<object>();
    foreach (var payment in db.Payments.Where(x => ids.Contains(x.Id)))
    {
        results.Add(new { payment.Id, Details = Outcome(payment, "unprocessed") });
        if (payment.Queued)
            payment.Details = Charge(payment);
        payment.Queued = false;
    }
    return Answer(results);
});

app.MapPost("/TollPayment/get-payments-by-paymentIdList", async (HttpContext c) =>
{
    var ids = await Body<List<string>>(c.Request);
    return Answer(db.Payments.Where(x => ids.Contains(x.Id)).Select(x => new
    {
        PaymentId = x.Id, PlateNumber = CarById(x.CarId)!.CarPlateNumber, x.Amount,
        ProcessStatus = Outcome(x, "Processing")
    }).ToList());
});

// Queues the charge of each payment; a payer id given for it (the owner's) replaces its payer.
app.MapPut("/tollPayment/update-payment-info", async (HttpContext c) =>
{
    var update = await Body<Dictionary<string, string?>>(c.Request);
    var payments = db.Payments.Where(x => update.ContainsKey(x.Id) && !x.Complete && x.OwnerId == Me(c)).ToList();
    if (payments.Count != update.Count)
        return Answer(false, false, "Unknown or completed payment.", status: 400);

    foreach (var payment in payments)
    {
        payment.PayerId = update[payment.Id] ?? payment.PayerId;
        payment.Queued = true;
    }
    return Answer(true);
});

app.Run();

class Db
{
    public List<User> Users { get; set; } = [];
    public List<Card> Cards { get; set; } = [];
    public List<Insurance> Insurances { get; set; } = [];
    public List<string> Brands { get; set; } = [];
    public List<CarType> Types { get; set; } = [];
    public List<Car> Cars { get; set; } = [];
    public List<Booking> Bookings { get; set; } = [];
    public List<Payment> Payments { get; set; } = [];
    public List<Invoice> Invoices { get; set; } = [];
    public List<Place> Places { get; set; } = [];
    public List<JsonObject> RegistrationPayments { get; set; } = [];
}

class User
{
    public string Id { get; set; } = "";
    public string Email { get; set; } = "";
    public string? Password { get; set; }
    public string? FirstName { get; set; }
    public string? LastName { get; set; }
    public string? MiddleName { get; set; }
    public string? Phone { get; set; }
    public string? Address1 { get; set; }
    public string? Address2 { get; set; }
    public string? City { get; set; }
    public string? State { get; set; }
    public string? Zip { get; set; }
}

class Card
{
    public string UserId { get; set; } = "";
    public string StripePaymentMethodId { get; set; } = "";
    public string Last4 { get; set; } = "";
    public string Brand { get; set; } = "";
    public long ExpirationMonth { get; set; }
    public long ExpirationYear { get; set; }
    public bool IsActive { get; set; }
}

class Insurance
{
    public string Id { get; set; } = "";
    public string Name { get; set; } = "";
    public int Type { get; set; }
}

class CarType
{
    public string Id { get; set; } = "";
    public string Name { get; set; } = "";
    public string HexColor { get; set; } = "";
    public int Position { get; set; }
}

// A stored car in the CarDetailsResponse shape; the last group holds the names only a CarDetailsRequest uses.
class Car
{
    public string Id { get; set; } = "";
    public string OwnerId { get; set; } = "";
    public string? Title { get; set; }
    public string? Description { get; set; }
    public string? ImageUrl { get; set; }
    public List<string> Images { get; set; } = [];
    public string? CarTypeId { get; set; }
    public string? CarType { get; set; }
    public string? CarTypeColor { get; set; }
    public string? CarBrand { get; set; }
    public string? CarModel { get; set; }
    public int Year { get; set; }
    public string? Color { get; set; }
    public string? InteriorColor { get; set; }
    public string? AddressLine1 { get; set; }
    public string? AddressLine2 { get; set; }
    public string? CityId { get; set; }
    public string? City { get; set; }
    public string? State { get; set; }
    public string? ZipCode { get; set; }
    public double Latitude { get; set; }
    public double Longitude { get; set; }
    public string? PhoneNumber { get; set; }
    public string? CarPlateNumber { get; set; }
    public string? CarPlateNumberState { get; set; }
    public string? VIN { get; set; }
    public string? KillSwitchId { get; set; }
    public string? LiabilityInsurance { get; set; }
    public string? FullCoverage { get; set; }
    public bool Published { get; set; }
    public int RentalType { get; set; }
    public int? MinimumReservationDays { get; set; }
    public bool AllowNegotiatingPrice { get; set; }
    public decimal PriceFullTimePerWeek { get; set; }
    public decimal PriceDayPerShiftWeek { get; set; }
    public decimal PriceNightPerShiftWeek { get; set; }
    public decimal PriceSecurityDeposit { get; set; }
    public decimal Rating { get; set; }
    public int Frequency { get; set; }
    public bool TLC { get; set; }
    public bool IsMonthlyCar { get; set; }
    public bool IsPedicabCar { get; set; }
    public string? SeaterType { get; set; }
    public string? EngineType { get; set; }
    public bool VerraTollTagAttached { get; set; }
    public bool IsExternal { get; set; }
    public bool RentersTag { get; set; }
    public bool RequestShipTag { get; set; }
    public DateTime Updated { get; set; }

    public string? StateId { get; set; }
    public string? SeaterId { get; set; }
    public string? EngineId { get; set; }
    public string? LiabilityInsuranceId { get; set; }
    public string? FullCoverageId { get; set; }
    public string? NewLiabilityInsurance { get; set; }
    public string? NewFullCoverage { get; set; }
}

class Booking
{
    public string Id { get; set; } = "";
    public string CarId { get; set; } = "";
    public string RenterId { get; set; } = "";
    public int Status { get; set; }
    public DateTime DateFrom { get; set; }
    public DateTime DateTo { get; set; }
    public decimal Price { get; set; }
}

// A daily toll payment. BookingId is the marker text when the owner pays; PayerId is the paying user.
class Payment
{
    public string Id { get; set; } = "";
    public string OwnerId { get; set; } = "";
    public string CarId { get; set; } = "";
    public string BookingId { get; set; } = "";
    public string PayerId { get; set; } = "";
    public decimal Amount { get; set; }
    public DateTime DateDeployed { get; set; }
    public bool Complete { get; set; }
    public bool Queued { get; set; }
    // The processing result: seeded, then the outcome of the last charge.
    public string Details { get; set; } = "";
}

class Invoice
{
    public string PaymentId { get; set; } = "";
    public DateTime TollDate { get; set; }
    public string Location { get; set; } = "";
    public decimal Amount { get; set; }
}

class Place
{
    public string Zip { get; set; } = "";
    public double Latitude { get; set; }
    public double Longitude { get; set; }
}
