/*
 * Toggles a weapon box between two states: shown, with the box and spawn effect on, and hidden,
 * with only the hide effect on. Any unassigned reference is skipped.
 */
using UnityEngine;

public class WeaponBoxView : MonoBehaviour 
{
	public GameObject Box;
	public GameObject SpawnVfx;
	public GameObject HideVfx;
		
	public void Show()
	{
		if(Box)
		{
			Box.SetActive(true);
		}
		
		if(SpawnVfx)
		{
			SpawnVfx.SetActive(true);
		}
		
		if(HideVfx)
		{
			HideVfx.SetActive(false);
		}
	}
	
	public void Hide()
	{
		if(Box)
		{
			Box.SetActive(false);
		}
		
		if(SpawnVfx)
		{
			SpawnVfx.SetActive(false);
		}
		
		if(HideVfx)
		{
			HideVfx.SetActive(true);
		}
	}
}
