/*
 * Evaluates points on a cubic Bezier curve and on a uniform Catmull-Rom spline at parameter t. The
 * Catmull-Rom weights return start at t 0 and end at t 1, with prev and next only shaping the
 * tangents.
 */
using System;
using UnityEngine;
using Object=UnityEngine.Object;

using com.torvinex.orca.config;
using DateTime=System.DateTime;

public static class CurveMaths
{
	public static Vector3 Bezier(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
	{
		return Mathf.Pow(1 - t, 3) * p0 + 3*Mathf.Pow(1 - t, 2) * t * p1 + 3 * (1 - t) * Mathf.Pow(t, 2) * p2 + Mathf.Pow(t, 3) * p3;
	}
	public static Vector3 CatmullRom(Vector3 prev, Vector3 start, Vector3 end, Vector3 next, float t)
	{
		return CatmullRom (ref prev, ref start, ref end, ref next, t);
	}
	
	public static Vector3 CatmullRom(ref Vector3 prev, ref Vector3 start, ref Vector3 end, ref Vector3 next, float t)
	{
		float t2 = t*t;
		float t3 = t2*t;
		
		float a = -0.5f*t3 + t2 - 0.5f*t;
		float b = 1.5f*t3 - 2.5f*t2 + 1;
		float c = -1.5f*t3 + 2f*t2 + 0.5f*t;
		float d = 0.5f*t3 - 0.5f*t2;
		
		return a * prev + b * start + c * end + d * next;
	}
}
