namespace QuareRix.StalcraftClan.Auditing;

/// <summary>
/// Adds helper methods for <see cref="IAuditableEntity" />.
/// </summary>
public static class AuditableEntityExtensions
{
	/// <summary>
	/// Updates audited fields using given user as the modifier.
	/// </summary>
	/// <param name="entity">Entity to update audit fields on.</param>
	/// <param name="user">User who modified the entity.</param>
	public static void UpdateModifiedBy(this IAuditableEntity entity, IUser user)
	{
		// Stamps the modifier and a UTC time together. The context overload passes a null context
		// on as a null user, and the user must be non-null here.
		entity.ModifiedByID = user.ID;
		entity.ModifiedTimestamp = DateTime.UtcNow;
	}

	/// <summary>
	/// Updates audited fields using user from given context as the modifier.
	/// </summary>
	/// <param name="entity">Entity to update audit fields on.</param>
	/// <param name="context">User context containing the modifier.</param>
	public static void UpdateModifiedBy(this IAuditableEntity entity, QuareRix.StalcraftClan.Security.IUserContext context)
		=> entity.UpdateModifiedBy(context?.CurrentUser);
}
