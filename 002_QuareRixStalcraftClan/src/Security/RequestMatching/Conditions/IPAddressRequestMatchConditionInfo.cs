/*
 * Request-match condition that tests the caller's remote IP against one address or network stored
 * as text. The text is parsed into an IPNetwork on every read of Address, so matching always works
 * from the string and no parsed copy is kept. IsValid uses TryParse on the same text. Equality,
 * hashing and cloning use only Value and IsNegated, and the type is serialized under its
 * discriminator.
 */
using System;
using System.Net;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using QuareRix.StalcraftClan.Utilities.Serialization;

namespace QuareRix.StalcraftClan.Security.RequestMatching.Conditions
{
    /// <summary>Represents IP address single request match conditions.</summary>
    [JsonDiscriminator("RequestMatching:Conditions:IPAddress")]
    public sealed class IPAddressRequestMatchConditionInfo : IRequestMatchConditionInfo, IRequestMatchCondition, ICloneable, ISanitizable, IEquatable<IPAddressRequestMatchConditionInfo?>
    {
        /// <summary>IP address or network to match against.</summary>
        /// <remarks>Can contain CIDR or UNC-style (must contain '/') network mask.</remarks>
        [JsonProperty("value")]
        public string? Value { get; set; }
        /// <summary>Whether to negate the result.</summary>
        [JsonProperty("negate", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public bool IsNegated { get; set; }

        /// <summary>IP address network to match against.</summary>
        [JsonIgnore]
        public IPNetwork? Address { get => string.IsNullOrEmpty(Value) ? null : IPNetwork.Parse(Value); }

        /// <inheritdoc />
        public bool Matches(HttpRequestContext context) => this.Matches(context.Connection.RemoteIpAddress);
        /// <inheritdoc cref="Matches(HttpRequestContext)" />
        public bool Matches(IPAddress address) => Matches(address, Address.Value, IsNegated);
        /// <summary>Checks request IP against given value.</summary>
        /// <param name="address">Address to check.</param>
        /// <param name="matchValue">Value to check against.</param>
        /// <param name="negate">Whether to negate the result.</param>
        /// <returns>Whether condition matches.</returns>
        public static bool Matches(IPAddress address, IPNetwork matchValue, bool negate)
        {
            bool match = matchValue.Contains(address);
            if (negate)
                match = !match;
            return match;
        }

        /// <inheritdoc />
        [JsonIgnore]
        public bool IsValid
        {
            // Validity is judged by whether Value parses, and the parsed network is discarded.
            get => IPNetwork.TryParse(Value, out _);
        }

        /// <summary>
        /// Parameterless constructor for JSON deserialization, which then sets Value and IsNegated
        /// through their setters.
        /// </summary>
        [JsonConstructor]
        private IPAddressRequestMatchConditionInfo() { }
        /// <summary>Creates new instance of the <see cref="IPAddressRequestMatchConditionInfo"/>.</summary>
        /// <param name="value">IP address to match against.</param>
        /// <param name="negate">Should the rule be negated or not.</param>
        public IPAddressRequestMatchConditionInfo(string? value, bool negate)
        {
            this.Value = value;
            this.IsNegated = negate;
        }

        /// <inheritdoc/>
        public override bool Equals(object? obj) => Equals(obj as IPAddressRequestMatchConditionInfo);
        /// <inheritdoc />
        public bool Equals(IPAddressRequestMatchConditionInfo? other) => other != null
            && Value == other.Value
            && IsNegated == other.IsNegated;

        /// <inheritdoc/>
        public override int GetHashCode() => HashCode.Combine(Value, IsNegated);

        /// <inheritdoc/>
        public object Clone() => new IPAddressRequestMatchConditionInfo(Value, IsNegated);

        /// <inheritdoc />
        public void Sanitize()
        {
            // Nothing is normalized here and Value is left as stored, unlike the string-based
            // conditions, which replace null with an empty string.
            return;
        }
    }
}
