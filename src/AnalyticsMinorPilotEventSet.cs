/// <summary>
/// Lists the pilot screen actions logged as analytics events, with None first.
/// </summary>
public enum AnalyticsMinorPilotEventSet {
    None,
    Exit,
    View,
    ExamShortcut,
    Buy,
    ExamPopUpView,
    ExamPopUpPassed,
    Choose
}
