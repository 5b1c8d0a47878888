/// <summary>
/// Lists the answers recorded for the exam pop-up view event, with None first.
/// </summary>
public enum AnalyticsMinorExamPopUpViewEventSet {
    None,
    OK,
    Later
}
