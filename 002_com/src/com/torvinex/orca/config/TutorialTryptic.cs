namespace com.torvinex.orca.config
{
	using System.ComponentModel;
	using JsonFx.Json;
	using raksha;
	using com.torvinex.orca;
	using com.torvinex.sharedlang;
	using com.torvinex.assets;

	/// <summary>
	/// This record holds three parallel panels. The fields suffixed 1, 2 and 3 belong to panels one
	/// to three. Most _id fields hold keys into AssetsConfig or LangConfig, resolved by the
	/// JsonIgnore properties below.
	/// </summary>
	public class TutorialTryptic : RakshaItem 
	{
		/// <summary>
		/// The id has no DefaultValue because Write always emits it, even when it is empty.
		/// </summary>
		public string id = string.Empty;

		[DefaultValue("")]
		public string uiImage1_id = string.Empty;

		[DefaultValue("")]
		public string uiImage2_id = string.Empty;

		[DefaultValue("")]
		public string uiImage3_id = string.Empty;

		[DefaultValue("")]
		public string title1_id = string.Empty;

		[DefaultValue("")]
		public string title2_id = string.Empty;

		[DefaultValue("")]
		public string title3_id = string.Empty;

		[DefaultValue("")]
		public string description1_id = string.Empty;

		[DefaultValue("")]
		public string description2_id = string.Empty;

		[DefaultValue("")]
		public string description3_id = string.Empty;

		/// <summary>
		/// Colours are kept as raw strings and are passed through unparsed by both ReadKey and
		/// Write.
		/// </summary>
		[DefaultValue("")]
		public string bgColour1 = string.Empty;

		[DefaultValue("")]
		public string bgColour2 = string.Empty;

		[DefaultValue("")]
		public string bgColour3 = string.Empty;

		[DefaultValue("")]
		public string vfx1_id = string.Empty;

		[DefaultValue("")]
		public string vfx2_id = string.Empty;

		[DefaultValue("")]
		public string vfx3_id = string.Empty;

		/// <summary>
		/// These bools have no DefaultValue, and Write emits them unconditionally, so false is
		/// stored explicitly rather than omitted.
		/// </summary>
		public bool arrowEnabled1;
		public bool arrowEnabled2;
		public bool arrowEnabled3;

		public TutorialTryptic() : base() { }
		public TutorialTryptic(RakshaRoot root) : base(root) { }

		/// <summary>
		/// The derived properties look up their ids on every access, with no caching. They are
		/// JsonIgnore so JSON holds only the ids, and the resolved objects are never serialized.
		/// </summary>
		[JsonIgnore]
		public UnityAsset uiImage1
		{
			// The lookup goes through the AssetsConfig held by this item's root, so it depends on
			// that root being set.
			get { return this.GetDb<AssetsConfig>().GetAssetById(uiImage1_id); }
		}

		[JsonIgnore]
		public UnityAsset uiImage2
		{
			get { return this.GetDb<AssetsConfig>().GetAssetById(uiImage2_id); }
		}

		[JsonIgnore]
		public UnityAsset uiImage3
		{
			get { return this.GetDb<AssetsConfig>().GetAssetById(uiImage3_id); }
		}

		[JsonIgnore]
		public Translation title1
		{
			// Titles and descriptions resolve through LangConfig rather than AssetsConfig.
			get { return this.GetDb<LangConfig>().GetTranslationById(title1_id); }
		}

		[JsonIgnore]
		public Translation title2
		{
			get { return this.GetDb<LangConfig>().GetTranslationById(title2_id); }
		}

		[JsonIgnore]
		public Translation title3
		{
			get { return this.GetDb<LangConfig>().GetTranslationById(title3_id); }
		}

		[JsonIgnore]
		public Translation description1
		{
			get { return this.GetDb<LangConfig>().GetTranslationById(description1_id); }
		}

		[JsonIgnore]
		public Translation description2
		{
			get { return this.GetDb<LangConfig>().GetTranslationById(description2_id); }
		}

		[JsonIgnore]
		public Translation description3
		{
			get { return this.GetDb<LangConfig>().GetTranslationById(description3_id); }
		}

		[JsonIgnore]
		public UnityAsset vfx1
		{
			get { return this.GetDb<AssetsConfig>().GetAssetById(vfx1_id); }
		}

		[JsonIgnore]
		public UnityAsset vfx2
		{
			get { return this.GetDb<AssetsConfig>().GetAssetById(vfx2_id); }
		}

		[JsonIgnore]
		public UnityAsset vfx3
		{
			get { return this.GetDb<AssetsConfig>().GetAssetById(vfx3_id); }
		}

		/// <summary>
		/// Keys 1 to 13 share one data version and keys 14 to 19 share the next. Unknown keys are
		/// skipped, so newer data with extra keys still reads.
		/// </summary>
		protected override void ReadKey(int _key, ProtoInput _input)
		{
			// An absent key leaves its field at the initializer. Because Write omits empty
			// strings, an empty id and a missing key read back the same way.
			switch (_key)
			{		
			// inline at 1 _dataVersion 36
				case 1:		this.id = _input.ReadString();
					break;
			// inline at 2 added _dataVersion 36
				case 2:		this.uiImage1_id = _input.ReadString();
					break;
			// inline at 3 added _dataVersion 36
				case 3:		this.uiImage2_id = _input.ReadString();
					break;
			// inline at 4 added _dataVersion 36
				case 4:		this.uiImage3_id = _input.ReadString();
					break;
			// inline at 5 added _dataVersion 36
				case 5:		this.title1_id = _input.ReadString();
					break;
			// inline at 6 added _dataVersion 36
				case 6:		this.title2_id = _input.ReadString();
					break;
			// inline at 7 added _dataVersion 36
				case 7:		this.title3_id = _input.ReadString();
					break;
			// inline at 8 added _dataVersion 36
				case 8:		this.description1_id = _input.ReadString();
					break;
			// inline at 9 added _dataVersion 36
				case 9:		this.description2_id = _input.ReadString();
					break;
			// inline at 10 added _dataVersion 36
				case 10:	this.description3_id = _input.ReadString();
					break;
			// inline at 11 added _dataVersion 36
				case 11:	this.bgColour1 = _input.ReadString();
					break;
			// inline at 12 added _dataVersion 36
				case 12:	this.bgColour2 = _input.ReadString();
					break;
			// inline at 13 added _dataVersion 36
				case 13:	this.bgColour3 = _input.ReadString();
					break;
			// inline at 14 added _dataVersion 37
				case 14:	this.vfx1_id = _input.ReadString();
					break;
			// inline at 15 added _dataVersion 37
				case 15:	this.vfx2_id = _input.ReadString();
					break;
			// inline at 16 added _dataVersion 37
				case 16:	this.vfx3_id = _input.ReadString();
					break;
			// inline at 17 added _dataVersion 37
				case 17:	this.arrowEnabled1 = _input.ReadBool();
					break;
			// inline at 18 added _dataVersion 37
				case 18:	this.arrowEnabled2 = _input.ReadBool();
					break;
			// inline at 19 added _dataVersion 37
				case 19:	this.arrowEnabled3 = _input.ReadBool();
					break;
			// end generated
				default:	_input.Skip(); break;
			}
		}

		/// <summary>
		/// Keys are written in ascending order. Only the strings are conditional: id and the three
		/// arrow flags are always emitted.
		/// </summary>
		public override void Write(ProtoOutput _output)
		{
			// inline at 1 _dataVersion 36
			_output.Write(1,this.id);
			// IsNullOrEmpty skips both null and empty. A null field is therefore not written and
			// reads back as the empty-string initializer, never null.
			if(!string.IsNullOrEmpty(this.uiImage1_id))
			{
				// inline at 2, added 36
				_output.Write(2,this.uiImage1_id);
			}
			if(!string.IsNullOrEmpty(this.uiImage2_id))
			{
				// inline at 3, added 36
				_output.Write(3,this.uiImage2_id);
			}
			if(!string.IsNullOrEmpty(this.uiImage3_id))
			{
				// inline at 4, added 36
				_output.Write(4,this.uiImage3_id);
			}
			if(!string.IsNullOrEmpty(this.title1_id))
			{
				// inline at 5, added 36
				_output.Write(5,this.title1_id);
			}
			if(!string.IsNullOrEmpty(this.title2_id))
			{
				// inline at 6, added 36
				_output.Write(6,this.title2_id);
			}
			if(!string.IsNullOrEmpty(this.title3_id))
			{
				// inline at 7, added 36
				_output.Write(7,this.title3_id);
			}
			if(!string.IsNullOrEmpty(this.description1_id))
			{
				// inline at 8, added 36
				_output.Write(8,this.description1_id);
			}
			if(!string.IsNullOrEmpty(this.description2_id))
			{
				// inline at 9, added 36
				_output.Write(9,this.description2_id);
			}
			if(!string.IsNullOrEmpty(this.description3_id))
			{
				// inline at 10, added 36
				_output.Write(10,this.description3_id);
			}
			if(!string.IsNullOrEmpty(this.bgColour1))
			{
				// inline at 11, added 36
				_output.Write(11,this.bgColour1);
			}
			if(!string.IsNullOrEmpty(this.bgColour2))
			{
				// inline at 12, added 36
				_output.Write(12,this.bgColour2);
			}
			if(!string.IsNullOrEmpty(this.bgColour3))
			{
				// inline at 13, added 36
				_output.Write(13,this.bgColour3);
			}
			if(!string.IsNullOrEmpty(this.vfx1_id))
			{
				// inline at 14, added 37
				_output.Write(14,this.vfx1_id);
			}
			if(!string.IsNullOrEmpty(this.vfx2_id))
			{
				// inline at 15, added 37
				_output.Write(15,this.vfx2_id);
			}
			if(!string.IsNullOrEmpty(this.vfx3_id))
			{
				// inline at 16, added 37
				_output.Write(16,this.vfx3_id);
			}
			// inline at 17 added _dataVersion 37
			_output.Write(17,this.arrowEnabled1);
			// inline at 18 added _dataVersion 37
			_output.Write(18,this.arrowEnabled2);
			// inline at 19 added _dataVersion 37
			_output.Write(19,this.arrowEnabled3);

		}
	}
}
