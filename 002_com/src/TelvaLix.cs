/*
 * Turns a screenshot, texture or canvas into a PNG file path and passes it to Share. Share only
 * logs a message, and CanShare reports false.
 */
using System.IO;
using UnityEngine;

public class TelvaLix
{
	public static bool CanShare()
	{
		return false;
	}

	public static void ShareScreenshotWithText(string text)
	{
		// This method and ShareImage write to the same SavedTexture.png path, so each call
		// overwrites the last image.
		string imagePath = Application.persistentDataPath + "/SavedTexture.png";
		Application.CaptureScreenshot(imagePath);
		Share(text, imagePath, string.Empty, string.Empty);
	}

	public static void Share(string shareText, string imagePath, string url = "", string subject = "")
	{
		Debug.Log("No sharing set up for this platform.");
	}

	public static void ShareImage(string title, Texture img)
	{
		Texture2D texture = null;
		// Only Texture2D and RenderTexture are handled. A null or other texture leaves texture
		// null, and nothing is written or shared.
		if (img != null)
		{
			if (img is Texture2D)
			{
				texture = img as Texture2D;
			}
			else if (img is RenderTexture)
			{
				// ReadPixels reads from the active render target, so the input is made active for
				// the read and the previous target is restored after.
				RenderTexture previousActive = RenderTexture.active;
				RenderTexture.active = img as RenderTexture;
				texture = new Texture2D(img.width, img.height);
				texture.ReadPixels(new Rect(0f, 0f, texture.width, texture.height), 0, 0);
				RenderTexture.active = previousActive;
			}
		}

		if (texture != null)
		{
			byte[] pngData = texture.EncodeToPNG();
			string imagePath = Application.persistentDataPath + "/SavedTexture.png";
			File.WriteAllBytes(imagePath, pngData);
			Share(title, imagePath, string.Empty, string.Empty);
		}
	}

	public static void ShareCanvas(string title, Canvas canvas)
	{
		Camera camera = canvas.worldCamera;
		if (camera != null)
		{
			RenderTexture previousActive = RenderTexture.active;
			// The temporary texture is screen-sized. After the one Render call, the rendering path
			// and active target are restored, the camera's target is cleared, and the texture is
			// released.
			RenderTexture renderTexture = RenderTexture.GetTemporary(Screen.width, Screen.height);
			camera.targetTexture = renderTexture;
			RenderTexture.active = renderTexture;
			RenderingPath previousPath = camera.renderingPath;
			camera.renderingPath = RenderingPath.DeferredLighting;
			camera.Render();
			camera.renderingPath = previousPath;
			Texture2D texture = new Texture2D(renderTexture.width, renderTexture.height, TextureFormat.RGB24, false);
			texture.ReadPixels(new Rect(0f, 0f, texture.width, texture.height), 0, 0);
			texture.Apply(false);
			RenderTexture.active = previousActive;
			camera.targetTexture = null;
			RenderTexture.ReleaseTemporary(renderTexture);
			ShareImage(title, texture);
		}
	}
}
