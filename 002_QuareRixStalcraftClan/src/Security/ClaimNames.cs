namespace QuareRix.StalcraftClan.Security
{
	/// <summary>Contains names of claims used by SCC.API JWT tokens.</summary>
	public class ClaimNames
	{
		/// <summary>Name of claim storing token JTI (JWT ID).</summary>
		public const string TokenID = "jti";							// JWT standard name
		/// <summary>Name of claim storing subject (GUID of the account) of this JWT token.</summary>
		public const string Subject = "sub";							// JWT standard name
		/// <summary>Name of claim storing user GUID in SCC system.</summary>
		public const string UserID = "sub";							// JWT standard name
		/// <summary>Name of claim storing user EXBO ID in EXBO system.</summary>
		public const string ExboUserID = nameof(ExboUserID);
		/// <summary>Name of claims containing roles assigned to the user.</summary>
		public const string Roles = "roles";
		/// <summary>Name of claims containing scopes (permissions).</summary>
		public const string Scope = "scope";
		/// <summary>Name of claim containing EXBO login name.</summary>
		public const string ExboLoginName = "exbo_login";
		/// <summary>Name of claim containing EXBO display name.</summary>
		public const string ExboDisplayName = "exbo_display";
	}
}
