/// <summary>
/// The kind of game being played: none yet, a practice race, an online matchup or a career event.
/// </summary>
public enum MITETORGameType {
	GAME_TYPE_NONE,
	GAME_TYPE_PRACTICE,
	GAME_TYPE_MATCHUP,
	GAME_TYPE_CAREER
}
