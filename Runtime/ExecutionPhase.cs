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
  Phase6,

  // The message box's buttons, by their place in MessageBoxLayouts.DialogButtons.
  OK = Phase0,
  Yes = Phase1,
  No = Phase2,
  Abort = Phase3,
  Retry = Phase4,
  Ignore = Phase5,
  Cancel = Phase6
}
