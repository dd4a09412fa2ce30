namespace AndroidInterface
{
    // Screen ids for MainActivity.changeFragment. Callers pass raw numbers for the screens without
    // a name of their own (17-19, 21-23, 25, 27 and 28), so no other member may take them.
    public enum SideMenuActions
    {
        LOGIN = 0,
        REGISTER = 1,
        LOGOUT = 2,
        ERLEDITIEREN = 3,
        AVATAR = 4,
        BLOCKED_USERS_FRAGMENT = 5,
        SEARCH_USERS_FRAGMENT = 6,
        ADD_GROUP = 7,
        GROUPS = 8,
        STATISTICS = 9,
        GROUP_DETAIL = 10,
        STATISTICS_MENU = 11,
        NEW_GAME = 12,
        SETTINGS = 13,
        COMMON_GROUPS = 14,
        HELP = 15,
        INVITE_FRIENDS = 16,
        OVERVIEW = 20,
        PREMIUM = 24,
        IMPRESSUM = 26,
        TRAINING = 29,
        NEARBY_PLAYERS = 30
    }
}
