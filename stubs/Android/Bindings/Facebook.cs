// Stands in for the Xamarin.Facebook binding: SDK start, sign-in (plain, no real service), Graph requests, app links, app events, invitations.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Org.Json;
using Xamarin.Bindings;

namespace Xamarin.Facebook
{
    public static class FacebookSdk { public static void SdkInitialize(Context context) { } }
    public interface ICallbackManager { bool OnActivityResult(int requestCode, int resultCode, Intent data); }
    public static class CallbackManagerFactory { public static ICallbackManager Create() => new CallbackManager(); }

    internal sealed class CallbackManager : ICallbackManager
    {
        internal Func<int, int, bool> Handler = (_, _) => false;
        public bool OnActivityResult(int requestCode, int resultCode, Intent data) => Handler(requestCode, resultCode);
    }

    public interface IFacebookCallback { void OnCancel(); void OnError(FacebookException error); void OnSuccess(Java.Lang.Object result); }
    public class FacebookException(string message) : Java.Lang.Exception(message) { }
    public class AccessToken(string token) : Java.Lang.Object
    {
        public static AccessToken CurrentAccessToken { get; set; }
        public string Token => token;
        /// <summary>
        /// UserId gives back the token string itself, and IsExpired is fixed at false; the SDK's
        /// token carries a separate user id and an expiry date.
        /// </summary>
        public string UserId => token;
        public bool IsExpired => false;
    }

    public class GraphResponse : Java.Lang.Object { }

    // Answered later on the UI thread: the profile's id is the token; friends come from FACEBOOK_FRIENDS (comma-separated ids).
    public class GraphRequest(Action run) : Java.Lang.Object
    {
        public interface IGraphJSONObjectCallback { void OnCompleted(JSONObject obj, GraphResponse response); }
        public interface IGraphJSONArrayCallback { void OnCompleted(JSONArray objects, GraphResponse response); }

        public static GraphRequest NewMeRequest(AccessToken accessToken, IGraphJSONObjectCallback callback)
            => new(() => callback.OnCompleted(accessToken == null ? null : new JSONObject().Put("id", accessToken.UserId), new GraphResponse()));

        public static GraphRequest NewMyFriendsRequest(AccessToken accessToken, IGraphJSONArrayCallback callback) => new(() =>
        {
            var friends = accessToken == null ? null : new JSONArray();
            foreach (string id in (Environment.GetEnvironmentVariable("FACEBOOK_FRIENDS") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
                friends?.Put(new JSONObject().Put("id", id));
            callback.OnCompleted(friends, new GraphResponse());
        });

        public void ExecuteAsync() => StandIn.Post(run);
    }
}

namespace Xamarin.Facebook.Login
{
    public class LoginResult(AccessToken token) : Java.Lang.Object { public AccessToken AccessToken => token; }

    // The login "activity" answers Ok at once; the token is stable per device.
    public class LoginManager
    {
        const int RequestCode = 64206;
        public static LoginManager Instance { get; } = new();

        public void RegisterCallback(ICallbackManager callbackManager, IFacebookCallback callback) => ((CallbackManager)callbackManager).Handler = (requestCode, resultCode) =>
        {
            if (requestCode != RequestCode) return false;
            if (resultCode != (int)Result.Ok) callback.OnCancel();
            else callback.OnSuccess(new LoginResult(AccessToken.CurrentAccessToken = new AccessToken("fb-" + StandIn.KeptId("facebook"))));
            return true;
        };

        /// <summary>
        /// The permissions list is ignored, where the SDK asks the user for exactly these read
        /// permissions.
        /// </summary>
        public void LogInWithReadPermissions(Activity activity, ICollection<string> permissions) => StandIn.DeliverResult(activity, RequestCode, Result.Ok, new Intent());
        public void LogOut() => AccessToken.CurrentAccessToken = null;
    }
}

namespace Xamarin.Facebook.AppLinks
{
    public class AppLinkData : Java.Lang.Object
    {
        public interface ICompletionHandler { void OnDeferredAppLinkDataFetched(AppLinkData appLinkData); }
        /// <summary>
        /// The handler runs at once on the calling thread with null, as if there were no deferred
        /// link; the SDK answers later, after fetching the link over the network.
        /// </summary>
        public static void FetchDeferredAppLinkData(Context context, ICompletionHandler handler) => handler.OnDeferredAppLinkDataFetched(null);
    }
}

namespace Xamarin.Facebook.AppEvents { public class AppEventsLogger { public static void ActivateApp(Context context, string applicationId) { } } }

namespace Xamarin.Facebook.Share.Model
{
    public class AppInviteContent(string applinkUrl) : Java.Lang.Object
    {
        internal string ApplinkUrl => applinkUrl;

        public class Builder
        {
            string url;
            public Builder SetApplinkUrl(string url) { this.url = url; return this; }
            public AppInviteContent Build() => new(url);
        }
    }
}

namespace Xamarin.Facebook.Share.Widget
{
    // An invitation opens outside the app: the console shows it with its app link.
    public class AppInviteDialog
    {
        public static void Show(Activity activity, Share.Model.AppInviteContent content)
        {
            var opened = AndroidStandIn.Device.Current.Opened;
            lock (opened) opened.Add("Facebook app invite { " + content.ApplinkUrl + " }");
        }
    }
}
