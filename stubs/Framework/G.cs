// Stand-ins for the platform wrapper G.* (sign-in, achievements, leaderboard, ads, store, build
// settings, events) and its types. No sign-in service, ad network or store is reached here:
// sign-in fails, achievements and scores are recorded and logged, an interstitial completes at once,
// a rewarded ad answers "no ad" unless a test sets an answer, the store answers unpaid unless a
// test sets it, and a restore fails.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public enum ServiceType { Google, GameCenter, Facebook }
public enum PublisherType { Pelnono, Lanlarel, Beltenex, Beltenexmolpay }

public class AuthResult { public bool IsSuccess; public bool IsGameCenterFail; }
public class SocialInfo { public string Id = string.Empty; }
public class OnSpendTapjoyCurrency { public int Balance; }
public class FbNativeAdCoverNgui : MonoBehaviour { }

public static class Device
{
    public static readonly List<string> Shared = new List<string>();
    public static void ShareText(string _title, string _text) { Shared.Add(_title + "\n" + _text); Debug.Log("share: " + _title + " / " + _text); }
}

public class MolPayStoreManager
{
    public class Result { public bool IsSuccess; public int VirtualCurrencyAmount; }
    public void BuyMolPinPay(float _amount, string _currency, Action<Result> _done) { _done(new Result { IsSuccess = false }); }
}

public static class G
{
    public static void Init() { }

    public static class Platform
    {
        public static ServiceType GameType = ServiceType.Google;
        public static bool IsAuth(ServiceType _type) { return false; }
        public static IEnumerator ProcessAuth(ServiceType _type, AuthResult _result)
        {
            yield return null;
            _result.IsSuccess = false;
            Debug.Log("sign-in: no " + _type + " service here");
        }
        public static IEnumerator ProcessGetSocialInfo(ServiceType _type, SocialInfo _info) { yield return null; }

        public static class Game
        {
            public static readonly HashSet<string> Achievements = new HashSet<string>();
            public static void SetAchievementComplete(string _id) { Achievements.Add(_id); Debug.Log("achievement: " + _id); }
            public static void ReportLeaderboardScore(string _id, int _score) { Debug.Log("leaderboard " + _id + ": " + _score); }
            public static void ShowAchievementsUi() { Debug.Log("achievements UI"); }
            public static void ShowLeaderboardUi(string _id) { Debug.Log("leaderboard UI " + _id); }
        }
    }

    public static class Ads
    {
        public class Result { public bool IsSuccess; public bool IsUserCancelled; }
        public static class InterstitialAd
        {
            public static int Shown;
            public static IEnumerator ProcessShow(string _tag, Action<Result> _done)
            {
                Shown++;
                Debug.Log("interstitial: " + _tag);
                yield return null;
                _done?.Invoke(new Result { IsSuccess = true });
            }
        }
        public static class RewardAd
        {
            /// <summary>What the next rewarded ad answers; only a test sets it. Null: no ad.</summary>
            public static Result NextAnswer;
            public static IEnumerator ProcessShow(Action<Result> _done, string _tag)
            {
                yield return null;
                var r = NextAnswer ?? new Result { IsSuccess = false, IsUserCancelled = false };
                NextAnswer = null;
                Debug.Log("rewarded ad " + _tag + ": " + (r.IsSuccess ? "watched" : "no ad"));
                _done(r);
            }
        }
        public static class BannerAd
        {
            public static void Start() { }
            public static void SetViewStateRef(bool _show) { }
        }
    }

    public static class Store
    {
        public class Result { public bool IsSuccess; }
        public class RestoreResult { public bool IsSuccess; public string InAppProductKey = string.Empty; }
        /// <summary>Whether the next purchase is paid; only a test's own call sets it.</summary>
        public static bool NextPurchasePaid;
        public static string GetLocalizedPrice(string _key) { return "-"; }
        public static MolPayStoreManager GetMolPayStore() { return new MolPayStoreManager(); }
        public static void BuyItem(string _key, Transform _parent, Action<Result> _done)
        {
            bool paid = NextPurchasePaid;
            NextPurchasePaid = false;
            _done(new Result { IsSuccess = paid });
        }
        public static void Restore(Action<Result> _done, Action<RestoreResult> _product) { _done(new Result { IsSuccess = false }); }
    }

    public static class BuildSettings
    {
        public static PublisherType PublisherType = PublisherType.Pelnono;
        public static string ShareLink = GlobalDefines.g_ShareLink;
        public static string ApkVersion_APPLE = "1.0.0";
        public static string ApkVersion_GOOGLE = "1.0.0";
        public static string LinkUrl_KO_TERMS_OF_USE = "https://terms.example/ko";
        public static string LinkUrl_EN_TERMS_OF_USE = "https://terms.example/en";
        public static string LinkUrl_KO_PRIVACY = "https://privacy.example/ko";
        public static string LinkUrl_EN_PRIVACY = "https://privacy.example/en";
    }

    /// <summary>A registry of listeners by event type.</summary>
    public static class EventSystem
    {
        static readonly List<(Type type, Delegate d)> s_listeners = new List<(Type, Delegate)>();
        public static void RegisterListener<T>(Action<T> _listener) { s_listeners.Add((typeof(T), _listener)); }
        public static void UnregisterListenerAll(object _owner) { s_listeners.RemoveAll(l => l.d.Target == _owner); }
    }

    public static class ResourceManager
    {
        public static string LoadText(string _path, bool _absolute) { return File.Exists(_path) ? File.ReadAllText(_path) : string.Empty; }
    }

    public static class TapjoyManager
    {
        public static IEnumerator ProcessShowPlacement(Transform _parent) { yield return null; Debug.Log("offerwall: no ad network here"); }
    }
}
