/// <summary>
/// Career difficulty, in the order the difficulty carousel shows them.
/// </summary>
public enum MITETORCareerDifficulty {
	EASY,
	MEDIUM,
	HARD
}
