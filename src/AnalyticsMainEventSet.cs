/// <summary>
/// Lists the main analytics event categories, from menus and store to ranks and purchase errors.
/// </summary>
public enum AnalyticsMainEventSet {
    None,
    MainMenu,
    Options,
    Options_Measurement,
    Tutorial,
    SceneriesMenu,
    Pilot,
    Store,
    Scenery_Tutorial,
    Scenery_,
    Rating,
    Push,
    FirstTimeEvent,
    NewRank,
    UnlockScenery,
    PurchaseError,
    SceneryBonus_,
    SceneryXX_,
}
