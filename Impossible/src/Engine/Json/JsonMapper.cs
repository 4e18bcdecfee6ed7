namespace Impossible.Engine.Json
{
	/// <summary>
	/// Object to JSON text and back, done by LitJson: public fields and properties, nested
	/// objects, lists and string-keyed dictionaries; enums are written as numbers.
	/// </summary>
	public static class JsonMapper
	{

		public static string ToJson(object obj)
		{
			return LitJson.JsonMapper.ToJson(obj);
		}

		/// <summary>
		/// A new T (its constructor runs first) with the fields named in the text set from it.
		/// </summary>
		public static T ToObject<T>(string json)
		{
			return LitJson.JsonMapper.ToObject<T>(json);
		}

		/// <summary>
		/// The text as a tree of JsonData nodes.
		/// </summary>
		public static JsonData ToObject(string json)
		{
			return JsonData.Wrap(LitJson.JsonMapper.ToObject(json));
		}

	}
}
