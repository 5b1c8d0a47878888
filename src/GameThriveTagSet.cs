/// <summary>
/// Tags the game sends to the push service.
/// </summary>
public enum GameThriveTagSet {
    Language,
    Level,
    IDFA,
    PurchaseScenery,
    PurchaseLicense,
    PurchaseRecharge,
}
