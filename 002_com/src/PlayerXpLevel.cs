using System;
using com.torvinex.orca.model;
using com.torvinex.orca.config;
using com.torvinex.rpc;

/// <summary>
/// Wraps up a PlayerTO and manages all of it's complex upgrading, levelling and purchasing functions.
/// Does not hold any runtime information about the session and is thus expected
/// to hold no stateful references for any UnityObjects.
/// </summary>
public class PlayerXpLevel : PlayerComponent
{
	private int level = 1;
	private PlayerLevel currentLevel = null;
	private PlayerLevel nextLevel = null;
	public event Action LevelChanged;

	public override void PopulateFromTO( UserProfileTO to )
	{
		base.PopulateFromTO( to );
		// A stored level of zero or less is treated as level 1.
		level = to.playerLevel <= 0 ? 1 : to.playerLevel;
		foreach( PlayerLevel l in Config.Shared.PlayerLevels )
		{
			if( l.level == level )
			{
				currentLevel = l;
				nextLevel = GetNextPlayerLevel( l );
				break;
			}
		}
		if ( currentLevel == null )
		{
			Logger.Error( ErrorCodes.XpLevel, "Unable to find PlayerLevel for level '" + level + "' in the config." );
		}
	}

	public override void PopulateToTO( UserProfileTO to )
	{
		base.PopulateToTO( to );
		to.playerLevel = level;
	}

	/// <summary>
	/// Looks up the level by number, not position, so the config list order does not matter.
	/// Returns null at the top level.
	/// </summary>
	public static PlayerLevel GetNextPlayerLevel( PlayerLevel currentLevel )
	{
		if ( currentLevel == null )
			return null;
		int nextLevelIndex = currentLevel.level + 1;
		foreach (PlayerLevel playerLevel in Config.Shared.PlayerLevels) {
			if( playerLevel.level == nextLevelIndex ) {
				return playerLevel;
			}
		}
		return null;
	}

	/// <summary>
	/// Determines if this player has enough XP to level up.
	/// </summary>
	public bool CheckIfReadyToLevelUp()
	{
		// Sometimes the next level component fails to be setup properly.
		if ( nextLevel == null )
			nextLevel = GetNextPlayerLevel( currentLevel );
			
		if ( nextLevel != null && nextLevel.level > level )
		{
			if( Profile.Resources.GetXp() >= nextLevel.xpRequired )
			{ 
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Queues the player levelup command on the game service.
	/// This eventually calls into DoLevelUp.
	/// </summary>
	public void QueueLevelUp()
	{
		Session.Instance.Comms.GameService.Queue( new PlayerLevelUpCommand( Profile, nextLevel ) );
	}

	/// <summary>
	/// XP is capped at the next level's requirement, so the value stays at or below 1. For example,
	/// 150 XP toward 100 gives 1, and 50 toward 200 gives 0.25. At max level it returns 1.
	/// </summary>
	public float GetXpAsProportionOfNextLevel()
	{
		// Sometimes the component fails to be setup properly.
		if ( nextLevel == null )
			nextLevel = GetNextPlayerLevel( currentLevel );

		if( nextLevel != null )
		{
			int xp = Profile.Resources.GetXp();
			int maxXP = nextLevel.xpRequired;
			if ( xp > maxXP )
				xp = maxXP;
				
			float proprtion = xp / (float) maxXP;
			if (proprtion < 0)
				Logger.Error( 12, "Getting XP as proportion but it's less than 0.", xp, maxXP, proprtion );
			return proprtion;
		} 
		else 
		{
			return 1;
		}
	}


	public int CalculateMaxLevel()
	{
		int maxLevel = -1;

		foreach( PlayerLevel l in Config.Shared.PlayerLevels )
		{
			if( l.level > maxLevel )
				maxLevel = l.level;
		}
		return maxLevel;
	}

	/// <summary>
	/// Performs a level-up on this player based on the passed in template.
	/// </summary>
	public void DoLevelUp( PlayerLevel newLevel )
	{
		if( newLevel == null ) 
		{
			Logger.ErrorCh( "config", 14, "Trying to level up without a newLevel. Aborting." );
			return;
		}

		if ( currentLevel.level + 1 == newLevel.level )
		{
			currentLevel = newLevel;
			Profile.Resources.SpendXp( nextLevel.xpRequired );
			Profile.Resources.AddSoft( nextLevel.softReward );
			Profile.Resources.AddPremium( nextLevel.premiumReward );
			Profile.Inventory.AddNewGachaBoxes( nextLevel.gachaBoxReward );
			nextLevel = GetNextPlayerLevel( newLevel );
			level = newLevel.level;
			IsDirty = true;

			NotifyPlayerLevelChange();
		}
		else
			Logger.ErrorCh( "config", 14, "Trying to level up to level: " + newLevel.level + ", when you are level: " + currentLevel.level + ". Aborting." );
	}

	private void NotifyPlayerLevelChange()
	{
		if ( LevelChanged != null )
		{ 
			LevelChanged();
		}
	}

	public int GetLevel()
	{
		return level;
	}

	/// <summary>
	/// With cumulative on, the requirements of all levels up to the current one are summed first.
	/// For example, at level 2 with requirements 0, 100 and 250 and 40 XP held, current is 140 and
	/// next is 350. nextXP stays -1 at max level.
	/// </summary>
	public void GetCurrentAndNextXP( out int currentXP, out int nextXP, bool cumulative )
	{
		currentXP = 0;
		nextXP = -1;

		// for cumulative purposes, we need to add up all of the xp.
		if( cumulative ) {
			foreach( PlayerLevel l in Config.Shared.PlayerLevels )
			{
				if( l.level <= this.level ) {
					currentXP += l.xpRequired;
				}
			}
		}

		if( this.nextLevel != null ) {
			nextXP = currentXP + nextLevel.xpRequired;
		}
		currentXP += Profile.Resources.GetXp();
	}

}
