/// <summary>
/// A career event's stage within its difficulty, numbered from 0: a stage opens once an event of
/// the stage before it is completed, and FINAL comes last.
/// </summary>
public enum MITETORCareerStage {
	STAGE_0,
	STAGE_1,
	FINAL
}
