/// <summary>
/// Whether the chosen game type's race has started.
/// </summary>
public enum MITETORGameTypeState {
	GAME_TYPE_STATE_NOT_STARTED,
	GAME_TYPE_STATE_STARTED
}
