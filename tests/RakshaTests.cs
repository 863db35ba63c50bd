/*
 * Round-trips the generated transfer objects through the protobuf-style writer and readers.
 * ToBytes serialises an object, and ProtoInput.FromBytes or ProtoItem.FromBytes rebuilds it. The
 * tests check that strings, negative and 64-bit integers, unsigned arrays, doubles, and nested and
 * repeated messages come back unchanged and in order. A stream built by hand with extra field
 * numbers shows that fields the target type does not declare are skipped, and that the root passed
 * to FromBytes is attached to the result. A stream cut short must throw rather than yield a
 * partial object.
 */
using System.IO;
using com.torvinex.orca.config;
using com.torvinex.orca.model;
using raksha;
using Xunit;

public class RakshaTests
{
    [Fact]
    public void ProfileWrittenByProtoOutputReadsBackEqual()
    {
        var profile = new UserProfileTO {
            clide = "c-1", username = "Ann", playerLevel = 7, power = -5, debug = true,
            resources = new[] { new Resource { type = "soft", amount = 120 }, new Resource { type = "premium", amount = -3 } },
            karts = new UserKartDataTO {
                selectedKartId = 2, kartUpgradeStartTimeMsecs = 1234567890123L, ownedTints = new uint[] { 1, 300 },
                kartLevels = new[] { new KartLevels { kartId = 2, level = 3 }, new KartLevels { kartId = 9, level = 1 } }
            }
        };

        var read = ProtoInput.FromBytes<UserProfileTO>(profile.ToBytes());

        Assert.Equal(("c-1", "Ann", 7, -5, true), (read.clide, read.username, read.playerLevel, read.power, read.debug));
        // The negative amount and the 13-digit millisecond value check that sign and 64-bit range
        // survive encoding.
        Assert.Equal(new[] { ("soft", 120), ("premium", -3) }, System.Array.ConvertAll(read.resources, r => (r.type, r.amount)));
        Assert.Equal(1234567890123L, read.karts.kartUpgradeStartTimeMsecs);
        Assert.Equal(new uint[] { 1, 300 }, read.karts.ownedTints);
        Assert.Equal(new[] { (2u, 3), (9u, 1) }, System.Array.ConvertAll(read.karts.kartLevels, k => (k.kartId, k.level)));
    }

    [Fact]
    public void RepeatedMessagesAndDoublesReadBackInOrder()
    {
        var room = new RoomStatsTO { playersStats = new[] {
            new PlayerStatsTO { clide = "a", stats = new[] { new StatTO { id = 1, value = 0.1 }, new StatTO { id = 2, value = -2.5 } } },
            new PlayerStatsTO { clide = "b" } } };

        var read = ProtoItem.FromBytes<RoomStatsTO>(room.ToBytes());

        Assert.Equal(new[] { "a", "b" }, System.Array.ConvertAll(read.playersStats, p => p.clide));
        // The second player has no stats written, so it reads back with only its clide. This shows
        // an empty repeated field does not disturb the entries after it.
        Assert.Equal(new[] { 0.1, -2.5 }, System.Array.ConvertAll(read.playersStats[0].stats, s => s.value));
    }

    [Fact]
    public void UnknownFieldsOfEveryWireTypeAreSkippedAndTheRootIsHandedOn()
    {
        var output = new ProtoOutput();
        // Fields 9 to 12 are not declared on StringKeyStringValuePair. They cover the float, long,
        // double and nested-message encodings, and the reader must step over each one between the
        // two known fields 1 and 2.
        output.Write(9, 1.5f);
        output.Write(1, "key");
        output.Write(10, -7L);
        output.Write(11, 2.25);
        output.Write(12, new StringKeyStringValuePair { key = "nested", value = "x" });
        output.Write(2, "value");
        var root = new RakshaRoot();

        var pair = ProtoInput.FromBytes<StringKeyStringValuePair>(output.GetBytes(), root);

        Assert.Equal(("key", "value"), (pair.key, pair.value));
        // The root given to FromBytes is carried onto the object that is read, not copied.
        Assert.Same(root, pair.Root);
    }

    [Fact]
    public void TruncatedMessageThrows()
    {
        var bytes = new StringKeyStringValuePair { key = "abcdef" }.ToBytes();

        // The string has a declared length of 6, but cutting two bytes leaves only 4. The reader
        // therefore hits the end of the data mid-field and throws.
        Assert.Throws<EndOfStreamException>(() => ProtoInput.FromBytes<StringKeyStringValuePair>(bytes[..^2]));
    }
}
