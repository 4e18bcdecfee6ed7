/// <summary>
/// Build settings of the game.
/// </summary>
public static class BBGameConfig {
	/// <summary>
	/// The matchup and career modes stay locked until a promo code unlocks them.
	/// </summary>
	public const bool enablePromoUnlockFlow = true;
	/// <summary>
	/// The sales channel the game reports to the rewards server with a promo code.
	/// </summary>
	public const string CHANNEL_ID = "1";
}
