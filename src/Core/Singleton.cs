using DalroDex.Core.Entity;
using DalroDex.View;

namespace DalroDex.Core;

/// <summary>
/// State shared by the windows and view models: the API address, the signed-in owner, the busy
/// flags, the insurance lists, the default address for new rows and the callbacks between views.
/// </summary>
public class Singleton
{
    /// <summary>
    /// The backend API: the DALRODEX_API_URL environment variable, else the stub on this machine.
    /// </summary>
    public static string BaseUrl { get; } = Environment.GetEnvironmentVariable("DALRODEX_API_URL") ?? "http://localhost:5080";

    public static Singleton Instance { get; } = new();

    private static MainWindow _mainForm;
    /// <summary>
    /// Created on first use, after sign-in, because its view models load data with the token.
    /// </summary>
    public static MainWindow MainForm => _mainForm ??= new MainWindow();

    // Registration fee charged to a driver for a new booking; the fleets below have their own.
    public const decimal RegistrationFee = 50.00m;
    public const string MelrilioId = "0f3c5a9e-6d1b-4c2a-9e7f-1a2b3c4d5e01";
    public const decimal MelrilioRegistrationFee = 35.00m;
    public const string ElvaTixId = "0f3c5a9e-6d1b-4c2a-9e7f-1a2b3c4d5e02";
    public const decimal ElvaTixRegistrationFee = 40.00m;
    public const string ZenleZoId = "0f3c5a9e-6d1b-4c2a-9e7f-1a2b3c4d5e03";
    public const decimal ZenleZoRegistrationFee = 30.00m;
    public const string PriraFenId = "0f3c5a9e-6d1b-4c2a-9e7f-1a2b3c4d5e04";
    public const decimal PriraFenRegistrationFee = 45.00m;
    public const string BridaRixId = "0f3c5a9e-6d1b-4c2a-9e7f-1a2b3c4d5e05";
    public const decimal BridaRixRegistrationFee = 25.00m;

    // Signed-in owner, set by LoginModel
    public string Token { get; set; }
    public string OwnerId { get; set; }
    public string OwnerEmail { get; set; }

    public bool IsBusy { get; set; }
    public bool CarListingIsLoading { get; set; }

    // Loaded by CarViewModel; Car(CarDetailsResponse) matches insurance names against them.
    public List<CarInsurance> InsurancesList { get; set; } = [];
    public List<CarInsurance> FullInsuranceList { get; set; } = [];

    // Callbacks set by the views and view models
    public Action CloseLoginForm { get; set; }
    public Action ShowAddress { get; set; }
    public Action MainTabControlSelectionChanged { get; set; }

    // Default address for new fleet rows, taken from the last car loaded
    public string Address1 { get; set; }
    public string Address2 { get; set; }
    public string City { get; set; }
    public string State { get; set; }
    public string Zip { get; set; }
    public string Phone { get; set; }
}
