/*
 * Pairs two strings, gameVersionNumber and multiplayerVersionString, which are read from keys 1
 * and 2 and written back under the same keys. Write leaves out a string that is null or empty. As
 * a result, a null field written and read back into a new item comes back as an empty string, not
 * null.
 */
using System;
using raksha;
using JsonFx.Json;

namespace com.torvinex.orca.config
{
	public class MultiplayerVersionStringOverride : RakshaItem
	{
		[System.ComponentModel.DefaultValue("")]
		public string gameVersionNumber = string.Empty;

		[System.ComponentModel.DefaultValue("")]
		public string multiplayerVersionString = string.Empty;

		// Creates a new item.
		public MultiplayerVersionStringOverride()
		{
		}
		public MultiplayerVersionStringOverride(RakshaRoot root) : base(root) {
		}
		override protected void ReadKey(Int32 _key, ProtoInput _input)
		{
			switch (_key)
			{
				case 1:
				{
					gameVersionNumber = _input.ReadString();
					break;
				}
				case 2:
				{
					multiplayerVersionString = _input.ReadString();
					break;
				}
				default:
				{
					_input.Skip();
					break;
				}
			}// switch
		}

		/// <summary>
		/// IsNullOrEmpty treats null and "" the same, so neither value produces a key in the
		/// output.
		/// </summary>
		override public void Write(ProtoOutput _output)
		{
			if (!string.IsNullOrEmpty(gameVersionNumber))
			{
				_output.Write(1u, gameVersionNumber);
			}
			if (!string.IsNullOrEmpty(multiplayerVersionString))
			{
				_output.Write(2u, multiplayerVersionString);
			}
		}

	} // MultiplayerVersionStringOverride
} // com.torvinex.orca.config
