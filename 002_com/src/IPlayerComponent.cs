using UnityEngine;

/**
 * Defines a component that stores user profile data associated with the player that controls it.
 */
public interface IPlayerComponent
{
	/** Sets the owner of this object */
	void SetParent( PlayerProfile profile );

	/// <summary>
	/// Set when profile data has changed and needs saving.
	/// </summary>
	bool IsDirty{ get; set; }

	void PopulateToTO( com.torvinex.orca.model.UserProfileTO dataTo );

	void PopulateFromTO( com.torvinex.orca.model.UserProfileTO dataTo );
}
