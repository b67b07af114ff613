namespace WebCore.Data.Model
{
	/// <summary>
	/// Id is a string that stays null until the item is saved.
	/// </summary>
	public interface IHasIdentity
	{
		/// <summary>
		/// The unique identifier of the object in the database.
		/// Can be nullable if the item is new.
		/// </summary>
		string Id { get; set; }
	}
}
