using System.Net.Http;
using Newtonsoft.Json.Linq;

namespace DalroDex.Core.Extensions;

/// <summary>
/// Looks an address up on the geocoding service. Its URL is a setting: the DALRODEX_GEOCODER_URL
/// environment variable, else the /geocode path of the API address.
/// </summary>
public class GeoCoordinates
{
    private static readonly string ServiceUrl = Environment.GetEnvironmentVariable("DALRODEX_GEOCODER_URL") ?? Singleton.BaseUrl + "/geocode";

    /// <summary>
    /// Throws when the service cannot be reached or does not know the address.
    /// </summary>
    public async Task<(double latitude, double longitude)> GetCoordinatesFromAddress(string address)
    {
        using var client = new HttpClient();
        var response = await client.GetAsync(ServiceUrl + "?address=" + Uri.EscapeDataString(address));
        response.EnsureSuccessStatusCode();

        var place = JObject.Parse(await response.Content.ReadAsStringAsync());
        return ((double)place["latitude"], (double)place["longitude"]);
    }
}
