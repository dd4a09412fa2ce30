namespace DroidSource
{
    // The sponsor screen, one instance per run; showed marks that it was shown in this run.
    public class SponsorFragment : Android.Support.V4.App.Fragment
    {
        private static SponsorFragment instance;

        public bool showed;

        public static bool IsCreated()
        {
            return instance != null;
        }

        public static SponsorFragment GetInstance()
        {
            if (instance == null)
                instance = new SponsorFragment();
            return instance;
        }
    }
}
