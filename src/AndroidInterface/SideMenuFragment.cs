/*
 * Builds and maintains a side navigation menu: a header with the user's name, score and avatar,
 * and a vertical list of entries, each inflated from one item layout and given one of the ID
 * constants as its view id. Clicks on an entry or on the avatar go to the hosting activity as the
 * clicked view's id, so the activity decides what happens. refreshView rebuilds the list only
 * while the refresh flag is set. Game and group badge counts live in fields, so they can be
 * re-applied after a rebuild. updateUserScore re-authenticates under a shared lock and updates the
 * header and the group badge.
 */
using System;
using Android.Graphics;
using SharedCodeBase;
using SharedCodeBase.Model;

namespace AndroidInterface
{
	public class SideMenuFragment : BaseFragment, Android.Views.View.IOnClickListener
	{
		/// <summary>
		/// These constants become the view ids of the inflated entries. updateCounter and OnClick
		/// find and identify entries by them, and comparing them with GameData.currentMenu picks
		/// the highlighted entry. ID_NEW_GAME and ID_LOGOUT get no entry in refreshView.
		/// </summary>
		public const int ID_OVERVIEW = 1000;
		public const int ID_MY_GROUP = 1001;
		public const int ID_NEW_GAME = 1002;
		public const int ID_INVITE_FRIENDS = 1003;
		public const int ID_SETTINGS = 1004;
		public const int ID_STATISTICS = 1005;
		public const int ID_LOGOUT = 1006;
		public const int ID_AVATAR = 1007;
		public const int ID_IMPRESSUM = 1008;
		public const int ID_HELP = 1009;

		private const string ARGS_CURRENT = "current";

		private OnFragmentClickListener listener;
		private AvatarView avatar;
		private Android.Views.View view;

		private int groupCount;
		private int gameCount;

		private bool counterInitialized = false;

		public bool refresh = true;
		private bool first = true;

		public static SideMenuFragment create(){
			SideMenuFragment f = new SideMenuFragment();

			// Create a Bundle
			Android.OS.Bundle args = new Android.OS.Bundle();
			// Set the Fragment's arguments with the Bundle
			f.Arguments = args;

			return f;
		}

		public override void OnAttach(Android.App.Activity activity) {
			base.OnAttach(activity);
			try {
				// If the host activity does not implement the interface, the cast fails and the
				// exception is rethrown with a message naming the activity.
				listener = (OnFragmentClickListener) activity;
			} catch (InvalidCastException) {
				throw new InvalidCastException(Activity + " must implement OnFragmentClickListener interface.");
			}
		}

		public override Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater,
			Android.Views.ViewGroup container, Android.OS.Bundle savedInstanceState)
		{
			// On restored state the base view is returned and nothing is inflated, so the view
			// field keeps its earlier value.
			if (savedInstanceState != null) {
				return base.OnCreateView (inflater, container, savedInstanceState);
			}

			view = inflater.Inflate(Resource.Layout.side_menu, container, false);

			gameCount = 0;

			refreshView();
			// refreshView has just consumed the flag. Setting it again lets the next refreshView
			// call rebuild the menu.
			refresh = true;

			return view;
		}

		public override void OnActivityCreated(Android.OS.Bundle savedInstanceState)
		{
			base.OnActivityCreated(savedInstanceState);
		}

		public void refreshView() {
			// Each call consumes the flag, so a second call does nothing until refresh is set to
			// true again.
			if (!refresh) {
				return;
			}
			refresh = false;

			if (GameData.user != null) {
				if (view != null) {
					( (Android.Widget.TextView) view.FindViewById(Resource.Id.side_menu_user_Name) ).Text = GameData.user.name;
					updateUserScore();

					if (avatar == null) {
						avatar = (AvatarView) view.FindViewById(Resource.Id.side_menu_user_avatar);
					}
					avatar.loadSettings(GameData.user);
					avatar.Id = ID_AVATAR;
					avatar.SetOnClickListener(this);
				}
			}

			// Clearing first keeps repeated rebuilds from duplicating entries. The order of the
			// addButton calls below is the on-screen order.
			Android.Widget.LinearLayout container = (Android.Widget.LinearLayout) view.FindViewById(Resource.Id.side_menu_list);
			container.RemoveAllViews();

			addButton(container, ID_OVERVIEW, Resource.Drawable.side_menu_games_on, Resource.Drawable.side_menu_games_off, Resource.String.side_menu_overview);
			addButton(container, ID_MY_GROUP, Resource.Drawable.side_menu_mygroup_on, Resource.Drawable.side_menu_mygroup_off, Resource.String.side_menu_my_group);
			addButton(container, ID_INVITE_FRIENDS, Resource.Drawable.side_menu_invite_on, Resource.Drawable.side_menu_invite_off, Resource.String.side_menu_invite_friends);
			addButton(container, ID_SETTINGS, Resource.Drawable.side_menu_settings_on, Resource.Drawable.side_menu_settings_off, Resource.String.side_menu_settings);
			addButton(container, ID_STATISTICS, Resource.Drawable.side_menu_statistiken_on, Resource.Drawable.side_menu_statistiken_off, Resource.String.side_menu_statistics);
			addButton(container, ID_HELP, Resource.Drawable.side_menu_info_on, Resource.Drawable.side_menu_info_off, Resource.String.side_menu_support);
			addButton(container, ID_IMPRESSUM, Resource.Drawable.side_menu_info_on, Resource.Drawable.side_menu_info_off, Resource.String.side_menu_impressum);

			// This runs after the entries exist, because updateCounter finds each badge through
			// its entry's id.
			initCounters();
			updateCounters();
		}

		public async void updateUserScore()
		{
			User tempUser = null;
			// The lock is held across the whole auth call, which serializes it with other holders
			// of GameData.m_lock.
			using (var releaser = await GameData.m_lock.LockAsync ()) {
				try
				{
					tempUser = await SharedCodeBase.Web.AuthenticationClient.auth();
					// The cached user is replaced only when the fetched best score is equal or
					// higher. For example, stored 120 and fetched 100 keep the old user and the
					// old score text.
					if (GameData.user.best_score <= tempUser.best_score)
					{
						GameData.user = tempUser;
						((Android.Widget.TextView) view.FindViewById(Resource.Id.side_menu_user_score)).Text = GameData.user.best_score + " " + GetString(Resource.String.side_menu_score);
						updateCounter(View, ID_MY_GROUP, GameData.user.group_count);
					}
				}
				catch (SharedCodeBase.Web.ClientException ex)
				{
					// Failures are only logged, and the header keeps its previous values.
					Android.Util.Log.Debug("ERROR", "E: " + ex.Message);
				}
				catch (Exception ex)
				{
					Android.Util.Log.Debug("ERROR", "E: " + ex.Message);
				}
			}
		}

		private void addButton(Android.Views.ViewGroup container, int id, int icon_on, int icon_off, int title)
		{
			// The id is set here so that FindViewById(id) on the menu view can find this entry
			// later.
			Android.Views.View button = Activity.LayoutInflater.Inflate(Resource.Layout.side_menu_item, null, false);
			button.Id = id;

			Android.Widget.TextView btnTitle = (Android.Widget.TextView)button.FindViewById(Resource.Id.side_menu_item_text);
			btnTitle.SetText(title);

			Android.Widget.ImageView image = (Android.Widget.ImageView) button.FindViewById (Resource.Id.side_menu_item_icon);
			image.SetImageResource (GameData.currentMenu == id ? icon_on : icon_off);

			// The active entry gets the purple background and the "on" icon; every other entry
			// gets the "off" icon on a transparent background.
			button.SetBackgroundColor(GameData.currentMenu == id ? Resources.GetColor(Resource.Color.drarorexPurple) : Color.Transparent);
			btnTitle.SetTextColor(Resources.GetColor(Resource.Color.drarorex_white));

			int height = (int) Resources.GetDimension(Resource.Dimension.side_menu_height);
			Android.Widget.LinearLayout.LayoutParams layoutParams = new Android.Widget.LinearLayout.LayoutParams(Android.Widget.LinearLayout.LayoutParams.MatchParent, height);
			container.AddView(button, layoutParams);
			button.SetOnClickListener (this);
			// A count of 0 starts each entry with its badge hidden.
			updateCounter(button, id, 0);
		}

		public void OnClick(Android.Views.View v)
		{
			if (listener != null) {
				// The first argument is always 0, and the second is the id of the entry or the
				// avatar.
				listener.onFragmentClick (0, v.Id);
			}
		}

		private async void initCounters()
		{
			// The group count is seeded from the user only when the fragment's view exists and the
			// current user is not a guest.
			if (!counterInitialized && View != null && !SharedCodeBase.Model.User.me().guest) {
				groupCount = GameData.user.group_count;
				updateCounters ();
			}
		}

		/**
			* counters
			*/
		public void incrementGameCounter(int amount) {
			// This goes through updateGameCounter so the badge is redrawn. For example, a count of
			// 2 plus 3 shows 5.
			updateGameCounter(this.gameCount + amount);
		}

		public void updateGameCounter(int counter) {
			gameCount = counter;
			if(View != null) {
				updateCounter(View, ID_OVERVIEW, gameCount);
			}
		}

		public void incrementGroupCounter(int amount) {
			updateGroupCounter(this.groupCount + amount);
		}

		public void updateGroupCounter(int counter) {
			groupCount = counter;
			// A guest's group count is still stored, but the badge is not redrawn.
			if(View != null && !SharedCodeBase.Model.User.me().guest) {
				updateCounter(View, ID_MY_GROUP, groupCount);
			}
		}

		public void updateCounters() {
			if(view != null) {
				updateCounter(view, ID_OVERVIEW, gameCount);
				updateCounter(view, ID_MY_GROUP, groupCount);
			}
		}

		public void resetCounters() {
			// Only the fields are cleared. The badges keep their numbers until the next update
			// call.
			groupCount = 0;
			gameCount = 0;
		}

		private void updateCounter(Android.Views.View root, int id, int count) {
			// The lookup has two steps: first the entry by its menu id, then the badge inside that
			// entry.
			Android.Widget.TextView counter = (Android.Widget.TextView) root.FindViewById(id).FindViewById(Resource.Id.side_menu_item_counter);

			// Zero or a negative count sets the badge to Gone, so it takes no space in the layout.
			if(count > 0) {
				counter.Visibility = Android.Views.ViewStates.Visible;
				counter.Text = "" + count;
				counter.SetBackgroundResource(GameData.currentMenu == id ? Resource.Drawable.bg_menu_notification_highlight : Resource.Drawable.bg_menu_notification);
				counter.SetTextColor(Resources.GetColor( GameData.currentMenu == id ? Resource.Color.drarorexDarkPurple : Resource.Color.drarorex_white));
			}else{
				counter.Visibility = Android.Views.ViewStates.Gone;
			}
		}
	}
}
