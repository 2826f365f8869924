/*
 * Wraps a booking and toll-payment REST API for the desktop client. Each method builds a URL from
 * Singleton.BaseUrl and creates its own HttpClient. It attaches Singleton.Instance.Token as a
 * bearer token at call time, sends a GET or a JSON POST, and unwraps the reply, usually from an
 * APIResponse envelope. The methods share no state beyond that singleton, so they can be called in
 * any order once the token is set. On failure some methods show a message box and return a
 * fallback, some only log to the console, and some rethrow a generic exception. Card data and the
 * checkout URL pass through Aes.Encrypt and Aes.Decrypt, keyed by a user id.
 */
using DalroDex.Core;
using DalroDex.Core.Entity;
using DalroDex.Core.Enumerators;
using DalroDex.Core.Cryptography;
using Newtonsoft.Json; 
using System.Net.Http.Headers;
using System.Windows;

namespace DalroDex.Model;


/// <summary>
/// Every method disposes its HttpClient at the end of the call, so no headers, timeouts or
/// connections carry over from one request to the next.
/// </summary>
public class BookingModel
{
    /// <summary>
    /// Returns the envelope's Result, or null when the reply has no Result or any exception
    /// occurred. renterId is placed into the path as given, without escaping.
    /// </summary>
    internal async Task<BookingDTO?> GetActiveBookingByRenterIdAsync(string renterId)
    {
        var url = $"{Singleton.BaseUrl}/Booking/GetActiveByRenterId/{renterId}";

        using var client = new HttpClient();
        try
        {
            // The token is read on every call, so a token replaced on the singleton takes effect
            // on the next request.
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Singleton.Instance.Token);

            var response = await client.GetAsync(url);
            // A non-2xx status throws HttpRequestException here, so the server's body is never
            // parsed and the second catch handles it.
            response.EnsureSuccessStatusCode();

            var responseBody = await response.Content.ReadAsStringAsync();
            var apiResponse = JsonConvert.DeserializeObject<APIResponse<BookingDTO>>(responseBody);

            if (apiResponse?.Result != null)
                return apiResponse.Result; 
        }
        catch (JsonException jsonEx)
        {
            // With the Newtonsoft namespace imported, this catches Newtonsoft's JsonException,
            // which is what JsonConvert throws on malformed JSON. The catches must stay ordered
            // from specific to general, or the compiler rejects the later ones.
            Console.WriteLine($"Deserialization error: {jsonEx.Message}");
            MessageBox.Show($"Deserialization error: {jsonEx.Message}", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
        }
        catch (HttpRequestException httpEx)
        {
            Console.WriteLine($"Request error: {httpEx.Message}");
            MessageBox.Show($"Request error: {httpEx.Message}", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
        }
        catch (Exception ex)
        {
            Console.WriteLine($"General error: {ex.Message}");
            MessageBox.Show($"General error: {ex.Message}", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
        }

        // Reached only after a catch or when Result was null, so null means both "no active
        // booking" and "request failed".
        return null;
    }

    /// <summary>
    /// Returns the envelope's IsSuccess flag rather than its Result. renterId appears only in the
    /// exception text. Failures, including a cancelled token, are logged to the console and turn
    /// into false without a message box.
    /// </summary>
    internal async Task<bool> SetActiveCardAsync(ActivePaymentDTO cardData, string ownerId, string renterId, CancellationToken cToken = default)
    {
        var url = $"{Singleton.BaseUrl}/tollPayment/set-active-card";

        using var client = new HttpClient();
        try
        {
            // The card JSON goes through Aes.Encrypt with ownerId as the second argument. Only
            // that output, placed in the Hash field, is sent, never the plain card JSON.
            string data = Aes.Encrypt(JsonConvert.SerializeObject(cardData), ownerId);
            HashDTO requestData = new HashDTO();
            requestData.Hash = data;

            client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", Singleton.Instance.Token);
            // Every POST in this class labels its JSON body as application/json-patch+json.
            var content = new StringContent(JsonConvert.SerializeObject(requestData), System.Text.Encoding.UTF8, "application/json-patch+json");

            var response = await client.PostAsync(url, content, cancellationToken: cToken);
            response.EnsureSuccessStatusCode();

            var responseContent = await response.Content.ReadAsStringAsync(cancellationToken: cToken);
            var result = JsonConvert.DeserializeObject<APIResponse<bool>>(responseContent);
            if (result == null)
            {
                throw new Exception($"Error set active card for user {renterId} is failed...");
            }

            // A null envelope was already turned into an exception above, so IsSuccess is read
            // from a real object here.
            return result.IsSuccess;
        }
        catch (HttpRequestException httpEx)
        {
            Console.WriteLine($"Request error: {httpEx.Message}");
        }
        catch (Exception ex)
        {
            Console.WriteLine($"General error: {ex.Message}");
        }

        return false;
    }

    /// <summary>
    /// renterId appears only in the exception text. As with the other POSTs, any exception becomes
    /// false after a console line.
    /// </summary>
    internal async Task<bool> RemoveRenterCardAsync(string paymentMethodId, string renterId, CancellationToken cToken = default, bool logoutIfUnauthorized = true)
    {
        var url = $"{Singleton.BaseUrl}/tollPayment/delete-payment-method-card";

        using var client = new HttpClient();
        try
        {
            // Serializing a bare string yields a quoted JSON string literal. For example, abc
            // becomes "abc" with the quotes, which is the whole request body.
            var content = JsonConvert.SerializeObject(paymentMethodId);

            client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", Singleton.Instance.Token);
            var requestBody = new StringContent(content, System.Text.Encoding.UTF8, "application/json-patch+json");

            var response = await client.PostAsync(url, requestBody, cancellationToken: cToken);
            response.EnsureSuccessStatusCode();

            var responseContent = await response.Content.ReadAsStringAsync(cancellationToken: cToken);
            var result = JsonConvert.DeserializeObject<APIResponse<bool>>(responseContent);
            if (result == null)
            {
                throw new Exception($"Error set active card for user {renterId} is failed...");
            }

            // Unlike SetActiveCardAsync, this returns Result. A reply that omits Result therefore
            // reads as false, the same as a failure.
            return result.Result;
        }
        catch (HttpRequestException httpEx)
        {
            Console.WriteLine($"Request error: {httpEx.Message}");
        }
        catch (Exception ex)
        {
            Console.WriteLine($"General error: {ex.Message}");
        }

        return false;
    }

    /// <summary>
    /// rentalType goes into the path as a plain integer. Any failure shows a message box and then
    /// throws, so callers get either a list or an exception, never a fallback value.
    /// </summary>
    internal async Task<List<BookingsDTO>> GetBookingsOfCarAsync(string carId, int rentalType, CancellationToken cToken = default)
    {
        var url = $"{Singleton.BaseUrl}/Booking/allbookings/{carId}/{rentalType}";

        using var client = new HttpClient();
        try
        {
            // Set timeout to 10 minutes
            client.Timeout = TimeSpan.FromMinutes(10);

            // The 10-minute timeout applies only to this client instance.
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Singleton.Instance.Token);

            var response = await client.GetAsync(url, cToken);
            response.EnsureSuccessStatusCode();

            var responseContent = await response.Content.ReadAsStringAsync(cToken);
            var result = JsonConvert.DeserializeObject<APIResponse<BookingCalendarResponse>>(responseContent);
            if (result == null)
            {
                throw new Exception($"Error bookings of cars, carId: {carId}");
            }

            // If Result is null, the NullReferenceException here lands in the general catch.
            // Bookings itself may still be null and is returned as is.
            return result.Result.Bookings;
        }
        catch (JsonException jsonEx)
        {
            Console.WriteLine($"Deserialization error: {jsonEx.Message}");
            MessageBox.Show($"Deserialization error: {jsonEx.Message}", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
        }
        catch (HttpRequestException httpEx)
        {
            Console.WriteLine($"Request error: {httpEx.Message}");
            MessageBox.Show($"Request error: {httpEx.Message}", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
        }
        catch (Exception ex)
        {
            Console.WriteLine($"General error: {ex.Message}");
            MessageBox.Show($"General error: {ex.Message}", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
        }

        // Reached only after one of the catches. Callers see just this message, because the caught
        // exception's details went to the console and the message box.
        throw new Exception($"Error bookings of cars, carId: {carId}");
    }

    /// <summary>
    /// On failure this shows a message box and returns an empty list. Callers cannot tell a failed
    /// call from a role with no bookings.
    /// </summary>
    internal async Task<List<BookingsDTO>> GetAllBookingsAsync(UserRole userRole, CancellationToken cToken = default)
    {
        var url = $"{Singleton.BaseUrl}/Booking/allbookings";

        // The role travels in the POST body rather than in the path, so one endpoint serves every
        // role.
        var model = new AllBookingsRequest()
        {
            Role = userRole
        };

        using var client = new HttpClient();
        try
        {
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Singleton.Instance.Token);

            var content = new StringContent(JsonConvert.SerializeObject(model), System.Text.Encoding.UTF8, "application/json-patch+json");

            var response = await client.PostAsync(url, content, cToken);
            response.EnsureSuccessStatusCode();

            var responseContent = await response.Content.ReadAsStringAsync(cToken);
            var result = JsonConvert.DeserializeObject<APIResponse<BookingCalendarResponse>>(responseContent);
            if (result == null)
            {
                throw new Exception("Error get all bookings");
            }

            return result.Result.Bookings;
        }
        catch (JsonException jsonEx)
        {
            Console.WriteLine($"Deserialization error: {jsonEx.Message}");
            MessageBox.Show($"Deserialization error: {jsonEx.Message}", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
        }
        catch (HttpRequestException httpEx)
        {
            Console.WriteLine($"Request error: {httpEx.Message}");
            MessageBox.Show($"Request error: {httpEx.Message}", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
        }
        catch (Exception ex)
        {
            Console.WriteLine($"General error: {ex.Message}");
            MessageBox.Show($"General error: {ex.Message}", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
        }

        return new List<BookingsDTO>();
    }

    /// <summary>
    /// Returns (Item1, Item2, true) on success, or (message, "", false) on failure, where the
    /// message comes from the server's Reason.
    /// </summary>
    internal async Task<Tuple<string, string, bool>> RequestReservationAsync(OrderRequest order, CancellationToken cToken = default, bool logoutIfUnauthorized = true)
    {
        var url = $"{Singleton.BaseUrl}/Booking";
        // Stays as ("", "", false) if the request fails before the reply is parsed. This covers
        // non-2xx statuses, network errors and timeouts.
        var problem = new Tuple<string, string, bool>(string.Empty, string.Empty, false);

        using var client = new HttpClient();
        try
        {
            // Set timeout to 10 minutes
            client.Timeout = TimeSpan.FromMinutes(10);

            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Singleton.Instance.Token);
            var content = new StringContent(JsonConvert.SerializeObject(order), System.Text.Encoding.UTF8, "application/json-patch+json");

            var response = await client.PostAsync(url, content, cToken);
            response.EnsureSuccessStatusCode();

            var responseContent = await response.Content.ReadAsStringAsync(cToken);
            var result = JsonConvert.DeserializeObject<APIResponse<Tuple<string, string>>>(responseContent);
            // Computed before the null check so the catch can return it. For example, Reason
            // BookingDuplicate with a null Result throws below, and the method returns ("You
            // already have a booking request for this car", "", false). A null envelope gives
            // "Something went wrong".
            problem = new Tuple<string, string, bool>(
                    result?.Reason == APIReasons.BookingDuplicate ? "You already have a booking request for this car" :
                    result?.Reason == APIReasons.CarAlreadyTaken ? "You already start the chat with a host" : "Something went wrong",
                    string.Empty, false
                    );

            if (result?.Result == null)
            {
                throw new Exception("Error in reservation request");
            }

            // The two strings from the server pass through unchanged, with the flag set to true.
            return new Tuple<string, string, bool>(result.Result.Item1, result.Result.Item2, true);
        }
        catch (HttpRequestException httpEx)
        {
            Console.WriteLine($"Request error: {httpEx.Message}");
        }
        catch (Exception ex)
        {
            Console.WriteLine($"General error: {ex.Message}");
        }

        return problem;
    }

    /// <summary>
    /// Sends CancelType.None explicitly so the shared BookingInfoRequest carries no cancellation
    /// meaning. No exception escapes. On failure a default ApproveBookingResponse comes back, so
    /// callers must check its fields to detect an error.
    /// </summary>
    internal async Task<ApproveBookingResponse> ApproveBookingRequestAsync(string bookingId, string renterId, UserRole role, EPaymentPlatform platform, CancellationToken cToken = default)
    {
        var url = $"{Singleton.BaseUrl}/Booking/approve";
        var request = new BookingInfoRequest()
        {
            BookingId = bookingId,
            RenterId = renterId,
            Role = role,
            Platform = platform,
            CancelType = CancelType.None
        };

        using var client = new HttpClient();
        try
        {
            // Set timeout to 10 minutes
            client.Timeout = TimeSpan.FromMinutes(10);

            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Singleton.Instance.Token);
            var content = new StringContent(JsonConvert.SerializeObject(request), System.Text.Encoding.UTF8, "application/json-patch+json");

            var response = await client.PostAsync(url, content, cToken);
            response.EnsureSuccessStatusCode();

            var responseContent = await response.Content.ReadAsStringAsync(cToken);
            var result = JsonConvert.DeserializeObject<APIResponse<ApproveBookingResponse>>(responseContent);
            // A missing envelope or Result is turned into an exception, which the general catch
            // converts to the default response.
            if (result?.Result == null)
            {
                throw new Exception("Error in reservation approve request");
            }

            return result.Result;
        }
        catch (HttpRequestException httpEx)
        {
            Console.WriteLine($"Request error: {httpEx.Message}");
        }
        catch (Exception ex)
        {
            Console.WriteLine($"General error: {ex.Message}");
        }

        return new ApproveBookingResponse();
    }

    /// <summary>
    /// Unlike most methods here, this reply is parsed straight into BaseResponse with no
    /// APIResponse envelope. Only BookingId and Role are set, and the other request fields keep
    /// their defaults.
    /// </summary>
    internal async Task<BaseResponse> InsuranceApprovalRequestAsync(string bookingId, UserRole role, CancellationToken cToken = default)
    {
        var url = $"{Singleton.BaseUrl}/Booking/insuranceapproval";
        var request = new BookingInfoRequest()
        {
            BookingId = bookingId,
            Role = role
        };

        using var client = new HttpClient();
        try
        {
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Singleton.Instance.Token);
            var content = new StringContent(JsonConvert.SerializeObject(request), System.Text.Encoding.UTF8, "application/json-patch+json");

            var response = await client.PostAsync(url, content, cToken);
            response.EnsureSuccessStatusCode();

            var responseContent = await response.Content.ReadAsStringAsync(cToken);
            var result = JsonConvert.DeserializeObject<BaseResponse>(responseContent);
            if (result == null)
            {
                throw new Exception("Error in reservation insurance approve approve request");
            }

            return result;
        }
        catch (HttpRequestException httpEx)
        {
            Console.WriteLine($"Request error: {httpEx.Message}");
        }
        catch (Exception ex)
        {
            Console.WriteLine($"General error: {ex.Message}");
        }

        // The failure value sets only Message. Every other BaseResponse field keeps its default.
        return new BaseResponse() { 
            Message = "Error in reservation insurance approve request",
        };
    }

    /// <summary>
    /// firstName and lastName are used only in the exception text, which reaches nothing but the
    /// console. cancelType defaults to None when omitted.
    /// </summary>
    internal async Task<BaseResponse> CancelBookingRequestAsync(string bookingId, UserRole role, string firstName, string lastName, CancelType cancelType = CancelType.None, CancellationToken cToken = default)
    {
        var url = $"{Singleton.BaseUrl}/booking/cancel";
        var request = new BookingInfoRequest()
        {
            BookingId = bookingId,
            Role = role,
            CancelType = cancelType
        };

        using var client = new HttpClient();
        try
        {
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Singleton.Instance.Token);
            var content = new StringContent(JsonConvert.SerializeObject(request), System.Text.Encoding.UTF8, "application/json-patch+json");

            var response = await client.PostAsync(url, content, cToken);
            response.EnsureSuccessStatusCode();

            var responseContent = await response.Content.ReadAsStringAsync(cToken);
            // Like the insurance call, the reply is parsed straight into BaseResponse, not into an
            // APIResponse envelope.
            var result = JsonConvert.DeserializeObject<BaseResponse>(responseContent); 
            if (result == null)
            {
                throw new Exception($"Error cancel booking request for driver {firstName} {lastName} is failed...");
            }

            return result;
        }
        catch (HttpRequestException httpEx)
        {
            Console.WriteLine($"Request error: {httpEx.Message}");
        }
        catch (Exception ex)
        {
            Console.WriteLine($"General error: {ex.Message}");
        }

        return new BaseResponse()
        {
            Message = "Error in booking request cancellation.",
        };
    }

    /// <summary>
    /// id goes into the path unescaped. Failures show a message box and then throw. A null Result
    /// is returned as null, not as an empty list.
    /// </summary>
    internal async Task<List<CardDTO>> GetTollRenterCardListAsync(string id, CancellationToken cToken = default)
    {
        var url = $"{Singleton.BaseUrl}/TollPayment/get-cards-byId/{id}";

        using var client = new HttpClient();
        try
        {
            // Set timeout to 10 minutes
            client.Timeout = TimeSpan.FromMinutes(10);

            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Singleton.Instance.Token);

            var response = await client.GetAsync(url, cToken);
            response.EnsureSuccessStatusCode();

            var responseContent = await response.Content.ReadAsStringAsync(cToken);
            var result = JsonConvert.DeserializeObject<APIResponse<List<CardDTO>>>(responseContent);
            if (result == null)
            {
                throw new Exception("Error get payment card failed");
            }

            return result.Result;
        }
        catch (JsonException jsonEx)
        {
            Console.WriteLine($"Deserialization error: {jsonEx.Message}");
            MessageBox.Show($"Deserialization error: {jsonEx.Message}", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
        }
        catch (HttpRequestException httpEx)
        {
            Console.WriteLine($"Request error: {httpEx.Message}");
            MessageBox.Show($"Request error: {httpEx.Message}", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
        }
        catch (Exception ex)
        {
            Console.WriteLine($"General error: {ex.Message}");
            MessageBox.Show($"General error: {ex.Message}", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
        }

        throw new Exception("Error get payment card failed");
    }

    /// <summary>
    /// Sends no id, unlike the renter variant, and uses a 1-minute timeout instead of 10 minutes.
    /// Error handling is the same: message box, then throw.
    /// </summary>
    internal async Task<List<CardDTO>> GetTollOwnerCardListAsync(CancellationToken cToken = default)
    {
        var url = $"{Singleton.BaseUrl}/TollPayment/get-cards";

        using var client = new HttpClient();
        try
        {
            // Set timeout to 1 minute
            client.Timeout = TimeSpan.FromMinutes(1);

            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Singleton.Instance.Token);

            var response = await client.GetAsync(url, cToken);
            response.EnsureSuccessStatusCode();

            var responseContent = await response.Content.ReadAsStringAsync(cToken);
            var result = JsonConvert.DeserializeObject<APIResponse<List<CardDTO>>>(responseContent);
            if (result == null)
            {
                throw new Exception("Error get payment card failed");
            }

            return result.Result;
        }
        catch (JsonException jsonEx)
        {
            Console.WriteLine($"Deserialization error: {jsonEx.Message}");
            MessageBox.Show($"Deserialization error: {jsonEx.Message}", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
        }
        catch (HttpRequestException httpEx)
        {
            Console.WriteLine($"Request error: {httpEx.Message}");
            MessageBox.Show($"Request error: {httpEx.Message}", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
        }
        catch (Exception ex)
        {
            Console.WriteLine($"General error: {ex.Message}");
            MessageBox.Show($"General error: {ex.Message}", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
        }

        throw new Exception("Error get payment card failed");
    }

    /// <summary>
    /// Validation runs before the try block. A blank userId therefore throws ArgumentException
    /// straight to the caller with no message box.
    /// </summary>
    internal async Task<string> GetCheckoutSessionUrlAsync(string userId, CancellationToken cToken = default)
    {
        if (string.IsNullOrWhiteSpace(userId))
            throw new ArgumentException($"Value of {nameof(userId)} could not be NULL or Empty", nameof(userId));

        string url = $"{Singleton.BaseUrl}/tollPayment/get-checkout-session-url-byId/{userId}";

        using var client = new HttpClient();
        try
        {
            // Set timeout to 10 minutes
            client.Timeout = TimeSpan.FromMinutes(10);

            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Singleton.Instance.Token);

            var response = await client.GetAsync(url, cToken);
            response.EnsureSuccessStatusCode();

            var responseContent = await response.Content.ReadAsStringAsync(cToken);
            // The URL arrives inside HashDTO.Hash and must be passed to Aes.Decrypt with the same
            // userId used in the path.
            var result = JsonConvert.DeserializeObject<APIResponse<HashDTO>>(responseContent);
            if (result == null)
            {
                throw new Exception("Error get payment card failed");
            }

            // A null Result throws NullReferenceException here. The general catch shows it in a
            // message box and then rethrows the generic error below.
            var decryptedUrl = Aes.Decrypt(result.Result.Hash, userId);
            return NormalizeUrl(decryptedUrl);
        }
        catch (JsonException jsonEx)
        {
            Console.WriteLine($"Deserialization error: {jsonEx.Message}");
            MessageBox.Show($"Deserialization error: {jsonEx.Message}", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
        }
        catch (HttpRequestException httpEx)
        {
            Console.WriteLine($"Request error: {httpEx.Message}");
            MessageBox.Show($"Request error: {httpEx.Message}", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
        }
        catch (Exception ex)
        {
            Console.WriteLine($"General error: {ex.Message}");
            MessageBox.Show($"General error: {ex.Message}", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
        }

        throw new Exception("Error get payment card failed");
    }

    /// <summary>
    /// Strips NUL characters from the decrypted text. Runs of seven and then six are removed
    /// anywhere in the string, and trailing NULs are trimmed. For example, abc followed by nine
    /// NULs loses seven in the first Replace, none in the second, and the last two in TrimEnd,
    /// giving abc. Shorter runs in the middle are kept.
    /// </summary>
    private static string NormalizeUrl(string url)
    {
        return url.Replace("\0\0\0\0\0\0\0", string.Empty)
                  .Replace("\0\0\0\0\0\0", string.Empty)
                  .TrimEnd('\0');
    }

    /// <summary>
    /// Returns the envelope's Result. Failures and cancellations are logged to the console and
    /// return false.
    /// </summary>
    internal async Task<bool> MakeRegistrationPaymentAsync(VerraTollDailyPaymentRequest data, CancellationToken cToken = default)
    {
        var url = $"{Singleton.BaseUrl}/tollPayment/registration-payment";

        using var client = new HttpClient();
        try
        {
            // Set timeout to 10 minutes
            client.Timeout = TimeSpan.FromMinutes(10);
             
            // The whole request object is serialized as the body. data.Id is read only for the
            // exception text.
            var content = JsonConvert.SerializeObject(data);

            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Singleton.Instance.Token);
            var requestBody = new StringContent(content, System.Text.Encoding.UTF8, "application/json-patch+json");

            var response = await client.PostAsync(url, requestBody, cancellationToken: cToken);
            response.EnsureSuccessStatusCode();

            var responseContent = await response.Content.ReadAsStringAsync(cancellationToken: cToken);
            var result = JsonConvert.DeserializeObject<APIResponse<bool>>(responseContent);
            if (result == null)
            {
                throw new Exception($"Error registration payment for user {data.Id} is failed...");
            }

            return result.Result;
        }
        catch (HttpRequestException httpEx)
        {
            Console.WriteLine($"Request error: {httpEx.Message}");
        }
        catch (Exception ex)
        {
            Console.WriteLine($"General error: {ex.Message}");
        }

        return false;
    }
}
