/*
 * Calls three user endpoints: one checks whether an email address is still free, one signs up a
 * new account, and one looks up a user by email. Each request creates its own HttpClient and sends
 * Singleton.Instance.Token as a bearer token. Failures are logged to the console and shown in an
 * error dialog instead of being rethrown. The return conventions differ: the email check yields
 * false on a taken address or any error, sign-up yields the parsed reply or null, and the lookup
 * always yields an object.
 */
using DalroDex.Core;
using DalroDex.Core.Entity;
using Microsoft.Web.WebView2.Wpf;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Net.Http.Json;
using System.Windows;
using System.Windows.Controls;

namespace DalroDex.Model
{
    public class UserModel
    {
        /// <summary>
        /// Returns false in two cases: when the reply parses with IsSuccess true and Result false,
        /// or after any exception. A null reply or IsSuccess false counts as free and returns true.
        /// showMessage only controls the taken-address dialog; error dialogs always appear.
        /// </summary>
        internal async Task<bool> CheckEmailAsync(string email, bool showMessage = false)
        {
            string baseUrl = Singleton.BaseUrl + $"/Users/emails/free";

            using (var client = new HttpClient())
            {
                try
                {
                    client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", Singleton.Instance.Token);
                    var stContent = new StringContent(JsonConvert.SerializeObject(email), System.Text.Encoding.UTF8, "application/json-patch+json");
                    var response = await client.PostAsync(baseUrl, stContent);
                    response.EnsureSuccessStatusCode();
                    var responseBody = await response.Content.ReadAsStringAsync();

                    var apiResponse = JsonConvert.DeserializeObject<APIResponse<bool>>(responseBody);
                    if (apiResponse != null && apiResponse.IsSuccess && !apiResponse.Result)
                    {
                        // Without showMessage, the caller receives only false and has to tell the
                        // user itself.
                        if (showMessage) MessageBox.Show("Email address is already registered.", "Registration Error", MessageBoxButton.OK, MessageBoxImage.Error);
                        return false;
                    }
                    else
                    {
                        Console.WriteLine("Check Email Response:");
                        Console.WriteLine(responseBody);
                        return true;
                    }
                }
                catch (JsonException e)
                {
                    Console.WriteLine("Deserialization error: " + e.Message);
                    MessageBox.Show("Deserialization error: " + e.Message, "Check Email", MessageBoxButton.OK, MessageBoxImage.Error);
                }
                catch (HttpRequestException e)
                {
                    Console.WriteLine("Request error: " + e.Message);
                    MessageBox.Show("Request error: " + e.Message, "Check Email", MessageBoxButton.OK, MessageBoxImage.Error);
                }
                catch (Exception e)
                {
                    Console.WriteLine("General error: " + e.Message);
                    MessageBox.Show("General error: " + e.Message, "Check Email", MessageBoxButton.OK, MessageBoxImage.Error);
                } 
                // Only reached after one of the handlers above has shown its dialog.
                return false;
            }
        }

        /// <summary>
        /// Posts the sign-up data and returns the server's parsed reply. skipStandardAuthEmail
        /// defaults to true and is sent along with the other fields.
        /// </summary>
        public async Task<NewUserResponse> CreateUserAsync(string email, 
                                                           string password, 
                                                           string firstName, 
                                                           string lastName,
                                                           string middleName,
                                                           string companyId,
                                                           string company, 
                                                           bool isCompany,
                                                           string zipCode, 
                                                           string phone, 
                                                           DateTime birthDate, 
                                                           string cityId, 
                                                           string city, 
                                                           string stateId, 
                                                           string addressLine1, 
                                                           string addressLine2, 
                                                           bool receiveNotification, 
                                                           bool adsSubscriptions,
                                                           bool isOwnerSelected,
                                                           bool isRenterSelected,
                                                           bool confirmEighteenYearOld,
                                                           bool skipStandardAuthEmail = true)
        {
            string baseUrl = Singleton.BaseUrl + $"/UserAuth/signup";
            // The property names of the anonymous object become the JSON keys exactly as written,
            // so renaming a parameter changes the field name the server receives.
            var newUser = new
            {
                email,
                password,
                firstName,
                lastName,
                middleName, 
                companyId,
                company,
                isCompany,
                zipCode,
                phone,
                birthDate = birthDate.Date,
                cityId,
                city,
                stateId,
                addressLine1,
                addressLine2,
                receiveNotification,
                adsSubscriptions,
                isOwnerSelected,
                isRenterSelected,
                confirmEighteenYearOld,
                skipStandardAuthEmail
            };

            using (var client = new HttpClient())
            {
                try
                {
                    client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", Singleton.Instance.Token);
                    var stContent = new StringContent(JsonConvert.SerializeObject(newUser), System.Text.Encoding.UTF8, "application/json");
                    var response = await client.PostAsync(baseUrl, stContent);
                    response.EnsureSuccessStatusCode();
                    var responseBody = await response.Content.ReadAsStringAsync();

                    // Deserialize the JSON response
                    var responseData = JsonConvert.DeserializeObject<NewUserResponse>(responseBody);

                    // Check if the response contains the inserted Id
                    if (responseData == null || responseData.Result?.Id == null)
                    {
                        Console.WriteLine("Error Failed to retrieve the inserted Id.");
                        // The ! only silences the nullable warning; the value can still be null.
                        return responseData!;
                    }

                    // Process the response
                    Console.WriteLine("Create New User Response:");
                    Console.WriteLine(responseBody);

                    return responseData;
                }
                catch (JsonException e)
                {
                    Console.WriteLine("Deserialization error: " + e.Message);
                    MessageBox.Show("Deserialization error: " + e.Message, "Create User Error", MessageBoxButton.OK, MessageBoxImage.Error);
                }
                catch (HttpRequestException e)
                {
                    Console.WriteLine("Request error: " + e.Message);
                    MessageBox.Show("Request error: " + e.Message, "Create User Error", MessageBoxButton.OK, MessageBoxImage.Error);
                }
                catch (Exception e)
                {
                    Console.WriteLine("General error: " + e.Message);
                    MessageBox.Show("General error: " + e.Message, "Create User Error", MessageBoxButton.OK, MessageBoxImage.Error);
                }

                // Every caught exception ends here, so null means the request failed and a dialog
                // has already been shown.
                return null!;
            }
        }

        /// <summary>
        /// This never returns null. A missing Result or any failure yields a new, empty
        /// PelvetoUser, so callers must inspect its fields to tell a real user from a failed
        /// lookup.
        /// </summary>
        internal async Task<PelvetoUser> GetUserAsync(string email)
        {
            // The email is escaped as a single path segment, so "a b@x" becomes "a%20b%40x".
            string baseUrl = Singleton.BaseUrl + $"/Users/GetByEmail/" + Uri.EscapeDataString(email);

            using (var client = new HttpClient())
            {
                try
                {
                    client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", Singleton.Instance.Token);
                    var response = await client.GetAsync(baseUrl);
                    response.EnsureSuccessStatusCode();
                    var responseBody = await response.Content.ReadAsStringAsync();

                    var apiResponse = JsonConvert.DeserializeObject<APIResponse<PelvetoUser>>(responseBody);
                    // A parsed reply with a null Result is replaced by an empty PelvetoUser rather
                    // than returned as null.
                    return apiResponse?.Result ?? new PelvetoUser();
                }
                catch (JsonException e)
                {
                    Console.WriteLine("Deserialization error: " + e.Message);
                    MessageBox.Show("Deserialization error: " + e.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                }
                catch (HttpRequestException e)
                {
                    Console.WriteLine("Request error: " + e.Message);
                    MessageBox.Show("Request error: " + e.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                }
                catch (Exception e)
                {
                    Console.WriteLine("General error: " + e.Message);
                    MessageBox.Show("General error: " + e.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }

            // Reached only after one of the handlers above has shown its dialog.
            return new PelvetoUser();
        }
    }
}
