/*
 * Client-side wrapper for the car endpoints of a remote REST API. Each request method creates its
 * own HttpClient, sets a bearer token read from Singleton.Instance, sends or fetches JSON, and
 * unwraps the APIResponse envelope into local types such as Car. Every request method catches all
 * exceptions and returns a fallback instead: an empty list, a blank Car, false or an empty
 * BaseResponse. Some of them also show a MessageBox. The create methods post car data first, read
 * the server-assigned ids from the reply, and then send the main picture for each id through the
 * private image upload. MapCarToCarDetail builds the request object that those create and update
 * calls send, and geocodes the address to fill in the coordinates.
 */
using DalroDex.Core;
using DalroDex.Core.Entity;
using DalroDex.Core.Enumerators;
using DalroDex.Core.Extensions;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Windows;
using System.Linq;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Messaging;

namespace DalroDex.Model
{
    /// <summary>
    /// Holds no fields, so calls share nothing but the static base URL and the singleton token, and
    /// may be made in any order once the token is set.
    /// </summary>
    public class CarModel
    {
        #region Get Requests

        /// <summary>
        /// Get CarRental
        /// Returns list of CarRentalItems
        /// POST /Cars/all
        /// </summary>
        internal async Task<List<Car>> GetCarListingAllAsync()
        {
            string url = Singleton.BaseUrl + $"/Cars/all";

            using HttpClient client = new();
            try
            {
                var request = new
                {
                    role = RequestRole.Owner        // Required to return all cars
                };

                // A new client is built per call, so the bearer header has to be set each time;
                // the token is read at call time, so a token replaced between calls is picked up.
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Singleton.Instance.Token);
                string dataAsString = JsonConvert.SerializeObject(request);
                var content = new StringContent(dataAsString, Encoding.UTF8, "application/json-patch+json");
                var response = await client.PostAsync(url, content);
                // A non-2xx status throws HttpRequestException, which the first catch handles, so
                // a 401 or 500 reaches the caller as an empty list.
                response.EnsureSuccessStatusCode();

                var jsonString = await response.Content.ReadAsStringAsync();
                // The ?. only covers a body that deserializes to null; an envelope whose Result is
                // null makes Select throw ArgumentNullException, which the general catch turns
                // into an empty list.
                var cars = JsonConvert.DeserializeObject<APIResponse<List<CarItemResponse>>>(jsonString)?.Result.Select(x => new Car(x)).ToList();

                return cars ?? [];
            }
            catch (HttpRequestException ex)
            {
                Console.WriteLine($"Request error: {ex.Message}");
            }
            catch (Exception ex)
            {
                Console.WriteLine($"General error: {ex.Message}");
            }
            // Reached only after a caught exception; the caller cannot tell a failed request from
            // a server with no cars.
            return [];
        }

        /// <summary>
        /// Get CarRental
        /// Returns list of CarRentalItems with details
        /// POST /Cars/CarList
        /// </summary>
        internal async Task<List<Car>> GetCarDetailsListingAllAsync()
        {
            string url = Singleton.BaseUrl + $"/Cars/CarList";

            using HttpClient client = new();
            try
            {
                var request = new
                {
                    role = RequestRole.Owner        // Required to return all cars
                };

                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Singleton.Instance.Token);
                string dataAsString = JsonConvert.SerializeObject(request);
                var content = new StringContent(dataAsString, Encoding.UTF8, "application/json-patch+json");
                var response = await client.PostAsync(url, content);
                response.EnsureSuccessStatusCode();

                var jsonString = await response.Content.ReadAsStringAsync();
                // Same flow as GetCarListingAllAsync, but each element is read as
                // CarDetailsResponse, so the Car constructor overload for the detailed shape is
                // used.
                var cars = JsonConvert.DeserializeObject<APIResponse<List<CarDetailsResponse>>>(jsonString)?.Result.Select(x => new Car(x)).ToList();

                return cars ?? [];
            }
            catch (HttpRequestException ex)
            {
                Console.WriteLine($"Request error: {ex.Message}");
            }
            catch (Exception ex)
            {
                Console.WriteLine($"General error: {ex.Message}");
            }
            return [];
        }

        /// <summary>
        /// Get Car Details
        /// Returns Car
        /// </summary>
        internal async Task<Car> GetCarAsync(string carId)
        {
            // carId is placed in the path as given, so it must be a plain id; a value holding '/'
            // or '?' would change the route.
            string url = Singleton.BaseUrl + $"/Cars/{carId}";

            using HttpClient client = new();
            try
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Singleton.Instance.Token);
                var response = await client.GetAsync(url);
                response.EnsureSuccessStatusCode();
                var jsonString = await response.Content.ReadAsStringAsync();
                // JsonException here resolves to the Newtonsoft type, since System.Text.Json is
                // not imported; a malformed body lands in the first catch.
                var carResponse = JsonConvert.DeserializeObject<APIResponse<CarDetailsResponse>>(jsonString);

                // A body of "null" gives a default Car instead of a null reference.
                return carResponse != null ? new Car(carResponse.Result) : new Car();
            }
            catch (JsonException ex)
            {
                // Unlike the list getters, this method also reports each failure in a modal
                // dialog, so it should be awaited from the UI thread.
                Console.WriteLine($"Deserialization error: {ex.Message}");
                MessageBox.Show($"Deserialization error: {ex.Message}", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            catch (HttpRequestException ex)
            {
                Console.WriteLine($"Request error: {ex.Message}");
                MessageBox.Show($"Request error: {ex.Message}", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            catch (Exception ex)
            {
                Console.WriteLine($"General error: {ex.Message}");
                MessageBox.Show($"General error: {ex.Message}", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            // Every failure path ends here, so callers always get a Car object, never null.
            return new Car();
        }

        #endregion

        #region Update Requests

        /// <summary>
        /// Create Car
        /// Returns bool
        /// POST /Cars
        /// </summary>
        internal async Task<bool> UploadCarAsync(CarDetailsRequest car, string mainPic, IEnumerable<string>? toUpload = null, IEnumerable<string>? toDelete = null)
        {
            string url = Singleton.BaseUrl + $"/Cars";

            using HttpClient client = new();
            try
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Singleton.Instance.Token);
                // The request is serialized as it stands, including whatever Id it already
                // carries.
                string dataAsString = JsonConvert.SerializeObject(car);
                var content = new StringContent(dataAsString, Encoding.UTF8, "application/json-patch+json");
                var response = await client.PostAsync(url, content);

                response.EnsureSuccessStatusCode();

                // Get CarId from Api for imageUpload
                string responseString = await response.Content.ReadAsStringAsync();
                var result = JsonConvert.DeserializeObject<APIResponse<CarDetailsResponse>>(responseString);
                // Writing the returned id back onto the passed request lets the caller read the
                // server-assigned id after the call; a missing id becomes an empty string.
                car.Id = result?.Result.Id ?? string.Empty;


                // Upload images. The car is stored once it has an id; a failed image upload shows
                // its own message but does not change what this method returns.
                await UploadImageAsync(mainPic, car.Id);
                // An empty id makes UploadImageAsync skip the upload at its guard, and the method
                // then reports false.
                return !string.IsNullOrEmpty(car.Id);
            }
            catch (HttpRequestException ex)
            {
                Console.WriteLine($"Request error: {ex.Message}");
            }
            catch (Exception ex)
            {
                Console.WriteLine($"General error: {ex.Message}");
            }
            return false;
        }

        /// <summary>
        /// Serialized as the "params" part of the multipart image upload, carrying the target car
        /// id, the role and the main-picture flag.
        /// </summary>
        private class UploadImageParameters
        {
            public bool IsMain { get; set; }
            public string TargetId { get; set; }
            public RequestRole Role { get; set; }
        }

        /// <summary>
        /// Create Car
        /// Returns car list
        /// POST /Cars/UploadList
        /// </summary>
        internal async Task<List<CarDetailsResponse>> UploadCarListAsync(List<CarDetailsRequest> carList, string mainPic, CancellationToken cToken = new())
        {
            string url = Singleton.BaseUrl + "/Cars/UploadList";

            using HttpClient client = new();
            try
            {
                // Raises the limit well above HttpClient's default of 100 seconds, so a large
                // batch is not cut off mid-request.
                client.Timeout = TimeSpan.FromMinutes(10);

                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Singleton.Instance.Token);
                string dataAsString = JsonConvert.SerializeObject(carList);
                var content = new StringContent(dataAsString, Encoding.UTF8, "application/json-patch+json");
                // The token is passed to the post and to the read; cancelling throws
                // OperationCanceledException, which the general catch reports as a failed upload.
                var response = await client.PostAsync(url, content, cToken);

                response.EnsureSuccessStatusCode();

                // Get CarId from Api for imageUpload
                var responseString = await response.Content.ReadAsStringAsync(cToken);
                // A null envelope or a null Result both become an empty list here, so the Count
                // check below covers either case.
                var result = JsonConvert.DeserializeObject<APIResponse<List<CarDetailsResponse>>>(responseString)?.Result ?? [];

                // Zero returned records is treated as nothing saved: the user gets an information
                // dialog and no images are sent.
                if (result.Count == 0)
                {
                    MessageBox.Show("No records were updated.", "Update Car List", MessageBoxButton.OK, MessageBoxImage.Information);
                    return [];
                }

                // Upload images
                foreach (var carId in result.Select(item => item.Id))
                    await UploadImageAsync(mainPic, carId);

                // By now every returned id has been sent the same main picture, one request after
                // another; a failed image shows its own dialog and the loop carries on, because
                // UploadImageAsync catches its own errors.
                return result;
            }
            catch (HttpRequestException ex)
            {
                Console.WriteLine($"Request error: {ex.Message}");
                // Both catches show the same text, so the dialog does not tell a transport failure
                // from a parsing failure.
                MessageBox.Show("Upload Car/Plate failed.\n\r" + $"Request error: {ex.Message}", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            catch (Exception ex)
            {
                Console.WriteLine($"General error: {ex.Message}");
                MessageBox.Show("Upload Car/Plate failed.\n\r" + $"Request error: {ex.Message}", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            return [];
        }

        /// <summary>
        /// Save Car
        /// Returns bool
        /// POST /Cars/update
        /// </summary>
        internal async Task<bool> UpdateCarAsync(CarDetailsRequest car, string mainPic = "NoCarWhite.jpg", IEnumerable<string>? toUpload = null, IEnumerable<string>? toDelete = null)
        {
            string url = Singleton.BaseUrl + $"/Cars/update";

            using HttpClient client = new();
            try
            {
                // A thirty-minute limit, three times that of the list upload.
                client.Timeout = TimeSpan.FromMinutes(30);

                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Singleton.Instance.Token);
                string dataAsString = JsonConvert.SerializeObject(car);
                var content = new StringContent(dataAsString, Encoding.UTF8, "application/json-patch+json");
                var response = await client.PostAsync(url, content);

                response.EnsureSuccessStatusCode();

                // Get CarId from Api for imageUpload
                string responseString = await response.Content.ReadAsStringAsync();
                var result = JsonConvert.DeserializeObject<APIResponse<CarDetailsResponse>>(responseString);
                // As in UploadCarAsync, the id from the reply is copied back onto the caller's
                // request object.
                car.Id = result?.Result.Id ?? string.Empty;

                // Success here means only a 2xx status; unlike UploadCarAsync, an empty id in the
                // reply still returns true.
                return true;                

            }
            catch (HttpRequestException ex)
            {
                // Failures here go only to a dialog; nothing is written to the console.
                MessageBox.Show("Upload Car/Plate failed.\n\r" + $"Request error: {ex.Message}", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Upload Car/Plate failed.\n\r" + $"Request error: {ex.Message}", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            return false;
        }

        /// <summary>
        /// Upload Image
        /// Returns BaseResponse
        /// POST /Media/Car
        /// </summary>
        private async Task<BaseResponse> UploadImageAsync(string imagePath, string carId)
        {
            // A blank path or id returns an empty BaseResponse without any network call; this is
            // how an empty id from UploadCarAsync ends up skipping the image.
            if (string.IsNullOrWhiteSpace(imagePath) || string.IsNullOrWhiteSpace(carId))
                return new BaseResponse();

            var url = Singleton.BaseUrl + $"/Media/Car";

            using HttpClient client = new();
            using MultipartFormDataContent formData = new();

            try
            {
                // Reading and sending a whole image can be slow, so the default 100-second limit
                // is raised.
                client.Timeout = TimeSpan.FromMinutes(30);
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Singleton.Instance.Token);

                // Add json
                var jsonParams = new UploadImageParameters()
                {
                    TargetId = carId,
                    IsMain = true,
                    Role = RequestRole.Owner
                };
                // The parameters travel as a JSON part named "params" next to the file part, and
                // IsMain is always true, so every picture sent through here is marked as the main
                // one.
                var dataAsString = JsonConvert.SerializeObject(jsonParams);
                var content = new StringContent(dataAsString, Encoding.UTF8, "application/json");
                formData.Add(content, "params");

                // Add image
                byte[] photoBytes = await File.ReadAllBytesAsync(imagePath);
                // The file is read fully into memory; a missing or locked file throws inside the
                // try and ends in the "Upload image failed" dialog.
                var byteArrContent = new ByteArrayContent(photoBytes);
                // The part is always labelled image/jpg, whatever the file's extension.
                byteArrContent.Headers.ContentType = MediaTypeHeaderValue.Parse("image/jpg");
                // The part is named "file" and carries only the file name, not the local folder
                // path.
                formData.Add(byteArrContent, "file", Path.GetFileName(imagePath));

                // Call Api
                var imageResponse = await client.PostAsync(url, formData);
                imageResponse.EnsureSuccessStatusCode();

                var jsonString = await imageResponse.Content.ReadAsStringAsync();
                // This reply is read as a bare BaseResponse, not wrapped in the APIResponse
                // envelope the other calls use.
                var result = JsonConvert.DeserializeObject<BaseResponse>(jsonString);

                return result ?? new BaseResponse();
            }
            catch (HttpRequestException ex)
            {
                Console.WriteLine($"Request error: {ex.Message}");
                MessageBox.Show("Upload image failed.\n\r" + $"Request error: {ex.Message}", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            catch (Exception ex)
            {
                Console.WriteLine($"General error: {ex.Message}");
                MessageBox.Show("Upload image failed.\n\r" + $"Request error: {ex.Message}", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            // An empty BaseResponse marks failure or a skipped upload; callers that ignore the
            // return value rely on the dialogs instead.
            return new BaseResponse();
        }

        #endregion

        #region Misc        

        /// <summary>
        /// Get Car Insurances
        /// Returns list of CarInsurance ordered by name
        /// GET /Cars/insurance/{type}
        /// </summary>
        internal async Task<List<CarInsurance>> GetCarInsurancesAsync(InsuranceType type)
        {
            // The enum is sent as its number, so a member with value 1 requests
            // .../Cars/insurance/1.
            string url = $"{Singleton.BaseUrl}/Cars/insurance/{(int)type}";

            using HttpClient client = new();
            try
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Singleton.Instance.Token);
                var response = await client.GetAsync(url);

                response.EnsureSuccessStatusCode();

                var jsonString = await response.Content.ReadAsStringAsync();
                // Only Id and Name are kept, then sorted by Name with the default, culture-aware
                // string comparer; a null Result throws in Select and ends as an empty list.
                var carInsurance = JsonConvert.DeserializeObject<APIResponse<List<InsuranceResponse>>>(jsonString)?.Result
                    .Select(x => new CarInsurance()
                    {
                        Id = x.Id,
                        Name = x.Name
                    })
                    .OrderBy(x => x.Name)
                    .ToList();

                return carInsurance ?? [];
            }
            catch (HttpRequestException ex)
            {
                Console.WriteLine($"Request error: {ex.Message}");
            }
            catch (Exception ex)
            {
                Console.WriteLine($"General error: {ex.Message}");
            }
            return [];
        }

        /// <summary>
        /// Get Car Brands
        /// Returns Car Brands
        /// GET
        /// </summary>
        internal async Task<List<string>> GetCarBrandsAsync()
        {

            string url = Singleton.BaseUrl + $"/Cars/brands";

            using HttpClient client = new();
            try
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Singleton.Instance.Token);
                var response = await client.GetAsync(url);
                response.EnsureSuccessStatusCode();
                var jsonString = await response.Content.ReadAsStringAsync();
                var brands = JsonConvert.DeserializeObject<APIResponse<List<string>>>(jsonString);

                // Both a null envelope and a null Result fall back to an empty list.
                return brands?.Result ?? [];

            }
            catch (HttpRequestException ex)
            {
                Console.WriteLine($"Request error: {ex.Message}");
            }
            catch (Exception ex)
            {
                Console.WriteLine($"General error: {ex.Message}");
            }
            return [];
        }

        /// <summary>
        /// Get Car Types
        /// Returns Car Types
        /// GET
        /// </summary>
        internal async Task<List<CarType>> GetCarTypesAsync()
        {
            string url = Singleton.BaseUrl + $"/Cars/types";

            using HttpClient client = new();
            try
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Singleton.Instance.Token);
                var response = await client.GetAsync(url);
                response.EnsureSuccessStatusCode();
                var jsonString = await response.Content.ReadAsStringAsync();
                // CarType is deserialized straight from the reply, with no separate response type
                // to map from.
                var types = JsonConvert.DeserializeObject<APIResponse<List<CarType>>>(jsonString);

                return types?.Result ?? [];

            }
            catch (HttpRequestException ex)
            {
                Console.WriteLine($"Request error: {ex.Message}");
            }
            catch (Exception ex)
            {
                Console.WriteLine($"General error: {ex.Message}");
            }
            return [];
        }

        /// <summary>
        /// Maps Car to CarDetailRequest for upload
        /// </summary> 
        internal async Task<CarDetailsRequest> MapCarToCarDetail(Car car, string saveType = null)
        {
            // car.Type, car.City, car.PlateNumber and car.PlateNumberState are dereferenced
            // outside any try, so a null in one of them throws to the caller; when IsMonthlyCar is
            // false, Insurance and FullCoverageInsurance must be non-null too. For monthly cars
            // Year becomes 0 and both insurance ids null; otherwise a null Year also gives 0. A
            // null Vin is replaced by a Guid's 32 hex digits, dashes removed and upper-cased, cut
            // to the first 20.
            CarDetailsRequest request = new()
            {
                // Common
                Id = car.Id,
                Role = RequestRole.Owner,
                CarTypeId = car.Type.Id,
                RentalType = (int)car.RentalType,
                PriceFullTimePerWeek = car.PriceFullTimePerWeek,
                PriceDayPerShiftWeek = car.PriceDayPerShiftWeek,
                PriceNightPerShiftWeek = car.PriceNightPerShiftWeek,
                PriceSecurityDeposit = car.PriceSecurityDeposit,
                AllowNegotiatingPrice = car.AllowNegotiatingPrice,
                MinimumReservationDays = car.MinReservationDays,
                CarBrand = car.Brand,
                CarModel = car.Model,

                // UI Fields
                Year = car.IsMonthlyCar ? 0 : car.Year ?? 0,
                Color = car.Color,
                InteriorColor = car.InteriorColor,

                //Insurance
                LiabilityInsuranceId = car.IsMonthlyCar ? null : car.Insurance.Id,
                FullCoverageId = car.IsMonthlyCar ? null : car.FullCoverageInsurance.Id,

                // Location
                AddressLine1 = car.Address1,
                AddressLine2 = car.Address2,
                CityId = car.City.Id,
                StateId = car.City.StateId,
                City = car.City.Name,
                ZipCode = car.Zip,

                // Phone
                PhoneNumber = car.Phone,

                // Types
                CarPlateNumber = car.PlateNumber.ToUpper(),
                CarPlateNumberState = car.PlateNumberState.Abbreviation.ToUpper(),
                TLC = car.TLC,
                Title = car.Title,
                Description = car.Description,
                Published = car.IsPublished,
                TermsConditions = car.TermsAndConditions,
                IsPedicabCar = car.IsPedicabCar,
                IsMonthlyCar = car.IsMonthlyCar,
                SeaterId = car.SeaterType,
                EngineId = car.EngineType,
                KillSwitchId = car.KillSwitchId?.ToUpper(),
                VIN = car.Vin?.ToUpper() ?? Guid.NewGuid().ToString().ToUpper().Replace("-", "").Substring(0, 20),

                // Toll
                VerraTollTagAttached = car.TollTagAttached, // Flags
                IsExternal = car.IsExternal,
                RentersTag = car.RentersTag,
                RequestShipTag = car.RequestShipTag,
            };

            // Get lat and long
            try
            {
                // Address2 is left out of the lookup string, and the state goes in as StateId
                // rather than a name; a null part becomes an empty segment in the interpolation.
                string fullAddress = $"{car.Address1} {car.City.Name} {car.City.StateId} {car.Zip}";
                // Any failure of the lookup falls through to the car's stored coordinates. Saving
                // therefore never stops on geocoding.
                var (latitude, longitude) = await new GeoCoordinates().GetCoordinatesFromAddress(fullAddress);
                request.Latitude = latitude;
                request.Longitude = longitude;
            }
            catch (Exception)
            {
                // Falls back to whatever coordinates the Car already holds.
                request.Latitude = car.Latitude;
                request.Longitude = car.Longitude;
            }

            // Insurance : MonthlyCar doesn't require it
            if (!car.IsMonthlyCar)
            {
                // An insurance with a blank id is sent by name as a new entry, while the id field
                // keeps the blank value the initializer copied; a non-blank id is sent as the
                // chosen record.
                if (string.IsNullOrWhiteSpace(car.Insurance.Id))
                    request.NewLiabilityInsurance = car.Insurance.Name;
                else
                    request.LiabilityInsuranceId = car.Insurance.Id;

                if (string.IsNullOrWhiteSpace(car.FullCoverageInsurance.Id))
                    request.NewFullCoverage = car.FullCoverageInsurance.Name;
                else
                    request.FullCoverageId = car.FullCoverageInsurance.Id;
            }

            // The only awaited work is the geocoding lookup; everything else is a plain field
            // copy.
            return request;
        }

        /// <summary>
        /// Get Car Details by Plates
        /// Returns Car List if mutiple records found.
        /// </summary>
        internal async Task<List<Car>> GetCarListByPlates(string licensePlates)
        {
            string url = Singleton.BaseUrl + $"/Cars/CarListByLicensePlate";

            using HttpClient client = new();
            try
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Singleton.Instance.Token);
                // The plate text is sent as a bare JSON string, so ABC123 goes out as "ABC123" in
                // quotes rather than inside an object.
                string dataAsString = JsonConvert.SerializeObject(licensePlates);
                var content = new StringContent(dataAsString, System.Text.Encoding.UTF8, "application/json-patch+json");
                var response = await client.PostAsync(url, content);

                response.EnsureSuccessStatusCode();

                var jsonString = await response.Content.ReadAsStringAsync();
                // Results use the detailed response shape, so each match becomes a fully populated
                // Car; a null Result ends as an empty list through the general catch.
                var cars = JsonConvert.DeserializeObject<APIResponse<List<CarDetailsResponse>>>(jsonString)?.Result.Select(x => new Car(x)).ToList();

                return cars ?? [];
            }
            catch (HttpRequestException ex)
            {
                Console.WriteLine($"Request error: {ex.Message}");
            }
            catch (Exception ex)
            {
                Console.WriteLine($"General error: {ex.Message}");
            }
            return [];

        }

        #endregion
    }
}
