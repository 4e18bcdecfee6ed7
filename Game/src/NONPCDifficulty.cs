/// <summary>
/// How hard a computer-controlled opponent drives.
/// </summary>
public enum NONPCDifficulty {
	EASY,
	MEDIUM,
	HARD
}
