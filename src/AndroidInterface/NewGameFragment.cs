/*
 * The Facebook button walks a chain of steps. Without an access token it starts the Facebook login
 * in the activity. Without a known Facebook id it sends a me request, whose JSONObject callback
 * stores the id and then asks for friends; otherwise it asks for friends at once. The JSONArray
 * callback turns the friend ids into app users through UserClient and fills the list, and tapping
 * a user calls getCommonGroups for that user.
 */
using System;
using System.Collections.Generic;
using Android.OS;
using Android.Views;
using Android.Widget;
using Org.Json;
using SharedCodeBase.Model;
using SharedCodeBase.Web;
using Xamarin.Facebook;

namespace AndroidInterface
{
    // Game selection: training, nearby players, the terms, and Facebook friends who play (a
    // friend is challenged through a common group).
    public class NewGameFragment : BaseFragment, View.IOnClickListener, GraphRequest.IGraphJSONObjectCallback, GraphRequest.IGraphJSONArrayCallback
    {
        /// <summary>
        /// Holds the friends who play, refilled on each friends response.
        /// </summary>
        private UserAdapter friends;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.fragment_new_game, container, false);
            foreach (int id in new int[] { Resource.Id.new_game_training, Resource.Id.new_game_nearby, Resource.Id.gameselection_agb_link, Resource.Id.fragment_new_game_facebook })
                view.FindViewById(id).SetOnClickListener(this);
            ListView list = view.FindViewById<ListView>(Resource.Id.new_game_friends);
            list.Adapter = friends = new UserAdapter(Activity, 0);
            list.ItemClick += (sender, e) => getCommonGroups(friends.GetItem(e.Position), null);
            ((MainActivity)Activity).initActionBar(GetString(Resource.String.new_game_title), Resource.Drawable.icon_home, 0);
            return view;
        }

        public void OnClick(View v)
        {
            switch (v.Id)
            {
                case Resource.Id.new_game_training:
                    GameFragment.startTraining(Activity);
                    break;
                case Resource.Id.new_game_nearby:
                    changeFragment((int)SideMenuActions.NEARBY_PLAYERS);
                    break;
                case Resource.Id.gameselection_agb_link:
                    changeFragment(25);
                    break;
                case Resource.Id.fragment_new_game_facebook:
                    // Each branch ends in one of the OnCompleted callbacks below, except the login
                    // branch, which the activity handles.
                    if (AccessToken.CurrentAccessToken == null)
                        activity.beginFBLogin();
                    else if (GameData.user.facebookId == null)
                        makeMeRequest();
                    else
                        GraphRequest.NewMyFriendsRequest(AccessToken.CurrentAccessToken, this).ExecuteAsync();
                    break;
            }
        }

        // Asks Facebook for the profile and keeps its id, then lists the friends.
        public void makeMeRequest()
        {
            GraphRequest.NewMeRequest(AccessToken.CurrentAccessToken, this).ExecuteAsync();
        }

        public void OnCompleted(JSONObject obj, GraphResponse response)
        {
            // A failed me request delivers no object and ends the chain, so no friends request is
            // sent.
            if (obj == null)
                return;
            // Kept on the user, so later clicks skip the me request.
            GameData.user.facebookId = obj.GetString("id");
            GraphRequest.NewMyFriendsRequest(AccessToken.CurrentAccessToken, this).ExecuteAsync();
        }

        public async void OnCompleted(JSONArray array, GraphResponse response)
        {
            List<string> ids = new List<string>();
            // A null array gives an empty id list.
            for (int i = 0; array != null && i < array.Length(); i++)
                ids.Add(array.GetJSONObject(i).GetString("id"));
            try
            {
                // With no ids the server is not asked and the list is simply emptied; a failing
                // lookup keeps the old list and shows the error.
                List<User> users = ids.Count == 0 ? new List<User>() : await UserClient.fromFacebook(ids);
                friends.Clear();
                friends.AddAll(users);
            }
            catch (Exception e)
            {
                showErrorDialog(e);
            }
        }

        public override bool onBack()
        {
            changeFragment((int)SideMenuActions.OVERVIEW);
            return true;
        }
    }
}
