namespace Impossible.Engine.Json
{
	/// <summary>
	/// One node of parsed JSON text.
	/// </summary>
	public class JsonData
	{

		private readonly LitJson.JsonData data;

		private JsonData(LitJson.JsonData data)
		{
			this.data = data;
		}

		internal static JsonData Wrap(LitJson.JsonData data)
		{
			return data == null ? null : new JsonData(data);
		}

		public bool IsObject
		{
			get { return data.IsObject; }
		}

		/// <summary>
		/// The member of an object node; a JSON null gives null, a missing key throws.
		/// </summary>
		public JsonData this[string key]
		{
			get { return Wrap(data[key]); }
		}

		/// <summary>
		/// The text of a string node (null for a JSON null); other nodes throw.
		/// </summary>
		public static explicit operator string(JsonData node)
		{
			return node == null ? null : (string) node.data;
		}

		public override string ToString()
		{
			return data.ToString();
		}

	}
}
