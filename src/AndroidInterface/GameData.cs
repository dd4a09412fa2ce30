using SharedCodeBase.Model;

namespace AndroidInterface
{
    // App-wide state. m_lock serialises server work (MainActivity.Start holds it until the server
    // settings are known); avatar_lock serialises image downloads.
    public static class GameData
    {
        public const string PREMIUM = "premium";

        public static readonly AsyncLock m_lock = new AsyncLock();
        public static readonly AsyncLock avatar_lock = new AsyncLock();

        // The signed-in user; the same object as User.me().
        public static User user
        {
            get { return User.me(); }
            set { User.setMe(value); }
        }

        // The side menu entry (SideMenuFragment.ID_ constant) that is highlighted.
        public static int currentMenu = SideMenuFragment.ID_OVERVIEW;

        public static bool memberOf(Group group)
        {
            if (group == null || group.users == null || user == null)
                return false;
            foreach (GroupUser u in group.users)
            {
                if (u.userId == user.userId)
                    return true;
            }
            return false;
        }
    }
}
