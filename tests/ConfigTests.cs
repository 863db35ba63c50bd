/*
 * Checks that the shipped config loads with its start templates, UI settings and texts, and that
 * lookup by id on a GameConfig follows a table replaced after the first lookup.
 */
using com.torvinex.orca.config;
using raksha;
using Xunit;

public class ConfigTests
{
    [Fact]
    public void ShippedConfigLoadsAndStartTemplatesAreFoundById()
    {
        var config = Config.Shared;

        Assert.Equal("driver_ann", config.GetCharacterDatabaseById("driver_ann").id);
        Assert.Equal("track_harbour", config.GetArenaDatabaseById("arena_1").tracks_id[0]);
        Assert.Equal(new uint[] { 1 }, System.Array.ConvertAll(config.Settings.InitialSetup.karts, k => k.id));
        // Same, not Equal: the initial setup must refer to the very kart object held in the kart
        // database.
        Assert.Same(config.GetKartDatabaseById(1), config.Settings.InitialSetup.karts[0]);
        Assert.NotSame(config, Config.SharedBaked);
        Assert.Equal(config.KartDatabase.Length, Config.SharedBaked.KartDatabase.Length);
        Assert.Equal("Starter", Lang.Tran("kart_starter"));
        Assert.Equal("ui/GenericDialog", config.Settings.UI.genericDialog.name);
        Assert.Equal("driver_ann", config.Settings.UI.appQuitDialog.character_id);
    }

    [Fact]
    public void LookupByIdFindsKnownIdsAndFollowsAReplacedTable()
    {
        var config = new GameConfig { ArenaDatabase = new[] { new ArenaTemplate { id = "a" } } };

        Assert.NotNull(config.GetArenaDatabaseById("a"));
        Assert.Null(config.GetArenaDatabaseById("b"));
        Assert.Null(config.GetArenaDatabaseById(null));

        // Replacing the array after lookups have run must change what they find, and a null or
        // unknown id gives null.
        config.ArenaDatabase = new[] { new ArenaTemplate { id = "b" } };

        Assert.Null(config.GetArenaDatabaseById("a"));
        Assert.Equal("b", config.GetArenaDatabaseById("b").id);
    }
}
