/// <summary>
/// Rewarded videos that pay points.
/// </summary>
public static class AdManagerController {

    /// <summary>
    /// After a watched video the points are credited and the success popup opens; otherwise the
    /// failed-video popup opens.
    /// </summary>
    public static void FreeMoneyRewardedVideo(int points) {
        AdManager.Instance.ShowVideoRewarded(
            new AdManager.MyCallbackDeligate(() => {
                ScoreManager.AddScore(points);
                SingletonPrefab<PopupManager>.Instance.OpenAddingMoneySuccessPopup(points);
            }),
            new AdManager.MyCallbackDeligate(() => {
                SingletonPrefab<PopupManager>.Instance.OpenFailedVideoLoadPopup();
            })
        );
    }
}
