/// <summary>
/// Holds the analytics event names as dotted strings, grouped by area in nested static classes. In
/// most groups a Name field holds the prefix, and each event is that prefix plus a dot and a
/// suffix, so Race.End is "race.end". Video and UserProperties have no Name field and spell out
/// their full strings. Callers read these fields, and nothing here sends an event.
/// </summary>
public static class OrcaAnalyticEvents
{
	public static class Race
	{
		/// <summary>
		/// Fields initialize in textual order, so Name must stay above the fields built from it. If
		/// it were moved below them, they would be built from a null Name, which concatenates as
		/// empty and gives values like ".hit_button".
		/// </summary>
		public static readonly string Name = "race";
		public static readonly string HitButton = Name + ".hit_button";
		public static readonly string EnterLobby = Name + ".enter_lobby";
		public static readonly string StartLine = Name + ".start_line";
		public static readonly string End = Name + ".end";
		public static readonly string Result = Name + ".result";
		public static readonly string Collect = Name + ".collect";
		public static readonly string Performance = Name + ".performance";
		public static readonly string Deploy = Name + ".deploy";
		public static readonly string PlayerHit = Name + ".player_hit";
		public static readonly string TrackNodeTime = Name + ".node_time";
	}

	public static class Party
	{
		public static readonly string Name = "party";
		public static readonly string Create = Name + ".create";
		public static readonly string Join = Name + ".join";
		public static readonly string Exit = Name + ".exit";
	}

	public static class Tutorial
	{
		public static readonly string Name = "tutorial";
		public static readonly string Progress = Name + ".progress";
	}

	public static class Reward
	{
		public static readonly string Name = "reward";
		public static readonly string Receive = Name + ".receive";
	}

	public static class Economy
	{
		/// <summary>
		/// The prefix here is "ig", not "economy", so Buy is "ig.purchase".
		/// </summary>
		public static readonly string Name = "ig";
		public static readonly string Buy = Name + ".purchase";
	}

	public static class Performance
	{
		public static readonly string Name = "performance";
		/// <summary>
		/// The suffix holds its own dot, giving "performance.track.fps".
		/// </summary>
		public static readonly string TrackFps = Name + ".track.fps";
	}

	public static class Video
	{
		/// <summary>
		/// Both names share the "ad" prefix without a Name field, so a rename must edit each
		/// string.
		/// </summary>
		public static readonly string Start = "ad.start";
		public static readonly string Complete = "ad.complete";
	}

	public static class UserProperties
	{
		public static readonly string Props = "user.properties";
	}

	public static class App
	{
		public static readonly string Name = "app";
		public static readonly string Error = Name + ".error";
		public static readonly string View = Name + ".view";
	}

	public static class InAppPurchase
	{
		public static readonly string Name = "iap";
		public static readonly string Attempt = Name + ".attempt";
		public static readonly string Success = Name + ".success";
	}
}
