#pragma warning disable 1591
// Resource ids of the app, as Xamarin keeps them in Resource.designer.cs.

namespace AndroidInterface
{
	public partial class Resource
	{
		public partial class Color
		{
			public const int android_notify = 2131165184;
			public const int btnTextColor = 2131165185;
			public const int CorrectGreen = 2131165186;
			public const int drarorex_white = 2131165187;
			public const int drarorexDarkPurple = 2131165188;
			public const int drarorexPurple = 2131165189;
			public const int white = 2131165190;
			public const int WrongRed = 2131165191;
		}
		public partial class Dimension
		{
			public const int buttonText = 2131230720;
			public const int choose_category_box_text_size = 2131230721;
			public const int side_menu_height = 2131230722;
		}
		public partial class Drawable
		{
			public const int act_back = 2130837504;
			public const int avatar_placeholder = 2130837505;
			public const int bg_app = 2130837506;
			public const int bg_conversation_left = 2130837507;
			public const int bg_menu_notification = 2130837508;
			public const int bg_menu_notification_highlight = 2130837509;
			public const int btn_back = 2130837510;
			public const int btn_default_rebuild = 2130837511;
			public const int btn_yellow = 2130837512;
			public const int cate_box_lightblue = 2130837513;
			public const int cate_box_pink = 2130837514;
			public const int groups_leave = 2130837515;
			public const int ic_launcher = 2130837516;
			public const int icon_chat = 2130837517;
			public const int icon_chat_new = 2130837518;
			public const int icon_home = 2130837519;
			public const int icon_plus = 2130837520;
			public const int icon_refresh = 2130837521;
			public const int icon_white = 2130837522;
			public const int info = 2130837523;
			public const int out_of_game_bg = 2130837524;
			public const int players_icon_small = 2130837525;
			public const int rounded_background_blue_inactive = 2130837526;
			public const int rounded_background_green = 2130837527;
			public const int rounded_corners_h = 2130837528;
			public const int side_menu_games_off = 2130837529;
			public const int side_menu_games_on = 2130837530;
			public const int side_menu_info_off = 2130837531;
			public const int side_menu_info_on = 2130837532;
			public const int side_menu_invite_off = 2130837533;
			public const int side_menu_invite_on = 2130837534;
			public const int side_menu_mygroup_off = 2130837535;
			public const int side_menu_mygroup_on = 2130837536;
			public const int side_menu_settings_off = 2130837537;
			public const int side_menu_settings_on = 2130837538;
			public const int side_menu_statistiken_off = 2130837539;
			public const int side_menu_statistiken_on = 2130837540;
			public const int speaker_mute_white = 2130837541;
			public const int speaker_normal_white = 2130837542;
			public const int training_icon = 2130837543;
		}
		public partial class Id
		{
			public const int Actionbar_backButton = 2131296256;
			public const int Actionbar_rightButton = 2131296257;
			public const int Actionbar_title = 2131296258;
			public const int activity_main_banner = 2131296259;
			public const int activity_main_draw_layout = 2131296260;
			public const int activity_main_main_fragment = 2131296261;
			public const int activity_main_menu_frame = 2131296262;
			public const int agb_web_view = 2131296263;
			public const int answerText = 2131296264;
			public const int avatar_image = 2131296265;
			public const int avatar_pick = 2131296266;
			public const int button1 = 2131296267;
			public const int callenge_image = 2131296268;
			public const int draft_category = 2131296269;
			public const int draft_correct = 2131296270;
			public const int draft_question = 2131296271;
			public const int draft_send = 2131296272;
			public const int draft_wrong_1 = 2131296273;
			public const int draft_wrong_2 = 2131296274;
			public const int edit = 2131296275;
			public const int EmailBar = 2131296276;
			public const int emailEditText = 2131296277;
			public const int etTextBox = 2131296278;
			public const int fragment_game_overview_cross = 2131296279;
			public const int fragment_game_overview_play = 2131296280;
			public const int fragment_game_overview_result_user_correct = 2131296281;
			public const int fragment_game_overview_result_user_correct_number = 2131296282;
			public const int fragment_game_overview_result_user_incorrect = 2131296283;
			public const int fragment_game_overview_result_user_incorrect_number = 2131296284;
			public const int fragment_game_overview_resultcontainer = 2131296285;
			public const int fragment_new_game_facebook = 2131296286;
			public const int game_answer_0 = 2131296287;
			public const int game_answer_1 = 2131296288;
			public const int game_answer_2 = 2131296289;
			public const int game_answer_3 = 2131296290;
			public const int game_progress = 2131296291;
			public const int game_question = 2131296292;
			public const int gameselection_agb_link = 2131296293;
			public const int group_name = 2131296294;
			public const int group_private = 2131296295;
			public const int group_save = 2131296296;
			public const int groups_add = 2131296297;
			public const int groups_list = 2131296298;
			public const int hourglass = 2131296299;
			public const int ibPhoto = 2131296300;
			public const int ibSend = 2131296301;
			public const int idler = 2131296302;
			public const int input_dialog_text = 2131296303;
			public const int invites_list = 2131296304;
			public const int ivAccount = 2131296305;
			public const int ivImage2 = 2131296306;
			public const int ivImagePreview = 2131296307;
			public const int leave = 2131296308;
			public const int list = 2131296309;
			public const int list_header = 2131296310;
			public const int list_of_groups = 2131296311;
			public const int list_view = 2131296312;
			public const int listView1 = 2131296313;
			public const int llItemLayout = 2131296314;
			public const int login_button = 2131296315;
			public const int login_facebook = 2131296316;
			public const int login_forgot = 2131296317;
			public const int login_guest = 2131296318;
			public const int login_name = 2131296319;
			public const int login_password = 2131296320;
			public const int login_register = 2131296321;
			public const int logout_button = 2131296322;
			public const int lvChatList = 2131296323;
			public const int my_avatar_dialog = 2131296324;
			public const int name = 2131296325;
			public const int new_game_friends = 2131296326;
			public const int new_game_nearby = 2131296327;
			public const int new_game_training = 2131296328;
			public const int overview_new_game = 2131296329;
			public const int passwordBar = 2131296330;
			public const int passwordRepeatBar = 2131296331;
			public const int postcodeEditText = 2131296332;
			public const int premium_buy = 2131296333;
			public const int premium_text = 2131296334;
			public const int promocode_code = 2131296335;
			public const int promocode_send = 2131296336;
			public const int register_button = 2131296337;
			public const int register_email = 2131296338;
			public const int register_name = 2131296339;
			public const int register_password = 2131296340;
			public const int register_plz = 2131296341;
			public const int register_repeat = 2131296342;
			public const int resultLayout = 2131296343;
			public const int rlChallenge = 2131296344;
			public const int seekBar1 = 2131296345;
			public const int settings_account = 2131296346;
			public const int settings_logout = 2131296347;
			public const int settings_premium = 2131296348;
			public const int settings_promocode = 2131296349;
			public const int settings_question = 2131296350;
			public const int side_menu_item_counter = 2131296351;
			public const int side_menu_item_icon = 2131296352;
			public const int side_menu_item_text = 2131296353;
			public const int side_menu_list = 2131296354;
			public const int side_menu_user_avatar = 2131296355;
			public const int side_menu_user_Name = 2131296356;
			public const int side_menu_user_score = 2131296357;
			public const int signup_city_edit_text = 2131296358;
			public const int signup_repeat_password_edit_text = 2131296359;
			public const int signUpButton = 2131296360;
			public const int signUpEmailEditText = 2131296361;
			public const int signUpPasswordEditText = 2131296362;
			public const int sound_toggle = 2131296363;
			public const int sound_toggle_button = 2131296364;
			public const int sound_toggle_icon = 2131296365;
			public const int sound_toggle_label = 2131296366;
			public const int textViewRange = 2131296367;
			public const int tvLocation = 2131296368;
			public const int tvMessage = 2131296369;
			public const int tvName = 2131296370;
			public const int tvTime = 2131296371;
			public const int userImage = 2131296372;
			public const int usernameBar = 2131296373;
		}
		public partial class Layout
		{
			public const int Activity_Main = 2130903040;
			public const int choose_category = 2130903041;
			public const int fragment_account_settings = 2130903042;
			public const int fragment_agb_layout = 2130903043;
			public const int fragment_avatar = 2130903044;
			public const int Fragment_Chat = 2130903045;
			public const int Fragment_ChatItem = 2130903046;
			public const int fragment_draft_question = 2130903047;
			public const int fragment_game = 2130903048;
			public const int fragment_game_overview = 2130903049;
			public const int fragment_group_modify = 2130903050;
			public const int fragment_groups = 2130903051;
			public const int fragment_list = 2130903052;
			public const int fragment_login = 2130903053;
			public const int fragment_logout = 2130903054;
			public const int fragment_nearby_players = 2130903055;
			public const int fragment_new_game = 2130903056;
			public const int fragment_overview = 2130903057;
			public const int fragment_premium = 2130903058;
			public const int fragment_promocode = 2130903059;
			public const int fragment_register = 2130903060;
			public const int fragment_settings_menu = 2130903061;
			public const int GroupDetail = 2130903062;
			public const int result_popup_layout = 2130903063;
			public const int side_menu = 2130903064;
			public const int side_menu_item = 2130903065;
			public const int summary_layout = 2130903066;
			public const int View_Actionbar = 2130903067;
		}
		public partial class Raw
		{
			public const int auswahl = 2131099648;
			public const int falsch = 2131099650;
			public const int gewonnen = 2131099652;
			public const int richtig = 2131099651;
			public const int verloren = 2131099653;
			public const int zeit = 2131099649;
			public const int zu_lang = 2131099654;
		}
		public partial class String
		{
			public const int account_setting_sound_off = 2130968576;
			public const int account_setting_sound_on = 2130968577;
			public const int account_settings = 2130968578;
			public const int activity_main_exit = 2130968579;
			public const int activity_main_exit_cancel = 2130968580;
			public const int activity_main_exit_ok = 2130968581;
			public const int activity_main_exit_title = 2130968582;
			public const int alert_player_cant_fight_yourself_message = 2130968583;
			public const int alert_player_cant_fight_yourself_title = 2130968584;
			public const int app_id = 2130968585;
			public const int app_link_url = 2130968586;
			public const int app_name = 2130968587;
			public const int avatar_no_image = 2130968588;
			public const int avatar_title = 2130968589;
			public const int bad_data = 2130968590;
			public const int category = 2130968591;
			public const int challenge_sent = 2130968592;
			public const int challenge_sent_title = 2130968593;
			public const int choose_group = 2130968594;
			public const int deleted_from_group = 2130968595;
			public const int draft_sent = 2130968596;
			public const int draft_title = 2130968597;
			public const int error_popup_title = 2130968598;
			public const int gameselection_agb_link = 2130968599;
			public const int groupTitle = 2130968600;
			public const int guest_popup_cancel = 2130968601;
			public const int guest_popup_ok = 2130968602;
			public const int guest_popup_text = 2130968603;
			public const int guest_popup_title = 2130968604;
			public const int interface_popup_guest_feature_unlocked_sub = 2130968605;
			public const int interface_popup_ok = 2130968606;
			public const int interface_push_admin_message = 2130968607;
			public const int interface_push_challenge_expiring_sub = 2130968608;
			public const int interface_push_chat = 2130968609;
			public const int interface_push_game_expiring_sub = 2130968610;
			public const int interface_push_game_over = 2130968611;
			public const int interface_push_game_own_turn = 2130968612;
			public const int interface_push_game_own_turn_sub = 2130968613;
			public const int interface_push_group_invite = 2130968614;
			public const int interface_push_group_invite_sub = 2130968615;
			public const int interface_push_lose_status = 2130968616;
			public const int interface_push_lose_sub = 2130968617;
			public const int interface_push_new_challenge = 2130968618;
			public const int interface_push_new_challenge_sub = 2130968619;
			public const int interface_push_tie_status = 2130968620;
			public const int interface_push_tie_sub = 2130968621;
			public const int interface_push_win_status = 2130968622;
			public const int interface_push_win_sub = 2130968623;
			public const int joined_group = 2130968624;
			public const int label_nearby_players = 2130968625;
			public const int leaveGroup_popup_message = 2130968626;
			public const int leaveGroup_popup_title = 2130968627;
			public const int login_title = 2130968628;
			public const int logout_title = 2130968629;
			public const int miles = 2130968630;
			public const int new_game_title = 2130968631;
			public const int nickname_message = 2130968632;
			public const int nickname_title = 2130968633;
			public const int no_common_group = 2130968634;
			public const int no_pw_match = 2130968635;
			public const int no_string = 2130968636;
			public const int noDuelYourself = 2130968637;
			public const int oldpassword_leer = 2130968638;
			public const int password_reset_message = 2130968639;
			public const int password_reset_sent = 2130968640;
			public const int password_reset_title = 2130968641;
			public const int premium_upgrade_popup_text = 2130968642;
			public const int premium_upgrade_popup_title = 2130968643;
			public const int promocode_success = 2130968644;
			public const int promocode_title = 2130968645;
			public const int register_title = 2130968646;
			public const int side_menu_impressum = 2130968647;
			public const int side_menu_invite_friends = 2130968648;
			public const int side_menu_my_group = 2130968649;
			public const int side_menu_overview = 2130968650;
			public const int side_menu_score = 2130968651;
			public const int side_menu_settings = 2130968652;
			public const int side_menu_statistics = 2130968653;
			public const int side_menu_support = 2130968654;
			public const int sign_up_success = 2130968655;
			public const int sign_up_success_title = 2130968656;
			public const int training_title = 2130968657;
			public const int verify_oldpassword_message = 2130968658;
			public const int verify_oldpassword_title = 2130968659;
			public const int yes_string = 2130968660;
		}
		public partial class Xml
		{
			public const int global_tracker = 2131034112;
		}
	}
}
