using System.Collections.Generic;

namespace Jaltelix.Model
{
	/// <summary>
	/// Supplies profiles that are synced into the repository at startup.
	/// </summary>
	public interface IProfileSetup
	{
		IEnumerable<Profile> GetProfiles();
	}
}
