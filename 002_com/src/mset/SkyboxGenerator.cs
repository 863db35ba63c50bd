/*
 * Skybox options: corner, texture size, quality and color encoding.
 */
using UnityEngine;

namespace mset{
	public enum Corner {
		TopLeft,
		TopRight,
		BottomLeft,
		BottomRight
	}

	public enum TexSize {
		/// <summary>
		/// 2 raised to each value gives the number in the member's name, for example 2^8 = 256 for
		/// _256.
		/// </summary>
		_16 = 4,
		_32 = 5,
		_64 = 6,
		_128 = 7,
		_256 = 8,
		_512 = 9,
		_1024 = 10
	}

	public enum Quality {
		ultra,
		high,
		medium,
		low,
		custom
	}

	public enum ColorMode : int { 
		RGB8,
		RGBM8, 
		RGBE8
	}

	public enum ColorModeLabel {
		LDR,
		HDR,
	}

}
