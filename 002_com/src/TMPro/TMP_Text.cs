using System;
using System.Security.Cryptography;
using UnityEngine;
using UnityEngine.UI;

#pragma warning disable 0618, 0067, 3021

namespace TMPro
{
    ///// <summary>
    ///// Class which contains the XML data tag information.
    ///// </summary>
	public struct XML_TagAttribute
	{
		/// <summary>
		/// Tag name is matched by hash, so renaming a tag changes its hash and breaks the match.
		/// </summary>
		public int nameHashCode;
		public TagType valueType;
		/// <summary>
		/// Start, decimal position and length index into the source text buffer rather than holding
		/// a copy of the value.
		/// </summary>
		public int valueStartIndex;
		public int valueDecimalIndex;
		public int valueLength;
		public int valueHashCode;
	}


    /// <summary>
    /// Enum which contains the different units of measurement which various tags can use.
    /// </summary>
	public enum TagUnits
	{
		Pixels,
		FontUnits,
		Percentage
	}

    /// <summary>
    /// Enum containing the different types of tags.
    /// </summary>
	public enum TagType
	{
		/// <summary>
		/// Values are powers of two, so they can be tested as bit flags. None is zero and matches
		/// no flag.
		/// </summary>
		None = 0,
		NumericalValue = 1,
		StringValue = 2,
		ColorValue = 4
	}


    /// <summary>
    /// Enum containing several different overflow modes for text that exceeds the extents of the text container.
    /// </summary>
    public enum TextOverflowModes { Overflow = 0, Ellipsis = 1, Masking = 2, Truncate = 3, ScrollRect = 4, Page = 5 };


    /// <summary>
    /// Enum containing flags providing information about the state of the text object.
    /// </summary>
    public enum TextRenderFlags { DontRender = 0x0, Render = 0xFF };


    /// <summary>
    /// The method used to project the source texture onto the target mesh.
    /// </summary>
    public enum TextureMappingOptions { Character = 0, Line = 1, Paragraph = 2, MatchAspect = 3 };


    public enum TMP_TextElementType { Character, Sprite }


    public struct TagAttribute
    {
        public int startIndex;
        public int length;
        public int hashCode;
    }

    // Structures for managing Pages and Line Information.
    public struct TMP_PageInfo
    {
        /// <summary>
        /// Both indices are inclusive bounds into the character info for the page.
        /// </summary>
        public int firstCharacterIndex;
        public int lastCharacterIndex;
        public float ascender;
        public float baseLine;
        public float descender;
    }

    public struct TMP_SpriteInfo
    {
        /// <summary>
        /// Ties a sprite to the character slot and the vertex offset it occupies in the mesh.
        /// </summary>
        public int spriteIndex;
        public int characterIndex;
        public int vertexIndex;
    }
}
