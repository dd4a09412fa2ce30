/*
 * Shows a one-to-one or group chat as a scrolling list, sends text or one picked image, and polls
 * the server for new messages. OnCreateView stores the instance in the static frag, builds a fresh
 * adapter and starts fetchMessages, which loads the newest fifty messages and then schedules
 * itself again ten seconds later on the UI thread. Fetching and sending both run inside
 * GameData.m_lock's LockAsync scope. The static grp and user fields choose the conversation: a
 * non-null grp means a group chat, otherwise user.userId picks the partner. Picking a photo swaps
 * the list for a preview, and the next send uploads that preview instead of the text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Net;
using SharedCodeBase.Model;
using SharedCodeBase.Web;
using SharedCodeBase.Utilities;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views.InputMethods;
using Android.Media;
using Android.Util;
using Java.Lang;
using Exception = System.Exception;
using Message = SharedCodeBase.Model.Message;

namespace AndroidInterface
{
	/// <summary>
	/// Handles the keyboard Send action and resizes of the list, scrolling to the newest message
	/// when the list gets shorter.
	/// </summary>
	public class ChatFragment : BaseFragment, TextView.IOnEditorActionListener, View.IOnLayoutChangeListener
	{
		/// <summary>
		/// The nested adapter has no reference to its fragment, so its challenge handler reaches
		/// the most recently created fragment through this field.
		/// </summary>
		static ChatFragment frag;
		public static Group grp;
		public static User user;
		public static Game game;

		class ChatAdapter : ArrayAdapter<Message>
		{
			public ChatAdapter(Context context, int res) : base(context, res)
			{
			}

			public override View GetView(int position, View view, ViewGroup parent)
			{
				var msg = GetItem(position);

				// A new row is inflated on every call, so the margin swaps and child reordering
				// below always start from the layout's own values and never pile up on a reused
				// row.
				view = LayoutInflater.FromContext(Context).Inflate(Resource.Layout.Fragment_ChatItem, parent, false);

				view.FindViewById<TextView>(Resource.Id.tvName).Text = msg.user.name;
				view.FindViewById<TextView>(Resource.Id.tvMessage).Text = msg.text;

				var time = msg.time.ToLocalTime();
				view.FindViewById<TextView>(Resource.Id.tvTime).Text = time.ToShortDateString() + " " + time.ToShortTimeString();
				view.FindViewById<TextView>(Resource.Id.tvLocation).Text = msg.location;

				var avatar = view.FindViewById<AvatarView>(Resource.Id.ivAccount);
				avatar.loadSettings(msg.user);


				if (msg.image_url != null)
				{
					view.FindViewById(Resource.Id.ivImage2).Visibility = ViewStates.Visible;
					SetImageAsync(msg, view.FindViewById(Resource.Id.ivImage2) as ImageView);
				}
				else
				{
					view.FindViewById(Resource.Id.ivImage2).Visibility = ViewStates.Gone;
				}

				// Converts 15 dp to pixels for the first row; at density 2.0 this gives 30 px of
				// top padding.
				if (position == 0)
				{
                    view.SetPadding(0, (int)(15 * activity.Resources.DisplayMetrics.Density),0,0);
                }

				// Messages from other users are mirrored: the bubble takes the left-hand
				// background, its left margin takes its old right margin, and the avatar container
				// gets that margin on its right. Removing and re-adding the avatar container moves
				// it to the end of the row's children.
				if (msg.user.userId != GameData.user.userId)
				{
					LinearLayout itemlayout = view.FindViewById<LinearLayout>(Resource.Id.llItemLayout);
					itemlayout.SetBackgroundResource(Resource.Drawable.bg_conversation_left);

					((ViewGroup.MarginLayoutParams)itemlayout.LayoutParameters).LeftMargin = ((ViewGroup.MarginLayoutParams)itemlayout.LayoutParameters).RightMargin;
					((ViewGroup.MarginLayoutParams)itemlayout.LayoutParameters).RightMargin = 0;

					((ViewGroup.MarginLayoutParams)((avatar.Parent) as RelativeLayout).LayoutParameters).RightMargin = ((ViewGroup.MarginLayoutParams)itemlayout.LayoutParameters).LeftMargin;
					((ViewGroup.MarginLayoutParams)((avatar.Parent) as RelativeLayout).LayoutParameters).LeftMargin = 0;

					((ViewGroup)view).RemoveView((avatar.Parent) as RelativeLayout);
					((ViewGroup)view).AddView((avatar.Parent) as RelativeLayout);
						
					RelativeLayout challengeButton = view.FindViewById<RelativeLayout>(Resource.Id.rlChallenge);
					challengeButton.Click += (sender, e) =>
					{
						// In a group chat grp supplies the group id, otherwise it comes from the
						// current game's group (none when the chat was opened from a notification).
						frag.sendChallenge(msg.user.userId, grp != null ? grp.groupId : game?.group.groupId);
					};
				}
				else
				{
					// Own messages hide the challenge image, and no challenge handler is attached
					// to them.
					view.FindViewById<ImageView>(Resource.Id.callenge_image).Visibility = ViewStates.Gone;
				}
					
				return view;
			}

			/// <summary>
			/// The cache is checked once without the lock and again inside avatar_lock. A second
			/// row with the same URL therefore waits and then reuses the bitmap the first row
			/// downloaded. A null download is stored but counts as missing, so the next call tries
			/// the download again.
			/// </summary>
			async void SetImageAsync(Message msg, ImageView iv)
			{
				Android.Graphics.Bitmap bmp = null;
				if (images.ContainsKey(msg.image_url) && images[msg.image_url] != null)
				{
					bmp = images[msg.image_url];
				}
				else
				{
					using (var l = await GameData.avatar_lock.LockAsync())
					{
						if (images.ContainsKey(msg.image_url) && images[msg.image_url] != null)
						{
							bmp = images[msg.image_url];
						}
						else
						{
							bmp = await new AndroidImageDownloader().GetImageAsync(new System.Uri(msg.image_url), false);
							images[msg.image_url] = bmp;
						}
					}
				}

				if (bmp != null)
				{
					iv.SetImageBitmap(bmp);

					// A loaded image changes the row's height, so the list scrolls back to the
					// last message.
					listView.SetSelection(adapter.Count - 1);
				}

			}
		}

		/// <summary>
		/// Static so the nested adapter's image loader can scroll the list.
		/// </summary>
		static ChatAdapter adapter;
		static ListView listView;
		ImageView preview;

		EditText textBox;
		ImageButton send;
		ImageButton photo;

		/// <summary>
		/// Bitmap cache keyed by image URL. It is shared by all instances and filled both by
		/// downloads and by sent images.
		/// </summary>
		public static Dictionary<string, Android.Graphics.Bitmap> images = new Dictionary<string, Android.Graphics.Bitmap>(); 

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			frag = this;
			View view = inflater.Inflate(Resource.Layout.Fragment_Chat, container, false);

			listView = view.FindViewById<ListView>(Resource.Id.lvChatList);
			preview = view.FindViewById<ImageView>(Resource.Id.ivImagePreview);
			textBox = view.FindViewById<EditText>(Resource.Id.etTextBox);

			send = view.FindViewById<ImageButton>(Resource.Id.ibSend);
			// Guards against attaching the Send handlers twice; the editor listener is attached in
			// the same branch.
			if (!send.HasOnClickListeners)
			{
				textBox.SetOnEditorActionListener(this);
				send.Click += (sender, e) => sendMessage();
			}

			// The adapter starts empty, so the first fetchMessages call always fills it.
			listView.Adapter = adapter = new ChatAdapter(Activity, Resource.Layout.Fragment_ChatItem);

			fetchMessages();

			// Falls back to the app name when no partner name is known, for example in a group
			// chat.
			string title = GetString(Resource.String.app_name);
			if (user != null && user.name != null)
			{
				title = user.name;
			}
	
			(Activity as MainActivity).initActionBar(title, Resource.Drawable.btn_default_rebuild, 0);
			listView.AddOnLayoutChangeListener(this);

			photo = view.FindViewById(Resource.Id.ibPhoto) as ImageButton;
			// The photo button exists only in one-to-one chats. Invisible keeps its space in the
			// layout.
			photo.Visibility = grp == null ? ViewStates.Visible : ViewStates.Invisible;
			if (grp == null && !photo.HasOnClickListeners)
				photo.Click += (sender, e) => SelectPhoto();
			


			return view;
		}


		void SelectPhoto()
		{

			Intent galleryIntent = new Intent();

			// Show only images, no videos or anything else
			galleryIntent.SetType("image/*");
			// The picker's result comes back through OnActivityResult, which does not check the
			// request code.
			galleryIntent.SetAction(Intent.ActionGetContent);
			// Always show the chooser (if there are multiple options available)

			StartActivityForResult(
				Intent.CreateChooser(galleryIntent, "Foto auswählen"), 23456);
		}

		public async void OnActivityResult(int requestCode, Result resultCode, Intent data)
		{
			if (resultCode == Result.Ok && data != null)
			{
				if (data.Data != null)
				{
					handleImagePick(data.Data);

				}
			}
		}



		/// <summary>
		/// The URI is stored before decoding. The image is then scaled down so neither side exceeds
		/// 400 px, keeping its proportions. The progress dialog is hidden afterwards on every path,
		/// because neither catch rethrows.
		/// </summary>
		public void handleImagePick(Android.Net.Uri uri)
		{
			setImageUri(uri);
			showProgressDialog();
			try
			{
				Bitmap bitmap;
				using (var stream = Activity.ContentResolver.OpenInputStream(uri))
					bitmap = BitmapFactory.DecodeStream(stream);

				// For 1600x800 the factor is min(1, min(0.25, 0.5)) = 0.25, giving 400x200. For
				// 300x200 it is min(1, min(1.33, 2)) = 1, so no scaling happens.
				var factor = System.Math.Min(1.0, System.Math.Min(400 / (double)bitmap.Width, 400 / (double)bitmap.Height));

				if (factor < 1)
					bitmap = ThumbnailUtils.ExtractThumbnail(bitmap, (int)System.Math.Round(bitmap.Width * factor, MidpointRounding.AwayFromZero), (int)System.Math.Round(bitmap.Height * factor, MidpointRounding.AwayFromZero));
				
				SetPreview(bitmap);

			}
			catch (Java.Lang.SecurityException e)
			{
				// A SecurityException on opening the stream leads to a request for storage read
				// permission.
				DroidSource.Permission.checkPermission(Activity, Android.Manifest.Permission.ReadExternalStorage, 14);
			}
			catch (Exception e)
			{
				Log.Debug("E", e.Message);
			}
			hideProgressDialog();
		}

		public Android.Net.Uri getImageUri()
		{

			return imageUri;
		}

		public void setImageUri(Android.Net.Uri uri)
		{
			imageUri = uri;
		}

		/// <summary>
		/// A non-null bitmap hides the list and text box and shows the preview; null restores them.
		/// The preview's visibility is the flag that sendMessage and onBack read to tell whether an
		/// image is pending.
		/// </summary>
		void SetPreview(Android.Graphics.Bitmap bm)
		{
			preview.SetImageBitmap(bm);

			preview.Visibility = bm != null ? ViewStates.Visible : ViewStates.Gone;
			listView.Visibility = bm == null ? ViewStates.Visible : ViewStates.Gone;
			photo.Visibility = grp == null && bm == null ? ViewStates.Visible : ViewStates.Invisible;
			textBox.Visibility = bm == null ? ViewStates.Visible : ViewStates.Invisible;
		}

		Android.Net.Uri imageUri;

		public bool OnEditorAction(TextView v, Android.Views.InputMethods.ImeAction actionId, KeyEvent e)
		{
			if (actionId == ImeAction.Send)
			{
				sendMessage();
				return true;
			}
			return false;
		}

		public void OnLayoutChange(View v, int left, int top, int right, int bottom, int oldLeft, int oldTop, int oldRight, int oldBottom)
		{
			Log.Debug("chatfra", top + ", " + bottom + ", " + oldTop + ", " + oldBottom);
			// Fires only when the list gets shorter and still has height, e.g. 1200 to 700 px.
			// Posting delays the scroll until the layout pass has finished.
			if (bottom != top && bottom - top < oldBottom - oldTop)
				listView.Post(() => listView.SetSelection(adapter.Count - 1));
		}

		/// <summary>
		/// Sends the pending preview image, or else the text to the group or partner. After a
		/// successful send the list is scrolled, the text is cleared only for text messages, and
		/// the preview is dropped. If the call throws, the text and preview stay as they were.
		/// </summary>
		async void sendMessage()
		{
			using (var l = await GameData.m_lock.LockAsync())
			{
				try
				{
					// Goes ahead when the text is non-empty or an image preview is shown.
					if (!((textBox.Text == null || textBox.Text.Equals("")) && preview.Visibility != ViewStates.Visible))
					{
						if (preview.Visibility == ViewStates.Visible)
						{
							using (var bos = new System.IO.MemoryStream())
							{

								var bm = ((BitmapDrawable)preview.Drawable).Bitmap;
								bm.Compress(Android.Graphics.Bitmap.CompressFormat.Png, 100, bos);

								// The image is encoded as lossless PNG and sent to user.userId
								// with empty text.
								Message imageMessage = await ChatClient.sendMessageWithImage(user.userId, "", bos);
								images.Add(imageMessage.image_url, bm);
								adapter.Add(imageMessage);
								listView.SetSelection(adapter.Count - 1);

							}

						}
						else if (grp != null)
						{
							Message msg = await ChatClient.sendGroupMessage(grp.groupId, textBox.Text);
							adapter.Add(msg);
						}
						else
						{
							Message msg = await ChatClient.sendMessage(user.userId, textBox.Text);
							adapter.Add(msg);
						}

						// The counter grows only after a successful send, so an interstitial shows
						// on the 5th, 10th, 15th and later sends.
						SharedCodeBase.Utilities.Settings.Instance.chatInterstitialCounter++;

						if (SharedCodeBase.Utilities.Settings.Instance.chatInterstitialCounter % 5 == 0)
						{
							MainActivity.activity.getAdsController().showInterstitial(isPremiumVersion());
						}
					}


					listView.SetSelection(adapter.Count - 1);

					if (preview.Visibility != ViewStates.Visible)
						textBox.Text = "";

					SetPreview(null);

				}
				catch (ClientException e)
				{
					Log.Debug("Error", "E: " + e.Message);
					checkIfDeletedFromGroup(e);
					showErrorDialog(e);
				}
				catch (Exception e)
				{
					Log.Debug("Error", "E: " + e.Message);
					showErrorDialog(e);
					return;
				}

			}
		}


		/// <summary>
		/// A ClientException or any other error returns before the reschedule below, so polling
		/// stops. Other errors also move to the groups screen.
		/// </summary>
		async void fetchMessages()
		{
			using (var l = await GameData.m_lock.LockAsync())
			{
				
				List<Message> messages;
				try
				{
					
					if (grp != null)
					{
						messages = await ChatClient.getGroupChat(grp.groupId, "0", "50");
					}
					else
					{
						messages = await ChatClient.getChat(user.userId, "0", "50", true);
					}

				}
				catch (ClientException e)
				{
					Log.Debug("Error", "E: " + e.Message);
					checkIfDeletedFromGroup(e);
					showErrorDialog(e);
					return;
				}
				catch (Exception e)
				{
					Log.Debug("Error", "E: " + e.Message);
					changeFragment((int)SideMenuActions.GROUPS);
					showErrorDialog(e);
					return;
				}


				// After reversing, the last element is the one compared with the adapter's last
				// item.
				messages.Reverse();

				// The adapter is rebuilt only when the newest message id has changed, so a refresh
				// with no change keeps the user's scroll position. An empty server list empties it.
				if (adapter.Count == 0 || messages.Count == 0 || messages[messages.Count - 1].messageID != adapter.GetItem(adapter.Count - 1).messageID)
				{
					adapter.Clear();
					adapter.AddAll(messages);
					listView.SetSelection(messages.Count - 1);
				}

				// The wait runs on a pool thread so the UI is not blocked. If Activity is gone by
				// then, the call throws, the exception is swallowed, and polling ends.
				System.Threading.ThreadPool.QueueUserWorkItem((o) =>
				{

					System.Threading.Thread.Sleep(10000);
					try
					{
						Activity.RunOnUiThread(() => fetchMessages());
					}
					catch (Exception e)
					{

					}

				});
			}
		}


		/// <summary>
		/// With a pending image, back discards it and reopens the picker. Otherwise it leaves for
		/// the group detail or the overview. It always reports the back press as handled.
		/// </summary>
		public override bool onBack()
		{
			if (preview.Visibility == ViewStates.Visible)
			{
				SetPreview(null);
				SelectPhoto();
			}
			else if (grp != null)
			{
				BaseFragment.changeFragment((int)SideMenuActions.GROUP_DETAIL);
			}
			else
			{
				BaseFragment.changeFragment((int)SideMenuActions.OVERVIEW);
			}

			return true;
		}
	}
}
