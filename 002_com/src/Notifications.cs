/*
 * Acts as a static front for local notifications: it creates a platform implementation on first
 * use and forwards each call to it. Outside the editor the implementation is AndroidNotifications.
 * In the editor none is created, so each call only writes a debug line. Each public method logs
 * its call on the "Notifications" channel before forwarding it.
 */
using System;
using JsonFx.Json;
using UnityEngine;

/// <summary>
/// Data for one notification, filled by OrcaNotifications.ScheduleNotification; the Android
/// implementation reads every field except iosBody.
/// </summary>
public class NotificationParameters
{
	public string iosBody;
	public string androidTicker;
	public string androidTitle;
	public string androidBody;
	public string icon;
	public string bigIcon;
	public Color32 backgroundColour;
	public DateTime notificationTime;
}

public static class Notifications
{
	private static INotifications instance;

	private static void EnsureInstance()
	{
		if ( instance != null )
		{
			return;
		}

		// Leaving instance null in the editor makes every later call skip the forwarding step.
		if ( !Application.isEditor )
		{
			instance = new AndroidNotifications();
		}
	}

	public static void Register()
	{
		EnsureInstance();

		DebugLog( "Notifications", instance, "Register" );

		if ( instance != null )
		{
			instance.Register();
		}
	}

	public static void ClearLocalNotifications()
	{
		EnsureInstance();

		DebugLog( "Notifications", instance, "ClearLocalNotifications" );

		if ( instance != null )
		{
			instance.ClearNotifications();
		}
	}

	public static void EnqueueNotification( NotificationParameters notification )
	{
		EnsureInstance();

		DebugLog( "Notifications", instance, "EnqueueNotification", JsonWriter.Serialize ( notification ) );

		if ( instance != null )
		{
			instance.EnqueueNotification( notification );
		}
	}

	public static void FinishedAddingNotifications()
	{
		EnsureInstance();

		DebugLog( "Notifications", instance, "FinishedAddingNotifications" );

		if ( instance != null )
		{
			instance.FinishedAddingNotifications();
		}
	}

	private static void DebugLog ( string channel, params object[] objects )
	{
		Logger.DebugCh( channel, objects );
	}
}
