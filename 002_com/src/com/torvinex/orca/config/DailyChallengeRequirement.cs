/*
 * Groups a list of kart requirements under one id. DailyChallengeDifficultyTemplate refers to it
 * through requirement_id.
 */
namespace com.torvinex.orca.config {
using com.torvinex.orca.config;
using raksha;
using System;
using JsonFx.Json;

public partial class DailyChallengeRequirement : RakshaItem {
    public DailyChallengeRequirement() : base() {}
    public DailyChallengeRequirement(RakshaRoot root) : base(root) {}

    public String id = String.Empty;
    public DailyChallengeKartRequirement[] requirements = new DailyChallengeKartRequirement[0];

    protected override void ReadKey(int _key, ProtoInput _input) {
        switch (_key) {
        case 1: this.id = _input.ReadString(); break;
        // The array is read with ReadPackedObjects and written with WritePacked, so both sides
        // must use the packed form together. A null array writes nothing for key 2.
        case 2: this.requirements = (DailyChallengeKartRequirement[])_input.ReadPackedObjects(typeof(DailyChallengeKartRequirement)); break;
        default: _input.Skip(); break;
        }
    }

    public override void Write(ProtoOutput _output) {
        _output.Write(1, this.id);
        if (this.requirements != null) _output.WritePacked(2, this.requirements);
    }
}
} // com.torvinex.orca.config
