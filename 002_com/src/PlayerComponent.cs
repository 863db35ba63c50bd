/*
 * Base for the parts of a player profile: SetParent links back to the owning profile, and the TO
 * hooks do nothing unless overridden.
 */
using com.torvinex.orca.model;

public abstract class PlayerComponent : IPlayerComponent {
    public PlayerProfile Profile { get; private set; }
    public UserProfile User { get { return Profile as UserProfile; } }
    public bool IsDirty { get; set; }

    public virtual void SetParent(PlayerProfile profile) {
        Profile = profile;
    }

    public virtual void PopulateToTO(UserProfileTO dataTo) {
    }

    public virtual void PopulateFromTO(UserProfileTO dataTo) {
    }
}
