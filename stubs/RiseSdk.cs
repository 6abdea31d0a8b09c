// Stand-in for the ad SDK (RiseSdk, RiseSdkListener): no network; each call prints one line, a reward video ends as rewardAd says.
using System;

public class RiseSdk {
    public enum AdEventType { REWARD_FINISH, REWARD_CLOSE, REWARD_LOADFAILED }
    public enum RewardAd { NONE, CLOSE, FINISH }
    public static RewardAd rewardAd = RewardAd.NONE;
    static RiseSdk _instance;
    public static RiseSdk Instance { get { if (_instance == null) _instance = new RiseSdk(); return _instance; } }
    static void print(string line) { Console.WriteLine("[ad] " + line); }
    public void Init() { print("Init"); }
    public void enableBackHomeAd(bool enable, string tag, int interval) { print("enableBackHomeAd " + enable + " " + tag + " " + interval); }
    public bool HasRewardAd() { print("HasRewardAd " + (rewardAd != RewardAd.NONE)); return rewardAd != RewardAd.NONE; }
    public void ShowRewardAd(int id) {
        print("ShowRewardAd " + id + " " + rewardAd);
        RiseSdkListener.raise(rewardAd == RewardAd.FINISH ? AdEventType.REWARD_FINISH : rewardAd == RewardAd.CLOSE ? AdEventType.REWARD_CLOSE : AdEventType.REWARD_LOADFAILED, id, "", 0);
    }
    public void Toast(string text) { print("Toast " + text); }
    public void ShowNativeAd(string tag, int width, int height, string config) { print("ShowNativeAd " + tag + " " + width + "x" + height + " " + config); }
    public void CloseNativeAd(string tag) { print("CloseNativeAd " + tag); }
    public void ShowBanner(int position) { print("ShowBanner " + position); }
    public void CloseBanner() { print("CloseBanner"); }
    public void ShowAd(string tag) { print("ShowAd " + tag); }
    public void OnExit() { print("OnExit"); }
}

public class RiseSdkListener {
    public static event Action<RiseSdk.AdEventType, int, string, int> OnAdEvent;
    internal static void raise(RiseSdk.AdEventType result, int videoType, string tag, int adType) { if (OnAdEvent != null) OnAdEvent(result, videoType, tag, adType); }
}
