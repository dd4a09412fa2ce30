namespace AndroidInterface
{
    // Side menu entries as MainActivity.onFragmentClick receives them: each value equals the
    // SideMenuFragment.ID_ constant of its entry, since the side menu sends the clicked view's id.
    public static class SideMenuEntries
    {
        public const int EX_OVERVIEW = SideMenuFragment.ID_OVERVIEW;
        public const int EX_GROUPS = SideMenuFragment.ID_MY_GROUP;
        public const int EX_NEWGAME = SideMenuFragment.ID_NEW_GAME;
        public const int EX_INVITE_FRIENDS = SideMenuFragment.ID_INVITE_FRIENDS;
        public const int EX_ACCOUNTSETTINGS = SideMenuFragment.ID_SETTINGS;
        public const int EX_STATISTICS = SideMenuFragment.ID_STATISTICS;
        public const int EX_LOGOUT = SideMenuFragment.ID_LOGOUT;
        public const int EX_AVATAR = SideMenuFragment.ID_AVATAR;
        public const int EX_MENU_IMPRESSUM = SideMenuFragment.ID_IMPRESSUM;
        public const int EX_HELP = SideMenuFragment.ID_HELP;
    }
}
