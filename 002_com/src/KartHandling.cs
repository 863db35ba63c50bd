using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System.Text;
using com.torvinex.orca.config;

public class KartHandling
{	

	//flags
	private KartEntity kart;
	private TrackRunner kartRunner;

	//template(s)
	protected HandlingTemplate template;
	
	//active variables
	private Vector3 currentForward = new Vector3();
	private float currentThrottle;
	private float lateralPos;
	private float heightOffset;
	private float currentSteerInput;
	private bool drifting;
	private float driftTime;
	private float driftCancelTime;
	private float driftBoostTime;
	private float driftBoostAmount;
	private float driftBoostAdd;
	private bool isOffroading;
	private DriftBoostTemplate lastBoost;

	//cached curves
	private AnimationCurve accelCurve;
	private AnimationCurve decelCurve;
	private AnimationCurve steerCentreCurve;
	private AnimationCurve steerEdgeCurve;
	private AnimationCurve cntrSteerCentreCurve;
	private AnimationCurve cntrSteerEdgeCurve;
	private AnimationCurve cntrSteerOfftrackEdgeCurve;
	private AnimationCurve steerStrengthCurve;
	private AnimationCurve driftSteerStrengthCurve;
	private AnimationCurve steeringWheelCurve;
	private AnimationCurve driftSteeringWheelCurve;
	private AnimationCurve rubberBandCurve;
	private AnimationCurve addRubberBand;
	private AnimationCurve rubberBandCurveAhead;
	private AnimationCurve addRubberBandAhead;
	private AnimationCurve angleAssistCurve;
	private AnimationCurve angleCntrAssistCurve;
	private AnimationCurve speedLossByTurnAngleCurve;
	private AnimationCurve overdriveDragCurve;
	private float viewAcceleration;
	private Vector3 lastAssist;
	private Vector3 lastLookAheadAssist;

	//surface type
	private PassiveBehaviourTemplate previousPassiveBehaviour;
	private PassiveBehaviourTemplate currentPassiveBehaviour;

	private readonly Dictionary<TrackEntitySurfaceType, PassiveBehaviourTemplate> aggregateBehaviourBySurface
		= new Dictionary<TrackEntitySurfaceType, PassiveBehaviourTemplate>();


	private List<DriftBoostTemplate> DriftBoosts;
	private KartUpgradePathTemplate upgradePath;
	private Dictionary<TrackEntitySurfaceType, string> passiveTextLookup;

	
	//jumping variables
	private float jumpingForceTime = -1;
	private float smallJumpDecel;
	private float smallJumpDecelValue;
	private bool heightBackToZero;
	

	//fall off variables
	private float fallOffReturnTime;
	private float respawnTimer;
	private float fallOffTimePassed;
	private short fallOffCurrentNodeId = -1;
	private float fallOffCurrentTotalTravelled = -1;

	//obstacle variables
	private Obstacle currentObstacle;
	private bool hasHitCurrentObstacle;

	//track type cache
	public TrackEntitySurfaceType currentSurfaceType;
	public TrackEntitySurfaceType lastSurfaceType;
	public float timeSinceLastSurface;
	private float kartHalfWidth;
	private float turnAngleSpeedLoss =1;

	//steer and throttle inputs
	private int steerAmount;
	private int throttleInput;
	

	private KartEntity attachedKart;
	private float attachedKartOffset;

	private bool addDebugInfo = true;

	public KartHandling()
	{
		// start with default passive template or it will be null
		foreach (TrackEntitySurfaceType ste in Enum.GetValues(typeof(TrackEntitySurfaceType)))
		{
			var aggregateBehaviour = new PassiveBehaviourTemplate(Config.Root);
			aggregateBehaviour.accelMultiplier = 1f; // setting it to 1 means the kart will go at normal speed
			aggregateBehaviour.speedMultiplier = 1f;
			aggregateBehaviour.smallJumpFloatMultiplier = 1f;
			aggregateBehaviourBySurface[ste] = aggregateBehaviour;
		}
		previousPassiveBehaviour = currentPassiveBehaviour = aggregateBehaviourBySurface[TrackEntitySurfaceType.Ontrack];
	}

	public TrackRunner GetRunner()
	{
		return kartRunner;
	}

	public bool IsPreferredSurface(TrackEntitySurfaceType surfaceType)
	{
		if (aggregateBehaviourBySurface.ContainsKey(surfaceType))
		{
			var behaviour = aggregateBehaviourBySurface[surfaceType];
			return behaviour.accelAdd > 1f ||
			       behaviour.accelMultiplier > 1f ||
			       behaviour.speedAdd > 1f ||	
			       behaviour.speedMultiplier > 1f ||
			       behaviour.steerAssist > 1f;
		}
		return false;
	}

	private void InternalOnly_SetTrackRunner(TrackRunner tr)
	{
		this.kartRunner = tr;
		lateralPos = kartRunner.GetLateralPosition();
		currentForward = kartRunner.GetForward(false);
	}

	private void InitFromPassives()
	{
		passiveTextLookup = new Dictionary<TrackEntitySurfaceType, string>();

		if (upgradePath == null)
		{
			upgradePath = OrcaConfigUtils.GetUpgradePathForLevel(kart.Template, kart.Level);
		}

		List<KartPassiveTemplate> passives = new List<KartPassiveTemplate>();
		
		if (template.defaultPassive != null)
		{
			passives.Add(template.defaultPassive);
		}
		if (upgradePath != null)
		{
			if (upgradePath.thirdPassive != null) 
			{
				passives.Add(upgradePath.thirdPassive);
			}
			if (upgradePath.secondPassive != null) 
			{
				passives.Add(upgradePath.secondPassive);
			}
			if (upgradePath.primaryPassive != null) 
			{
				passives.Add(upgradePath.primaryPassive);
			}
		}
		

		// reset it in case previous run has set it
		KartPassiveTemplate passive;
		foreach (KartPassiveTemplate pass in passives)
		{
			passive  = pass;
			Logger.DebugCh("World", "[" + kart.KartId + "] - setting DriftBoosts from passive: " + passive.id);
			if (passive.driftBoostSet != null)
			{
				DriftBoosts = passive.driftBoostSet.driftBoosts.ToList();

			}
		}
		//if this is pro mode then the first passive will be the pro one from the track
		if (kart.World.Setup.IsProMode() && passives.Count > 0 && passives[0].driftBoostSet != null)
		{
			Logger.DebugCh("World", "[" + kart.KartId + "] - applying ProMode DriftBoosts from passive: " + passives[0].id);
			DriftBoosts = passives[0].driftBoostSet.driftBoosts.ToList();
		}



		foreach (KartPassiveTemplate passiveTemplate in passives)
		{
			passive = passiveTemplate;
			if (passive.onTrackBehaviour != null)
			{
				SetBehaviour(TrackEntitySurfaceType.Ontrack, passive.onTrackBehaviour);
			}
			if (passive.offTrackBehaviour != null)
			{
				SetBehaviour(TrackEntitySurfaceType.Offtrack, passive.offTrackBehaviour);
			}
			if (passive.dirtBehaviour != null)
			{
				SetBehaviour(TrackEntitySurfaceType.Dirt, passive.dirtBehaviour);
				if (passive.dirtText != null)
				{
					passiveTextLookup[TrackEntitySurfaceType.Dirt] = Lang.Tran(passive.dirtText);
				}
			}
			if (passive.waterBehaviour != null)
			{
				SetBehaviour(TrackEntitySurfaceType.Water, passive.waterBehaviour);
				if (passive.waterText != null)
				{
					passiveTextLookup[TrackEntitySurfaceType.Water] = Lang.Tran(passive.waterText);
				}
			}
			if (passive.jumpBehaviour != null)
			{
				SetBehaviour(TrackEntitySurfaceType.Jump, passive.jumpBehaviour);
				if (passive.jumpText != null)
				{
					passiveTextLookup[TrackEntitySurfaceType.Jump] = Lang.Tran(passive.jumpText);
				}
			}
			if (passive.boostPadBehaviour != null)
			{
				SetBehaviour(TrackEntitySurfaceType.BoostPad, passive.boostPadBehaviour);
			}

			DebugOutputPassiveValues(passive);
		}
	}

	private void DebugOutputPassiveValues(KartPassiveTemplate kartPassiveTemplate)
	{
		var sb = new StringBuilder();
		foreach (var surfaceTypeBeh in aggregateBehaviourBySurface)
		{
			sb.AppendFormat( "surface type: {0}, {1}", surfaceTypeBeh.Key, DebugOutputPassiveBehaviour(surfaceTypeBeh.Value) );
		}
		Logger.DebugCh("World", "[" + kart.KartId + "] - applying passive: " + kartPassiveTemplate.id + ", surface data = \n"
		               + sb.ToString() );
	}

	private string DebugOutputPassiveBehaviour(PassiveBehaviourTemplate pb)
	{
		return string.Format
		(
			"speedMultiplier: {0}, accelMultiplier: {1}, speedAdd: {2}, accelAdd: {3}, steerAssist: {4}, minSpeed: {5}, dropOffTime: {6}, smallJumpFloatMultiplier: {7}, lockSpeed: {8}\n",
			pb.speedMultiplier, pb.accelMultiplier, pb.speedAdd, pb.accelAdd, pb.steerAssist, pb.minSpeed, pb.dropOffTime, pb.smallJumpFloatMultiplier, pb.lockSpeed
		);
	}

	private void CheckAllSurfacesCovered(Dictionary<TrackEntitySurfaceType, float> dictionary, float defaultValue)
	{
		foreach (TrackEntitySurfaceType ste in Enum.GetValues(typeof(TrackEntitySurfaceType)))
		{
			if (!dictionary.ContainsKey(ste))
			{
				dictionary[ste] = defaultValue;
			}
		}
	}


	private void SetBehaviour(TrackEntitySurfaceType surface, PassiveBehaviourTemplate behaviour)
	{
		Aggregate(behaviour, aggregateBehaviourBySurface[surface]);
	}

	private void Aggregate(PassiveBehaviourTemplate behaviour, PassiveBehaviourTemplate aggregate)
	{
		aggregate.id = behaviour.id;
		if (behaviour.speedMultiplier != 0 && behaviour.speedMultiplier != 1)
		{
			aggregate.speedMultiplier = behaviour.speedMultiplier;
		}
		if (behaviour.accelMultiplier != 0 && behaviour.accelMultiplier != 1)
		{
			aggregate.accelMultiplier = behaviour.accelMultiplier;
		}
		if (behaviour.speedAdd != 0)
		{
			aggregate.speedAdd = behaviour.speedAdd;
		}
		if (behaviour.accelAdd != 0)
		{
			aggregate.accelAdd = behaviour.accelAdd;
		}
		if (behaviour.steerAssist != 0f)
		{
			aggregate.steerAssist = behaviour.steerAssist;
		}
		if (behaviour.minSpeed != 0)
		{
			aggregate.minSpeed = behaviour.minSpeed;
		}
		if (behaviour.dropOffTime != 0)
		{
			aggregate.dropOffTime = behaviour.dropOffTime;
		}
		if (behaviour.smallJumpFloatMultiplier != 0 && behaviour.smallJumpFloatMultiplier != 1)
		{
			aggregate.smallJumpFloatMultiplier = behaviour.smallJumpFloatMultiplier;
		}
		aggregate.lockSpeed |= behaviour.lockSpeed;
	}

	public void Init(KartEntity kart, SplineMap spline, int startPosition)
	{
		if (spline == null)
		{
			Logger.ErrorCh("World", "Tried to init kart handling but spline was null");
			return;
		}

		if (kart == null)
		{
			Logger.ErrorCh("World", "Tried to init kart handling but kart was null");
			return;
		}

		this.kart = kart;

		// moving this creation out of the runner
		kartRunner = new TrackRunner();
		kartRunner.SetStartPosition(spline.GetFirstPoint(), startPosition, kart.World.Setup.Track, false);

		// kart.Handling should be null at this point? the first thing that the runnner can do is to ask the kart for
		// kart.Handling.GetCheckPointBeforeItemUse() if it is using FIRE above - so I have to
		// set this moved this up here
		InternalOnly_SetTrackRunner(kartRunner);

		if (kart.Template == null)
		{
			Logger.ErrorCh("World", "Tried to init kart handling but kart template was null");
			return;
		}

		if (kart.Template.handling == null)
		{
			Logger.ErrorCh("World", "Tried to init kart handling but kart template handling was null for kart template " + kart.Template.id);
			return;
		}

		SetHandlingTemplate(kart.Template);

		//calculate half width of kart
		if (kart != null && kart.Template != null)
		{
			kartHalfWidth = kart.Template.kartWidth * 0.5f;
			if (kart.Owner != null && kart.Owner.Character != null)
			{
				kartHalfWidth *= kart.Owner.Character.scale;
			}
		}

		UpdateCurveCache();
		InitFromPassives();
	}

	protected virtual void SetHandlingTemplate(KartTemplate kartTemplate)
	{
		HandlingTemplate ht = null;
		if (FeatureFlags.IsFeatureEnabled(FeatureFlags.FeatureType.ButtonSteeringControl))
		{
			ht = kartTemplate.buttonHandling;
		}
		if (ht == null)
		{
			ht = kartTemplate.handling;
		}

		this.template = ht;
	}

	private void UpdateCurveCache()
	{
		accelCurve = null;
		decelCurve = null;
		steerCentreCurve = null;
		steerEdgeCurve = null;
		cntrSteerCentreCurve = null;
		cntrSteerEdgeCurve = null;
		cntrSteerOfftrackEdgeCurve = null;
		steerStrengthCurve = null;
		driftSteerStrengthCurve = null;
		steeringWheelCurve = null;
		driftSteeringWheelCurve = null;
		rubberBandCurve = null;
		angleAssistCurve = null;
		angleCntrAssistCurve = null;
		speedLossByTurnAngleCurve = null;
		overdriveDragCurve = null;

		if (template.accelBySpeed != null)
		{
			accelCurve = template.accelBySpeed.ToCurve();
		}
		if (template.decelBySpeed != null)
		{
			decelCurve = template.decelBySpeed.ToCurve();
		}
		if (template.fwdAssistByDistFromCentre != null)
		{
			steerCentreCurve = template.fwdAssistByDistFromCentre.ToCurve();
		}
		if (template.fwdAssistByDistFromEdge != null)
		{
			steerEdgeCurve = template.fwdAssistByDistFromEdge.ToCurve();
		}
		if (template.cntrAssistByDistFromCentre != null)
		{
			cntrSteerCentreCurve = template.cntrAssistByDistFromCentre.ToCurve();
		}
		if (template.cntrAssistByDistFromEdge != null)
		{
			cntrSteerEdgeCurve = template.cntrAssistByDistFromEdge.ToCurve();
		}
		if (template.cntrAssistByDistFromOfftrackEdge != null)
		{
			cntrSteerOfftrackEdgeCurve = template.cntrAssistByDistFromOfftrackEdge.ToCurve();
		}
		if (template.steerRateCurve != null)
		{
			steerStrengthCurve = template.steerRateCurve.ToCurve();
		}
		if (template.driftSteerRateCurve != null)
		{
			driftSteerStrengthCurve = template.driftSteerRateCurve.ToCurve();
		}
		if (template.steeringWheelRate != null)
		{
			steeringWheelCurve = template.steeringWheelRate.ToCurve();
		}
		if (template.driftSteeringWheelRate != null)
		{
			driftSteeringWheelCurve = template.driftSteeringWheelRate.ToCurve();
		}
		if (template.rubberBandCurve != null)
		{
			rubberBandCurve = template.rubberBandCurve.ToCurve();
		}
		if (template.assistMultiplierByAngle != null)
		{
			angleAssistCurve = template.assistMultiplierByAngle.ToCurve();
		}
		if (template.cntrAssistMultiplierByAngle != null)
		{
			angleCntrAssistCurve = template.cntrAssistMultiplierByAngle.ToCurve();
		}
		if (template.addRubberBand != null)
		{
			addRubberBand = template.addRubberBand.ToCurve();
		}
		if (template.steerSpeedLoss != null)
		{
			speedLossByTurnAngleCurve = template.steerSpeedLoss.ToCurve();
		}
		if (template.overdriveDragCurve != null)
		{
			overdriveDragCurve = template.overdriveDragCurve.ToCurve();
		}

		if (template.rubberBandToCarAheadAdd != null)
		{
			addRubberBandAhead = template.rubberBandToCarAheadAdd.ToCurve();
		}
		if (template.rubberBandToCarAheadMult != null)
		{
			rubberBandCurveAhead = template.rubberBandToCarAheadMult.ToCurve();
		}
	}

	public void SetPreRaceInput(int throttleIn, int steerIn)
	{
		steerAmount = steerIn;
		throttleInput = throttleIn;
		currentSteerInput = steerAmount * 0.0002f * -1;
	}

	public void SetInput(int throttleIn, int steerIn)
	{
		this.steerAmount = steerIn;
		this.throttleInput = throttleIn;
	}

	public void Tick(float deltaTime)
	{
		if (attachedKart != null)
		{
			float distanceBetweenKarts = attachedKart.GetTotalTravelled() - kart.GetTotalTravelled();
			if (distanceBetweenKarts < attachedKartOffset)
			{
				attachedKart.SetAttachedBy(null);
				attachedKart = null;
				currentThrottle = GetMaxSpeed(); //Bump the throttle since we'll end up going slower than the kart in front.
			}
		}

		CheckSurface(deltaTime);
		CheckFallOff();

		if (IsFallingOff())
		{
			UpdateFallingOff(deltaTime);
		}
		else if (kart.HasFinishedRace())
		{
			CalculateKartOnKart(deltaTime);
			TickAfterRaceComplete(deltaTime);
		}
		else
		{
			//If we are finalising the race and near the end of the final lap then switch into photo mode.
			if (kart.GetLap() == kart.World.Setup.NumLaps && IsNearEndOfLap())
			{
				TickDuringPhotoMode(deltaTime);
			}
			else
			{
				float newSteerInput = this.steerAmount * 0.0002f * -1;

				newSteerInput *= kart.Buffs.GetSteerMultiplier();

				//add an input delay as only used when you hit the wall or leave the track (not active when you're just turning)
				if (IsDrifting() && driftSteeringWheelCurve != null)
				{
					currentSteerInput = Mathf.MoveTowards(currentSteerInput, newSteerInput,  driftSteeringWheelCurve.Evaluate(Mathf.Abs(currentSteerInput)) * deltaTime);
				} 
				else if (steeringWheelCurve != null)
				{
					currentSteerInput = Mathf.MoveTowards(currentSteerInput, newSteerInput,  steeringWheelCurve.Evaluate(Mathf.Abs(currentSteerInput)) * deltaTime);
				}
				else
				{
					currentSteerInput = newSteerInput;
				}


#if WB_JB_CONSOLE
				if (App.EditorDebug)
				{
					float throttleInputInMs = throttleInput * 0.0002f;
					JBConsole.LogBulkyOutput(Logger.LogLevel.VERBOSE, "kha_thrIn", throttleInputInMs);
					JBConsole.LogBulkyOutput(Logger.LogLevel.VERBOSE, "kha_strI", currentSteerInput);
					JBConsole.LogBulkyOutput(Logger.LogLevel.VERBOSE, "kha_strIZ", currentSteerInput.ToString());
				}
#endif
			
				CalculateThrottle(deltaTime);
				CalculateDrift(deltaTime);

				if (respawnTimer > 0f)
				{
					//The kart should be travelling straight when it respawns.
					currentForward = kartRunner.GetForward(false);
					respawnTimer -= deltaTime;
				}
				else
				{
					CalculateSteering(deltaTime);
				}

				CalculateObstacle(deltaTime);
				CalculateKartOnKart(deltaTime);
				CalculateTrackEdges(deltaTime);
				CalculateHeightOffset(deltaTime);

				kartRunner.Integrate(currentForward, currentThrottle, heightOffset, ref lateralPos, deltaTime);
			}
		}
	}

	private void UpdateFallingOff(float deltaTime)
	{
		//keep falling...
		//add this time to the time passed
		fallOffTimePassed += deltaTime;
		//lessen the return time
		fallOffReturnTime -= deltaTime;
		//if the remaining return time has passed then just do one more tick
		if (fallOffReturnTime <= 0f)
		{
			//set it to be 0 so that IsFallingOff() returns false
			EndFallOff();

			//Integrate the kart back onto the track.
			kartRunner.Integrate(currentForward, currentThrottle, heightOffset, ref lateralPos, deltaTime);
			//Tell the kart the fall off is over
			kart.ReturnFromFallOff();
		}
		else
		{
			//do the technicalities for falling
			if (fallOffTimePassed > Config.Shared.Settings.Gameplay.fallOffDelay)
			{
				heightOffset -= Config.Shared.Settings.Gameplay.fallOffDropSpeed * deltaTime;
				//also decelerate the kart

				if (currentThrottle > 1f)
				{
					currentThrottle -= Config.Shared.Settings.Gameplay.fallOffDecel * deltaTime;
				}
			}

			//Integrate the kart back onto the track.
			kartRunner.Integrate(currentForward, currentThrottle, heightOffset, ref lateralPos, deltaTime);
		}
	}

	private void EndFallOff()
	{
		kartRunner.SetLateralPosition(0);
		lateralPos = 0;
		heightOffset = 0;

		if (fallOffCurrentNodeId == -1)
		{
			Logger.ErrorCh("World", "Ending falloff but the current node id is -1. Aborting.");
			return;
		}
		
		float distanceFromFallOffStart = kartRunner.GetTotalTravelled() - fallOffCurrentTotalTravelled;

		//calculate where to put the return node and if its not valid abort all
		//don't just do this travelled up to but distance along then need to calculate how much we've travelled on this node
		float moveBy = CalculateFallOffReturnDistance(fallOffCurrentNodeId, distanceFromFallOffStart);
		kartRunner.MoveAlongSpline(moveBy);

		if (kartRunner.GetCurrentNode().FallOffOnTrack)
		{
			Logger.ErrorCh("World", "Ending falloff but putting the kart back onto the spline with another fall off.");
		}

		currentThrottle = template.minSpeed;
		currentSteerInput = 0;
		currentForward = kartRunner.GetForward(true);
		respawnTimer = Config.Shared.Settings.Gameplay.respawningTime;

		heightBackToZero = false;
		fallOffReturnTime = 0;
		fallOffTimePassed = 0;
		fallOffCurrentNodeId = -1;
	}

	private void StartFallOff(bool straightDown=false)
    {
		if (IsFallingOff())
		{
			//Already have started falling off so no need to do anything.
			return;
		}

		StopDrift(true);

		fallOffCurrentNodeId = kartRunner.GetCurrentNode().Id;
		fallOffCurrentTotalTravelled = kartRunner.GetTotalTravelled();

		//calculate how long we should fall off for
		//... take 1 second... to have taken to stay on the track... and then add our distance along the current spline / top speed 
		//then compare that time with the minimum fall off time
		float distanceWeStayedOnSplineFor = CalculateFallOffReturnDistance(fallOffCurrentNodeId, kartRunner.GetTravelledOnSplineNode());
		float fallOffTimeAddition = 	Config.Shared.Settings.Gameplay.fallOffTimeLoss;
		float fallOffMinTime  = Config.Shared.Settings.Gameplay.fallOffMinTime;
		fallOffReturnTime = fallOffTimeAddition + (distanceWeStayedOnSplineFor / GetMaxSpeed());
		if (fallOffReturnTime < fallOffMinTime)
		{
			fallOffReturnTime = fallOffMinTime;
		}

		//for 1.5 sec before falling let the kart continue as normal then decelerate it and drop it until the time remaining falls to fall off return time
		//so if we need to fall off for x then the z value will be x - 1.5 then we start decelerating it
		if (straightDown)
		{
			fallOffTimePassed = Config.Shared.Settings.Gameplay.fallOffDelay;
		}
		else
		{
			fallOffTimePassed = 0;
		}
    }

	private float CalculateFallOffReturnDistance(int currentPointId, float distanceFromCurrentPoint)
	{
		SplinePoint splinePoint = kartRunner.GetCurrentNode().SplineMap.FindPoint(currentPointId);
		if (splinePoint == null)
		{
			Logger.ErrorCh("World", "Tried to calculate the fall off return position but there wasnt a node with id " + currentPointId + ". Returning 0.");
			return 0;
		}

		if (splinePoint.FallOffRecoverBehaviour == SplinePoint.SplineFallOffBehaviour.OnTrack)
		{
			return -distanceFromCurrentPoint;
		}
		else if (splinePoint.FallOffRecoverBehaviour == SplinePoint.SplineFallOffBehaviour.SpawnAhead)
		{
			//loop through until we find a node that is behind
			SplinePoint.PointConnection aheadPointConn = splinePoint.NextPointMain;
			while (aheadPointConn.Point.FallOffRecoverBehaviour == SplinePoint.SplineFallOffBehaviour.SpawnAhead)
			{
				aheadPointConn = aheadPointConn.Point.NextPointMain;
			}

			return aheadPointConn.Point.DistanceAlongSpline - (splinePoint.DistanceAlongSpline + distanceFromCurrentPoint);

		}
		else if (splinePoint.FallOffRecoverBehaviour == SplinePoint.SplineFallOffBehaviour.SpawnBehind)
		{
			SplinePoint prevSplinePoint = GetPreviousNode(splinePoint);
			bool onAltPath = splinePoint.IsAlternatePath;

			//keep going back until we find an appropriate node
			while (prevSplinePoint.FallOffRecoverBehaviour == SplinePoint.SplineFallOffBehaviour.SpawnBehind)
			{
				prevSplinePoint = GetPreviousNode(prevSplinePoint);

				if (prevSplinePoint.IsAlternatePath)
				{
					onAltPath = true;
				}
			}


			if (prevSplinePoint != null)
			{
				float travelledOnThisNode = onAltPath && prevSplinePoint.NodeData.HasAlternateNextNode
					? prevSplinePoint.NodeData.AlternateNextNode.CurveLength
					: prevSplinePoint.NodeData.NextNode.CurveLength;


				return (prevSplinePoint.DistanceAlongSpline) - (splinePoint.DistanceAlongSpline + distanceFromCurrentPoint);
			}
		}

		Logger.ErrorCh("World", "Tried to calculate the fall off return position but there was an invalid return behaviour. Returning 0.", splinePoint.FallOffRecoverBehaviour.ToString());
		return 0;
	}

	private SplinePoint GetPreviousNode(SplinePoint node)
	{
		SplineMap spline = node.SplineMap;
		//POSSIBLE PERFORMANCE ISSUE
		foreach (SplinePoint point in spline.Points)
		{
			//check if the next node is the node we're looking for OR the alternate is the node we're looking for so that we can do the check on the main path too
			if (point.NextPointMain.Point == node || (point.NextPointAlt != null && point.NextPointAlt.Point == node))
			{
				return point;
			}
		}

		return null;
	}

	public bool IsFallingOff()
	{
		return fallOffReturnTime > 0;
	}

	public float FallOffTimeRemaining()
	{
		return fallOffReturnTime;
	}

	public float FallOffTimePassed()
	{
		return fallOffTimePassed;
	}

	private void CalculateObstacle(float deltaTime)
	{
		if (currentObstacle != null)
		{
			if (!hasHitCurrentObstacle && currentObstacle.IsWithinHitRadius(kart))
			{
				kart.OnImpactedObstacle(currentObstacle);
				hasHitCurrentObstacle = true;
			}

			if (!kart.Buffs.SmashesObstacles())
			{
				var tmplt = currentObstacle.GetTemplate();

				if (tmplt != null)
				{
					var pushAwayForce = tmplt.pushAwayForceBeforeHit;
					if (hasHitCurrentObstacle)
					{
						pushAwayForce = tmplt.pushAwayForceOnHit;
					}

					if (pushAwayForce > 0)
					{
						var posInCurve = currentObstacle.LateralSplinePosition;
						var deltaPos = lateralPos - posInCurve;
						if (deltaPos > 0)
						{
							lateralPos += pushAwayForce * deltaTime;
							var rightEdge = kartRunner.GetCurrentCurve().CalcRoadEdgeRight();
							if (lateralPos > rightEdge)
							{
								lateralPos = rightEdge;
							}
						}
						else
						{
							lateralPos -= pushAwayForce * deltaTime;
							var leftEdge = kartRunner.GetCurrentCurve().CalcRoadEdgeLeft();
							if (lateralPos < leftEdge)
							{
								lateralPos = leftEdge;
							}
						}
						kartRunner.SetLateralPosition(lateralPos);
					}
				}
			}
		}
	}
	
	public void ForceLateralPos(float lat)
	{
		lateralPos = lat;
		kartRunner.SetLateralPosition(lat);
	}

	private void CalculateKartOnKart(float deltaTime)
	{
		if (kart != null && kart.KartCollider != null)
		{
			Vector3 force = kart.KartCollider.GetCurrentCollisionForce();
			if (force != Vector3.zero)
			{
				float fwdForce = Vector3.Dot(currentForward, force);
				float lateralForce = Vector3.Dot(kartRunner.GetRight(), force);
				if (fwdForce < 0f)
				{
					currentThrottle += fwdForce * deltaTime * Config.Shared.Settings.Collision.collisionForce;
				}

				lateralPos += lateralForce * deltaTime * Config.Shared.Settings.Collision.collisionForce;
				kartRunner.SetLateralPosition(lateralPos);
			}
		}
	}

	private void CheckFallOff()
	{
		//also check if the current node gives a falloff or is a jump
		if (!IsAnyJumping() && !IsFallingOff() && kartRunner.GetCurrentNode().FallOffOnTrack)
		{
			StartFallOff(HeightBackToZero());
		}
	}

	public void HitByWeapon()
	{
		if (IsFallingOff())
		{
			return;
		}

		if (IsBigJumping() || kartRunner.GetCurrentNode().FallOffOnTrack)
		{
			StartFallOff(HeightBackToZero());
		}
	}

	private void CalculateTrackEdges(float deltaTime)
	{
		isOffroading = false;

        var leftEdge = kartRunner.GetCurrentCurve().CalcRoadEdgeLeft();

        if (lateralPos < leftEdge)
        {
	        //Are we even allowed to fall off on this side of the track?
	        isOffroading = true;

	        if (template.offroadCancelsDrift)
	        {
		        StopDrift(true);
	        }

	        var offroadEdge = kartRunner.GetCurrentCurve().CalcOffroadEdgeLeft();
			float kartRim = lateralPos;

			if (kartRunner.GetCurrentNode().FallOffLeft)
			{
				kartRim += kartHalfWidth;
			}
			else
			{
				kartRim -= kartHalfWidth;
			}

	        if (kartRim < offroadEdge)
	        {
				lateralPos = offroadEdge + 0.5f + kartHalfWidth; //Half is for the buffer and the other half is to position the kart properly in x (we space the kart out to accomodate the buffer).
				DoHitEdge(deltaTime, false);
	        }
        }
        else
        {
            var rightEdge = kartRunner.GetCurrentCurve().CalcRoadEdgeRight();

            if (lateralPos > rightEdge)
            {
	            //Are we even allowed to fall off on this side of the track?
	            isOffroading = true;

	            if (template.offroadCancelsDrift)
	            {
		            StopDrift(true);
	            }

                var offroadEdge = kartRunner.GetCurrentCurve().CalcOffroadEdgeRight();
				float kartRim = lateralPos;

				if (kartRunner.GetCurrentNode().FallOffRight)
				{
					kartRim -= kartHalfWidth;
				}
				else
				{
					kartRim += kartHalfWidth;
				}

                if (kartRim > offroadEdge)
                {
					lateralPos = offroadEdge - 0.5f - kartHalfWidth; //Half is for the buffer and the other half is to position the kart properly in x (we space the kart out to accomodate the buffer).
					DoHitEdge(deltaTime, true);
                }
            }
        }
    }

	public float GetHeightOffset()
	{
		return heightOffset;
	}

	public bool IsHeightOffGround()
	{
		return heightOffset > 0;
	}

	public void OnTriggerJump()
	{
		if (!IsHeightOffGround())
		{
			//set the jump force end time
			jumpingForceTime = Time.time + Config.Shared.Settings.Gameplay.smallJumpForceApplyTimeSeconds;

			//set the decel at the start
			smallJumpDecel = Config.Shared.Settings.Gameplay.smallJumpDecelStart;
			//set the value which it will jump and add to the acceleration to it
			smallJumpDecelValue = Config.Shared.Settings.Gameplay.smallJumpDecelValueBase;
			//times it by the surface multiplier
			smallJumpDecelValue *= aggregateBehaviourBySurface[TrackEntitySurfaceType.Jump].smallJumpFloatMultiplier;
		}
	}

	public bool HeightBackToZero()
	{
		return heightBackToZero;
	}

	private void CalculateHeightOffset(float deltaTime)
	{
		//if a jump has just started and we're within the time limit for applying force
		//add a force to get to the apex of the jump
		if (IsSmallJumpStarting())
		{
			heightOffset += ((jumpingForceTime - Time.time) / Config.Shared.Settings.Gameplay.smallJumpForceApplyTimeSeconds)	*Config.Shared.Settings.Gameplay.smallJumpAccelForce*deltaTime;

			//add to decel stuff so which jumps up the deceleration
			smallJumpDecel -= smallJumpDecelValue*deltaTime;
		}

		heightBackToZero = false;
		//if there is height...
		if (heightOffset > 0)
		{
			//add the deceleration to the height (which soon becomes negative)
			heightOffset += smallJumpDecel*deltaTime;

			//if the height goes below zero the set it back to zero and start a new jump
			if (heightOffset < 0)
			{
				//for simplicity just move back to zero
				heightOffset = 0f;
				//reset decel
				smallJumpDecel = Config.Shared.Settings.Gameplay.smallJumpDecelStart;
				//reset jump start time
				jumpingForceTime = -1;
				heightBackToZero = true;
			}
		}
	}

	public float GetLateralPosition()
	{
		return lateralPos;
	}

	private void DoHitEdge(float deltaTime, bool right)
	{
		if (attachedKart != null)
		{
			attachedKart = null;
		}

		//if the side that we've hit has fall off behaviour then just cancel everything now and make it fall off
		if (kartRunner.GetCurrentNode().FallOffRight)
		{
			if (right)
			{
				StartFallOff();
				return;
			}
		}

		if (kartRunner.GetCurrentNode().FallOffLeft && !right)
		{
			StartFallOff();
			return;
		}
		
		

		//if we lock speed for example going uphill due to a spiked wall, just get back on the track asap and nullify the situation
		if (currentPassiveBehaviour.lockSpeed)
		{
			kartRunner.SetLateralPosition(lateralPos);
			return;
		}

		//slow the kart down
		float decel = template.wallDeceleration;
		//if we have some bounce value
		if (template.edgeBounceStrength > 0f)
		{
			Vector3 forwards = kartRunner.GetForward(false);
			Vector3 wallTangent = kartRunner.GetRight();
			if (lateralPos > 0)
			{
				wallTangent *= -1;
			}
			currentForward = Vector3.Lerp(forwards.normalized, wallTangent.normalized, template.edgeBounceStrength);
		}
		else
		{
			decel *= deltaTime;
		}

		kartRunner.SetLateralPosition(lateralPos);

		//slow it down
		currentThrottle -= decel;
		if (currentThrottle < template.minSpeed)
		{
			currentThrottle = template.minSpeed;
		}

		if (template.buffOnHitWall != null)
		{
			kart.Buffs.ApplyBuff(template.buffOnHitWall);
		}
		kart.OnHitTrackEdge();
	}


	public void TickDuringPhotoMode(float deltaTime)
	{
		throttleInput = 5000;
		currentSteerInput = 0;
		CalculateThrottle(deltaTime);
		CalculateDrift(deltaTime);

		currentForward = kartRunner.GetForward(false);
		CalculateTrackEdges(deltaTime);
		kartRunner.Integrate(currentForward, currentThrottle, heightOffset, ref lateralPos, deltaTime);
	}	

	public void TickAfterRaceComplete(float deltaTime)
	{
		currentForward = kartRunner.GetForward(false);	
		float targetLateralPos = 0;
		float maxSpeedMultiplier = 0.6f;
		int position = kart.GetcurrentPosition();
		if(position == 2)
		{
			float distance = kart.GetDistanceFromLeader();
			float bonus = ((distance - 1.5f)*0.1f);
			maxSpeedMultiplier = Mathf.Max(Mathf.Min(0.6f + bonus, 0.9f), 0.3f);
			targetLateralPos = 3f;
		}else{
			if(position == 3)
			{
				float distance = kart.GetDistanceFromLeader();
				float bonus = ((distance - 2f)*0.1f);
				maxSpeedMultiplier = Mathf.Max(Mathf.Min(0.6f + bonus, 0.9f), 0.3f);
				targetLateralPos = -3f;
			}
			if(position > 3)
			{
				float distance = kart.GetDistanceFromLeader();
				float bonus = ((distance - (position - 2)*4.5f)*0.1f);
				maxSpeedMultiplier = Mathf.Max(Mathf.Min(0.6f + bonus, 0.9f), 0.3f);
			}
		}
		currentThrottle = Mathf.MoveTowards(currentThrottle, 30*maxSpeedMultiplier, deltaTime * 50);
		lateralPos = Mathf.MoveTowards(lateralPos, targetLateralPos, deltaTime);
		kartRunner.SetLateralPosition(lateralPos);
		kartRunner.Integrate(currentForward, currentThrottle, heightOffset, ref lateralPos, deltaTime);
	}


	private void CalculateSteering(float deltaTime)
	{
		Vector3 prevForward = currentForward;

		if (kart.Buffs.GetLockToSpline())
		{
			currentForward = kartRunner.GetForward(false);
		}
		else if (attachedKart != null)
		{
			//0.05 is some random value at the moment.
			currentForward = (kartRunner.GetForward(false) + kartRunner.GetRight() * (attachedKart.GetLateralPosition() - lateralPos) * 0.05f).normalized;
		}
		else
		{
			CalculateForwardAssist(deltaTime);
			CalculateCentreAssist(deltaTime);
			CalculateSteer(deltaTime);
		}

		//ENSURE that the forwards vector is along the spline plane (this makes sure that the kart is always parallell with the track, and so the kart doesnt go up hills
		//STEP1
		Vector3 up = kartRunner.GetUp();
		// Cheap way to create a spline-aligned vector. This is the distance into the
		// plane defined by the track.
		float amtAboveSplinePlane = -Vector3.Dot( up, currentForward );
		// Push the vector down into the plane, if needed
		Vector3 correctedForward = ( currentForward + up * amtAboveSplinePlane ).normalized;
		// Smooth the transition to the spline plane, partly for feel and partly to try and
		// remove oscillation caused by vehicle/terrain interactions. This model
		// shouldn't have differences that require this large of a smoothing.
		currentForward = Vector3.Slerp( currentForward, correctedForward, deltaTime * 5.0f );
		//STEP2
		Vector3 forwards = kartRunner.GetForward(false);
		while (Vector3.Dot(currentForward, forwards) < template.ensureForwardThreshold)
		{	
			currentForward = currentForward * 0.9f + forwards * 0.1f;
		}

		Vector3 currentForward2 = currentForward.normalized;
		if (speedLossByTurnAngleCurve != null)
		{
			float angularVel =  Mathf.Abs(Vector3.Angle(prevForward, currentForward2)/deltaTime);
			turnAngleSpeedLoss = speedLossByTurnAngleCurve.Evaluate(angularVel);
		}
		
	}

	private void CalculateSteer(float deltaTime)
	{
		float steerAssistValue = currentSteerInput;

		//add the steer assist onto the
		if (drifting)
		{
			if (driftSteerStrengthCurve != null)
			{
				steerAssistValue = driftSteerStrengthCurve.Evaluate(Mathf.Abs(currentSteerInput));
					
				//if the input is negative and we want it to go in the opposite walk. then make it go negative
				if (currentSteerInput < 0)
				{
					steerAssistValue *= -1;
				}
			}
		}
		else
		{
			if (steerStrengthCurve != null)
			{
				steerAssistValue = steerStrengthCurve.Evaluate(Mathf.Abs(currentSteerInput));

				//if the input is negative and we want it to go in the opposite walk. then make it go negative
				if (currentSteerInput < 0)
				{
					steerAssistValue *= -1;
				}
			}
		}

		//add in extra steer power, BUT do this after the nise filter has been applied
		float surfaceSteerAssist = this.CurrentSurfaceSteerAssist();
		if (surfaceSteerAssist > 0)
		{
			steerAssistValue *= 1 - Mathf.Clamp01(surfaceSteerAssist);
		}
		currentForward = Quaternion.AngleAxis(steerAssistValue * deltaTime, kartRunner.GetUp())* currentForward;
	}

	public float CurrentSurfaceSteerAssist()
	{
		return currentPassiveBehaviour.steerAssist;
	}

	private float GetTrackEdge()
	{
		NodeCurve curve = kartRunner.GetCurrentCurve();
		//Get the edge we are currently closest to
		if (lateralPos < 0)
		{
			return curve.CalcRoadEdgeLeft();
		}
		else
		{
			return curve.CalcRoadEdgeRight();
		}
	}

	private float GetOffroadEdge()
	{
		NodeCurve curve = kartRunner.GetCurrentCurve();
		//Get the edge we are currently closest to
		if (lateralPos < 0)
		{
			return curve.CalcOffroadEdgeLeft();
		}
		else
		{
			return curve.CalcOffroadEdgeRight();
		}
	}

	private float CalculateTrackCenterAssist()
	{
		float cntrEdgeWeighting = 1f;
		if (cntrSteerEdgeCurve != null)
		{
			float trackEdge = GetTrackEdge();
			float postionRelativeTrackEdge = Mathf.Max(Mathf.Abs(trackEdge) - Mathf.Abs(lateralPos), 0);

			// Reduce the assist near the edge
			cntrEdgeWeighting = cntrSteerEdgeCurve.Evaluate(postionRelativeTrackEdge);
		}

		return cntrEdgeWeighting;
	}

	private float CalculateOffroadCenterAssist()
	{
		float offroadCntrEdgeWeighting = 0;
		if (cntrSteerOfftrackEdgeCurve != null)
		{
			float trackEdge = GetTrackEdge();
			//default to 0 as we're either on the road and it will auto set itself to something.
			if (Mathf.Abs(lateralPos) > Mathf.Abs(trackEdge))
			{
				float offroadEdge = GetOffroadEdge();
				//take the abs because sign is taken into consideration in the lateral position
				float postionRelativeOffroadEdge = Mathf.Max(Mathf.Abs(offroadEdge) - Mathf.Abs(lateralPos), 0);


				float diff = Mathf.Abs(offroadEdge - trackEdge);
				if (diff != 0) // divide by zero
				{
					postionRelativeOffroadEdge /= diff;
				}


				// Reduce the assist near the edge
				offroadCntrEdgeWeighting = cntrSteerOfftrackEdgeCurve.Evaluate(postionRelativeOffroadEdge);
			}
		}

		return offroadCntrEdgeWeighting;
	}

	private void CalculateCentreAssist(float deltaTime)
	{
		float cntrSteerStrength = drifting ? template.driftCntrAssistStrength : template.cntrAssistStrength;

		// Reduce the assist near the centre
		// cntrSteerCentreCurve is the elastic snap to centre we get when near to middle of track?
		float centreWeighting;
		if (cntrSteerCentreCurve != null)
		{
			centreWeighting = cntrSteerCentreCurve.Evaluate(Mathf.Abs(lateralPos));
			cntrSteerStrength *= centreWeighting;
		}

		// a new edge contribution...that smoothly ramps in or out over the time period controlled by edge: cntrAssistByDistFromEdge="0:0 1:1"
		float calculatedEdge = CalculateTrackCenterAssist() + CalculateOffroadCenterAssist();
		cntrSteerStrength *= calculatedEdge;


		if (angleCntrAssistCurve != null)
		{
			Vector3 tmpFwd = Quaternion.AngleAxis(currentSteerInput * template.assistAngleMultiplierSteerRange, kartRunner.GetUp())* kartRunner.GetForward(false);
			Vector3 dif = kartRunner.GetCurrentCurve().GetWorldPositionWithLookahead(template.assistAngleMultiplierLookAhead) - kartRunner.GetCurrentCurve().GetWorldPositionWithLookahead(0);
			float angle = Vector3.Angle(tmpFwd, dif);
			float cntrSteerAngle = angleCntrAssistCurve.Evaluate(Mathf.Abs(angle));

			cntrSteerStrength *= cntrSteerAngle;
		}

		if (cntrSteerStrength > 0)
		{
			NodeCurve curve = kartRunner.GetCurrentCurve();
			Vector3 positionAhead = curve.GetWorldPositionWithLookahead(template.cntrAssistLookAhead);
			Vector3 diff = positionAhead - kart.WorldPosition;

			lastLookAheadAssist = diff;
			

#if WB_JB_CONSOLE
			if (App.EditorDebug)
			{
				JBConsole.LogBulkyOutput(Logger.LogLevel.VERBOSE, "kha_Lad", lastLookAheadAssist);
			}
#endif

			currentForward = Vector3.Slerp(currentForward, diff.normalized, deltaTime*cntrSteerStrength);
		}

	}

	private void CalculateForwardAssist(float deltaTime)
	{
		float fwdSteerStrength = template.fwdAssistStrength; ;

		if (drifting)
		{
			fwdSteerStrength = template.driftFwdAssistStrength;
		}

		if (steerCentreCurve != null)
		{
			float weighting = steerCentreCurve.Evaluate(Mathf.Abs(lateralPos));

			fwdSteerStrength *= weighting;
		}

		//Same as the forward assist but offset by some amount
		//calc the x of my bounds to get where the edge of my kart is on the edge (at any point in time)
		float optimalLateralPos = 0;
		if (steerEdgeCurve != null)
		{
			//goal of this code is we want the opposite cornered edge of the kart to be facing the edge of the road
			if (lateralPos < 0)
			{
				//calc the x of half the bounds
				optimalLateralPos = kartRunner.GetCurrentCurve().CalcRoadEdgeLeft() - lateralPos;
					
			}
			else
			{
				optimalLateralPos = kartRunner.GetCurrentCurve().CalcRoadEdgeRight() - lateralPos;
			}
			
			float weighting = steerEdgeCurve.Evaluate(Mathf.Abs(optimalLateralPos));

			fwdSteerStrength *= weighting;
		}

		if (angleAssistCurve != null)
		{
			Vector3 tmpFwd = Quaternion.AngleAxis(currentSteerInput * template.assistAngleMultiplierSteerRange, kartRunner.GetUp())* kartRunner.GetForward(false);
			Vector3 dif = kartRunner.GetCurrentCurve().GetWorldPositionWithLookahead(template.assistAngleMultiplierLookAhead) - kartRunner.GetCurrentCurve().GetWorldPositionWithLookahead(0);
			float angle = Vector3.Angle(tmpFwd, dif);
			float fwdSteerAngle = angleAssistCurve.Evaluate(Mathf.Abs(angle));

			fwdSteerStrength *= fwdSteerAngle;
		}

		//add my surface multiplier
		float surfaceSteerAssist = this.CurrentSurfaceSteerAssist();

		fwdSteerStrength = Mathf.Max(surfaceSteerAssist, fwdSteerStrength);

		lastAssist = kartRunner.GetForward(false);

		currentForward = Vector3.Slerp(currentForward, kartRunner.GetForward(false), deltaTime* fwdSteerStrength);
	}

	private void CalculateDrift(float deltaTime)
	{
		if (!drifting)
		{
			//check to see if we've enough steer AND its not a speed locked surface, and switch it on
			if (Mathf.Abs(currentSteerInput) >= template.driftStartSteerThreshold && currentThrottle > template.driftThrottleThreshold && !currentPassiveBehaviour.lockSpeed)
			{
				StartDrift();
			}
		}
		else if (drifting)
		{
			//add time to drift time
			driftTime += deltaTime;

			//if its a speed locked surface, stop instantly
			if (currentPassiveBehaviour.lockSpeed)
			{
				StopDrift();
			}
			else if (Mathf.Abs(currentSteerInput) <= template.driftEndSteerThreshold || currentThrottle < template.driftThrottleThreshold)
			{
				//add to a alteration timerick
				driftCancelTime += deltaTime;

				//if enough time has passed...
				if (driftCancelTime >= template.driftEndTimeThreshold)
				{
					//...stop the drift
					StopDrift();
				}
			}
			else
			{
				driftCancelTime = 0;
			}
		}

		//take time away from drift boost if any in action
		if (driftBoostTime > 0f)
		{
			//...unless the drift has boost braeaks
			if (drifting && template.driftBreaksBoost)
			{
				driftBoostTime = 0;
			}
			else
			{
				driftBoostTime -= deltaTime;
			}
		}
	}

	private void CheckSurface(float deltaTime)
	{
		//I need to store the last one and the current one for the passive drop off
		TrackEntitySurfaceType curSurface = kart.GetCurrentSurfaceType();
		if (curSurface != currentSurfaceType)
		{
			lastSurfaceType = currentSurfaceType;
			currentSurfaceType = curSurface;

			previousPassiveBehaviour = currentPassiveBehaviour;
			currentPassiveBehaviour = aggregateBehaviourBySurface[curSurface];


			//cache the old passive behaviour so that we know what the passive should culminate to
			//poss performance issue

			//check to see if this spline node will be overriding the current one
			SplinePoint splinePoint = kartRunner.GetCurrentNode();

			if (splinePoint != null && splinePoint.BehavourOverides != null)
			{
				//go through all overides and see if one of them is the one we need
				var bo = ArrayUtils.Find(splinePoint.BehavourOverides, n => !string.IsNullOrEmpty(n.from) && n.from == currentPassiveBehaviour.id);
				if (bo != null)
				{
					//get the passive that will be replacing the current one
					var newBehaviour = Config.Shared.GetPassiveBehaviourById(bo.to);
					if (newBehaviour != null)
					{
						//just plonk this onto a new list
						PassiveBehaviourTemplate overridenPbThatWasBuilt = new PassiveBehaviourTemplate(Config.Root);

						//set some defaults
						overridenPbThatWasBuilt.speedMultiplier = 1f;
						overridenPbThatWasBuilt.accelMultiplier = 1f;

						//aggregate the old and new behaviours
						Aggregate(currentPassiveBehaviour, overridenPbThatWasBuilt);
						Aggregate(newBehaviour, overridenPbThatWasBuilt);

						//store this as a reusable passive template as 
						//a) it doesnt already exist
						//b) we need it for the drop off
						currentPassiveBehaviour = overridenPbThatWasBuilt;

						Logger.DebugCh("World", "[" + kart.KartId + "] - node.BehavourOverides, applying: " + DebugOutputPassiveBehaviour(currentPassiveBehaviour));
					}
				}
			}



			ApplyMinSurfaceThrottle();

			//stop counting this for time on last surface don't need it anymore, so just reset it to 0
			timeSinceLastSurface = 0f;
		}
		else
		{
			timeSinceLastSurface += deltaTime;
		}
	}

	private void CalculateThrottle(float deltaTime)
	{
		//kick it off by the top speed
		float maxSpeed = GetMaxSpeed();

		//first thing that needs to be done is to check if the kart is currently offroading
		if (IsOffroad())
		{
			maxSpeed *= template.offTrackSpeed;
		}

		//calculate throttle - convert input from 0 to 5000 => 0 to 1
		float throttleInputInMs = throttleInput * 0.0002f;

		float newThrottle = template.minSpeed + throttleInputInMs * (maxSpeed - template.minSpeed);
		if (attachedKart != null)
		{
			newThrottle = Mathf.Max(newThrottle, attachedKart.GetSpeedInMetresPerSec() * 10f);
		}

		//HANDLE BUFFS

		//Common faster speed multiplier from buffs
		float throtBuffMulti = kart.Buffs.GetThrottleMultiplier();
		newThrottle *= throtBuffMulti;

		if (driftBoostTime > 0)
		{
			newThrottle *= driftBoostAmount;
			newThrottle += driftBoostAdd;
		}

		//Apply Rubber banding to throttle. The setting can be either,
		//  1:added by a ratio so increasing the speed of slower karts - each position in race away changes enhances it.
		//  2:added as an addition so that it is the same speed for all karts i.e. fixing the delta between all karts.
		
		if (kart.ShouldDoRubberBanding())
		{
			float distance = kart.GetDistanceFromLeader();
			//don't do anything if in first place.
			if (distance > 0)
			{
				float bandingFactor = 0;
				if (rubberBandCurve != null)
				{
					bandingFactor = rubberBandCurve.Evaluate(distance);
				}
				else
				{
					bandingFactor = distance * template.rubberBandFactor;
					if (bandingFactor > template.rubberBandCap)
					{
						bandingFactor = template.rubberBandCap;
					}
					bandingFactor = 1f + bandingFactor;
				}

				newThrottle *= bandingFactor;

				float bandingAdd = 0;
				if( addRubberBand != null )
					bandingAdd = addRubberBand.Evaluate( distance );

				newThrottle += bandingAdd;

			}

		}

		//Rubber band to the nearest vehicle (ahead only)
		float distCarAhead = kart.GetDistanceFromCarInFront();
		if (distCarAhead > 0)
		{
			float bandingFactor = 1f;
			if (rubberBandCurveAhead != null)
			{
				bandingFactor = rubberBandCurveAhead.Evaluate(distCarAhead);
			}

			newThrottle *= bandingFactor;

			float bandingAdd = 0;
			if (addRubberBandAhead != null)
			{
				bandingAdd = addRubberBandAhead.Evaluate(distCarAhead);
			}

			newThrottle += bandingAdd;
		}

		float amountFromEnd = 0;

		//minspeed should only reflect the current surface, or the latest one if within dropOffTime to avoid keeping high speed kart on tarmac for several sec after leaving the high speed surface and falling off on ballast
		//previousPassiveBehaviour/currentPassiveBehaviour
		if (lastSurfaceType != currentSurfaceType && timeSinceLastSurface < previousPassiveBehaviour.dropOffTime)
		{
			amountFromEnd = (previousPassiveBehaviour.dropOffTime - timeSinceLastSurface) / previousPassiveBehaviour.dropOffTime;
		}

		if (amountFromEnd > 0.01f && previousPassiveBehaviour != null)
		{
			//using an averager to smooth the transition between the old and new passives
			newThrottle *= 1 + (previousPassiveBehaviour.speedMultiplier - 1) * amountFromEnd;
			newThrottle += previousPassiveBehaviour.speedAdd * amountFromEnd;
		}

		if (currentPassiveBehaviour != null)
		{
			newThrottle *= currentPassiveBehaviour.speedMultiplier;
			newThrottle += currentPassiveBehaviour.speedAdd;
		}

		if (IsDrifting())
		{
			newThrottle *= template.driftSpeedMultiplier;
			newThrottle += template.driftSpeedAdd;
		}

		newThrottle *= turnAngleSpeedLoss;

		newThrottle = CalculateSpeedWithOverdrive(newThrottle);

		//CALC ACCLERATION TOO
		float desiredAccel;

		if (newThrottle > currentThrottle)
		{
			desiredAccel = template.acceleration;

			if (accelCurve != null)
			{
				desiredAccel *= accelCurve.Evaluate(GetNormalizedSpeed());
			}
		}
		else
		{
			desiredAccel = template.deceleration;

			if (decelCurve != null)
			{
				desiredAccel *= decelCurve.Evaluate(GetNormalizedSpeed());
			}

			desiredAccel *= -1;
		}

		if (amountFromEnd > 0.01f)
		{	
			//using an averager to smooth the transition between the old and new passives
			desiredAccel *= 1 + (previousPassiveBehaviour.accelMultiplier - 1) * amountFromEnd;
			desiredAccel += previousPassiveBehaviour.accelAdd * amountFromEnd;
		}

		desiredAccel *= currentPassiveBehaviour.accelMultiplier;
		desiredAccel += currentPassiveBehaviour.accelAdd;

		if (IsDrifting())
		{
			desiredAccel *= template.driftAccelMultiplier;
		}

		if (desiredAccel < 0)
		{
			desiredAccel *= kart.Buffs.GetDecelMultiplier();
		}
		else
		{
			desiredAccel *= kart.Buffs.GetAccelMultiplier();
		}

		//be careful that lockSpeed won't prevent the kart from deccelerating after jump
		if (currentPassiveBehaviour.lockSpeed)
		{
			desiredAccel = Mathf.Max(desiredAccel, 0f);	//Set this to zero so that we don't resist being accell'd by walls, etc. Any deceleration can be handled solely in the buffs layer.
		}

		if (attachedKart != null)
		{
			//the attached kart stuff messes up the speed - so increase the accel to make it normal
			desiredAccel *= 100f;
		}

		currentThrottle = Mathf.MoveTowards(currentThrottle, newThrottle, Mathf.Abs(desiredAccel) * deltaTime);

		ApplyMinSurfaceThrottle();

		int viewSpeedSign = 0;
		
		if (isOffroading)
		{
			viewSpeedSign = -1;
		}
		else if (newThrottle > this.template.maxSpeed * 1.05f)
		{
			viewSpeedSign = 1;
		}

		viewAcceleration = Mathf.MoveTowards(viewAcceleration, viewSpeedSign, deltaTime * 10);
	}

	public float GetMaxSpeed()
	{
		if (upgradePath == null)
		{
			KartUpgradePathGroup upgradePathGroup = kart.Template.upgradePath;
			if (upgradePathGroup != null)
			{
				foreach (KartUpgradePathTemplate upgradePathTemplate in upgradePathGroup.upgrades)
				{
					if (upgradePathTemplate.level == kart.Level)
					{
						upgradePath = upgradePathTemplate;
					}
				}
			}
			if (upgradePath == null)
			{
				upgradePath = new KartUpgradePathTemplate();
				upgradePath.level = kart.Level;
				upgradePath.maxSpeed = template.maxSpeed;
			}
		}
		return upgradePath.maxSpeed;
	}

	private void ApplyMinSurfaceThrottle()
	{
		//AND the min throttle from the surface
		currentThrottle = System.Math.Max(currentThrottle, currentPassiveBehaviour.minSpeed);
	}

	private void StartDrift()
	{
		drifting = true;
		driftTime = driftCancelTime = 0f;
	}

	private void StopDrift(bool cancelledByIncident=false)
	{
		drifting = false;

		if (currentThrottle > template.driftThrottleThreshold && !cancelledByIncident)
		{
			DriftBoostTemplate selected = null;
			float timeRequired = 0;
			List<DriftBoostTemplate> driftBoosts = GetDriftBoosts();

			if (driftBoosts != null)
			{
				foreach (DriftBoostTemplate boost in driftBoosts)
				{
					//if we've drifted for long enough for this boost
					if (boost.driftTimeRequired <= driftTime)
					{
						//if this is better than the best time so far
						if (boost.driftTimeRequired > timeRequired)
						{
							selected = boost;
							timeRequired = boost.driftTimeRequired;
						}
					}
				}
			}

			if (selected != null)
			{
				if(kart != null && kart.IsPlayerControlled())
                {
                    OrcaAnalytics.TrackRaceDeployOrHitEvent(OrcaAnalyticEvents.Race.Deploy, kart, "boost_threshold_" + selected.driftTimeRequired, "boost");
                }
  
                driftBoostAmount = selected.throttleMultiplier;
				driftBoostAdd = selected.throttleAdd;
				driftBoostTime = selected.boostTime;
				currentThrottle += driftBoostAdd;

				lastBoost = selected;
			}
		}
	}

	private List<DriftBoostTemplate> GetDriftBoosts()
	{
		return DriftBoosts;
	}

	public void SaveToCheckpoint(KartCheckpoint checkpoint)
	{
		checkpoint.handlingData = new KartCheckpoint.KartHandlingCheckpointData()
		{
			vel = currentForward,
			throttle = currentThrottle,
			steerInput = currentSteerInput,
			driftTime = drifting ? driftTime : -1f,
			lastSurface = lastSurfaceType,
			currentSurface = currentSurfaceType,
			surfaceTime = timeSinceLastSurface,
			heightOffset = heightOffset, //jumping
			fallOffReturnTime = fallOffReturnTime,
			fallOffCurrentNodeId = fallOffCurrentNodeId,
			fallOffCurrentTotalTravelled = fallOffCurrentTotalTravelled,
			fallOffTimePassed = fallOffTimePassed,
			respawnTime = respawnTimer,
		};

		checkpoint.runnerData = kartRunner.GetCheckpointData();
	}

	public void RestoreFromCheckpoint(KartCheckpoint checkpoint)
	{
		KartCheckpoint.KartHandlingCheckpointData handlingData = checkpoint.handlingData;

		currentThrottle = handlingData.throttle;
		currentForward = handlingData.vel;
		currentSteerInput = handlingData.steerInput;
		driftTime = handlingData.driftTime;
		drifting = (handlingData.driftTime >= 0);
		lastSurfaceType = handlingData.lastSurface;
		currentSurfaceType = handlingData.currentSurface;
		previousPassiveBehaviour = aggregateBehaviourBySurface[lastSurfaceType];
		currentPassiveBehaviour = aggregateBehaviourBySurface[currentSurfaceType];
		timeSinceLastSurface = handlingData.surfaceTime;
		heightOffset = handlingData.heightOffset;
		fallOffReturnTime = handlingData.fallOffReturnTime;
		fallOffCurrentNodeId = handlingData.fallOffCurrentNodeId;
		fallOffCurrentTotalTravelled = handlingData.fallOffCurrentTotalTravelled;
		fallOffTimePassed = handlingData.fallOffTimePassed;
		respawnTimer = handlingData.respawnTime;
		kartRunner.RestoreRunnerData(checkpoint.runnerData);
		lateralPos = kartRunner.GetLateralPosition();
	}

	public float GetSteerDirection()
	{
		return lateralPos;
	}

	public float GetSteerInputDirection()
	{
		return currentSteerInput;
	}

	public int GetThrottleInput()
	{
		return throttleInput;
	}

    public Quaternion GetOrientation()
	{
		return Quaternion.LookRotation(currentForward, kartRunner.GetUp());
	}

	public bool IsDrifting()
	{
		return drifting;
	}

	public bool IsDriftBoosting()
	{
		return driftBoostTime > 0;
	}

	public float GetDriftTime()
	{
		if (!IsDrifting()) { return 0; }

		return driftTime;
	}

	public int GetBoostIndex()
	{
		int index = -1;

		//if drifting then the boost index is the number of times drifted past each
		if (IsDrifting())
		{
			index++;

			List<DriftBoostTemplate> boosts = GetDriftBoosts();
			if (boosts != null)
			{
				foreach (DriftBoostTemplate boost in boosts)
				{
					if (driftTime > boost.driftTimeRequired)
					{
						index++;
					}
				}
			}
		}
		else if (driftBoostTime > 0f)
		{
			index = 0;

			if (lastBoost != null)
			{
				List<DriftBoostTemplate> boosts = GetDriftBoosts();
				if (boosts != null)
				{
					foreach (DriftBoostTemplate boost in boosts)
					{
						if (lastBoost.driftTimeRequired > boost.driftTimeRequired)
						{
							index++;
						}
					}
				}
			}
		}

		return index;
	}

	public int GetBoostIndexFromDriftTime(float time)
	{
		int index = 0;

		List<DriftBoostTemplate> boosts = GetDriftBoosts();
		if (boosts != null)
		{
			foreach (DriftBoostTemplate boost in boosts)
			{
				if (time > boost.driftTimeRequired)
				{
					index++;
				}
			}
		}

		return index;
	}

	public float GetNormalizedSpeed()
	{
		return currentThrottle / template.maxSpeed;
	}

    public float GetSpeed()
    {
        return currentThrottle;
    }

    public bool IsBoosting()
	{
		return kart.Buffs.GetThrottleMultiplier() > 1.01f || kart.Buffs.GetSpeedAdd() > 1f
                || (driftBoostTime > 0.1f && (driftBoostAmount > 1 || driftBoostAdd > 0));
	}

	//some passives make the object boost, so use this to check if they're travelling faster than top speed intentionally
	public bool IsBoostingOverPad()
	{
		return currentSurfaceType == TrackEntitySurfaceType.BoostPad || lastSurfaceType == TrackEntitySurfaceType.BoostPad &&
			   timeSinceLastSurface < aggregateBehaviourBySurface[TrackEntitySurfaceType.BoostPad].dropOffTime;
	}

	public bool IsOffroad()
	{
		return isOffroading;
	}

    public float GetDriftFillLevel()
	{
		float maxTime = 0;
		if (IsDrifting())
		{
			List<DriftBoostTemplate> boosts = GetDriftBoosts();
			if (boosts != null)
			{
				foreach (DriftBoostTemplate boost in boosts)
				{
					if (boost.driftTimeRequired > maxTime)
					{
						maxTime = boost.driftTimeRequired;
					}
				}

				foreach (DriftBoostTemplate boost in boosts)
				{
					if (boost.driftTimeRequired < maxTime && boost.driftTimeRequired > driftTime)
					{
						maxTime = boost.driftTimeRequired;
					}
				}

				float prevTime = 0;
				foreach (DriftBoostTemplate boost in boosts)
				{
					if (boost.driftTimeRequired > prevTime && boost.driftTimeRequired < maxTime)
					{
						prevTime = boost.driftTimeRequired;
					}
				}

				return Mathf.Max(0, Mathf.Min(1f, (driftTime - prevTime) / (maxTime - prevTime)));
			}
		}
		else if (driftBoostTime > 0f && driftBoostAmount > 0f)
		{
			if (lastBoost != null)
			{
				maxTime = lastBoost.boostTime;
			}
			else
			{
				List<DriftBoostTemplate> boosts = GetDriftBoosts();
				if (boosts != null)
				{
					foreach (DriftBoostTemplate boost in boosts)
					{
						if (boost.driftTimeRequired > maxTime)
						{
							maxTime = boost.boostTime;
						}
					}
				}
			}

			return Mathf.Max(0, Mathf.Min(1f, driftBoostTime / maxTime));
		}

		return 0f;
	}

	public bool IsNearEndOfLap()
	{
		return kartRunner.IsNearEndOfLap();
	}

	public string GetCurrentPassiveEffectString()
	{
		string passiveText = null;
		passiveTextLookup.TryGetValue(kart.GetCurrentSurfaceType(), out passiveText);
		return passiveText;
	}

    public float GetViewAcceleration()
	{
		return viewAcceleration;
	}

    public string GetDebugHandleString()
	{
		return kartRunner.GetDebugHandleString() +
			"\nSpeed: " + currentThrottle +
			"\nSteer Input:" + currentSteerInput +
			"\nSurface:" + kart.GetCurrentSurfaceType().ToString() +
			"\nHeight offset: " + kart.GetHandling().GetHeightOffset() +
			"\nfallOffReturnTime: " + fallOffReturnTime;
	}

    public void DrawHandles()
	{
		kartRunner.DrawHandles();
	}

	public void SetCurrentObstacle(Obstacle obst)
	{
		currentObstacle = obst;
		hasHitCurrentObstacle = false;
	}

	public void RemoveObstacle(Obstacle obst)
	{
		if (currentObstacle == obst)
		{
			currentObstacle = null;
		}
	}

	[System.Diagnostics.Conditional("UNITY_EDITOR")]
	private void AddDebugInfo(string key, float value)
	{
		if (addDebugInfo)
		{
		}
	}

	[System.Diagnostics.Conditional("UNITY_EDITOR")]
	public void AddDebugInfo(string key, Vector3 value)
	{
		if (addDebugInfo)
		{
		}
	}

	[System.Diagnostics.Conditional("UNITY_EDITOR")]
	public void AddDebugInfo(string key, string value)
	{
		if (addDebugInfo)
		{
		}
	}

	public void SetAddDebugInfo(bool addDebug)
	{
		addDebugInfo = addDebug;
	}

	public Vector3 GetFwd()
	{
		return currentForward;
	}

	public bool IsOnPositiveSurface()
	{
		if (currentSurfaceType != TrackEntitySurfaceType.Ontrack &&
		    currentSurfaceType != TrackEntitySurfaceType.Offtrack)
		{
			return currentPassiveBehaviour.speedAdd > 0 ||
			       currentPassiveBehaviour.speedMultiplier > 1f;
		}
		
		return false;
	}

	//this return false of on low speed surface
	public bool IsOnNegativeSurface()
	{
		if (currentSurfaceType != TrackEntitySurfaceType.Ontrack &&
		    currentSurfaceType != TrackEntitySurfaceType.Offtrack)
		{
			return currentPassiveBehaviour.speedAdd < 0 ||
			       currentPassiveBehaviour.speedMultiplier < 1f;
		}
		
		return false;
	}

	public bool IsAnyJumping()
	{
		return IsBigJumping() || IsSmallJumping();
	}

	public bool IsBigJumping()
	{
		return currentSurfaceType == TrackEntitySurfaceType.Jump && !IsHeightOffGround() && !HeightBackToZero();
	}

	public float GetDistanceToBigJumpLanding()
	{
		SplinePoint point = kartRunner.GetCurrentNode();
		int nodesChecked = 0;
		float distToLanding = 0;
		Vector3 locToLast = kartRunner.GetWorldPosition();
		while (nodesChecked < 5 && point != null)
		{
			nodesChecked++;
																						
			if (KartEntity.GetSurfaceTypeFromString(point.SurfaceType) == TrackEntitySurfaceType.Jump)
			{
				point = point.GetNextNode();

				distToLanding += Vector3.Distance(locToLast, point.Position);
				locToLast = point.Position;
			}
			else
			{
				return distToLanding;
			}
		}

		return 1000f;
	}

	public bool IsSmallJumping()
	{
		return (currentSurfaceType == TrackEntitySurfaceType.Jump && IsHeightOffGround()) || IsSmallJumpStarting();
	}

	public bool IsSmallJumpStarting()
	{
		return Time.time < jumpingForceTime;
	}

	public bool IsSmallJumpLanding()
	{
		return HeightBackToZero() && !IsFallingOff() && !kart.GetTrackRunner().GetCurrentNode().FallOffOnTrack;
	}

	public void OnApplyBuff(BuffTemplate buff)
	{
		currentThrottle += buff.instantSpeedAdd;
		currentThrottle *= buff.instantSpeedMultiply;

		currentThrottle = CalculateSpeedWithOverdrive(currentThrottle);

		if (buff.jumpOnApply)
		{
			OnTriggerJump();
		}
	}
	
	private float CalculateSpeedWithOverdrive(float speed)
	{
		float maxSpeed = GetMaxSpeed();
		
		//we want to gradually give decreasing power the more speed we go over the top speed (maxSpeed)
		if (speed > maxSpeed && overdriveDragCurve != null)
		{
			float amnt = speed - maxSpeed;

			speed = maxSpeed + overdriveDragCurve.Evaluate(amnt);
		}

		return speed;
	}

	public void AttachToKart(KartEntity target, float offset)
	{
		if (attachedKart != null)
		{
			attachedKart.SetAttachedBy(null);
		}

		attachedKart = target;
		target.SetAttachedBy(kart);

		attachedKartOffset = offset;
	}

	public bool IsAttachedToKart()
	{
		return attachedKart != null;
	}
}
