/*
 * Lets the user edit name, postcode, email and password and switch sound on or off. OnCreateView
 * fills the fields from GameData.user and Authentication.Instance and reads the "sound"
 * preference. The save button in OnClick copies the fields into a Changes record and calls
 * beginUpdateUserData. For most sign-in sites that sends the update at once. For Antenne accounts
 * it stores the record and asks for the old password, and changePassword uses that stored record
 * after logging in with it. Both update paths hold GameData.m_lock, so a second save waits until
 * the first has finished.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using System;
using SharedCodeBase.Auth;
using SharedCodeBase.Web;

namespace AndroidInterface
{
    public class AccountSettingsFragment : BaseFragment, View.IOnClickListener
    {
        private Button saveButton;

        private EditText usernameEditText;
        private EditText postcodeEditText;
        private EditText emailEditText;
        private EditText passwordEditText;
        private EditText repeatEditText;
        /// <summary>
        /// Mirrors the "sound" preference; OnClick flips it and writes it back.
        /// </summary>
        private bool soundOn;
        private Android.Content.ISharedPreferences prefs;
        /// <summary>
        /// Set only on the Antenne path of beginUpdateUserData and read by changePassword, so it
        /// must be filled before changePassword runs.
        /// </summary>
        private Changes changes;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.fragment_account_settings, container, false);

            
            this.saveButton = (Button)view.FindViewById(Resource.Id.signUpButton);
            this.saveButton.SetOnClickListener(this);

            this.initEditTexts(view);

            var soundbuttonOnOff = view.FindViewById(Resource.Id.sound_toggle);
            soundbuttonOnOff.SetOnClickListener(this);

            // Without a user the fields keep their layout defaults and the avatar is not loaded.
            if (GameData.user != null)
            {
                usernameEditText.Text = GameData.user.name;
                postcodeEditText.Text = SharedCodeBase.Auth.Authentication.Instance.plz;
                emailEditText.Text = SharedCodeBase.Auth.Authentication.Instance.email;
                AvatarView avatarView= (AvatarView)view.FindViewById(Resource.Id.my_avatar_dialog);
                avatarView.loadSettings(GameData.user);
            }

            prefs = Android.Preferences.PreferenceManager.GetDefaultSharedPreferences(this.Activity);
            // Defaults to true when the key is missing, the same default AudioManager.StartPlayer
            // uses, so both agree before the toggle is ever used.
            soundOn = prefs.GetBoolean("sound", true);

            updateSoundLayout(view);

            ((MainActivity)this.Activity).initActionBar(GetString(Resource.String.account_settings), Resource.Drawable.info, 0);

            return view;
        }

        public override bool onBack()
        {

            BaseFragment.changeFragment((int)SideMenuActions.OVERVIEW);
            return true;
        }

        /// <summary>
        /// Takes the root view as a parameter because OnCreateView calls it before this.View is
        /// available, while OnClick passes this.View. Only the icon and label depend on soundOn;
        /// both background drawables are set the same in either state.
        /// </summary>
        private void updateSoundLayout(View view)
        {
            View backgroundView = view.FindViewById(Resource.Id.sound_toggle);

            backgroundView.SetBackgroundResource(Resource.Drawable.rounded_background_blue_inactive);

            View toggleView = backgroundView.FindViewById(Resource.Id.sound_toggle_button);

            toggleView.SetBackgroundResource(Resource.Drawable.rounded_background_green);

            ((ImageView)backgroundView.FindViewById(Resource.Id.sound_toggle_icon)).SetImageResource(soundOn ? Resource.Drawable.speaker_normal_white : Resource.Drawable.speaker_mute_white);

            ((TextView)backgroundView.FindViewById(Resource.Id.sound_toggle_label)).SetText(soundOn ? Resource.String.account_setting_sound_on : Resource.String.account_setting_sound_off);
        }

        /// <summary>
        /// Each field has a surrounding bar whose click, handled in OnClick, opens the keyboard for
        /// that field. The postcode bar uses the id postcodeEditText, and the postcode field itself
        /// uses signup_city_edit_text.
        /// </summary>
        private void initEditTexts(View view)
        {
            this.usernameEditText = (EditText)view.FindViewById(Resource.Id.signUpEmailEditText);
            view.FindViewById(Resource.Id.usernameBar).SetOnClickListener(this);

            this.postcodeEditText = (EditText)view.FindViewById(Resource.Id.signup_city_edit_text);
            view.FindViewById(Resource.Id.postcodeEditText).SetOnClickListener(this);

            this.emailEditText = (EditText)view.FindViewById(Resource.Id.emailEditText);
            view.FindViewById(Resource.Id.EmailBar).SetOnClickListener(this);

            this.passwordEditText = (EditText)view.FindViewById(Resource.Id.signUpPasswordEditText);
            view.FindViewById(Resource.Id.passwordBar).SetOnClickListener(this);

            this.repeatEditText = (EditText)view.FindViewById(Resource.Id.signup_repeat_password_edit_text);
            view.FindViewById(Resource.Id.passwordRepeatBar).SetOnClickListener(this);
        }

        /// <summary>
        /// Runs as async void, so every failure has to be caught here. If the fragment has no view
        /// or is hidden, nothing is sent and no dialog appears.
        /// </summary>
        private async void beginUpdateUserData(Changes changes)
        {
            bool updated = false;
            if (View != null && IsVisible)
            {
                using (await GameData.m_lock.LockAsync())
                {

                    this.showProgressDialog();
                    try
                    {
                        // Antenne accounts need a token from a login with the old password, so
                        // this path sends nothing. It only stores the edits and opens the dialog.
                        // Because updated stays false, the progress dialog is hidden and the lock
                        // is released before the user types anything.
                        if (SharedCodeBase.Auth.Authentication.Instance.authSite == AuthenticationSite.Antenne){
                            this.changes = changes;
                            this.showDialog(InputDialogFragment.create(this.Activity, GetString( Resource.String.verify_oldpassword_title), GetString(Resource.String.verify_oldpassword_message), (int)InputDialogFragment.InputType.Password, true));
                        }
                        else
                        {

                            // The empty last argument is the partner-token slot that changePassword
                            // fills from a fresh login.
                            await UserManagementClient.updateUserData(changes.email, changes.username, changes.password, changes.postcode,"");
                            updated = true;
                        }
                    }
                    catch (ClientException c)
                    {
                        this.showErrorDialog(c);
                    }
                    catch (Exception e)
                    {
                        this.showErrorDialog(e);
                    }
                    // On success the in-memory name and the saved credentials are updated, and the
                    // overview is shown. For a Facebook account the saved password is the empty
                    // string set in OnClick.
                    if (updated)
                    {
                        GameData.user.name = changes.username;
                        this.saveUsernameAndPassword(changes.username,changes.password);
                        BaseFragment.changeFragment((int)SideMenuActions.OVERVIEW);

                        this.showErrorDialog(GetString(Resource.String.sign_up_success_title), GetString(Resource.String.sign_up_success));
                    }
                    this.hideProgressDialog();
                    
                    
                }
            }
        }
        

        /// <summary>
        /// Snapshot of the four text fields taken when save is pressed, so later edits to the
        /// fields do not change a request already under way.
        /// </summary>
        private class Changes
        {
            public string username, email, password,postcode;
        }

        /// <summary>
        /// Second step of the Antenne flow. An empty old password shows an error and sends nothing.
        /// Otherwise antenneLogin trades the user name and old password for a token. If that login
        /// fails, the outer catches show the error. The token then authorises the profile update
        /// and, if one was entered, the password change.
        /// </summary>
        public async void changePassword(String oldPassword)
        {
            using (await GameData.m_lock.LockAsync())
            {

                this.showProgressDialog();

                try
                {
                    String userName = SharedCodeBase.Model.User.me().name;

                    if (oldPassword.Length == 0)
                    {
                        this.showErrorDialog(GetString(Resource.String.bad_data), GetString(Resource.String.oldpassword_leer));
                    }
                    else
                    {
                        String antenneToken = await AuthenticationClient.antenneLogin(userName, oldPassword);

                        // A failed profile update is reported here and ends the change: the
                        // password, the name and the saved credentials stay as they were.
                        try
                        {
                            await UserManagementClient.updateUserData(changes.email, changes.username, changes.password, changes.postcode, antenneToken);
                        }
                        catch (ClientException c)
                        {
                            this.showErrorDialog(c);
                            // The early return skips the hide call at the end of the method, so
                            // the progress dialog is hidden here.
                            this.hideProgressDialog();
                            return;
                        }
                        catch (Exception e)
                        {
                            this.showErrorDialog(e);
                            this.hideProgressDialog();
                            return;
                        }

                        // An empty new-password field means only the profile data changes and the
                        // Antenne password stays the same.
                        if (changes.password.Length > 0)
                        {
                            await AuthenticationClient.antenneChangePW(antenneToken, oldPassword, changes.password);
                        }

                        GameData.user.name = changes.username;
                        saveUsernameAndPassword(changes.username, changes.password);
                        BaseFragment.changeFragment((int)SideMenuActions.OVERVIEW);

                        this.showErrorDialog(GetString(Resource.String.sign_up_success_title), GetString(Resource.String.sign_up_success));
                    }
                }
                catch (ClientException c)
                {
                    this.showErrorDialog(c);
                }
                catch
                {
                    this.showErrorDialog(GetString(Resource.String.bad_data), "Passwort ungültig");
                }

                this.hideProgressDialog();

            }
        }

        /// <summary>
        /// Handles the save button, the five field bars and the sound toggle, chosen by the clicked
        /// view's id.
        /// </summary>
        public void OnClick(View v)
        {
            switch (v.Id)
            {
                case Resource.Id.signUpButton:
                    Changes changes = new Changes();
                    changes.email = emailEditText.Text;
                    changes.password = passwordEditText.Text;
                    changes.username = usernameEditText.Text;
                    changes.postcode = postcodeEditText.Text;
                    String repeat = repeatEditText.Text;
                   
                    
                    // Facebook accounts skip the repeat check and always send an empty password.
                    if ( Authentication.Instance.authSite == AuthenticationSite.Facebook )
                    {
                        changes.password = "";
                        this.beginUpdateUserData(changes);
                    }
                    else if (!changes.password.Equals(repeat)){
                        this.showErrorDialog(GetString( Resource.String.no_pw_match));
                    }
                    else
                    {
                        this.beginUpdateUserData(changes);
                    }
                    break;
                case Resource.Id.usernameBar:
                    Utility.showKeyBoard(this.usernameEditText);
                    break;
                case Resource.Id.postcodeEditText:
                    Utility.showKeyBoard(this.postcodeEditText);
                    break;
                case Resource.Id.EmailBar:
                    Utility.showKeyBoard(this.emailEditText);
                    break;
                case Resource.Id.passwordBar:
                    Utility.showKeyBoard(this.passwordEditText);
                    break;
                case Resource.Id.passwordRepeatBar:
                    Utility.showKeyBoard(this.repeatEditText);
                    break;

                case Resource.Id.sound_toggle:

                    // The new value is drawn first and then committed synchronously.
                    // AudioManager.StartPlayer reads the preference on each call, so the next
                    // sound already follows it.
                    soundOn = !soundOn;
                    updateSoundLayout(this.View);
                    prefs.Edit().PutBoolean("sound", soundOn).Commit();
                    break;
                    
            }
        }
    }
}
