using System;

namespace TorviNex.Graphics
{
	/// <summary>
	/// Common interface for different individual quality level modules (e.g. textures, resolution)
	/// </summary>
	public abstract class QualityLevelModule
	{
		/// <summary>
		/// Set the graphics state to the supplied qualityLevel (typically this calls some Unity GraphicsEngine function)
		/// </summary>
		public abstract void SetQualityLevel(int level);

		/// <summary>
		/// This allows us to calculate which corresponding Raksha class this module needs.
		/// </summary>
		/// <returns>The raksha type.</returns>
		public abstract Type GetRakshaType();

		/// <summary>
		/// Initialise this module from a raksha settings object for the given quality level
		/// (e.g. take low textures from this setting)
		/// For each module (texture, resolution etc) we will need to initialise all of the levels
		/// </summary>
		public abstract void InitialiseLevel(raksha.RakshaItem settings, int level);

		protected QualityLevelModule() { }

		/// <summary>
		/// Overload of initialise that takes an array of raksha settings and initialises each quality level
		/// from the matching entry. Nothing is initialised unless the array holds an entry for every level.
		/// </summary>
		/// <param name="settings">Settings.</param>
		public void Initialise(raksha.RakshaItem[] settings)
		{
			// A shorter array leaves every level at its defaults, not only the missing ones.
			if (settings != null && settings.Length >= QualityLevel.Count)
			{
				for (int i = 0; i < QualityLevel.Count; i++)
				{
					this.InitialiseLevel(settings[i],i);
				}
			}
		}
	}
}
