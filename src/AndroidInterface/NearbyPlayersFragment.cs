/*
 * Shows players within a chosen distance in a list. A seek bar sets the range, which is stored in
 * the activity's geo settings and shown as text. Opening the fragment or pressing the button runs
 * a search that replaces the list while holding a shared game-data lock. Tapping a row either
 * offers a share, refuses the player's own entry, or looks up the groups shared with that player.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using SharedCodeBase.Model;
using SharedCodeBase.Web;

namespace AndroidInterface
{
	public class NearbyPlayersFragment : BaseFragment, AdapterView.IOnItemClickListener, View.IOnClickListener
	{
		SeekBar seekbar;
		UserAdapter userAdapter;
		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			return inflater.Inflate(Resource.Layout.fragment_nearby_players, null);
		}
		public override void OnActivityCreated(Bundle savedInstanceState)
		{
			base.OnActivityCreated(savedInstanceState);
			((MainActivity)Activity).initActionBar(GetString(Resource.String.label_nearby_players), Resource.Drawable.players_icon_small, 0);
			var listview = View.FindViewById<ListView>(Resource.Id.listView1);
			userAdapter = new UserAdapter(Activity, 0);
			listview.Adapter = userAdapter;
			listview.OnItemClickListener = this;

			seekbar = View.FindViewById<SeekBar>(Resource.Id.seekBar1);
			// The bar starts at zero, so every read adds MIN_RANGE back: with MIN_RANGE 1,
			// progress 9 means range 10, and a full bar equals MAX_RANGE.
			seekbar.Max = GeoPositionSettings.MAX_RANGE - GeoPositionSettings.MIN_RANGE;
			seekbar.ProgressChanged += delegate {
				activity.GeoPositionSettings.setRange(GeoPositionSettings.MIN_RANGE + seekbar.Progress);
				updateText();
			};
			seekbar.Progress = activity.GeoPositionSettings.getRange() - GeoPositionSettings.MIN_RANGE;
			updateText();
			startSearch(GeoPositionSettings.MIN_RANGE + seekbar.Progress);

			var button = View.FindViewById<Button>(Resource.Id.button1);
			button.Click += delegate {
				startSearch(GeoPositionSettings.MIN_RANGE + seekbar.Progress);
			};
		}
		private async void startSearch(int range)
		{
			// Holding the shared lock keeps searches from overlapping, so a second tap waits until
			// the first search finishes.
			using (await GameData.m_lock.LockAsync()) {
				showProgressDialog();
				try {
					var userList = await UserClient.inRange(range);
					// The list is cleared only after the fetch succeeds, so a failed search leaves
					// the previous results in place.
					userAdapter.Clear();
					userAdapter.AddAll(userList);
				} catch (ClientException x) {
					showErrorDialog(x);
				} catch {
					showErrorDialog();
				}
				hideProgressDialog();
			}
		}
		private void updateText()
		{
			View.FindViewById<TextView>(Resource.Id.textViewRange).Text = (GeoPositionSettings.MIN_RANGE + seekbar.Progress) + " " + GetString(Resource.String.miles);
		}

		public void OnItemClick(AdapterView parent, View view, int position, long id)
		{
			User user = userAdapter.GetItem(position);
			// A row with no user id is handled the same way as the share entry.
			if (user.userId != null) {
				if (user.userId.Equals("FBSHARE"))
					shareWithFacebookFriends();
				else if (user.userId.Equals(GameData.user.userId))
					showErrorDialog(GetString(Resource.String.alert_player_cant_fight_yourself_title), GetString(Resource.String.alert_player_cant_fight_yourself_message));
				else
					getCommonGroups(user, null);
			} else
				shareWithFacebookFriends();
		}

		public void OnClick(View v)
		{
		}
		public override bool onBack()
		{
			changeFragment((int)SideMenuActions.OVERVIEW);
			return true;
		}
	}
}
