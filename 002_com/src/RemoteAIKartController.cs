/*
 * Runs one kart with either an AI controller or a remote-player controller, both set up on the
 * same kart and syncer. When there is no multiplayer session, or this client is master, the AI
 * drives; otherwise the kart follows remote syncs. The choice is made again on every ApplyToKart
 * call. During the countdown, the kart gets simulated pre-race input instead.
 */
using com.torvinex.orca.config;

public class RemoteAIKartController : KartController
{
	public enum ControlType
	{
		AI,
		Remote,
	}

	public AiPlayerKartController ai;
	private RemotePlayerKartController remote;

	private ControlType controlType;

	private SimulatedPreRaceControl preRaceSim;

	public RemoteAIKartController()
	{
	}

	public ControlType CurrentControlType
	{
		get
		{
			return controlType;
		}
	}

	public void Init(KartWorld world, KartEntity kart, IKartSyncable syncer)
	{
		base.Init(world, kart);

		ai = new AiPlayerKartController();
		ai.Init(world, kart, syncer);

		remote = new RemotePlayerKartController();
		remote.Init(world, kart, syncer);

		preRaceSim = new SimulatedPreRaceControl(world);

		SetBasedOnMasterClient();
	}

	private void SetBasedOnMasterClient()
	{
		// A null multiplayer setup means a local race, which counts as master, so the AI runs
		// here.
		if (world.Setup.multiplayer == null || world.Setup.multiplayer.IsMasterClient)
		{
			SetToAI();
		}
		else
		{
			SetToRemote();
		}
	}

	private void SetToAI()
	{
		controlType = ControlType.AI;
	}

	private void SetToRemote()
	{
		controlType = ControlType.Remote;
	}

	public override void ApplyPreRaceKart(KartEntity kart, float deltaTime)
	{
		base.ApplyPreRaceKart(kart, deltaTime);
		if (world.State == KartWorldState.RaceCountdown)
		{
			preRaceSim.Update(deltaTime);
			kart.UpdatePreRaceHandling(preRaceSim.GetThrottle(), preRaceSim.GetSteer(), deltaTime);
		}
	}

	public override void ApplyToKart(KartEntity kart, float deltaTime)
	{
		base.ApplyToKart(kart, deltaTime);

		// Checked on every tick, not only in Init, so a change of master client mid-race moves
		// this kart between AI and remote input.
		SetBasedOnMasterClient();

		switch (controlType)
		{
			case ControlType.AI:
				ai.ApplyToKart(kart, deltaTime);
				break;
			case ControlType.Remote:
				remote.ApplyToKart(kart, deltaTime);
				break;
			default:
				Logger.ErrorCh(LogChannels.World, "Unsupported control type in RemoteAIKartController");
				break;
		}
	}

	public override void DrawDebug(KartEntity kart)
	{
		base.DrawDebug(kart);

		if (controlType == ControlType.AI)
		{
			ai.DrawDebug(kart);
		}
	}
}
