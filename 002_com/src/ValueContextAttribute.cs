/// <summary>
/// A PropertyAttribute for serialized fields that records a Path string, a value kind and a list of
/// values boxed as objects. Each constructor sets Type from its argument type; the int, string and
/// float forms copy their params into the object array. The enum form stores the values as passed
/// and sets EnumFlags when the enum type carries FlagsAttribute.
/// </summary>
public class ValueContextAttribute : UnityEngine.PropertyAttribute {
	public string Path;
	public Types Type;
	public object[] Values;
	public bool EnumFlags;
	public enum Types{
		String,
		Int,
		Boolean,
		Float,
		Enum
	}
	
	public ValueContextAttribute(string path, bool value){
		this.Path = path;
		this.Type = Types.Boolean;
		this.Values = new object[]{value};
	}
	
	public ValueContextAttribute(string path, params int[] intValues){
		this.Path = path;
		this.Type = Types.Int;
		this.Values = System.Array.ConvertAll(intValues, new System.Converter<int, object>(a=>a));
	}
	
	public ValueContextAttribute(string path, params string[] stringValues){
		this.Path = path;
		this.Type = Types.String;
		this.Values = System.Array.ConvertAll(stringValues, new System.Converter<string, object>(a=>a));
	}
	
	public ValueContextAttribute(string path, params float[] floatValues){
		this.Path = path;
		this.Type = Types.Float;
		this.Values = System.Array.ConvertAll(floatValues, new System.Converter<float, object>(a=>a));
	}

	public ValueContextAttribute(string path, System.Type enumType, params object[] enumValues){
		this.Path = path;
		this.Type = Types.Enum;
		this.Values = enumValues;
		this.EnumFlags = enumType.GetCustomAttributes(typeof(System.FlagsAttribute),true).Length>0;
	}
}
