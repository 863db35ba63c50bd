/*
 * Spawns a kart's arrow indicator and tints it, feeding drift-boost colours, a fill amount and a
 * throttle-derived alpha into the arrow material's shader properties. CreateArrow loads the prefab
 * from resources and makes sure the instance carries this component.
 */
using com.torvinex.orca.config;
using UnityEngine;

public class KartArrow : MonoBehaviour
{
	private const string prefab = "kart/KartArrow";

	public MeshRenderer ArrowRenderer;

	public Color		RefularColor;
	public Color[]		DriftColors;

	private Color		lastColor;

	public void UpdateColour(KartTemplate template, bool isDriftBoosting, int boostIndex, int throttle, float driftFill)
	{
		Color unfilledColor		= RefularColor;
		Color filledColor	= RefularColor;

		if(isDriftBoosting) 
		{
			if(boostIndex >= 0 && DriftColors != null && DriftColors.Length > 0)
			{
				// The boost index is clamped to the last drift colour, so levels past the end of
				// the array reuse that colour.
				filledColor = DriftColors[Mathf.Min(boostIndex, DriftColors.Length - 1)];
			}
		}
		else if(boostIndex >= 0 )
		{
			if(DriftColors != null && DriftColors.Length > 0)
			{
				filledColor = DriftColors[Mathf.Min(boostIndex, DriftColors.Length - 1)];
			}

			// When not boosting, the unfilled part shows the previous level's colour and the
			// filled part shows the current one. At index 0 the unfilled part stays the regular
			// colour.
			if(boostIndex >= 1 && DriftColors != null && DriftColors.Length > 0)
			{
				unfilledColor = DriftColors[Mathf.Min(boostIndex - 1, DriftColors.Length - 1)];
			}
		}

		// Alpha is throttle over 5000, then any value above 0.6 jumps to 0.8 and any value below
		// 0.2 rises to 0.2. For example, throttle 2500 gives 0.5 and 3500 gives 0.8.
		float Alpha = throttle / 5000f;

		if(Alpha > 0.6f) Alpha = 0.8f;
		if(Alpha < 0.2f) Alpha = 0.2f;

		if(ArrowRenderer != null) 
		{
			ArrowRenderer.material.SetColor("_UnfilledColor", unfilledColor);
			ArrowRenderer.material.SetColor("_FilledColor", filledColor);
			ArrowRenderer.material.SetFloat("_Fill", driftFill);
			ArrowRenderer.material.SetFloat("_Alpha", Alpha);
		}
	}

	public static KartArrow CreateArrow()
	{
		GameObject prefabGo = AssetLoader.LoadResource(prefab) as GameObject;	
		if (prefabGo != null)
		{	
			GameObject go = AssetLoader.Instantiate<GameObject>(prefabGo);
			
			if (go != null)
			{						
				KartArrow arrow = go.GetComponent<KartArrow>();
				if (arrow == null)
					arrow = go.AddComponent<KartArrow>();
				
				return arrow;
			}
		}

		return null;
	} 
}
