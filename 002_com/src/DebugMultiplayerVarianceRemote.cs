/*
 * Replays a kart's captured syncs on a cloned remote-player kart after a fixed delay and measures
 * how far the clone's view drifts from the original kart's view. Copy builds the clone once;
 * AddToBuffer collects syncs; each Tick releases all unsent syncs through KartSyncReceived every
 * 1.6 seconds, closes the current batch of recorded positions, then records paired positions and
 * the largest distance seen. GizmoRender draws each closed batch in a rotating colour and the open
 * batch in grey, with lines coloured by distance.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using com.torvinex.orca;

public class DebugMultiplayerVarianceRemote : IKartSyncable
{
	/// <summary>
	/// Time between releases of buffered syncs, acting as the simulated delay.
	/// </summary>
	private const float LATENCY_SECONDS = 1.6f;

	public Action<KartSync> KartSyncReceived { get; set; }
	public Func<KartSync> KartSyncRequested { get; set; }

	private KartEntity originalKartEntity;
	private KartView originalKartView;

	private KartEntity clone;
	private KartView cloneView;

	private List<KartSync> buffer = new List<KartSync>();

	struct CalculatedData
	{
		public List<Vector3> originalKartViewPositions;
		public List<Vector3> viewPositions;
		public List<KartSync> kartSyncs;
		/// <summary>
		/// Buffer count at the moment this batch was closed.
		/// </summary>
		public int lastSyncCount;
	}

	private List<CalculatedData> calculatedData = new List<CalculatedData>();
	private CalculatedData currentCalculatedData;
	/// <summary>
	/// Index of the first buffered sync not yet released to the clone.
	/// </summary>
	private int sendCounter = 0;
	private float nextSendTime = 0;
	private float maxVariance = 0;
	private Color[] colourLookup = new Color[]{new Color(0,1,0.4f),new Color(0.4f,0,1),new Color(0,1,0.8f),new Color(0,0.5f,1)};

	public void Destroy()
	{
		if (clone != null)
		{
			clone = null;
		}

		if (cloneView != null)
		{
			UnityEngine.Object.DestroyImmediate(cloneView.gameObject);
			cloneView = null;
		}
	}

	public void Copy(KartEntity toCopy, CompetitorSetup competitor, int startPosition, KartWorld world)
	{
		// Only the first call builds a clone; later calls are ignored until Destroy clears both
		// fields.
		if (clone != null || cloneView != null) return;

		originalKartEntity = toCopy;

		// Copies the competitor but marks it as a remote player with no Player, so the clone is
		// driven by received syncs.
		CompetitorSetup setup = new CompetitorSetup
		{
			KartLevel = competitor.KartLevel,
			Kart = competitor.Kart,
			KartSkin = competitor.KartSkin,
			KartTint = competitor.KartTint,
			Character = competitor.Character,
			Type = com.torvinex.orca.model.CompetitorType.remotePlayer,
			StartPosition = competitor.StartPosition,
			Name = competitor.Name,
			Clide = competitor.Clide,
			Player = null,
			AiAbility = competitor.AiAbility
		};

		clone = new KartEntity(setup, world.Spline, world, startPosition);
		cloneView = KartView.Create(clone);

		InitCalculatedData();
	}

	public void AddToBuffer(KartSync toAdd)
	{
		buffer.Add(toAdd);
		// Needs currentCalculatedData initialised, which Copy or the first Tick does.
		currentCalculatedData.kartSyncs.Add(toAdd);
	}

	public float GetMaxVariance()
	{
		return maxVariance;
	}

	private void InitCalculatedData()
	{
		currentCalculatedData = new CalculatedData();
		currentCalculatedData.originalKartViewPositions = new List<Vector3>();
		currentCalculatedData.viewPositions = new List<Vector3>();
		currentCalculatedData.kartSyncs = new List<KartSync>();
	}

	public void Tick(float deltaTime, float worldTimePassed)
	{
		if (originalKartView == null)
		{
			// Looked up again on every tick until WorldView returns a view for the original
			// entity.
			originalKartView = WorldView.Current.GetKartView(originalKartEntity);
		}
		
		// nextSendTime starts at 0, so the first tick releases at once and opens a fresh batch.
		if (Time.time > nextSendTime)
		{
			//Send kart snaps
			for (int i = sendCounter, count = buffer.Count; i < count; ++i)
			{
				KartSyncReceived(buffer[i]);
			}

			sendCounter = buffer.Count;
			nextSendTime = Time.time + LATENCY_SECONDS;

			// Records how many syncs had been released when this batch closed.
			currentCalculatedData.lastSyncCount = sendCounter;

			calculatedData.Add(currentCalculatedData);
			InitCalculatedData();
		}

		if (clone != null && originalKartEntity != null && originalKartView != null)
		{
			clone.Tick(deltaTime);

			if (cloneView != null)
			{
				var originalKartPosition = originalKartView.transform.position;
				var clonePosition = cloneView.transform.position;

				currentCalculatedData.originalKartViewPositions.Add(originalKartPosition);
				currentCalculatedData.viewPositions.Add(clonePosition);

				// Running maximum over all ticks; it is never lowered.
				maxVariance = Mathf.Max(maxVariance, Vector3.Distance(originalKartPosition, clonePosition));
			}
		}
	}

	private static readonly Vector3 cubeSize = new Vector3(0.25f, 0.25f, 0.25f);
	public void GizmoRender()
	{
		for(int i = 0, count = calculatedData.Count; i < count; i++)
		{
			CalculatedData compareData = calculatedData[i];
			if (compareData.viewPositions.Count > 0)
			{
				// Batch i uses colour i mod 4 from the lookup.
				Gizmos.color = colourLookup[i % colourLookup.Length];
				DrawViewVariance(compareData.originalKartViewPositions, compareData.viewPositions);

				StringBuilder builder = new StringBuilder();
				foreach(KartSync sync in compareData.kartSyncs)
				{
					builder.AppendFormat("[{0}] height = {1}\n", sync.KartSnapshot.timeMs, sync.KartSnapshot.handlingData.heightOffset);
				}
			}
		}
		// Stays null until InitCalculatedData has run once.
		if (currentCalculatedData.viewPositions != null)
		{
			Gizmos.color = Color.grey;
			DrawViewVariance(currentCalculatedData.originalKartViewPositions, currentCalculatedData.viewPositions);
		}
	}

	/// <summary>
	/// The two lists must be index-aligned; Tick always adds to both together.
	/// </summary>
	private void DrawViewVariance(List<Vector3> originalViewPositions, List<Vector3> cloneViewPositions)
	{
		var originalColor = Gizmos.color;
		for (int i = 0, count = cloneViewPositions.Count; i < count; ++i)
		{
			var originalKartPosition = originalViewPositions[i];
			var clonePosition = cloneViewPositions[i];

			Gizmos.color = originalColor;
			Gizmos.DrawCube(originalKartPosition, cubeSize);
			Gizmos.DrawSphere(clonePosition, 0.25f);

			// Red marks a clone more than 40 units from the original, green otherwise.
			Gizmos.color = Vector3.Distance(clonePosition, originalKartPosition) > 40.0f
				? Color.red
				: Color.green;
			Gizmos.DrawLine(originalKartPosition, clonePosition);
		}
	}
}
