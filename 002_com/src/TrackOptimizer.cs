using UnityEngine;
using UnityEngine.SceneManagement;

namespace com.torvinex.eta.config
{
	/// <summary>
	/// Prepares a track scene for racing once it has loaded, before the race world is built on it:
	/// the scenery's animators that always animate are set to animate only while they are seen, so
	/// the animation of scenery off screen costs nothing. Animators under the UI root, which
	/// outlives the scene, are left as they are.
	/// </summary>
	public class TrackOptimizer
	{
		public void PerformRuntimeOptimisation(Scene scene)
		{
			Transform uiRoot = RootUI.Instance != null ? RootUI.Instance.transform.root : null;
			int culled = 0;
			foreach (Animator animator in Object.FindObjectsOfType<Animator>())
			{
				if (animator.transform.root != uiRoot && animator.cullingMode == AnimatorCullingMode.AlwaysAnimate)
				{
					animator.cullingMode = AnimatorCullingMode.CullUpdateTransforms;
					culled++;
				}
			}
			Logger.InfoCh(LogChannels.Assets, "Track scene '" + scene.name + "' optimised: " + culled + " animators culled when unseen");
		}
	}
}
