/*
 * Holds one numeric stat as an int id and a double value.
 */
using JsonFx.Json;
using raksha;
using System.ComponentModel;

namespace com.torvinex.orca.model
{
	public class StatTO : ProtoItem
	{
		[DefaultValue(0)]
		public int id;

		[DefaultValue(0d)]
		public double value;

		#region ProtoItem Implementation

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch(_key)
			{
			case 1:
				this.id = _input.ReadInt();
				break;
			case 2:
				this.value = _input.ReadDouble();
				break;
			default:
				_input.Skip();
				break;
			}
		}

		public override void Write(ProtoOutput _output)
		{
			// Both fields are left out when zero, matching their DefaultValue attributes. A reader
			// that gets neither key keeps the zeros a new object starts with.
			if(this.id != 0)
				_output.Write(1u, this.id);
			if(this.value != 0.0)
				_output.Write(2u, this.value);
		}

		#endregion ProtoItem Implementation
	}
}
