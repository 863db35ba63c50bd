/*
 * Stores a list of integer retry costs under an id, read and written as keys 1 and 2.
 * DailyChallengeDifficultyTemplate points at it through retryCosts_id.
 */
namespace com.torvinex.orca.config {
using com.torvinex.orca.config;
using raksha;
using System;
using JsonFx.Json;

public partial class DailyChallengeRetryCost : RakshaItem {
    public DailyChallengeRetryCost() : base() {}
    public DailyChallengeRetryCost(RakshaRoot root) : base(root) {}

    public String id = String.Empty;
    public int[] cost = new int[0];

    protected override void ReadKey(int _key, ProtoInput _input) {
        switch (_key) {
        case 1: this.id = _input.ReadString(); break;
        case 2: this.cost = _input.ReadInts(); break;
        default: _input.Skip(); break;
        }
    }

    public override void Write(ProtoOutput _output) {
        _output.Write(1, this.id);
        // Write is called for the cost array with no null or length check, and the read side fills
        // it through ReadInts.
        _output.Write(2, this.cost);
    }
}
} // com.torvinex.orca.config
