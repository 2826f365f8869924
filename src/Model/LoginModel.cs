/*
 * Signs a user in by posting the name and password as JSON to the signin endpoint. When the reply
 * parses, it stores the returned token, id and email on the shared Singleton.Instance and returns
 * a welcome message. A non-success status or a parse failure instead returns false with a fixed
 * message.
 */
using DalroDex.Core;
using DalroDex.Core.Entity;
using Newtonsoft.Json;
using System.Net.Http;

namespace DalroDex.Model
{
    public class LoginModel
    {
        internal async Task<(bool, string)> UserAuthentication(string userName, string pass)
        {
            string baseUrl = Singleton.BaseUrl + $"/UserAuth/signin";
            var user = new { userName, pass };

            using var client = new HttpClient();
            try
            {
                var stContent = new StringContent(JsonConvert.SerializeObject(user), System.Text.Encoding.UTF8, "application/json-patch+json");
                var response = await client.PostAsync(baseUrl, stContent);
                response.EnsureSuccessStatusCode();
                var responseBody = await response.Content.ReadAsStringAsync();

                var authenticationResponse = JsonConvert.DeserializeObject<UserAuthenticationResponse>(responseBody);
                // A body that parses to null gives the "unknown" message. A parsed reply whose
                // Result is null throws on the next lines, ends in the general catch and returns
                // the final message.
                if (authenticationResponse is not null)
                {
                    Console.WriteLine("Response:");
                    Console.WriteLine("Token Expiration: " + authenticationResponse.Result.TokenExpired);

                    // The other models read this token for their bearer header, so sign-in must
                    // complete before any of their calls.
                    Singleton.Instance.Token = authenticationResponse.Result.Token;
                    Singleton.Instance.OwnerId = authenticationResponse.Result.Id;
                    Singleton.Instance.OwnerEmail = authenticationResponse.Result.Email;

                    string message = $"Welcome {authenticationResponse.Result.FirstName} {authenticationResponse.Result.LastName}";
                    return (true, message);
                }
                else
                {
                    return (false, "Authentication unknown...");
                }
            }
            catch (HttpRequestException e)
            {
                Console.WriteLine("Request error: " + e.Message);
            }
            catch (Exception e)
            {
                Console.WriteLine("General error: " + e.Message);
            }

            // A rejected password and a network failure both arrive here and look the same to the
            // caller.
            return (false, "Incorrect Login OR Password.");
        }
    }
}
