/*
 * Reads and updates toll payment records on the server over HTTP, creating a new HttpClient for
 * each call. Every request carries Singleton.Instance.Token as a bearer token, so a sign-in must
 * have stored it first. The read methods share one path: send the request, reject non-success
 * status codes, deserialize the body into the APIResponse wrapper and return its Result list. On
 * an exception they log to the console, show an error dialog and return an empty list. An empty
 * list therefore means either no data or an error. The update method reports its outcome as a flag
 * and a word instead.
 */
using DalroDex.Core;
using DalroDex.Core.Entity;
using Newtonsoft.Json;
using System.Net.Http;
using System.Windows;
using System.Windows.Controls;

namespace DalroDex.Model
{
    internal class TollPaymentModel
    {
        /// <summary>
        /// Returns the failed payments of one user through a GET request.
        /// </summary>
        internal async Task<List<VerraTollDailyPaymentInfoRequest>> GetTollFailedPaymentsAsync(string userId)
        {
            // userId goes into the query string unescaped, so characters such as & or spaces reach
            // the server exactly as written.
            string baseUrl = Singleton.BaseUrl + $"/TollPayment/get-failed-payments?userId={userId}";

            using (var client = new HttpClient())
            {
                // The handlers below run from most to least specific. A timeout surfaces as
                // TaskCanceledException, which matches neither of the first two, so it is reported
                // as a general error.
                try
                {
                    client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", Singleton.Instance.Token);
                    var response = await client.GetAsync(baseUrl);
                    // A 4xx or 5xx status throws HttpRequestException here, so the body is never
                    // read and the request-error dialog is shown.
                    response.EnsureSuccessStatusCode();
                    var responseBody = await response.Content.ReadAsStringAsync();

                    // Malformed JSON raises Newtonsoft's JsonException, which the first handler
                    // catches. Only the wrapper's Result is read.
                    var apiResponse = JsonConvert.DeserializeObject<APIResponse<List<VerraTollDailyPaymentInfoRequest>>>(responseBody);
                    // A null wrapper or a null Result does not return here. Control leaves the
                    // using block and reaches the empty-list return without showing any dialog.
                    if (apiResponse != null && apiResponse.Result != null)
                        return apiResponse.Result;
                }
                catch (JsonException jsonEx)
                {
                    Console.WriteLine("Deserialization error: " + jsonEx.Message);
                    MessageBox.Show("Deserialization error: " + jsonEx.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                }
                catch (HttpRequestException httpEx)
                {
                    Console.WriteLine("Request error: " + httpEx.Message);
                    MessageBox.Show("Request error: " + httpEx.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("General error: " + ex.Message);
                    MessageBox.Show("General error: " + ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }

            // This is the fallback both for a missing Result and for every caught exception.
            return new List<VerraTollDailyPaymentInfoRequest>();
        }

        /// <summary>
        /// Follows the same steps as the failed-payments call, but uses the complete-payments
        /// endpoint and VerraTollDailyPaymentDTO elements.
        /// </summary>
        internal async Task<List<VerraTollDailyPaymentDTO>> GetTollCompletePaymentsAsync(string userId)
        {
            string baseUrl = Singleton.BaseUrl + $"/TollPayment/get-complete-payments?userId={userId}";

            using (var client = new HttpClient())
            {
                try
                {
                    client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", Singleton.Instance.Token);
                    var response = await client.GetAsync(baseUrl);
                    response.EnsureSuccessStatusCode();
                    var responseBody = await response.Content.ReadAsStringAsync();

                    var apiResponse = JsonConvert.DeserializeObject<APIResponse<List<VerraTollDailyPaymentDTO>>>(responseBody);
                    // As above, a null Result falls through silently to the empty list at the end.
                    if (apiResponse != null && apiResponse.Result != null)
                        return apiResponse.Result;
                }
                catch (JsonException jsonEx)
                {
                    Console.WriteLine("Deserialization error: " + jsonEx.Message);
                    MessageBox.Show("Deserialization error: " + jsonEx.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                }
                catch (HttpRequestException httpEx)
                {
                    Console.WriteLine("Request error: " + httpEx.Message);
                    MessageBox.Show("Request error: " + httpEx.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("General error: " + ex.Message);
                    MessageBox.Show("General error: " + ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }

            return new List<VerraTollDailyPaymentDTO>();
        }

        /// <summary>
        /// Fetches the invoice rows matching a vehicle, a deployment time, a daily payment and a
        /// user. The four values together select the rows on the server side.
        /// </summary>
        internal async Task<List<VerraTollDailyInvoiceDTO>> GetTollInvoiceAsync(string vin, DateTime dateInvoiceDeployed, string dailyPaymentId, string userId)
        {
            // dateInvoiceDeployed is sent in the invariant round-trip form and URL-encoded. The
            // other three values are not encoded, so the server receives them exactly as given.
            string baseUrl = $"{Singleton.BaseUrl}/tollPayment/get-invoice-details?vin={vin}&dateInvoiceDeployed={Uri.EscapeDataString(dateInvoiceDeployed.ToString("o", System.Globalization.CultureInfo.InvariantCulture))}&dailyPaymentId={dailyPaymentId}&userId={userId}";

            using (var client = new HttpClient())
            {
                try
                {
                    client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", Singleton.Instance.Token);
                    var response = await client.GetAsync(baseUrl);
                    // A non-success status skips deserialization and shows the request-error
                    // dialog before the empty list is returned.
                    response.EnsureSuccessStatusCode();
                    var responseBody = await response.Content.ReadAsStringAsync();

                    var apiResponse = JsonConvert.DeserializeObject<APIResponse<List<VerraTollDailyInvoiceDTO>>>(responseBody);
                    if (apiResponse != null && apiResponse.Result != null)
                        return apiResponse.Result;
                }
                catch (JsonException jsonEx)
                {
                    Console.WriteLine("Deserialization error: " + jsonEx.Message);
                    MessageBox.Show("Deserialization error: " + jsonEx.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                }
                catch (HttpRequestException httpEx)
                {
                    Console.WriteLine("Request error: " + httpEx.Message);
                    MessageBox.Show("Request error: " + httpEx.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("General error: " + ex.Message);
                    MessageBox.Show("General error: " + ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }

            // Reached when Result is null or after any caught exception.
            return new List<VerraTollDailyInvoiceDTO>();
        }

        /// <summary>
        /// Posts the ids as a JSON array, for example ["a","b"], and returns the matching payment
        /// DTOs. An empty input list still sends [] and returns whatever the server answers.
        /// </summary>
        internal async Task<List<VerraTollDailyPaymentDTO>> GetTollProcessedPaymentsAsync(List<string> dailyPaymentIdList)
        {
            string baseUrl = $"{Singleton.BaseUrl}/TollPayment/get-payments-by-id";

            using (var client = new HttpClient())
            {
                try
                {
                    // Raises the limit from HttpClient's 100-second default to ten minutes. It
                    // must be set before the first request on this client, because HttpClient
                    // refuses changes once a request has started. When it elapses, the call ends
                    // in the general catch.
                    client.Timeout = TimeSpan.FromMinutes(10);
                    client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", Singleton.Instance.Token);
                    // Newtonsoft writes the list in its given order, and any duplicate ids are
                    // sent as they are.
                    var stContent = new StringContent(JsonConvert.SerializeObject(dailyPaymentIdList), System.Text.Encoding.UTF8, "application/json");
                    var response = await client.PostAsync(baseUrl, stContent);
                    response.EnsureSuccessStatusCode();
                    var responseBody = await response.Content.ReadAsStringAsync();

                    var apiResponse = JsonConvert.DeserializeObject<APIResponse<List<VerraTollDailyPaymentDTO>>>(responseBody);
                    if (apiResponse != null && apiResponse.Result != null)
                        return apiResponse.Result;
                }
                catch (JsonException jsonEx)
                {
                    Console.WriteLine("Deserialization error: " + jsonEx.Message);
                    MessageBox.Show("Deserialization error: " + jsonEx.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                }
                catch (HttpRequestException httpEx)
                {
                    Console.WriteLine("Request error: " + httpEx.Message);
                    MessageBox.Show("Request error: " + httpEx.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("General error: " + ex.Message);
                    MessageBox.Show("General error: " + ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }

            // An empty list here may follow a timeout, so a large id list can yield nothing after
            // a long wait.
            return new List<VerraTollDailyPaymentDTO>();
        }

        /// <summary>
        /// Follows the same flow as GetTollProcessedPaymentsAsync, including the ten-minute
        /// timeout. It posts to the paymentIdList endpoint and deserializes
        /// VerraTollDailyPaymentProcessRequest elements.
        /// </summary>
        internal async Task<List<VerraTollDailyPaymentProcessRequest>> GetTollProcessedPaymentsByIdListAsync(List<string> dailyPaymentIdList)
        {
            string baseUrl = $"{Singleton.BaseUrl}/TollPayment/get-payments-by-paymentIdList";

            using (var client = new HttpClient())
            {
                try
                {
                    client.Timeout = TimeSpan.FromMinutes(10);
                    client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", Singleton.Instance.Token);
                    var stContent = new StringContent(JsonConvert.SerializeObject(dailyPaymentIdList), System.Text.Encoding.UTF8, "application/json");
                    var response = await client.PostAsync(baseUrl, stContent);
                    response.EnsureSuccessStatusCode();
                    var responseBody = await response.Content.ReadAsStringAsync();

                    var apiResponse = JsonConvert.DeserializeObject<APIResponse<List<VerraTollDailyPaymentProcessRequest>>>(responseBody);
                    if (apiResponse != null && apiResponse.Result != null)
                        return apiResponse.Result;
                }
                catch (JsonException jsonEx)
                {
                    Console.WriteLine("Deserialization error: " + jsonEx.Message);
                    MessageBox.Show("Deserialization error: " + jsonEx.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                }
                catch (HttpRequestException httpEx)
                {
                    Console.WriteLine("Request error: " + httpEx.Message);
                    MessageBox.Show("Request error: " + httpEx.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("General error: " + ex.Message);
                    MessageBox.Show("General error: " + ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }

            // Reached when Result is null or after any caught exception.
            return new List<VerraTollDailyPaymentProcessRequest>();
        }

        /// <summary>
        /// Sends the dictionary with PUT and returns (true, "success") or (false, "failed").
        /// Newtonsoft writes it as a single JSON object in which each key becomes a property name
        /// holding its string value.
        /// </summary>
        internal async Task<Tuple<bool, string>> UpdateVerraTollPaymentAsync(Dictionary<string, string> paymentList)
        {
            string baseUrl = Singleton.BaseUrl + $"/tollPayment/update-payment-info";

            using (var client = new HttpClient())
            {
                try
                {
                    client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", Singleton.Instance.Token);
                    var stContent = new StringContent(JsonConvert.SerializeObject(paymentList), System.Text.Encoding.UTF8, "application/json");
                    var response = await client.PutAsync(baseUrl, stContent);

                    // Unlike the read methods, the status is checked without throwing. Success
                    // depends on the status code alone, and the body is only logged, never parsed.
                    if (response.IsSuccessStatusCode)
                    {
                        // Handle success response
                        string responseBody = await response.Content.ReadAsStringAsync();
                        Console.WriteLine("Response: " + responseBody);
                        return Tuple.Create(true, "success");
                    }
                    else
                    {
                        // Handle error response
                        Console.WriteLine($"Error: {response.StatusCode}");
                        // After the dialog, control falls out of the try and reaches the failed
                        // tuple at the end.
                        MessageBox.Show($"General error: {response.StatusCode}", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                }
                catch (JsonException jsonEx)
                {
                    Console.WriteLine("Deserialization error: " + jsonEx.Message);
                    MessageBox.Show("Deserialization error: " + jsonEx.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                }
                catch (HttpRequestException httpEx)
                {
                    Console.WriteLine("Request error: " + httpEx.Message);
                    MessageBox.Show("Request error: " + httpEx.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("General error: " + ex.Message);
                    MessageBox.Show("General error: " + ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
            // Reached after a non-success status or after any caught exception.
            return Tuple.Create(false, "failed");
        }
    }
}
