/*
 * Tracks which characters the player owns and which one is selected, storing both as ids resolved
 * through the shared config. Loading restores saved ids, falls back to the initial setup
 * characters when nothing is owned, and with the MapMeta feature drops characters that a map node
 * at or beyond the current one still awards. Selection, cycling, unlocks and reward grants go
 * through SelectCharacter, which sets IsDirty, and UnlockCharacter, which raises
 * CharacterUnlocked.
 */
using UnityEngine;
using System;
using com.torvinex.orca.config;
using System.Collections.Generic;
using com.torvinex.orca.model;

public class PlayerCharacters : PlayerComponent
{
    private string selectedCharacterId;
    public event Action CharacterUnlocked;

    private List<string> ownedCharacters = new List<string>();

    public CharacterTemplate GetSelectedCharacter()
    {
        CharacterTemplate character = Config.Shared.GetCharacterDatabaseById(selectedCharacterId);

        // char not found  or char not set, load first default character ( treated as fallback )
        if (character == null)
        {
            character = Config.Shared.Settings.InitialSetup.characters[0];
            selectedCharacterId = character.id;
        }

        return character;
    }

    public void SelectCharacter(string character)
    {
        // A null argument keeps the current selection but still marks the component dirty.
        if (character != null)
        {
            selectedCharacterId = character;
        }
        this.IsDirty = true;
    }

    public void SelectCharacter(CharacterTemplate character)
    {
        if (character != null)
        {
            selectedCharacterId = character.id;
        }
        this.IsDirty = true;
    }

    // populates fields from TO
    public override void PopulateFromTO(UserProfileTO dataTo)
    {
        if (dataTo.characters != null)
        {
            selectedCharacterId = dataTo.characters.selectedCharacterId;
            // Each load replaces the owned list with a fresh copy of the saved ids.
            ownedCharacters = new List<string>();
            foreach (string item in dataTo.characters.ownedCharacters)
            {

                ownedCharacters.Add(item);
            }
        }

        // This is also reached when the TO had no character block, because the field then still
        // holds its empty initial list.
        if (ownedCharacters == null || ownedCharacters.Count == 0)
        {
            // fill in default character, for fresh new saves
            ownedCharacters = new List<string>();
            foreach (CharacterTemplate character in Config.Shared.Settings.InitialSetup.characters)
            {
                ownedCharacters.Add(character.id);
            }
        }

        // when having preloaded data in client ( fresh installment ), suppress characters that should be unlocked by arenas
        if (ownedCharacters != null && FeatureFlags.IsFeatureEnabled(FeatureFlags.FeatureType.MapMeta))
        {
            // Ids are collected first and removed after the loop, because removing from
            // ownedCharacters while enumerating it would break the enumeration. A character
            // offered by two qualifying map nodes is collected twice and removed twice.
            List<string> charToRemove = new List<string>();
            foreach (string id in ownedCharacters)
            {
                foreach (CharacterTemplate charTemplate in Config.Shared.Settings.InitialSetup.characters)
                {
                    // find char data
                    if (charTemplate.id.Equals(id))
                    {
                        // check every arena  if char unlock is here
                        foreach (MapNodeTemplate arena in Config.Shared.MapNodes)
                        {
                            if (arena.bonusReward != null && arena.bonusReward.character != null)
                            {
                                if (arena.bonusReward.character == charTemplate && arena.id >= Profile.MapProgress.GetCurrentNodeId())
                                {
                                    // if char unlock available in this arena, remove character
                                    charToRemove.Add(charTemplate.id);
                                }
                            }
                        }
                    }
                }
            }

            foreach (string removeId in charToRemove)
            {
                ownedCharacters.Remove(removeId);
            }

        }

    }

    // populates fields to TO
    public override void PopulateToTO(UserProfileTO dataTo)
    {
        dataTo.characters = new UserCharacterDataTO();
        dataTo.characters.selectedCharacterId = this.selectedCharacterId;
        // ToArray hands the TO a separate array, so later changes to the list do not alter the
        // saved data.
        dataTo.characters.ownedCharacters = this.ownedCharacters.ToArray();
    }

    private int GetSelectedCharacterIndex()
    {
        // A selected id that is not owned counts as index 0, so SelectNext from it moves to the
        // second owned character.
        int index = this.ownedCharacters.IndexOf(selectedCharacterId);
        if (index == -1)
        {
            index = 0;
        }
        return index;
    }

    public void SelectNext()
    {
        int index = GetSelectedCharacterIndex();
        index++;
        // With owned ids a, b and c and c selected, index 2 becomes 3 and wraps to 0, selecting a.
        // SelectPrevious from a goes from -1 to 2, selecting c.
        if (index >= this.ownedCharacters.Count)
        {
            index = 0;
        }
        this.SelectCharacter(this.ownedCharacters[index]);
    }

    public void SelectPrevious()
    {
        int index = GetSelectedCharacterIndex();
        index--;
        if (index < 0)
        {
            index = this.ownedCharacters.Count - 1;
        }
        this.SelectCharacter(this.ownedCharacters[index]);
    }

    public void UnlockCharacter(string characterId)
    {
        if (this.ownedCharacters == null)
        {
            this.ownedCharacters = new List<string>();
        }

        // Ids absent from the character database are logged and ignored, and an id already owned
        // neither duplicates nor raises CharacterUnlocked.
        CharacterTemplate t = Config.Shared.GetCharacterDatabaseById(characterId);

        if (t == null)
        {
            Logger.ErrorCh("config", "No character exists with id " + characterId);
            return;
        }


        if (!this.ownedCharacters.Contains(characterId))
        {
            this.ownedCharacters.Add(characterId);
            if (this.CharacterUnlocked != null)
            {
                this.CharacterUnlocked();
            }
        }
    }

    public bool DoesOwnCharacter(CharacterTemplate charTemplate)
    {
        if (charTemplate != null)
        {
            foreach (string id in this.ownedCharacters)
            {
                if (id.Equals(charTemplate.id))
                {
                    return true;
                }
            }
        }
        return false;
    }

    public void AddRewardCharacter(CharacterTemplate character)
    {
        if (character != null)
        {
            // The reward character is unlocked first and then selected, which also marks the
            // component dirty.
            this.UnlockCharacter(character.id);
            this.SelectCharacter(character);
        }
    }
}
