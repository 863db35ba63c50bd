using System;
using System.Collections.Generic;
using com.torvinex.orca.config;
using com.torvinex.orca.model;

/// <summary>
/// The race simulation, ticked by its view. States run LoadingRace, PreRace (until
/// PreRaceIntroDone), PreRaceSync (while WaitBeforeCountDown), RaceCountdown (until
/// RaceCountdownDone), MidRace, then PhotoFinish as the player nears the line on the last lap,
/// PlayerFinished once the player is over it, and AllPlayersFinished once every kart is, or when the
/// finishing-up time runs out. The flags default to done, so a world without a HUD or multiplayer
/// goes straight to the race. Karts are placed by finishing time, then by distance travelled.
/// </summary>
public class KartWorld
{
    /// <summary>
    /// Step used to catch up after the application was paused.
    /// </summary>
    private const float CatchUpStep = 1f / 30f;

    public event Action<KartWorldState, KartWorldState> OnStateChanged;
    public event Action OnRaceEnded;
    public event Action<WeaponEntity, KartEntity, bool> OnWeaponHit;

    public readonly WorldSetup Setup;
    public readonly SplineMap Spline;
    public readonly SARandom Random;

    public readonly WorldKarts Karts = new WorldKarts();
    public readonly WorldTrackEntities TrackEntities = new WorldTrackEntities();
    public readonly WorldWeapons Weapons = new WorldWeapons();

    public WorldFactory Factory { get; internal set; }
    public RaceDirector Director { get; private set; }
    public KartWorldState State { get; private set; }

    /// <summary>
    /// Seconds of racing so far.
    /// </summary>
    public float TimePassed;

    /// <summary>
    /// Server time when the current tick began: Setup.ServerTimeMsGetter, or the race time.
    /// </summary>
    public long ServerTimeMsAtTick { get; private set; }

    public bool Paused;
    public bool PreRaceIntroDone = true;
    public bool WaitBeforeCountDown;
    public bool RaceCountdownDone = true;

    public bool HasRaceEnded { get; private set; }

    private readonly List<KartWorldComponent> components = new List<KartWorldComponent>();
    private float lastDeltaTime;
    private bool finishingUp;
    private float finishingUpTimeLeft;

    public KartWorld(WorldSetup setup, SplineMap spline)
    {
        Setup = setup;
        Spline = spline;
        State = KartWorldState.LoadingRace;

        // Seeded from the race id, so every device in the race draws the same numbers.
        var seed = new List<int>();
        foreach (char c in setup.RaceId)
        {
            seed.Add(c);
        }
        Random = new SARandom(seed.ToArray());

        Add(Karts);
        Add(TrackEntities);
        Add(Weapons);
    }

    public void Add(KartWorldComponent component)
    {
        component.World = this;
        components.Add(component);
    }

    public void AddRaceDirector(RaceDirector director)
    {
        Director = director;
        director.World = this;
    }

    public void SetState(KartWorldState state)
    {
        KartWorldState old = State;
        State = state;
        if (OnStateChanged != null)
        {
            OnStateChanged(old, state);
        }
    }

    public void Tick(float deltaTime)
    {
        if (Paused)
        {
            return;
        }

        lastDeltaTime = deltaTime;
        ServerTimeMsAtTick = Setup.ServerTimeMsGetter != null ? Setup.ServerTimeMsGetter() : (long)(TimePassed * 1000);

        switch (State)
        {
            case KartWorldState.LoadingRace:
                SetState(KartWorldState.PreRace);
                break;
            case KartWorldState.PreRace:
                Karts.TickPreRace(deltaTime);
                if (PreRaceIntroDone)
                {
                    SetState(KartWorldState.PreRaceSync);
                }
                break;
            case KartWorldState.PreRaceSync:
                Karts.TickPreRace(deltaTime);
                if (!WaitBeforeCountDown)
                {
                    SetState(KartWorldState.RaceCountdown);
                }
                break;
            case KartWorldState.RaceCountdown:
                Karts.TickPreRace(deltaTime);
                if (RaceCountdownDone)
                {
                    SetState(KartWorldState.MidRace);
                }
                break;
            case KartWorldState.PlayerQuit:
                break;
            default:
                TickRace(deltaTime);
                break;
        }

        if (Director != null)
        {
            Director.Tick(deltaTime);
        }
    }

    private void TickRace(float deltaTime)
    {
        TimePassed += deltaTime;
        foreach (KartWorldComponent component in components.ToArray())
        {
            component.Tick(deltaTime);
        }
        UpdatePositions();
        UpdateRaceState(deltaTime);
    }

    /// <summary>
    /// Finished karts first by total time, then the rest by distance travelled.
    /// </summary>
    private void UpdatePositions()
    {
        var order = new List<KartEntity>(Karts.Karts);
        order.Sort((a, b) =>
        {
            if (a.HasFinishedRace() != b.HasFinishedRace())
            {
                return a.HasFinishedRace() ? -1 : 1;
            }
            return a.HasFinishedRace() ? a.GetTotalTime().CompareTo(b.GetTotalTime()) : b.GetTotalTravelled().CompareTo(a.GetTotalTravelled());
        });

        for (int i = 0; i < order.Count; i++)
        {
            KartEntity kart = order[i];
            kart.SetRacePosition(i + 1);
            kart.SetDistanceFromLeader(order[0].GetTotalTravelled() - kart.GetTotalTravelled());
            kart.SetDistanceFromCarInFront(i > 0 ? order[i - 1].GetTotalTravelled() - kart.GetTotalTravelled() : 0f);
        }
    }

    private void UpdateRaceState(float deltaTime)
    {
        KartEntity player = GetPlayerKart();
        if (State != KartWorldState.AllPlayersFinished && Karts.Karts.TrueForAll(k => k.HasFinishedRace()))
        {
            SetState(KartWorldState.AllPlayersFinished);
        }
        else if (player != null && player.HasFinishedRace() && (State == KartWorldState.MidRace || State == KartWorldState.PhotoFinish))
        {
            SetState(KartWorldState.PlayerFinished);
            StartRaceFinishingUp(false);
        }
        else if (player != null && State == KartWorldState.MidRace && player.IsOnLastLap() && player.IsNearEndOfLap())
        {
            SetState(KartWorldState.PhotoFinish);
        }

        if (finishingUp && finishingUpTimeLeft > 0f)
        {
            finishingUpTimeLeft -= deltaTime;
            if (finishingUpTimeLeft <= 0f && State == KartWorldState.PlayerFinished)
            {
                SetState(KartWorldState.AllPlayersFinished);
            }
        }
    }

    /// <summary>
    /// Gives the karts still racing the finishing-up time (none when immediately) before the race
    /// counts as over for everyone.
    /// </summary>
    public void StartRaceFinishingUp(bool immediately)
    {
        finishingUp = true;
        finishingUpTimeLeft = immediately ? 0f : Config.Shared.Settings.Multiplayer.raceFinishingUpTimeMsecs * 0.001f;
    }

    public bool IsRaceFinishingWaitState()
    {
        return finishingUp && finishingUpTimeLeft > 0f && State == KartWorldState.PlayerFinished;
    }

    public TimeSpan GetRaceFinishingTimeLeft()
    {
        return TimeSpan.FromSeconds(Math.Max(0f, finishingUpTimeLeft));
    }

    public void EndRace()
    {
        if (HasRaceEnded)
        {
            return;
        }
        HasRaceEnded = true;
        if (OnRaceEnded != null)
        {
            OnRaceEnded();
        }
    }

    /// <summary>
    /// Karts steer and throttle only while the race is on.
    /// </summary>
    public bool AcceptingInputs()
    {
        return State == KartWorldState.MidRace || State == KartWorldState.PhotoFinish || State == KartWorldState.PlayerFinished;
    }

    public KartEntity GetPlayerKart()
    {
        return Karts.Karts.Find(k => k.Owner != null && k.Owner.Type == CompetitorType.localPlayer);
    }

    /// <summary>
    /// Server time of the karts' state: the start of this tick plus the time it simulated.
    /// </summary>
    public long GetServerTimeMsAtTickWithOffset()
    {
        return ServerTimeMsAtTick + (long)(lastDeltaTime * 1000);
    }

    /// <summary>
    /// Runs the time spent away in steps, so the race carries on from where it would be.
    /// </summary>
    public void HandleReturnFromPause(float seconds)
    {
        while (seconds > 0f)
        {
            float step = Math.Min(CatchUpStep, seconds);
            Tick(step);
            seconds -= step;
        }
    }

    /// <summary>
    /// Each of the weapon's sub-weapons (or the weapon itself) is fired numSpawnedPerTarget times at
    /// the target kart (none for weapons that need none), each with its own random lateral spread.
    /// </summary>
    public void SpawnWeapons(WeaponTarget source, WeaponTemplate template, KartEntity targetKart, long timeFiredMs, TrackEntitySurfaceType surface)
    {
        if (template == null)
        {
            return;
        }
        WeaponTarget target = targetKart != null ? new WeaponTarget(targetKart) : null;
        WeaponTemplate[] weapons = template.subWeapons != null && template.subWeapons.Length > 0 ? template.subWeapons : new[] { template };
        foreach (WeaponTemplate weapon in weapons)
        {
            for (int i = 0; i < Math.Max(1, weapon.numSpawnedPerTarget); i++)
            {
                SpawnWeapon(source, weapon, target, timeFiredMs, surface, Random.Range(-1f, 1f));
            }
        }
    }

    public void SpawnWeapon(WeaponTarget source, WeaponTemplate template, WeaponTarget target, long timeFiredMs, TrackEntitySurfaceType surface, float lateralOffset)
    {
        Weapons.SpawnWeapon(source, template, target, timeFiredMs, surface, lateralOffset);
    }

    /// <summary>
    /// Applies the weapon to the kart hit (none for a miss), gives its owner the caster buffs for a
    /// hit or a shielded hit, and raises OnWeaponHit.
    /// </summary>
    public void DoWeaponHit(WeaponEntity weapon, KartEntity kart)
    {
        bool shielded = false;
        if (kart != null)
        {
            shielded = kart.HitByWeapon(weapon.weaponTemplate);
            KartEntity owner = weapon.GetOwner();
            BuffTemplate[] casterBuffs = shielded ? weapon.weaponTemplate.casterBuffsOnShielded : weapon.weaponTemplate.casterBuffsOnHit;
            if (owner != null && casterBuffs != null)
            {
                foreach (BuffTemplate buff in casterBuffs)
                {
                    owner.Buffs.ApplyBuff(buff);
                }
            }
        }

        if (OnWeaponHit != null)
        {
            OnWeaponHit(weapon, kart, shielded);
        }
    }
}
