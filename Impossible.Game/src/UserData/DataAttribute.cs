namespace Impossible.Game.UserData
{
	/// <summary>
	/// One saved value, kept under its code: type names the kind of value ("string", "double",
	/// "bool") and objectType what it belongs to ("gameSetting", "statistic", "career", ...).
	/// </summary>
	public class DataAttribute
	{

		public object attributeValue;
		public string code;
		public string displayName;
		public string type;
		public string objectType;

	}
}
