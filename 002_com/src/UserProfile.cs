/*
 * Local user's profile on top of PlayerProfile: it converts to and from a UserProfileTO by letting
 * every component add or read its part, and persists that object to a file under the persistent
 * data path through ProtoInput and ProtoOutput. Load either reads the file, replacing a version-0
 * profile with a default, or creates and saves a default profile when none exists. Save writes the
 * current state and clears every component's dirty flag. Static helpers check and change the
 * player name against the configured rules.
 */
using System;
using System.Collections.Generic;
using System.IO;
using com.torvinex.orca.config;
using com.torvinex.orca.model;
using com.torvinex.rpc;
using raksha;

public class UserProfile : PlayerProfile, ISessionManaged
{
    /// <summary>
    /// Null when no session exists.
    /// </summary>
    public static UserProfile Current { get { return Session.Exists ? Session.Instance.Profile : null; } }

    #region save

    /// <summary>
    /// Evaluated once, when the class is first used.
    /// </summary>
    public static string OfflineFile = UnityEngine.Application.persistentDataPath + "/data.to";

    public bool IsDirty
    {
        // Dirty if any component is; setting the flag applies it to all components.
        get { return components.Exists(component => component.IsDirty); }
        set { components.ForEach(component => component.IsDirty = value); }
    }

    #endregion save

    #region lifecycle

    public void Update()
    {
    }

    public void Dispose()
    {
    }

    #endregion lifecycle

    #region representation

    public UserProfileTO PopulateToTO()
    {
        var dataTo = new UserProfileTO
        {
            username = Name,
            clide = Clide,
            modelVersion = ModelVersion,
            power = Power,
        };

        foreach (var component in components)
        {
            component.PopulateToTO(dataTo);
        }

        return dataTo;
    }

    public void PopulateFromTO(UserProfileTO profileTO)
    {
        Clide = profileTO.clide;
        // Goes through the Name setter, so a changed name resets NameId and raises NameChanged.
        Name = profileTO.username;
        ModelVersion = profileTO.modelVersion;
        Power = profileTO.power;
        foreach (var component in components)
        {
            component.PopulateFromTO(profileTO);
        }
    }

    #endregion representation

    #region persistency

    public static bool HasOffline
    {
        get { return File.Exists(OfflineFile); }
    }

    public void Load()
    {
        // Stored profiles older than this are thrown away, not migrated; as a uint, only version 0
        // qualifies.
        const uint modelVersion = 1;

        if (File.Exists(OfflineFile))
        {
            var stream = new FileStream(OfflineFile, FileMode.Open);

            UserProfileTO load = ProtoInput.FromStream<UserProfileTO>(stream);
            bool save = false;
            if (load.modelVersion < modelVersion)
            {
                save = true;
                Logger.WarnCh("config", "Offline profile is old. - gonna build you a blank one..", load.modelVersion);
                load = new UserProfileTO
                {
                    clide = "mocked",
                    karts = new UserKartDataTO
                    {
                        selectedKartId = Config.Shared.Settings.InitialSetup.karts[0].id,
                        kartLevels = new KartLevels[]
                        {
                            new KartLevels
                            {
                                kartId = Config.Shared.Settings.InitialSetup.karts[0].id,
                                level = 1,
                            }
                        },
                    },
                    characters = new UserCharacterDataTO
                    {
                        selectedCharacterId = Config.Shared.Settings.InitialSetup.characters[0].id,
                        ownedCharacters = Config.Shared.Settings.InitialSetup.characters_id,
                    },
                    modelVersion = modelVersion,

                };
            }

            PopulateFromTO(load);

            // Closed before Save, which recreates the same file and would clash with the
            // still-open handle.
            stream.Close();

            if (save)
            {
                Save();
            }
        }
        else
        {
            // A fresh default uses the first initial-setup kart at level 1 and the first
            // character, with a client id of "mocked" plus the current millisecond (0 to 999),
            // e.g. "mocked42", and is saved straight away.
            var load = new UserProfileTO
            {
                clide = "mocked" + DateTime.Now.Millisecond,
                karts = new UserKartDataTO
                {
                    selectedKartId = Config.Shared.Settings.InitialSetup.karts[0].id,
                    kartLevels = new KartLevels[]
                    {
                        new KartLevels
                        {
                            kartId = Config.Shared.Settings.InitialSetup.karts[0].id,
                            level = 1,
                        }
                    },
                },
                characters = new UserCharacterDataTO
                {
                    selectedCharacterId = Config.Shared.Settings.InitialSetup.characters[0].id,
                    ownedCharacters = Config.Shared.Settings.InitialSetup.characters_id,
                },
                modelVersion = modelVersion,
            };

            PopulateFromTO(load);
            Save();
        }
    }

    public void Save()
    {
        UserProfileTO save = PopulateToTO();

        // FileMode.Create overwrites any existing file.
        var stream = new FileStream(OfflineFile, FileMode.Create);

        ProtoOutput.ToStream(save, stream, 128);

        stream.Close();

        // Cleared only after the file is written and closed.
        IsDirty = false;
        Logger.DebugCh("comms", "Persisted Profile");
    }

    public static void Clean()
    {
        if (File.Exists(OfflineFile))
        {
            File.Delete(OfflineFile);
        }
    }

    #endregion persistency

    public static bool IsValidateName(string name)
    {

        if (string.IsNullOrEmpty(name))
        {
            return false;
        }

        int nameLength = name.Length;

        // Length limits are inclusive: with a minimum of 3, "Abc" passes and "Ab" fails.
        if (nameLength < Config.Shared.Settings.InitialSetup.minPlayerNameLength)
        {
            return false;
        }
        if (nameLength > Config.Shared.Settings.InitialSetup.maxPlayerNameLength)
        {
            return false;
        }

        for (int index = 0; index < nameLength; index++)
        {

            char currentChar = name[index];

            // Only whitespace is restricted: none at the start and no two in a row, so "Al Bo"
            // passes, " Al" and "Al  Bo" fail, and a single trailing space is allowed.
            if (Char.IsWhiteSpace(currentChar) == true)
            {
                // can't start with space,
                if (index == 0)
                {
                    return false;
                }

                // space can't be followed by another space
                if (Char.IsWhiteSpace(name[index - 1]) == true)
                {
                    return false;
                }
            }
        }

        return true;
    }

    public static bool DoChangeName(Session session, string name, bool saveNow)
    {
        var userProfile = session.Profile;

        // An invalid name leaves the profile untouched and returns false; a valid one returns true
        // whether or not it is saved.
        if (IsValidateName(name))
        {
            userProfile.Name = name;

            if (saveNow == true)
            {
                // Saves locally first, then queues the name change to the game service.
                userProfile.Save();
                session.Comms.GameService.Queue(new SaveNameCommand(userProfile));
            }
            return true;
        }

        return false;
    }


    /// <summary>
    /// Passes each field of the template to the matching component, with no checks here.
    /// </summary>
    public void AddReward(GenericRewardTemplate reward)
    {
        Resources.AddSoft(reward.soft);
        Resources.AddXp(reward.xp);
        Resources.AddPremium(reward.premium);
        Resources.AddHonor(reward.honor);
        Inventory.AddNewGachaBoxes(reward.gachaBox);
        KartLevels.AddRewardKart(reward.kart);
        Characters.AddRewardCharacter(reward.character);
    }
}
