/// <summary>
/// Members carry no explicit values, so each phase's number follows its position.
/// </summary>
internal enum ExecutionPhase
{
  Phase0,
  Phase1,
  Phase2,
  Phase3,
  Phase4,
  Phase5,
  Phase6
}
