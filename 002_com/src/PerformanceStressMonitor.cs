/*
 * Run is an empty static method, so calling it has no effect.
 */
using UnityEngine;

public class PerformanceStressMonitor : MonoBehaviour
{
	public static void Run()
	{
	}
}
