/// <summary>
/// Groups five public string fields, channel_id, device_id, code, lat and lon, with no behaviour.
/// </summary>
public class MITETORPromoUnlock {
	public string channel_id;
	public string device_id;
	public string code;
	public string lat;
	public string lon;
}
