/*
 * Round-trips OAuth state as Base64-encoded UTF-8 JSON: ToString serializes the ID and, when set,
 * the return URL, and Parse reverses both steps.
 */
using System;
using System.Text;
using Newtonsoft.Json;

namespace QuareRix.StalcraftClan.UI.Security;

public class OAuthState
{
    [JsonProperty("id")]
    public Guid ID { get; init; }
    [JsonProperty("returnUrl", DefaultValueHandling = DefaultValueHandling.Ignore, NullValueHandling = NullValueHandling.Ignore)]
    public string ReturnURL { get; init; }

    /// <summary>
    /// Newtonsoft calls this constructor during Parse, so a new GUID is assigned first and then
    /// replaced by the JSON's id value; JSON without id keeps the random one.
    /// </summary>
    [JsonConstructor]
    public OAuthState()
    {
        this.ID = Guid.NewGuid();
    }

    public OAuthState(string returnUrl) : this()
    {
        this.ReturnURL = returnUrl;
    }

    public override string ToString()
    {
        string json = JsonConvert.SerializeObject(this);
        return Convert.ToBase64String(Encoding.UTF8.GetBytes(json));
    }

    public static OAuthState Parse(string encoded)
        => Parse<OAuthState>(encoded);
    public static T Parse<T>(string encoded)
        where T : OAuthState
    {
        // Input that is not valid Base64 makes FromBase64String throw a FormatException.
        byte[] decodedBytes = Convert.FromBase64String(encoded);
        return JsonConvert.DeserializeObject<T>(Encoding.UTF8.GetString(decodedBytes));
    }
}
