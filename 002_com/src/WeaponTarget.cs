/*
 * Describes a weapon's target. It is either a live kart, whose position, orientation and track
 * progress are read fresh on every call, or a fixed snapshot passed to the second constructor.
 * Each getter uses the kart when one is set and otherwise returns the stored values. The direction
 * helpers rotate unit axes by GetOrientation.
 */
using com.torvinex.orca.config;
using com.torvinex.orca.model;
using UnityEngine;

public class WeaponTarget
{
	public WeaponTarget(KartEntity kart)
	{
		this.kart = kart;
	}

	public WeaponTarget(Vector3 position, Quaternion orientation, float splineDist, float splineLat)
	{
		this.pos = position;
		this.rot = orientation;
		this.distanceAroundSpline = splineDist;
		this.splineLateral = splineLat;
	}

	public float GetTrackLateralPosition()
	{
		// For the snapshot form this returns 0, not the stored splineLateral that GetSplineLateral
		// returns.
		return (!(this.kart != null)) ? 0f : this.kart.GetLateralPosition();
	}

	public Vector3 GetPosition()
	{
		if (this.kart != null)
		{
			return this.kart.WorldPosition;
		}
		return this.pos;
	}

	public Quaternion GetOrientation()
	{
		if (this.kart != null)
		{
			return this.kart.Orientation;
		}
		return this.rot;
	}

	public float GetDistanceAroundSpline()
	{
		if (this.kart != null)
		{
			return this.kart.GetTrackRunner().GetTotalTravelled();
		}
		return this.distanceAroundSpline;
	}

	public float GetSplineLateral()
	{
		if (this.kart != null)
		{
			return this.kart.GetTrackRunner().GetLateralPosition();
		}
		return this.splineLateral;
	}

	public KartEntity GetKart()
	{
		return this.kart;
	}

	public Vector3 GetForward()
	{
		// With the identity orientation this gives (0, 0, 1); the up and right helpers below give
		// (0, 1, 0) and (1, 0, 0).
		return this.GetOrientation() * Vector3.forward;
	}

	public Vector3 GetUp()
	{
		return this.GetOrientation() * Vector3.up;
	}

	public Vector3 GetRight()
	{
		return this.GetOrientation() * Vector3.right;
	}

	private KartEntity kart;

	private Vector3 pos;

	private Quaternion rot;

	private float distanceAroundSpline;

	private float splineLateral;
}
