namespace TorviNex.Graphics
{
	/// <summary>
	/// The level of detail of visual effects, which the VFX quality module sets per quality level.
	/// </summary>
	public class EffectLOD
	{
		public enum LOD
		{
			Low,
			High
		}

		private static EffectLOD instance;

		public static EffectLOD Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new EffectLOD();
				}
				return instance;
			}
		}

		public LOD EffectLevel = LOD.High;
	}
}
