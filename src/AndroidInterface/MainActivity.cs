/*
 * Runs the app's single-activity screen flow: a drawer holds the side menu and a main frame holds
 * one content fragment, which changeFragment swaps by numeric id. OnCreate registers the Facebook
 * login callback, starts loading server settings into the shared web client under GameData's lock,
 * sets up location, analytics, the shop and the drawer, and then opens the login screen.
 * Navigation state lives in fields that changeFragment, initActionBar, OnClick and OnBackPressed
 * read and write: the current fragment, the current and previous ids, and whether the left
 * action-bar button means "go back". Activity results, permission answers and Facebook logins
 * reach whichever fragment is current through type checks. The static activity field exposes the
 * live instance to other code.
 */
namespace AndroidInterface
{
    using Android.App;
    using Android.Content;
    using Android.Content.PM;
    using Android.Content.Res;
    using Android.Gms.Ads;
    using Android.OS;
    using Android.Runtime;
    using Android.Support.V4.App;
    using Android.Support.V4.Content;
    using Android.Support.V4.Widget;
    using Android.Support.V7.App;
    using Android.Util;
    using Android.Views;
    using Android.Views.InputMethods;
    using Android.Widget;
    using Com.Google.Ads.Conversiontracking;
    using DroidSource;
    using Permission = Android.Content.PM.Permission;
    using Java.Lang;
    using Dalriren;
    using SharedCodeBase.Model;
    using SharedCodeBase.Utilities;
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    /// <summary>
    /// Locks the screen to portrait. The intent filter lets a browsable VIEW intent with the
    /// declared scheme and host open this activity.
    /// </summary>
    [Activity(ScreenOrientation = ScreenOrientation.Portrait), IntentFilter(new string[] {"android.intent.action.VIEW"}, Categories=new string[] {"android.intent.category.DEFAULT", "android.intent.category.BROWSABLE"}, DataScheme="app", DataHost="rockboss")]
    public class MainActivity : ActionBarActivity, OnFragmentClickListener, View.IOnClickListener, Xamarin.Facebook.IFacebookCallback, Xamarin.Facebook.AppLinks.AppLinkData.ICompletionHandler
    {
        public static MainActivity activity;
        public bool callOverviewPixel = true;
        // -1 means no fragment has been shown yet. After the first changeFragment(LOGIN),
        // previousFragmentId becomes -1 and this holds the LOGIN id.
        private int currentFragmentId = -1;
        private BaseFragment currentFragment;
        public SideMenuFragment sideMenu;
        // True only when initActionBar was given Resource.Drawable.btn_back. OnClick then calls
        // the fragment's onBack instead of toggling the drawer.
        private bool navigationCanGoBack;
        // Updated only when changeFragment actually swaps the fragment, so a blocked switch such
        // as a guest popup leaves it unchanged.
        private int previousFragmentId = -1;
        private AdsController adsController = new AdsController();
        private DrawerLayout drawLayout;
        public Android.Support.V7.App.ActionBar actionbar;
        public bool loggedIn;
        // Static and created only for non-premium users. OnDestroy releases it and sets it to
        // null, and OnActivityResult checks it for null before forwarding.
        public static Shop shop;
        public RelativeLayout banner;
        public GeoPositionSettings GeoPositionSettings { get; set; }
        private BroadcastReceiver onLocalBroadcast;

        // Cached so that returning to the overview reuses the same fragment instance. The LOGIN
        // case clears it, so the next login builds a fresh one.
        private OverviewFragment overviewFragment;

        private Xamarin.Facebook.ICallbackManager manager;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            // With null passed to the base call, the fragment manager restores nothing from an
            // earlier instance. OnSaveInstanceState also writes nothing, so every creation starts
            // over at the login screen.
            savedInstanceState = null;
            base.OnCreate(savedInstanceState);



            // The SDK is initialized before the callback manager is created and registered. Login
            // results then travel through manager in OnActivityResult to the IFacebookCallback
            // members below.
            Xamarin.Facebook.FacebookSdk.SdkInitialize(this);
            manager = Xamarin.Facebook.CallbackManagerFactory.Create();
            Xamarin.Facebook.Login.LoginManager.Instance.RegisterCallback(manager, this);

            // Start is async void, so OnCreate goes on without waiting. The web client's server
            // URLs can therefore be set after the rest of OnCreate has run.
            this.Start();
            



            AdWordsConversionReporter.ReportWithConversionId(this.ApplicationContext, "YOUR_CONVERSION_ID", "YOUR_CONVERSION_LABEL", "0.00", true);
            
            // This activity is the completion handler, so the fetched data arrives in
            // OnDeferredAppLinkDataFetched.
            Xamarin.Facebook.AppLinks.AppLinkData.FetchDeferredAppLinkData(this, this);

            // The settings object must exist before Position is initialized with it.
            // OnRequestPermissionsResult later switches it on or off, and OnResume and OnPause
            // start and stop Position.
            GeoPositionSettings = new GeoPositionSettings(this);

            Position.Instance.Initialize(this, GeoPositionSettings);

            LinearLayout wrapperLayout = new LinearLayout(this);
            wrapperLayout.LayoutParameters = new Android.Views.ViewGroup.LayoutParams(
                Android.Views.ViewGroup.LayoutParams.MatchParent,
                Android.Views.ViewGroup.LayoutParams.MatchParent
            );
            wrapperLayout.SetBackgroundResource(Resource.Drawable.out_of_game_bg);
            SetContentView(wrapperLayout);

            initActionBar("");

            // When disableIVW is set, no analytics tracker is created, and OnStart and OnStop skip
            // activity reporting under the same flag.
            if (!Settings.Instance.disableIVW)
            {
                initGoogleAnalytics(this);
            }

            // Created once here. It is registered for "game_over" local broadcasts in OnResume and
            // unregistered in OnPause.
            onLocalBroadcast = new CustomLocalBroadcastReceiver(this);
            // NotificationManager.CancelAll removes every notification this app has posted.
            clearPushNotifications(this);
            activity = this;
            this.Window.SetSoftInputMode (SoftInput.AdjustPan);

            Utility.setDefaultFont(this, "MONOSPACE", "DINOffc.ttf");
            // This layout replaces the wrapper set above, and every view looked up below comes
            // from it.
            SetContentView(Resource.Layout.Activity_Main);

            banner = FindViewById<RelativeLayout>(Resource.Id.activity_main_banner);

            // Premium users get no Shop, and the null checks on shop elsewhere cover that case.
            if (!isPremiumVersion())
            {
                shop = new Shop(this);
            }

            drawLayout = FindViewById<DrawerLayout>(Resource.Id.activity_main_draw_layout);
            
            sideMenu = SideMenuFragment.create();
            // The keyboard is hidden once the drawer is fully open. The menu is redrawn on every
            // slide step, and its refresh flag is raised when the drawer closes.
            drawLayout.DrawerOpened += (object sender, DrawerLayout.DrawerOpenedEventArgs e) =>
            {
                Utility.hideKeyBoard(this);
            };
            drawLayout.DrawerSlide += (object sender, DrawerLayout.DrawerSlideEventArgs e) =>
            {
                sideMenu.refreshView();
            };
            drawLayout.DrawerClosed += (object sender, DrawerLayout.DrawerClosedEventArgs e) =>
            {
                sideMenu.refresh = true;
            };

            // CommitAllowingStateLoss lets the commit go ahead even after the activity's state has
            // been saved, instead of throwing.
            SupportFragmentManager.BeginTransaction()
                .Replace(Resource.Id.activity_main_menu_frame, sideMenu)
                .CommitAllowingStateLoss();

            // Login is always the first content screen; it locks the drawer and hides the banner.
            changeFragment((int)SideMenuActions.LOGIN);
        }

        public AdsController getAdsController()
        {
            return adsController;
        }

        // Holds GameData.m_lock while settings load, so other code that takes the same lock waits
        // until the web client's server URLs have been copied from the loaded settings.
        private async void Start()
        {
            using (var releaser = await GameData.m_lock.LockAsync())
            {
                await LoadDalriren();

                System.Console.WriteLine(Dalriren.SchlaubayerSettings.Instance.ServerURL);
                System.Console.WriteLine(Dalriren.SchlaubayerSettings.Instance.AuthServer);
                SharedCodeBase.Web.BaseClient.Instance.ServerURL = Dalriren.SchlaubayerSettings.Instance.ServerURL;
                SharedCodeBase.Web.BaseClient.Instance.AuthServer = Dalriren.SchlaubayerSettings.Instance.AuthServer;
            }
        }



        public void OnDeferredAppLinkDataFetched(Xamarin.Facebook.AppLinks.AppLinkData p0)
        {
            
        }

        // Premium comes either from the stored purchase flag or from an activated promo code;
        // either one suppresses the banner and the shop.
        public bool isPremiumVersion()
        {
            return Settings.Instance.gotPremium || PromocodeFragment.isCBActivated(this);
        }

        protected override void OnSaveInstanceState(Bundle outState)
        {
            
        }


        // Static so any activity can set it up. The tracker is built from the global_tracker XML
        // and turns on exception reporting and advertising-id collection.
        public static void initGoogleAnalytics(Activity a)
        {
            Android.Gms.Analytics.Tracker t = Android.Gms.Analytics.GoogleAnalytics.GetInstance(a).NewTracker(Resource.Xml.global_tracker);
            t.EnableExceptionReporting(true);
            t.EnableAdvertisingIdCollection(true);
        }

        // Paired with OnStop; both report only when disableIVW is off.
        protected override void OnStart()
        {
            base.OnStart();
            if (!Settings.Instance.disableIVW)
            {
                Android.Gms.Analytics.GoogleAnalytics.GetInstance(this).ReportActivityStart(this);
            }
        }

        public void initActionBar(string title)
        {
            initActionBar(title, 0, 0);
        }

        // Rebuilds the custom action bar on each call and resets navigationCanGoBack to false. A
        // drawable id of 0 or less makes its button Invisible, which keeps its layout space. For
        // example, initActionBar("Groups", Resource.Drawable.btn_back, 0) shows the back icon,
        // enables go-back and hides the right button.
        public void initActionBar(string title, int backDrawable, int buttonDrawable)
        {
            navigationCanGoBack = false;
            actionbar = SupportActionBar;
            actionbar.SetBackgroundDrawable(Resources.GetDrawable(Resource.Drawable.bg_app));
            actionbar.SetDisplayShowTitleEnabled(false);
            actionbar.SetDisplayShowHomeEnabled(false);
            actionbar.SetDisplayUseLogoEnabled(false);
            actionbar.SetDisplayShowCustomEnabled(true);
            actionbar.SetCustomView(Resource.Layout.View_Actionbar);

            //back drawable
            Android.Widget.ImageView backButton = (Android.Widget.ImageView)actionbar.CustomView.FindViewById(Resource.Id.Actionbar_backButton);
            if (backDrawable > 0)
            {
                backButton.Visibility = ViewStates.Visible;
                backButton.SetImageResource(backDrawable);
                // Only btn_back turns the left button into a back action. Any other drawable makes
                // it toggle the drawer in OnClick.
                if (backDrawable == Resource.Drawable.btn_back)
                {
                    navigationCanGoBack = true;
                }
            }
            else
            {
                backButton.Visibility = ViewStates.Invisible;
            }
            backButton.SetOnClickListener(this);

            //button drawable
            Android.Widget.ImageView buttonRight = (Android.Widget.ImageView)actionbar.CustomView.FindViewById(Resource.Id.Actionbar_rightButton);
            if (buttonDrawable > 0)
            {

                buttonRight.Visibility = ViewStates.Visible;
                buttonRight.SetImageResource(buttonDrawable);
            }
            else
            {
                buttonRight.Visibility = ViewStates.Invisible;
            }
            buttonRight.SetOnClickListener(this);

            //title
            TextView titleText = (TextView)actionbar.CustomView.FindViewById(Resource.Id.Actionbar_title);
            titleText.Text = title;

            

        }

        // Same as the two-argument form with no arguments bundle.
        public void changeFragment(int fragment_id)
        {
            changeFragment(fragment_id, null);
        }

        // First applies the defaults: banner visible for non-premium, drawer unlocked, keyboard
        // hidden, pan input mode. The cases then override these. For example, REGISTER switches to
        // AdjustResize, hides the banner and locks the drawer. If no case matches, or a guest
        // popup blocks the switch, fragment stays null: the defaults still apply, but the screen
        // and navigation fields stay unchanged.
        public void changeFragment(int fragment_id, Bundle args)
        {
            BaseFragment fragment = null;


            if (!isPremiumVersion() && banner != null)
            {
                banner.Visibility = Android.Views.ViewStates.Visible;
            }
            
            drawLayout.SetDrawerLockMode(DrawerLayout.LockModeUnlocked);
            Utility.hideKeyBoard(this);
            Window.SetSoftInputMode(SoftInput.AdjustPan);
            switch (fragment_id)
            {
                case (int)SideMenuActions.LOGIN:
                    banner.Visibility = ViewStates.Gone;
                    drawLayout.SetDrawerLockMode(DrawerLayout.LockModeLockedClosed);
                    fragment = new LoginFragment();
                    // Dropping the cached overview here means a newly logged-in user never sees
                    // the previous session's overview instance.
                    overviewFragment = null;
                    break;
                case (int)SideMenuActions.REGISTER:
                    Window.SetSoftInputMode(SoftInput.AdjustResize);
                    banner.Visibility = ViewStates.Gone;
                    drawLayout.SetDrawerLockMode(DrawerLayout.LockModeLockedClosed);
                    fragment = new RegisterFragment();
                    break;

                case (int)SideMenuActions.LOGOUT:
                    GameData.currentMenu = SideMenuEntries.EX_LOGOUT;
                    fragment = new LogoutFragment();
                    break;

                case (int)SideMenuActions.ERLEDITIEREN:
                    GameData.currentMenu = SideMenuEntries.EX_ACCOUNTSETTINGS;
                    fragment = new AccountSettingsFragment();
                    break;

                case (int)SideMenuActions.AVATAR:
                    // For guests the popup appears and break leaves fragment null, so the screen
                    // stays as it is. The popup's OK button then leads to REGISTER.
                    if (showGuestUpgradePopup())
                        break;
                    GameData.currentMenu = SideMenuEntries.EX_AVATAR;
                    fragment = new AvatarFragment();
                    break;

                case (int)SideMenuActions.BLOCKED_USERS_FRAGMENT:
                    fragment = new BlockedUsersFragment();
                    break;

                case (int)SideMenuActions.SEARCH_USERS_FRAGMENT:
                    fragment = new SearchUsersFragment();
                    break;

                case (int)SideMenuActions.OVERVIEW:
                    GameData.currentMenu = SideMenuEntries.EX_OVERVIEW;
                    if (overviewFragment == null)
                    {
                        overviewFragment = new OverviewFragment();
                    }
                    fragment = overviewFragment;
                    break;

                case (int)SideMenuActions.GROUPS:
                    if (showGuestUpgradePopup())
                        break;
                    GameData.currentMenu = SideMenuEntries.EX_GROUPS;
                    fragment = new GroupOverviewFragment();
                    break;

                case (int)SideMenuActions.ADD_GROUP:
                    GameData.currentMenu = SideMenuEntries.EX_GROUPS;
                    fragment = new GroupModifyFragment();
                    break;

                case (int)SideMenuActions.GROUP_DETAIL:
                    GameData.currentMenu = SideMenuEntries.EX_GROUPS;
                    fragment = new GroupDetailFragment();
                    break;

                case (int)SideMenuActions.STATISTICS:
                    fragment = new StatisticsFragment();
                    break;

                case (int)SideMenuActions.STATISTICS_MENU:
                    if (showGuestUpgradePopup())
                        break;
                    fragment = new StatisticsMenuFragment();
                    break;

                case (int)SideMenuActions.NEW_GAME:
                    GameData.currentMenu = SideMenuEntries.EX_NEWGAME;
                    fragment = new NewGameFragment();
                    break;

                case (int)SideMenuActions.SETTINGS:
                    // Guests are sent to the logout screen instead of the settings menu.
                    if (!SharedCodeBase.Model.User.me().guest)
                    {
                        fragment = new SettingsMenuFragment();
                    }
                    else
                    {

                        fragment = new LogoutFragment();
                    }
                    break;

                case (int)SideMenuActions.COMMON_GROUPS:
                    
                    fragment = new CommonGroupsFragment();
                    break;

                case (int)SideMenuActions.HELP:
                    
                    fragment = new HelpFragment();
                    break;

                case (int)SideMenuActions.INVITE_FRIENDS:
                    if (showGuestUpgradePopup())
                        break;
                    fragment = new InviteFriendsFragment();
                    break;

                // Unnamed screens use raw ids; they must stay equal to the values the callers pass,
                // since no enum ties them together.
                case 17:
                    Window.SetSoftInputMode(SoftInput.AdjustResize);
                    fragment = new DraftQuestionFragment();
                    break;
                case 18:
                    fragment = new ChooseCategoryFragment();
                    break;
                case 19:
                    Window.SetSoftInputMode(SoftInput.AdjustResize);
                    fragment = new ChatFragment();
                    break;
                case 21:
                    fragment = new GameOverviewFragment();
                    break;

                case 22:
                    drawLayout.SetDrawerLockMode(DrawerLayout.LockModeLockedClosed);
                    fragment = new GameFragment();
                    break;
                
                case 23:
                    fragment = new DeleteFromGroupFragment();
                    break;

                case (int)SideMenuActions.PREMIUM:
                    banner.Visibility = ViewStates.Gone;
                    fragment = new PremiumFragment();
                    break;

                case 27:
                    banner.Visibility = ViewStates.Gone;
                    fragment = new DatenschutzFragment();
                    break;
                case 25:
                    banner.Visibility = ViewStates.Gone;
                    fragment = new AGBFragment();
                    break;
                case (int)SideMenuActions.IMPRESSUM:
                    banner.Visibility = ViewStates.Gone;
                    fragment = new ImpressumFragment();
                    break;

                case 28:
                    banner.Visibility = ViewStates.Gone;
                    fragment = new PromocodeFragment();
                    break;
                case (int)SideMenuActions.TRAINING:
                    banner.Visibility = ViewStates.Gone;
                    fragment = new GameOverviewTrainingFragment();
                    break;
                case (int) SideMenuActions.NEARBY_PLAYERS:
                    fragment = new NearbyPlayersFragment();
                    break;

            }

            // Arguments are attached only when given, so a reused overview fragment keeps any
            // Arguments it already had.
            if (fragment != null)
            {
                if (args != null)
                {
                    fragment.Arguments = args;
                }
                drawLayout.CloseDrawers();
                // Shifts the ids before the swap; getPreviousFragmentId exposes the older one to
                // other code.
                previousFragmentId = currentFragmentId;
                currentFragmentId = fragment_id;
                currentFragment = fragment;
                SupportFragmentManager.BeginTransaction().Replace(Resource.Id.activity_main_main_fragment, fragment)
                .CommitAllowingStateLoss();
            }
        }
        public int getPreviousFragmentId()
        {
            return previousFragmentId;
        }

        // The current fragment gets the first chance; if its onBack returns false, the exit
        // confirmation appears. With no fragment yet, the exit confirmation appears directly.
        public override void OnBackPressed()
        {
            if (currentFragment != null) //multiple back fragments
            {
                if (!currentFragment.onBack())
                {
                    showExitPopup();
                }
            }
            else //only back
            {
                showExitPopup();
            }
        }

        public void showErrorDialog(ErrorDialogFragment dialog)
        {
            dialog.Show(SupportFragmentManager, "error_dialog");
        }

        public void showDialog(Android.Support.V4.App.DialogFragment fragment)
        {
            fragment.Show(SupportFragmentManager, "dialog");
        }

        // The e-mail and nickname dialogs only apply on the login screen and the password dialog
        // only on account settings. Any other screen treats obj as a menu id, so obj must then be a
        // boxed int or the cast throws.
        public void onFragmentClick(int action, object obj)
        {
            if (currentFragment is LoginFragment)
            {
                // A confirmed e-mail starts a password reset. A confirmed nickname finishes the
                // Facebook login using the current access token.
                if (action == (int)InputDialogFragment.InputType.Email)
                {
                    ((LoginFragment)currentFragment).beginPasswordReset((string)obj);
                }
                else if (action == (int)InputDialogFragment.InputType.Nickname)
                {
                    (currentFragment as LoginFragment).beginFBLogin(Xamarin.Facebook.AccessToken.CurrentAccessToken.Token, (string)obj);
                }
            }
            else if (currentFragment is AccountSettingsFragment)
            {
                if (action == (int)InputDialogFragment.InputType.Password)
                {
                    ((AccountSettingsFragment)currentFragment).changePassword((string)obj);
                }
            }
            else
            {
                // Stores the entry in GameData.currentMenu before switching. An entry with no case
                // below updates currentMenu but leaves the screen as it is. EX_ACCOUNTSETTINGS
                // opens SETTINGS, not ERLEDITIEREN.
                GameData.currentMenu = (int)obj;
                switch ((int)obj)
                {
                    case SideMenuEntries.EX_OVERVIEW:
                        changeFragment((int)SideMenuActions.OVERVIEW);
                        break;

                    case SideMenuEntries.EX_GROUPS:
                        changeFragment((int)SideMenuActions.GROUPS);
                        break;

                    case SideMenuEntries.EX_NEWGAME:
                        changeFragment((int)SideMenuActions.NEW_GAME);
                        break;

                    case SideMenuEntries.EX_INVITE_FRIENDS:
                        changeFragment((int)SideMenuActions.INVITE_FRIENDS);
                        break;

                    case SideMenuEntries.EX_ACCOUNTSETTINGS:
                        changeFragment((int)SideMenuActions.SETTINGS);
                        break;

                    case SideMenuEntries.EX_STATISTICS:
                        changeFragment((int)SideMenuActions.STATISTICS_MENU);
                        break;

                    case SideMenuEntries.EX_LOGOUT:
                        changeFragment((int)SideMenuActions.LOGOUT);
                        break;

                    case SideMenuEntries.EX_AVATAR:
                        changeFragment((int)SideMenuActions.AVATAR);
                        break;

                    case SideMenuEntries.EX_MENU_IMPRESSUM:
                        changeFragment((int)SideMenuActions.IMPRESSUM);
                        break;

                    case SideMenuEntries.EX_HELP:
                        changeFragment((int)SideMenuActions.HELP);
                        break;
                }
            }
        }

        // Left button: calls the fragment's onBack if navigationCanGoBack is set, otherwise opens
        // or closes the drawer; nothing happens before the first fragment exists. Right button:
        // its action depends on the type of the current fragment.
        public void OnClick(View v)
        {
            switch (v.Id)
            {
                case Resource.Id.Actionbar_backButton:
                    if (currentFragment != null)
                    {
                        if (navigationCanGoBack)
                        {
                            currentFragment.onBack();
                        }
                        else
                        {
                            if (drawLayout.IsDrawerOpen(FindViewById(Resource.Id.activity_main_menu_frame)))
                            {
                                drawLayout.CloseDrawers();
                            }
                            else
                            {
                                drawLayout.OpenDrawer(FindViewById(Resource.Id.activity_main_menu_frame));
                            }
                        }
                    }
                    break;

                case Resource.Id.Actionbar_rightButton:
                    if (currentFragment is OverviewFragment)
                    {
                        (currentFragment as OverviewFragment).OnRefresh();
                    }
                    // Because of short-circuiting, the guest popup is checked only when a
                    // group-detail or game-overview screen is current. For guests the popup
                    // appears and no chat starts.
                    if (currentFragment is GroupDetailFragment && !showGuestUpgradePopup())
                    {
                        (currentFragment as GroupDetailFragment).startChat();
                    }
                    if(currentFragment is GameOverviewFragment && !showGuestUpgradePopup())
                    {
                        (currentFragment as GameOverviewFragment).startChat();
                    }
                    break;

                default: break;
            }
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            return base.OnTouchEvent(e);
        }

        // Logs out only when a token exists, and resets loggedIn so the next OnSuccess counts as a
        // new login.
        public void clearFBLogin()
        {
            if (Xamarin.Facebook.AccessToken.CurrentAccessToken != null)
            {
                loggedIn = false;
                Xamarin.Facebook.Login.LoginManager.Instance.LogOut();
            }
        }

        // Logs out of any existing session first, then asks for the user_friends read permission
        // only. The outcome arrives through manager in OnActivityResult.
        public void beginFBLogin()
        {
            clearFBLogin();
            System.Collections.Generic.List<string> permissionNeeds = new System.Collections.Generic.List<string>();
            permissionNeeds.Add("user_friends");
            Xamarin.Facebook.Login.LoginManager.Instance.LogInWithReadPermissions(this, permissionNeeds);
        }

        // Every result goes to the Facebook manager, then to the shop if one exists, then to the
        // avatar or chat fragment if one is current. Each of them decides by requestCode whether
        // the result is its own.
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // Any result code other than Ok is passed on as Canceled; for example,
            // Result.FirstUser reaches the Facebook SDK as Canceled.
            manager.OnActivityResult(requestCode, resultCode == Result.Ok ? (int)Result.Ok : (int)Result.Canceled, data);
            if(shop != null)
                shop.OnActivityResult(requestCode, resultCode, data);
            if (currentFragment is AvatarFragment)
            {
                (currentFragment as AvatarFragment).OnActivityResult(requestCode, resultCode, data);
            }
            if (currentFragment is ChatFragment)
            {
                (currentFragment as ChatFragment).OnActivityResult(requestCode, resultCode, data);
            }
        }

        // Frees the static image caches held by AvatarView and ChatFragment before the base
        // handling.
        public override void OnLowMemory()
        {
            AvatarView.images.Clear();
            ChatFragment.images.Clear();
            base.OnLowMemory();
        }

        // On every resume, settings are reloaded, app activation is logged with the app_id string,
        // the game-over receiver is registered and location updates start. OnPause undoes the
        // registration and the location start.
        protected override void OnResume()
        {
            base.OnResume();
            adsController.onResume();
            // The task is not awaited, so OnResume returns before the settings finish loading.
            LoadDalriren();

            Xamarin.Facebook.AppEvents.AppEventsLogger.ActivateApp(this, GetString(Resource.String.app_id));
            LocalBroadcastManager.GetInstance(this).RegisterReceiver(onLocalBroadcast, new IntentFilter("game_over"));

            Position.Instance.Start();
        }

        // Closes the drawer so it is shut when the user returns, and unregisters the receiver that
        // OnResume registered.
        protected override void OnPause()
        {
            adsController.onPause();
            if (drawLayout != null)
            {
                drawLayout.CloseDrawers();
            }
            LocalBroadcastManager.GetInstance(this).UnregisterReceiver(onLocalBroadcast);

            Position.Instance.Stop();
            base.OnPause();
        }

        protected override void OnStop()
        {
            base.OnStop();
            if (!Settings.Instance.disableIVW)
            {
                Android.Gms.Analytics.GoogleAnalytics.GetInstance(this).ReportActivityStop(this);
            }
        }

        // Releases the shop and clears the static field. If the activity is destroyed without
        // Finish having been called, it finishes and launches StarterActivity instead.
        protected override void OnDestroy()
        {
            if (shop != null)
            {
                shop.OnDestroy();
                shop = null;
            }

            if (!IsFinishing)
            {
                Finish();
                StartActivity(typeof(StarterActivity));
            }
            base.OnDestroy();
        }



        public bool showGuestUpgradePopup()
        {
            return showGuestUpgradePopup(Resource.String.guest_popup_text);
        }

        // Shows the dialog and returns true only for guests; callers use a true result to cancel
        // their own action. OK opens REGISTER with ARGS_GUEST_UPGRADE set to true, but only when a
        // fragment is current. Cancel just closes the dialog.
        public bool showGuestUpgradePopup(int textId)
        {
            if (GameData.user.guest)
            {
                Android.Support.V7.App.AlertDialog.Builder builder = new Android.Support.V7.App.AlertDialog.Builder(this);
                builder.SetTitle(GetString(Resource.String.guest_popup_title));
                builder.SetMessage(GetString(textId));
                builder.SetPositiveButton(GetString(Resource.String.guest_popup_ok), delegate (object sender, DialogClickEventArgs e)
                {
                    if (currentFragment != null)
                    {
                        Bundle b = new Bundle();
                        b.PutBoolean("ARGS_GUEST_UPGRADE", true);
                        changeFragment((int)SideMenuActions.REGISTER, b);
                    }
                });
                builder.SetNegativeButton(GetString(Resource.String.guest_popup_cancel), delegate (object sender, DialogClickEventArgs e)
                {
                    //nothing
                });
                builder.Create().Show();
                return true;
            }
            return false;

        }



        // OK opens the premium screen when a fragment is current. The buttons reuse the guest
        // popup's labels.
        public void showPremiumUpgradePopup()
        {
            //goto shop
            Android.Support.V7.App.AlertDialog.Builder builder = new Android.Support.V7.App.AlertDialog.Builder(this);
            builder.SetTitle(GetString(Resource.String.premium_upgrade_popup_title));
            builder.SetMessage(GetString(Resource.String.premium_upgrade_popup_text));
            builder.SetPositiveButton(GetString(Resource.String.guest_popup_ok), delegate (object sender, DialogClickEventArgs e)
            {
                if (currentFragment != null)
                {
                    changeFragment((int)SideMenuActions.PREMIUM);
                }
            });
            builder.SetNegativeButton(GetString(Resource.String.guest_popup_cancel), delegate (object sender, DialogClickEventArgs e)
            {
                //nothing
            });
            builder.Create().Show();
        }

        // On confirm, the sponsor fragment's showed flag is reset if an instance exists, and then
        // the activity finishes. Cancel just closes the dialog.
        public void showExitPopup()
        {
            Android.Support.V7.App.AlertDialog.Builder builder = new Android.Support.V7.App.AlertDialog.Builder(this);
            builder.SetTitle(GetString(Resource.String.activity_main_exit_title));
            builder.SetMessage(GetString(Resource.String.activity_main_exit));
            builder.SetPositiveButton(GetString(Resource.String.activity_main_exit_ok), delegate (object sender, DialogClickEventArgs e)
            {
                if (DroidSource.SponsorFragment.IsCreated())
                {
                    DroidSource.SponsorFragment.GetInstance().showed = false;
                }
                Finish();
            });
            builder.SetNegativeButton(GetString(Resource.String.activity_main_exit_cancel), delegate (object sender, DialogClickEventArgs e)
            {
                //nothing
            });
            builder.Create().Show();
        }

        // Compares the shorter screen side in density-independent pixels with 600. For example,
        // 1080 px at 480 dpi gives 1080 × 160 / 480 = 360, so it is not a tablet. 1200 px at 240
        // dpi gives 800, so it is a tablet.
        public bool isTablet()
        {
            int shorterSide;
            if (Android.Content.Res.Resources.System.DisplayMetrics.WidthPixels > Android.Content.Res.Resources.System.DisplayMetrics.HeightPixels)
            {
                shorterSide = Android.Content.Res.Resources.System.DisplayMetrics.HeightPixels;
            }
            else
            {
                shorterSide = Android.Content.Res.Resources.System.DisplayMetrics.WidthPixels;
            }
            return shorterSide * (160f / Android.Content.Res.Resources.System.DisplayMetrics.DensityDpi) >= 600;
        }

        

        // The game screen keeps the action bar hidden. Other screens show it again and pad the
        // main frame's top by the bar's height.
        public void OnLandingPageClosed()
        {
            if (!(currentFragment is GameFragment))
            {
                actionbar.Show();
                FindViewById<FrameLayout>(Resource.Id.activity_main_main_fragment).SetPadding(0, SupportActionBar.Height, 0, 0);
            }
            
        }

        // The bar is hidden only when the landing page opens inside the app, not in an external
        // browser.
        public void OnLandingPageOpened(bool inExternalBrowser)
        {
            if (!inExternalBrowser)
            {
                actionbar.Hide();
            }
        }

        // Stores the premium flag and turns off ads. From now on, isPremiumVersion is true, so
        // changeFragment no longer shows the banner. If the premium screen is open, it moves on to
        // the overview.
        public void setToPremium()
        {
            Settings.Instance.gotPremium = true;
            adsController.disableAds();

            if (currentFragment is PremiumFragment)
            {
                changeFragment((int)SideMenuActions.OVERVIEW);
            }
        }

        void clearPushNotifications(Context context)
        {
            Android.App.NotificationManager notificationManager = Android.App.NotificationManager.FromContext(context);
            notificationManager.CancelAll();
        }

        public BaseFragment getCurrentFragment()
        {
            return currentFragment;
        }

        #region Facebook

        void Xamarin.Facebook.IFacebookCallback.OnCancel()
        {
            Android.Util.Log.Debug("Facebook", "OnCancel");
        }

        void Xamarin.Facebook.IFacebookCallback.OnError(Xamarin.Facebook.FacebookException error)
        {
            Android.Util.Log.Debug("Facebook", "OnError: " + error);
        }

        // Acts only on a current, unexpired token with a LoginResult. On the login screen, the
        // token starts the server login with no nickname. On the new-game screen, a user without a
        // facebookId gets a profile request; otherwise, if not yet logged in, the screen's
        // Facebook button click is replayed. loggedIn is set afterwards, so a later success does
        // not replay the click.
        void Xamarin.Facebook.IFacebookCallback.OnSuccess(Java.Lang.Object result)
        {
            Android.Util.Log.Debug("Facebook", "OnSuccess: " + result);
            if (Xamarin.Facebook.AccessToken.CurrentAccessToken != null && !Xamarin.Facebook.AccessToken.CurrentAccessToken.IsExpired && result is Xamarin.Facebook.Login.LoginResult)
            {
                string token = Xamarin.Facebook.AccessToken.CurrentAccessToken.Token;

                if (currentFragment != null)
                {
                    if (currentFragment is LoginFragment)
                    {
                        (currentFragment as LoginFragment).beginFBLogin(token, null);
                    }
                    else if (currentFragment is NewGameFragment)
                    {
                        if (GameData.user.facebookId == null)
                        {
                            (currentFragment as NewGameFragment).makeMeRequest();
                        }
                        else if (!loggedIn)
                        {
                            (currentFragment as NewGameFragment).OnClick((currentFragment as NewGameFragment).View.FindViewById(Resource.Id.fragment_new_game_facebook));
                        }
                    }
                }

                loggedIn = true;
            }
        }

        #endregion


        // The request codes must match the ones used when the permissions were requested. Each
        // case looks only at the first grant result.
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);

            switch (requestCode)
            {
                // Switches location on or off according to the user's answer.
                case 15:
                    // Do having received the gps permissions
                    if (grantResults.Length > 0 && grantResults[0] == Permission.Granted)
                    {
                        this.GeoPositionSettings.setActivated(true);
                    }
                    else
                    {
                        this.GeoPositionSettings.setActivated(false);
                    }
                    break;
                // Sends the IMEI only when permission is granted; a denial does nothing.
                case 13:
                    // Do send imei after having received the phone state permissions
                    if (grantResults.Length > 0 && grantResults[0] == Permission.Granted)
                    {
                        BaseFragment.SendImei(this);
                    }
                    break;
                // Resumes the pending image pick in whichever of the avatar or chat fragments is
                // current.
                case 14:
                    //Do after avatar has been recieved
                    if (grantResults.Length > 0 && grantResults[0] == Permission.Granted)
                    {
                        if (currentFragment is AvatarFragment)
                        {
                            (currentFragment as AvatarFragment).handlePhotoSelectionResult((currentFragment as AvatarFragment).getImageUri(), 1);
                        }
                        if(currentFragment is ChatFragment)
                        {
                            (currentFragment as ChatFragment).handleImagePick((currentFragment as ChatFragment).getImageUri());
                        }
                    }
                    break;
            }
        }
        // Returns the result of loading the settings, or false if any exception occurs; exceptions
        // are logged rather than thrown.
        private async Task<bool> LoadDalriren()
        {

            try
            {
                string folderPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
                System.Console.WriteLine(folderPath);
                // The settings key is the package name, with ".test" appended when MainApp.DEBUG
                // is set, plus the version code as a string. Storage uses SQLite in the personal
                // folder.
                SchlaubayerSettings.Instance.Initialize(this.PackageName + (MainApp.DEBUG ? ".test" : ""), "" + this.PackageManager.GetPackageInfo(this.PackageName, 0).VersionCode, new SQLite.Net.Platform.XamarinAndroid.SQLitePlatformAndroid(), folderPath);
                return await SchlaubayerSettings.Instance.LoadSettingsDOCAsync();
            }
            catch (DalrirenException r)
            {
                Log.Debug("ERROR", "E: " + r.Message);
            }
            catch (System.Exception e)
            {
                Log.Debug("ERROR", "E: " + e.Message);
            }
            return false;
        }
    }


}
