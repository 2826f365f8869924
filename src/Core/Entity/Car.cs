/*
 * Car is a bindable listing model: each property keeps its value in a backing field written
 * through BaseModel's SetProperty, and a few setters clean up or derive other values as they are
 * written. Two constructors build it from server data, a short list item or a full details record.
 * Both map fixed type ids to bundled images and build the display strings, and the details form
 * also looks up insurance names in lists held by Singleton.Instance. Some setter side effects are
 * switched off by Singleton.Instance flags (IsBusy, CarListingIsLoading), so the order of
 * assignments in the constructors decides which value wins. A private VIN check-digit routine
 * backs ValidateVinNumber.
 */
using DalroDex.Core.Enumerators;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;

namespace DalroDex.Core.Entity;
public class Car : BaseModel
{
    #region BackingFields
    /// <summary>
    /// Each field backs one property below and is written through BaseModel's SetProperty, never
    /// assigned directly by the setters.
    /// </summary>
    private string _title;
    private string _description;
    private string _model;
    private string _imageURL;
    private string _brand;
    private StateInfo _state;
    private EnumRentalType _rentalType;
    private decimal _price;
    private decimal _priceFullTimePerWeek;
    private decimal _priceDayPerShiftWeek;
    private decimal _priceNightPerShiftWeek;
    private decimal _priceSecurityDeposit;
    private bool _allowNegotiatingPrice;
    private decimal _rating;
    private int _frequency;
    private string _color;
    private string _interiorColor;
    private CarType _type;
    private bool _isPublished;
    private List<string> _images;
    private int? _year;
    private string _address1;
    private string _address2;
    private City _city;
    private string _phone;
    private CarInsurance _insurance;
    private CarInsurance _fullCoverageInsurance;
    int _minReservationDays;
    string _zip;
    string _listingId;
    bool _termsAndConditions;
    string _ownerId;
    double _latitude;
    double _longitude;
    private bool _tlc;
    private bool _isGoingToDelete;
    private DateTime _updated;
    private bool _isMonthlyCar;
    private bool _isPedicabCar;
    private string _carInformation;
    private string _carInformationWithOutType;
    private bool _tollTagAttached;
    private bool _isExternal;
    private bool _rentersTag;
    private bool _requestShipTag;
    private string _plateNumber;
    private StateInfo _plateNumberState;
    private string _vin;
    private string _killSwitchId;

    /// <summary>
    /// Renter contact fields and the booking status are filled by neither constructor, so they keep
    /// null or default values unless set later.
    /// </summary>
    private string _renterFirstName;
    private string _renterLastName;
    private string _renterPhoneNumber;
    private string _renterEmail;
    private BookingStatus _bookingStatus;
    #endregion

    #region Public Properties
     public string Title { get => _title; set => SetProperty(ref _title, value); }
     public string Description { get => _description; set => SetProperty(ref _description, value); }
     public string Model { get => _model; set => SetProperty(ref _model, value); }
     public string ImageURL { get => _imageURL; set => SetProperty(ref _imageURL, value); }
     public string Brand { get => _brand; set => SetProperty(ref _brand, value); }
     /// <summary>
     /// NullValueHandling.Ignore makes Json.NET skip a null State both when writing and when
     /// reading, so a null from JSON never reaches the setter below.
     /// </summary>
     [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
     public StateInfo State
     {
          get => _state;
          set
          {
               SetProperty(ref _state, value);
               // It keeps City.StateId equal to the selected state's abbreviation once City is set.
               // JSON reads State before City, whose own StateId then comes with it. The new value
               // must be non-null, or this line throws.
               if (City != null)
                    City.StateId = _state.Abbreviation;
          }
     }
     public EnumRentalType RentalType { get => _rentalType; set => SetProperty(ref _rentalType, value); }
     public decimal Price { get => _price; set => SetProperty(ref _price, value); }
     /// <summary>
     /// Writing the full-time weekly price also sets the security deposit to that price, with a
     /// floor of 400.
     /// </summary>
     public decimal PriceFullTimePerWeek
     {
          get => _priceFullTimePerWeek;
          set
          {
               SetProperty(ref _priceFullTimePerWeek, value);
               // While Singleton.Instance.IsBusy is true only the price itself changes and the
               // deposit is left as it was.
               if (Singleton.Instance.IsBusy)
                    return;
               // Examples: 350 gives a deposit of 400, 400 gives 400, and 550 gives 550.
               PriceSecurityDeposit = value <= 400 ? 400 : value;
               OnPropertyChanged(nameof(PriceSecurityDeposit));
          }
     }
     public decimal PriceDayPerShiftWeek { get => _priceDayPerShiftWeek; set => SetProperty(ref _priceDayPerShiftWeek, value); }
     public decimal PriceNightPerShiftWeek { get => _priceNightPerShiftWeek; set => SetProperty(ref _priceNightPerShiftWeek, value); }
     public decimal PriceSecurityDeposit { get => _priceSecurityDeposit; set => SetProperty(ref _priceSecurityDeposit, value); }
     public bool AllowNegotiatingPrice { get => _allowNegotiatingPrice; set => SetProperty(ref _allowNegotiatingPrice, value); }
     public decimal Rating { get => _rating; set => SetProperty(ref _rating, value); }
     public int Frequency { get => _frequency; set => SetProperty(ref _frequency, value); }
     public string Color { get => _color; set => SetProperty(ref _color, value); }
     public string InteriorColor { get => _interiorColor; set => SetProperty(ref _interiorColor, value); }
     /// <summary>
     /// Type has an init accessor, so it can only be replaced in a constructor or object
     /// initializer; the constructors then change Type.HexColor on the object in place.
     /// </summary>
     public CarType Type { get => _type; init => SetProperty(ref _type, value); }
     public bool IsPublished { get => _isPublished; set => SetProperty(ref _isPublished, value); }
     /// <summary>
     /// Car(CarDetailsResponse) always gives a fresh list, empty when the response has none;
     /// Car(CarItemResponse) leaves it null.
     /// </summary>
     public List<string> Images { get => _images; set => SetProperty(ref _images, value); }
     public int? Year { get => _year; set => SetProperty(ref _year, value); }
     public string Address1 { get => _address1; set => SetProperty(ref _address1, value); }
     public string Address2 { get => _address2; set => SetProperty(ref _address2, value); }
     /// <summary>
     /// Replacing City does not copy State into it; the constructors fill City.StateId straight
     /// from the response's state string.
     /// </summary>
     public City City { get => _city; set => SetProperty(ref _city, value); }
     public string Phone { get => _phone; set => SetProperty(ref _phone, value); }
     public CarInsurance Insurance { get => _insurance; set => SetProperty(ref _insurance, value); }
     public CarInsurance FullCoverageInsurance { get => _fullCoverageInsurance; set => SetProperty(ref _fullCoverageInsurance, value); }
     public int MinReservationDays { get => _minReservationDays; set => SetProperty(ref _minReservationDays, value); }
     public string Zip { get => _zip; set => SetProperty(ref _zip, value); }
     public string ListingId { get => _listingId; set => SetProperty(ref _listingId, value); }
     public bool TermsAndConditions { get => _termsAndConditions; set => SetProperty(ref _termsAndConditions, value); }
     public string OwnerId { get => _ownerId; set => SetProperty(ref _ownerId, value); }
     public double Latitude { get => _latitude; set => SetProperty(ref _latitude, value); }
     public double Longitude { get => _longitude; set => SetProperty(ref _longitude, value); }
     public bool TLC { get => _tlc; set => SetProperty(ref _tlc, value); }
     public DateTime Updated { get => _updated; set => SetProperty(ref _updated, value); }
     /// <summary>
     /// RemoveIconColor and BackgroundColor have no setters and are computed from this flag, so
     /// their change is raised here by name for bindings to read them again.
     /// </summary>
     public bool IsGoingToDelete
     {
          get => _isGoingToDelete;
          set
          {
               SetProperty(ref _isGoingToDelete, value);
               OnPropertyChanged(nameof(RemoveIconColor));
               OnPropertyChanged(nameof(BackgroundColor));
          }
     }
     public System.Windows.Media.Color RemoveIconColor
     {
          get => IsGoingToDelete
               ? App.WhiteColor
               : App.SecondaryNewColor;
     }
     public System.Windows.Media.Color BackgroundColor
     {
          get => IsGoingToDelete
               ? App.ErrorColor
               : App.SecondaryBackgroundColor;
     }
     public bool IsMonthlyCar
     {
          get => _isMonthlyCar;
          set => SetProperty(ref _isMonthlyCar, value);
     }
     public bool IsPedicabCar
     {
          get => _isPedicabCar;
          set => SetProperty(ref _isPedicabCar, value);
     }
     public string CarInformation
     {
          get => _carInformation;
          set => SetProperty(ref _carInformation, value);
     }
     public string CarInformationWithOutType
     {
          get => _carInformationWithOutType;
          set => SetProperty(ref _carInformationWithOutType, value);
     }
     /// <summary>
     /// SeaterType and EngineType are plain auto-properties with no change notification; both
     /// constructors set them from the response for every car type, not only for pedicabs.
     /// </summary>
     public string SeaterType { get; set; }
     public string EngineType { get; set; }
     public bool TollTagAttached
     {
          get => _tollTagAttached;
          set => SetProperty(ref _tollTagAttached, value);
     }
     public bool IsExternal
     {
          get => _isExternal;
          set => SetProperty(ref _isExternal, value);
     }
     public bool RentersTag
     {
          get => _rentersTag;
          set => SetProperty(ref _rentersTag, value);
     }
     public bool RequestShipTag
     {
          get => _requestShipTag;
          set
          {
               if (!Singleton.Instance.CarListingIsLoading)
               {
                    // Setting this always forces a toll tag. RentersTag becomes the inverse of value
                    // and IsExternal equals it, so true gives external and false gives renter's tag.
                    // They are written before the change is raised, so a change made from its
                    // PropertyChanged (the ship-tag dialog) is the one that stays.
                    TollTagAttached = true;
                    RentersTag = !value;
                    IsExternal = value;
               }
               SetProperty(ref _requestShipTag, value);
          }
     }
     public string PlateNumber
     {
          get => _plateNumber;
          set
          {
               // Removes every space and upper-cases the rest, and null is stored as an empty
               // string: "ab 12 3" becomes "AB123".
               var plateNumber = value?.Replace(" ", "").ToUpper();
               SetProperty(ref _plateNumber, plateNumber ?? string.Empty);
          }
     }
     [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
     public StateInfo PlateNumberState
     {
          get => _plateNumberState;
          set => SetProperty(ref _plateNumberState, value);
     }
     /// <summary>
     /// StringLength only declares 17 to 20 characters for validators that read data annotations;
     /// the setter does not enforce it.
     /// </summary>
     [StringLength(20, MinimumLength = 17)]
     public string Vin
     {
          get => _vin;
          set
          {
               // Spaces are removed, but case is kept and null stays null, unlike PlateNumber.
               var vin = value?.Replace(" ", "");
               SetProperty(ref _vin, vin);
          }
     }

     public string KillSwitchId
     {
          get => _killSwitchId;
          set
          {
               // Same space removal as Vin; null stays null.
               var killSwitchId = value?.Replace(" ", "");
               SetProperty(ref _killSwitchId, killSwitchId);
          }
     }
     public string RenterFirstName
     {
          get => _renterFirstName;
          set => SetProperty(ref _renterFirstName, value);
     }
     public string RenterLastName
     {
          get => _renterLastName;
          set => SetProperty(ref _renterLastName, value);
     }

     public string RenterPhoneNumber
     {
          get => _renterPhoneNumber;
          set => SetProperty(ref _renterPhoneNumber, value);
     }
     public string RenterEmail { get => _renterEmail; set => SetProperty(ref _renterEmail, value); }
     public BookingStatus BookingStatus { get => _bookingStatus; set => SetProperty(ref _bookingStatus, value); }
    #endregion
     public Car()
     {

     }
     /// <summary>
     /// Builds a list-row car. Address, phone, plate number, VIN, images and colors are left unset,
     /// and PlateNumberState is an empty StateInfo.
     /// </summary>
     public Car(CarItemResponse response)
     {
          try
          {
               // Takes the first 8 characters of the id after removing dashes, so
               // "1234abcd-ef56-..." gives "1234abcd"; an id with fewer than 8 characters left
               // throws ArgumentOutOfRangeException.
               ListingId = response.Id.Replace("-", "")[..8];
               Id = response.Id;
               Description = response.Description;
               IsPublished = response.Published;
               OwnerId = response.OwnerId;
               Title = response.Title;

               // A monthly car that is not a pedicab gets a bundled plate image instead of the
               // server image: TlcPlate.png for the type id tested here, MedallionPlate.png for
               // any other type. Pedicabs and non-monthly cars keep the server's ImageURL.
               if (response.IsMonthlyCar && response.IsPedicabCar == false)
               {
                    ImageURL = response.TypeId == "E4F089DA-5CF3-4383-BD8D-BFFFCF18ECCC"
                              ? "TlcPlate.png"
                              : "MedallionPlate.png";
               }
               else
               {
                    ImageURL = response.ImageURL;
               }
               // The raw int is cast without a range check, so an unknown number becomes an
               // undeclared EnumRentalType value rather than an error.
               RentalType = (EnumRentalType)response.RentalType;
               MinReservationDays = response.MinimumReservationDays;
               AllowNegotiatingPrice = response.AllowNegotiatingPrice;
               // Goes through the PriceFullTimePerWeek setter, which also sets
               // PriceSecurityDeposit, because this constructor never copies the response's own
               // deposit.
               PriceFullTimePerWeek = response.PriceFullTimePerWeek;
               PriceDayPerShiftWeek = response.PriceDayPerShiftWeek;
               PriceNightPerShiftWeek = response.PriceNightPerShiftWeek;
               Rating = response.Rating;
               Latitude = response.Latitude;
               Longitude = response.Longitude;
               Brand = response.Brand;
               Model = response.Model;
               Year = response.Year;
               Updated = response.Updated;
               // Only name and state string are known here; City.Id stays unset.
               City = new City
               {
                    Name = response.City,
                    StateId = response.State
               };
               Type = new CarType
               {
                    Id = response.TypeId,
                    Name = response.TypeName
               };
               // Three fixed type ids choose a bundled image name for Type.HexColor, and any other
               // type keeps the server's TypeColor. A string switch matches exactly, case
               // included.
               switch (response.TypeId)
               {
                    case "E4F089DA-5CF3-4383-BD8D-BFFFCF18ECCC":
                         Type.HexColor = "TlcPlate.png";
                         // For the two plate types only CarInformation is set, to the type name or
                         // an empty string; CarInformationWithOutType stays null.
                         CarInformation = response.TypeName ?? string.Empty;
                         break;
                    case "B3BFC733-682F-47DB-8B57-572FE9491FAC":
                         Type.HexColor = "MedallionPlate.png";
                         CarInformation = response.TypeName ?? string.Empty;
                         break;
                    case "B1046D77-B9C5-46FE-B6B8-2A1B0088FD00":
                         Type.HexColor = "Pedicab.png";
                         EngineType = response.EngineType;
                         SeaterType = response.SeaterType;
                         // Type name, then seater and engine: TypeName "T", seater "S" and engine
                         // "E" give "T S, E", and the version without type gives "S, E".
                         CarInformation = $"{response.TypeName} {SeaterType}, {EngineType}";
                         CarInformationWithOutType = $"{SeaterType}, {EngineType}";
                         break;
                    default:
                         Type.HexColor = response.TypeColor;
                         // With Brand "B", Model "M", Year 2020 and TypeName "T" this gives "B, M,
                         // 2020" and "T B, M, 2020".
                         CarInformationWithOutType = $"{response.Brand}, {response.Model}, {response.Year}";
                         CarInformation = $"{response.TypeName} {response.Brand}, {response.Model}, {response.Year}";
                         break;
               }
               IsMonthlyCar = response.IsMonthlyCar;
               IsPedicabCar = response.IsPedicabCar;
               // Assigned again after the switch so cars of every type, not just pedicabs, carry
               // these response values.
               SeaterType = response.SeaterType;
               EngineType = response.EngineType;
               // Both insurances hold only the name from the response and no Id, unlike the
               // details constructor, which looks them up.
               FullCoverageInsurance = new CarInsurance()
               {
                    Name = response.FullCoverage
               };
               IsPublished = response.Published;
               Insurance = new CarInsurance()
               {
                    Name = response.LiabilityInsurance
               };
               PlateNumberState = new StateInfo();
          }
          catch (Exception ex)
          {
               throw ex;
          }
     }

     /// <summary>
     /// Builds a full car from a details record, including address, plate, VIN, toll-tag flags and
     /// images.
     /// </summary>
     public Car(CarDetailsResponse response)
     {
          // Insurances are matched by exact name against Singleton.Instance.InsurancesList and
          // FullInsuranceList; with no match the car gets an empty CarInsurance whose Name and Id
          // are unset.
          var liabilityInsuranceResult = Singleton.Instance.InsurancesList.FirstOrDefault(x => x.Name == response.LiabilityInsurance);
          var fullInsuranceResult = Singleton.Instance.FullInsuranceList.FirstOrDefault(x => x.Name == response.FullCoverage);

          // Here ListingId is a display label holding the whole id, for example "Listing ID: 42",
          // not the 8-character form the list constructor builds.
          ListingId = "Listing ID: " + response.Id;
          Id = response.Id;

          // Same image rule as the list constructor, using CarTypeId and ImageUrl.
          if (response != null && response.IsMonthlyCar && response.IsPedicabCar == false)
          {
               ImageURL = response.CarTypeId == "E4F089DA-5CF3-4383-BD8D-BFFFCF18ECCC"
                           ? "TlcPlate.png"
                           : "MedallionPlate.png";
          }
          else
          {
               ImageURL = response.ImageUrl;
          }
          Address1 = response.AddressLine1;
          Address2 = response.AddressLine2;
          Brand = response.CarBrand;
          Color = response.Color;
          City = new City
          {
               Id = response.CityId,
               Name = response.City,
               StateId = response.State
          };
          Description = response.Description;
          IsPublished = response.Published;
          InteriorColor = response.InteriorColor;
          Latitude = response.Latitude;
          Longitude = response.Longitude;
          // A null minimum is stored as 0.
          MinReservationDays = response.MinimumReservationDays ?? 0;
          Model = response.CarModel;
          OwnerId = response.OwnerId;
          Phone = response.PhoneNumber;
          // Goes through the PlateNumber setter, so spaces are removed, letters are upper-cased
          // and null becomes an empty string.
          PlateNumber = response.CarPlateNumber;
          // Only the abbreviation is known here; the other StateInfo members keep their defaults.
          PlateNumberState = new StateInfo
          {
               Abbreviation = response.CarPlateNumberState
          };
          Insurance = liabilityInsuranceResult is null ? new CarInsurance() : new CarInsurance
          {
               Name = liabilityInsuranceResult.Name,
               Id = liabilityInsuranceResult.Id
          };
          FullCoverageInsurance = fullInsuranceResult is null ? new CarInsurance() : new CarInsurance
          {
               Name = fullInsuranceResult.Name,
               Id = fullInsuranceResult.Id
          };
          RentalType = (EnumRentalType)response.RentalType;
          AllowNegotiatingPrice = response.AllowNegotiatingPrice;
          // This first sets the deposit by the full-time price rule; the PriceSecurityDeposit
          // assignment after it then overwrites it with the stored value, so the two must stay in
          // this order.
          PriceFullTimePerWeek = response.PriceFullTimePerWeek;
          PriceDayPerShiftWeek = response.PriceDayPerShiftWeek;
          PriceNightPerShiftWeek = response.PriceNightPerShiftWeek;
          PriceSecurityDeposit = response.PriceSecurityDeposit;
          TLC = response.TLC;
          Vin = response.VIN;
          KillSwitchId = response.KillSwitchId;
          // These three flags are copied from the response, but the RequestShipTag assignment that
          // follows rewrites all three unless Singleton.Instance.CarListingIsLoading is true while
          // this constructor runs.
          TollTagAttached = response.VerraTollTagAttached;
          IsExternal = response.IsExternal;
          RentersTag = response.RentersTag;
          RequestShipTag = response.RequestShipTag;
          Title = response.Title;
          Type = new CarType
          {
               Id = response.CarTypeId,
               Name = response.CarType
          };
          // Same type-id mapping and display strings as the list constructor, using the details
          // field names.
          switch (response.CarTypeId)
          {
               case "E4F089DA-5CF3-4383-BD8D-BFFFCF18ECCC":
                    Type.HexColor = "TlcPlate.png";
                    CarInformation = response.CarType ?? string.Empty;
                    break;
               case "B3BFC733-682F-47DB-8B57-572FE9491FAC":
                    Type.HexColor = "MedallionPlate.png";
                    CarInformation = response.CarType ?? string.Empty;
                    break;
               case "B1046D77-B9C5-46FE-B6B8-2A1B0088FD00":
                    Type.HexColor = "Pedicab.png";
                    EngineType = response.EngineType;
                    SeaterType = response.SeaterType;
                    CarInformation = $"{response.CarType} {SeaterType}, {EngineType}";
                    CarInformationWithOutType = $"{SeaterType}, {EngineType}";
                    break;
               default:
                    Type.HexColor = response.CarTypeColor;
                    CarInformationWithOutType = $"{response.CarBrand}, {response.CarModel}, {response.Year}";
                    CarInformation = $"{response.CarType} {response.CarBrand}, {response.CarModel}, {response.Year}";
                    break;
          }
          Year = response.Year;
          Zip = response.ZipCode;
          // Copied into a new list, and a null sequence gives an empty list instead of null.
          Images = response.Images != null ? response.Images.ToList() : [];
          Rating = response.Rating;
          Frequency = response.Frequency;
          IsMonthlyCar = response.IsMonthlyCar;
          IsPedicabCar = response.IsPedicabCar;
          SeaterType = response.SeaterType;
          EngineType = response.EngineType;
          Updated = response.Updated;
     }

     /// <summary>
     /// Gives a VIN character's value by its index in the table, mod 10. Digits map to themselves,
     /// 'A' at index 11 gives 1, 'J' at 21 gives 1 and 'S' at 32 gives 2; characters not in the
     /// table, such as lowercase letters, give -1.
     /// </summary>
     private static int Transliterate(char c)
     {    //for vin check digit
          return "0123456789.ABCDEFGH..JKLMN.P.R..STUVWXYZ".IndexOf(c) % 10;
     }

     /// <summary>
     /// Weights are read from the weights string through map.IndexOf, so 'X' counts as 10:
     /// 8,7,6,5,4,3,2,10,0,9,8,7,6,5,4,3,2. The ninth character has weight 0, so the check digit
     /// never affects its own sum. The first 17 characters must exist.
     /// </summary>
     private static char GetCheckDigit(string vin)
     {       //for vin check digit
          const string map = "0123456789X";
          const string weights = "8765432X098765432";
          var sum = 0;
          for (var i = 0; i < 17; ++i)
               sum += Transliterate(vin[i]) * map.IndexOf(weights[i]);

          // The sum mod 11 indexes map, so a sum of 100 gives '1' and a sum of 351 gives remainder
          // 10 and so 'X'.
          return map[sum % 11];
     }
     /// <summary>
     /// A VIN passes only with exactly 17 characters and a ninth character equal to the computed
     /// check digit; spaces must already be gone, which the Vin setter takes care of.
     /// </summary>
     internal static bool ValidateVinNumber(string vin)
     {
          if (vin.Length != 17)
               return false;
          return GetCheckDigit(vin) == vin[8];
     }
}
