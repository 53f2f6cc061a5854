// Stand-in for AdManager, an ad service. It has no video: a rewarded video fails unless a test's
// own call sets videoReady.
public class AdManager {
    public delegate void MyCallbackDeligate();

    public static AdManager Instance = new AdManager();

    public bool videoReady;

    public void ShowVideoRewarded(MyCallbackDeligate success = null, MyCallbackDeligate fail = null) {
        if (videoReady) {
            success?.Invoke();
        } else {
            fail?.Invoke();
        }
    }
}
