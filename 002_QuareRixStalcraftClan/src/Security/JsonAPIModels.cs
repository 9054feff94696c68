using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using QuareRix.Utilities;
using QuareRix.StalcraftClan.Utilities;
using QuareRix.StalcraftClan.Utilities.Serialization;

namespace QuareRix.StalcraftClan.Security
{
	/// <summary>Represents user account details in API.</summary>
	public sealed class UserAccountInfo : IUser
	{
		/// <summary>Unique user ID;</summary>
		[JsonProperty("id")]
		public Guid ID { get; }
		/// <summary>User ID of this user's exbo.net account.</summary>
		[JsonProperty("exboId")]
		public long ExboID { get; }
		/// <summary>Login name of this user's exbo.net account.</summary>
		[JsonProperty("loginName")]
		public string ExboLoginName { get; }
		/// <summary>Display name of this user's exbo.net account.</summary>
		[JsonProperty("displayName")]
		public string ExboDisplayName { get; }
		/// <summary>Whether this user is banned.</summary>
		[JsonProperty("banned", DefaultValueHandling = DefaultValueHandling.Ignore)]
		[DefaultValue(false)]
		public bool IsBanned { get; init; }
		/// <summary>User roles.</summary>
		[JsonProperty("roles")]
		public IEnumerable<string> Roles { get; init; }
		/// <summary>Timestamp of user's first login.</summary>
		[JsonProperty("firstLogin", DefaultValueHandling = DefaultValueHandling.Ignore)]
		public DateTime FirstLoginTimestamp { get; init; }
		/// <summary>Version of user's resources.</summary>
		[JsonProperty("resourceVersion", DefaultValueHandling = DefaultValueHandling.Ignore)]
		public Guid ResourceVersion { get; init; }

		/// <summary>Characters of this user.</summary>
		[JsonProperty("characters")]
		public IEnumerable<UserCharacterInfo> Characters { get; init; }
		/// <summary>
		/// The interface view never returns null: a null Characters becomes an empty sequence.
		/// </summary>
		[JsonIgnore]
		IEnumerable<Characters.IUserCharacter> IUser.Characters => Characters ?? Enumerable.Empty<UserCharacterInfo>();
		/// <summary>Characters of this user, previously stored.</summary>
		[JsonProperty("knownCharacters", NullValueHandling = NullValueHandling.Ignore)]
		public IEnumerable<Characters.CharacterLinkInfo> KnownCharacters { get; init; }

		[JsonConstructor]
		public UserAccountInfo(Guid id, long exboID, string exboLoginName, string exboDisplayName, IEnumerable<string> roles)
		{
			this.ID = id;
			this.ExboID = exboID;
			this.ExboLoginName = exboLoginName;
			this.ExboDisplayName = exboDisplayName;
			// Roles are stored as a case-insensitive set, so "Admin" and "admin" count as one
			// role. Null roles become an empty set.
			this.Roles = new HashSet<string>(roles ?? Enumerable.Empty<string>(), StringComparer.OrdinalIgnoreCase);
		}

		public Guid GetCacheKey()
			=> this.ID;
	}

	/// <summary>
	/// This serializer is used for this type during prerendering.
	/// </summary>
	[PrerenderingJsonConverter<AdminDashboardInfo>]
	/// <summary>Contains admin dashboard information.</summary>
	public sealed class AdminDashboardInfo
	{
		/// <summary>Last executed clan import task data.</summary>
		[JsonProperty("lastClanImport", NullValueHandling = NullValueHandling.Ignore)]
		public Clans.ClanImportResultInfo LastClanImport { get; init; }
		/// <summary>Summary of clans.</summary>
		[JsonProperty("clansSummary", NullValueHandling = NullValueHandling.Ignore)]
		public Clans.ClansSummary Clans { get; init; }
		/// <summary>Summary of emissions.</summary>
		[JsonProperty("emissionsSummary", NullValueHandling = NullValueHandling.Ignore)]
		public Emissions.EmissionsSummary Emissions { get; init; }
		/// <summary>Summary of emission notification subscriptions.</summary>
		[JsonProperty("emissionNotificationSubscriptions", NullValueHandling = NullValueHandling.Ignore)]
		public Emissions.EmissionSubscriptionsSummary EmissionNotificationSubscriptions { get; init; }
		/// <summary>Summary of user accounts.</summary>
		[JsonProperty("userAccountsSummary", NullValueHandling = NullValueHandling.Ignore)]
		public UserAccountsSummary UserAccounts { get; init; }
		/// <summary>Summary of dead time notification subscriptions.</summary>
		[JsonProperty("deadTimeNotificationSubscriptions", NullValueHandling = NullValueHandling.Ignore)]
		public DeadTime.DeadTimeSubscriptionsSummary DeadTimeNotificationSubscriptions { get; init; }
		/// <summary>Summary of stored user characters.</summary>
		[JsonProperty("storedCharactersSummary", NullValueHandling = NullValueHandling.Ignore)]
		public Characters.CharactersSummary StoredCharacters { get; init; }
		/// <summary>Summary of clan statistics.</summary>
		[JsonProperty("clansStatisticsSummary", NullValueHandling = NullValueHandling.Ignore)]
		public Clans.ClansStatisticsSummary ClansStatistics { get; init; }
	}

	/// <summary>CSR login request.</summary>
	public sealed class LoginRequest
	{
		/// <summary>EXBO CSR access token.</summary>
		[JsonProperty("exboAccessCode")]
		[Required]
		public string ExboAccessCode { get; init; }

		/// <summary>
		/// The private parameterless constructor is for deserialization only. Callers use the
		/// public one.
		/// </summary>
		[JsonConstructor]
		private LoginRequest() { }
		public LoginRequest(string exboAccessCode)
		{
			this.ExboAccessCode = exboAccessCode;
		}
	}

	/// <summary>CSR refresh request.</summary>
	public sealed class RefreshRequest
	{
		/// <summary>Refresh token.</summary>
		[JsonProperty("refreshToken")]
		[Required]
		public string RefreshToken { get; init; }

		/// <summary>
		/// The private parameterless constructor is for deserialization only. Callers use the
		/// public one.
		/// </summary>
		[JsonConstructor]
		private RefreshRequest() { }
		public RefreshRequest(string refreshToken)
		{
			this.RefreshToken = refreshToken;
		}
	}


	/// <summary>CSR login request's response.</summary>
	public sealed class LoginResponse
	{
		/// <summary>SCC CSR JWT.</summary>
		[JsonProperty("accessToken")]
		public string AccessToken { get; }
		/// <summary>SCC CSR refresh token.</summary>
		[JsonProperty("refreshToken")]
		public string RefreshToken { get; }
		/// <summary>JWT expiration time.</summary>
		[JsonProperty("expirationTime")]
		public DateTime ExpirationTime { get; }
		/// <summary>Info about target user.</summary>
		[JsonProperty("user")]
		public UserAccountInfo User { get; }

		[JsonConstructor]
		public LoginResponse(string accessToken, string refreshToken, DateTime expirationTime, UserAccountInfo user)
		{
			this.AccessToken = accessToken;
			this.RefreshToken = refreshToken;
			this.ExpirationTime = expirationTime;
			this.User = user;
		}
	}

	/// <summary>Represents a request details in API.</summary>
	public sealed class RequestHistoryEntryInfo
	{
		/// <summary>Trace ID of the request.</summary>
		[JsonProperty("traceID")]
		public string TraceID { get; }
		/// <summary>HTTP Method used in this request.</summary>
		[JsonProperty("method")]
		public string Method { get; }
		/// <summary>IP Address from which the request has been made.</summary>
		[JsonProperty("ipAddress")]
		public string IPAddress { get; }
		/// <summary>User Agent associated with this request.</summary>
		[JsonProperty("userAgent")]
		public string UserAgent { get; }
		/// <summary>Requested URL path.</summary>
		[JsonProperty("requestPath")]
		public string RequestPath { get; }
		/// <summary>Timestamp of the request.</summary>
		[JsonProperty("timestamp")]
		public DateTime Timestamp { get; }
		/// <summary>Response status code's numeric value.</summary>
		[JsonProperty("responseCode")]
		public int ResponseCode { get; init; }
		/// <summary>Whether request has been made by a bot.</summary>
		[JsonProperty("bot", DefaultValueHandling = DefaultValueHandling.Ignore)]
		public bool IsBot { get; init; }
		/// <summary>User associated with the request.</summary>
		[JsonProperty("userID", DefaultValueHandling = DefaultValueHandling.Ignore, NullValueHandling = NullValueHandling.Ignore)]
		public Guid? UserID { get; init; }

		/// <summary>
		/// Only constructor-bound properties are set here. ResponseCode, IsBot and UserID come
		/// through their init setters.
		/// </summary>
		[JsonConstructor]
		public RequestHistoryEntryInfo(string traceID, string ipAddress, string userAgent, string method, string requestPath, DateTime timestamp)
		{
			this.TraceID = traceID;
			this.IPAddress = ipAddress;
			this.UserAgent = userAgent;
			this.Method = method;
			this.RequestPath = requestPath;
			this.Timestamp = timestamp;
		}
	}

	/// <summary>Filter for searching request history.</summary>
	public sealed class RequestHistorySearchFilter : PaginationFilter, ICloneable, IEquatable<RequestHistorySearchFilter>
	{
		/// <summary>Maximum supported length of requested URL path to be searched.</summary>
		public const int MaxPathLength = 1000;
		/// <summary>Maximum supported number of specified HTTP methods.</summary>
		public const int MaxHttpMethods = 9;
		/// <summary>Maximum supported length of User Agent to be searched.</summary>
		public const int MaxUserAgentLength = 500;
		/// <summary>Maximum supported length of IP address to be searched.</summary>
		public const int MaxAddressLength = 39;
		/// <summary>Sorting order to use when none is specified.</summary>
		public const SortOrder DefaultSort = SortOrder.Descending;

		/// <inheritdoc/>
		public override int MaxLimit => 250;

		/// <summary>IP Address to be searched.</summary>
		/// <remarks>Maximum length is <see cref="MaxAddressLength"/>.</remarks>
		[MaxLength(MaxAddressLength)]
		public string Address { get; set; }
		/// <summary>Requested URL path to be searched.</summary>
		/// <remarks>Maximum length is <see cref="MaxPathLength"/>.</remarks>
		[MaxLength(MaxPathLength)]
		public string Path { get; set; }
		/// <summary>Requested HTTP methods to be searched.</summary>
		/// <remarks>Maximum length is <see cref="MaxHttpMethods"/>.</remarks>
		[MaxLength(MaxHttpMethods)]
		public ICollection<string> HttpMethods { get; set; }
		/// <summary>User Agent to be searched.</summary>
		/// <remarks>Maximum length is <see cref="MaxUserAgentLength"/>.</remarks>
		[MaxLength(MaxUserAgentLength)]
		public string UserAgent { get; set; }
		/// <summary>Timestamp specifying lower limit of requests to search.</summary>
		public UnixTimestamp? After { get; set; }
		/// <summary>Timestamp specifying upper limit of requests to search.</summary>
		public UnixTimestamp? Before { get; set; }

		/// <summary>Whether to only look for bot requests, or per non-bot requests only.</summary>
		public bool? Bot { get; set; }
		/// <summary>Sorting order of the search results.</summary>
		public SortOrder Sort { get; set; } = DefaultSort;

		/// <summary>Allowed HTTP request methods.</summary>
		public static readonly string[] AllowedHttpMethods = new string[] { "GET", "HEAD", "POST", "PUT", "DELETE", "CONNECT", "OPTIONS", "TRACE", "PATCH" };

		/// <summary>Initializes a new instance of the <see cref="RequestHistorySearchFilter"/> class.</summary>
		public RequestHistorySearchFilter() : base()
		{
			// The default page size is 100, or MaxLimit if that is lower. With MaxLimit at 250
			// this gives 100.
			this.Limit = Math.Min(100, this.MaxLimit);
			// By default every allowed method is selected, which the query string treats as "no
			// method filter".
			this.HttpMethods = new List<string>(AllowedHttpMethods);
		}

		/// <summary>Gets regex-escaped <see cref="Path"/>.</summary>
		public string RegexEscapedPath => this.Path is not null
			? Regex.Escape(HttpUtility.UrlDecode(this.Path))
			: null;
		/// <summary>Gets regex-escaped <see cref="UserAgent"/>.</summary>
		public string RegexEscapedUserAgent => this.UserAgent is not null
			? Regex.Escape(this.UserAgent)
			: null;

		/// <inheritdoc/>
		protected override void OnBuildingQueryString(IList<QueryStringParam> queryParams)
		{
			// Blank or whitespace-only values are left out of the query.
			if (!string.IsNullOrWhiteSpace(this.Path))
				queryParams.Add(new QueryStringParam(nameof(this.Path), this.Path));
			// Methods are emitted only when the allowed subset differs from the full set. Unknown
			// method names are silently dropped. Selecting all nine adds no parameter.
			if (this.HttpMethods is not null && !(this.HttpMethods.Intersect(AllowedHttpMethods).Same(AllowedHttpMethods, true)))
			{
				foreach (string method in this.HttpMethods.Intersect(AllowedHttpMethods))
					queryParams.Add(new QueryStringParam(nameof(this.HttpMethods), method));
			}
			if (!string.IsNullOrWhiteSpace(this.UserAgent))
				queryParams.Add(new QueryStringParam(nameof(this.UserAgent), this.UserAgent));
			if (this.After != null)
				queryParams.Add(new QueryStringParam(nameof(this.After), this.After.Value));
			if (this.Before != null)
				queryParams.Add(new QueryStringParam(nameof(this.Before), this.Before.Value));
			// An address is added only if it parses as an IP address. Invalid text is left out
			// rather than sent.
			if (!string.IsNullOrWhiteSpace(this.Address) && IPAddress.TryParse(this.Address, out _))
				queryParams.Add(new QueryStringParam(nameof(this.Address), this.Address));
			if (this.Bot != null)
				queryParams.Add(new QueryStringParam(nameof(this.Bot), this.Bot));
			// Sort is omitted when it equals DefaultSort (Descending). This keeps default queries
			// shorter.
			if (this.Sort != DefaultSort)
				queryParams.Add(new QueryStringParam(nameof(this.Sort), this.Sort.ToStringFast()));
		}

		/// <inheritdoc/>
		public object Clone()
			=> new RequestHistorySearchFilter()
			{
				Limit = this.Limit,
				Skip = this.Skip,
				Path = this.Path,
				HttpMethods = new List<string>(this.HttpMethods),
				UserAgent = this.UserAgent,
				After = this.After,
				Before = this.Before,
				Address = this.Address,
				Bot = this.Bot,
				Sort = this.Sort
			};

		/// <inheritdoc/>
		public override bool Equals(object obj)
			=> this.Equals(obj as RequestHistorySearchFilter);
		/// <inheritdoc/>
		public bool Equals(RequestHistorySearchFilter other)
			=> other is not null 
			&& this.Skip == other.Skip
			&& this.Limit == other.Limit
			&& this.Address == other.Address
			&& this.Path == other.Path
			&& this.HttpMethods.Same(other.HttpMethods)
			&& this.UserAgent == other.UserAgent
			&& EqualityComparer<UnixTimestamp?>.Default.Equals(this.After, other.After)
			&& EqualityComparer<UnixTimestamp?>.Default.Equals(this.Before, other.Before)
			&& this.Sort == other.Sort
			&& this.Bot == other.Bot;
		/// <inheritdoc/>
		public override int GetHashCode()
		{
			// The hashed fields match those compared in Equals. Any field added to one must be
			// added to the other.
			HashCode hash = new HashCode();
			hash.Add(this.Skip);
			hash.Add(this.Limit);
			hash.Add(this.Address);
			hash.Add(this.Path);
			hash.Add(this.HttpMethods.GetSequenceHashCode());
			hash.Add(this.UserAgent);
			hash.Add(this.After);
			hash.Add(this.Before);
			hash.Add(this.Sort);
			hash.Add(this.Bot);
			return hash.ToHashCode();
		}
		/// <inheritdoc/>
		public static bool operator ==(RequestHistorySearchFilter left, RequestHistorySearchFilter right)
			=> EqualityComparer<RequestHistorySearchFilter>.Default.Equals(left, right);
		/// <inheritdoc/>
		public static bool operator !=(RequestHistorySearchFilter left, RequestHistorySearchFilter right)
			=> !(left == right);
	}
}
