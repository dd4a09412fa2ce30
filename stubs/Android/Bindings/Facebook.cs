// Stands in for the Xamarin.Facebook binding: SDK start, sign-in (plain, no real service), profile/friends requests, app links, app events, invitations recorded.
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

    // Routes an activity result to the handler registered for its request code.
    internal sealed class CallbackManager : ICallbackManager
    {
        internal readonly Dictionary<int, Func<int, Intent, bool>> Handlers = new Dictionary<int, Func<int, Intent, bool>>();
        public bool OnActivityResult(int requestCode, int resultCode, Intent data)
            => Handlers.TryGetValue(requestCode, out var h) && h(resultCode, data);
    }

    public interface IFacebookCallback
    {
        void OnCancel();
        void OnError(FacebookException error);
        void OnSuccess(Java.Lang.Object result);
    }

    public class FacebookException : Java.Lang.Exception { public FacebookException(string message) : base(message) { } }

    public class AccessToken : Java.Lang.Object
    {
        public static AccessToken CurrentAccessToken { get; set; }
        public string Token { get; }
        public string UserId { get; }
        public bool IsExpired => false;
        public AccessToken(string token, string userId) { Token = token; UserId = userId; }
    }

    public class GraphResponse : Java.Lang.Object { }

    // Profile and friends of the signed-in user: id (the token), name (FACEBOOK_NAME, else the id), friends (FACEBOOK_FRIENDS, comma-separated ids).
    public class GraphRequest : Java.Lang.Object
    {
        public interface IGraphJSONObjectCallback { void OnCompleted(JSONObject obj, GraphResponse response); }
        public interface IGraphJSONArrayCallback { void OnCompleted(JSONArray objects, GraphResponse response); }

        readonly Action run;
        GraphRequest(Action run) { this.run = run; }

        public static GraphRequest NewMeRequest(AccessToken accessToken, IGraphJSONObjectCallback callback) => new GraphRequest(() =>
        {
            JSONObject me = null;
            if (accessToken != null)
            {
                me = new JSONObject();
                me.Put("id", accessToken.UserId);
                me.Put("name", Environment.GetEnvironmentVariable("FACEBOOK_NAME") ?? accessToken.UserId);
            }
            callback.OnCompleted(me, new GraphResponse());
        });

        public static GraphRequest NewMyFriendsRequest(AccessToken accessToken, IGraphJSONArrayCallback callback) => new GraphRequest(() =>
        {
            JSONArray friends = null;
            if (accessToken != null)
            {
                friends = new JSONArray();
                foreach (string id in (Environment.GetEnvironmentVariable("FACEBOOK_FRIENDS") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
                {
                    var f = new JSONObject();
                    f.Put("id", id);
                    friends.Put(f);
                }
            }
            callback.OnCompleted(friends, new GraphResponse());
        });

        // The answer comes later on the UI thread.
        public void ExecuteAsync() => StandIn.Post(run);
    }
}

namespace Xamarin.Facebook.Login
{
    public class LoginResult : Java.Lang.Object
    {
        public AccessToken AccessToken { get; }
        internal LoginResult(AccessToken token) { AccessToken = token; }
    }

    // Sign-in stand-in: the login "activity" answers Ok at once; the token is stable per device.
    public class LoginManager
    {
        internal const int RequestCode = 64206;
        public static LoginManager Instance { get; } = new LoginManager();

        public void RegisterCallback(ICallbackManager callbackManager, IFacebookCallback callback)
        {
            ((CallbackManager)callbackManager).Handlers[RequestCode] = (resultCode, data) =>
            {
                if (resultCode != (int)Result.Ok) { callback.OnCancel(); return true; }
                string token = "fb-" + StandIn.KeptId("facebook");
                AccessToken.CurrentAccessToken = new AccessToken(token, token);
                callback.OnSuccess(new LoginResult(AccessToken.CurrentAccessToken));
                return true;
            };
        }

        public void LogInWithReadPermissions(Activity activity, ICollection<string> permissions)
        {
            StandIn.DeliverResult(activity, RequestCode, Result.Ok, new Intent());
        }

        public void LogOut() => AccessToken.CurrentAccessToken = null;
    }
}

namespace Xamarin.Facebook.AppLinks
{
    public class AppLinkData : Java.Lang.Object
    {
        public interface ICompletionHandler { void OnDeferredAppLinkDataFetched(AppLinkData appLinkData); }
        // No deferred link is ever there.
        public static void FetchDeferredAppLinkData(Context context, ICompletionHandler handler) => handler.OnDeferredAppLinkDataFetched(null);
    }
}

namespace Xamarin.Facebook.AppEvents
{
    public class AppEventsLogger { public static void ActivateApp(Context context, string applicationId) { } }
}

namespace Xamarin.Facebook.Share.Model
{
    public class AppInviteContent : Java.Lang.Object
    {
        public string ApplinkUrl { get; private set; }
        AppInviteContent() { }
        public class Builder
        {
            readonly AppInviteContent c = new AppInviteContent();
            public Builder SetApplinkUrl(string url) { c.ApplinkUrl = url; return this; }
            public AppInviteContent Build() => c;
        }
    }
}

namespace Xamarin.Facebook.Share.Widget
{
    // Share stand-in: an invitation is only recorded.
    public class AppInviteDialog
    {
        public static readonly List<Share.Model.AppInviteContent> Invitations = new List<Share.Model.AppInviteContent>();
        public static void Show(Activity activity, Share.Model.AppInviteContent content) { lock (Invitations) Invitations.Add(content); }
    }
}
