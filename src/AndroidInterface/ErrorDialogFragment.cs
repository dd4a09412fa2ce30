using Android.App;
using Android.OS;

namespace AndroidInterface
{
    // A message with a title and an OK button.
    public class ErrorDialogFragment : Android.Support.V4.App.DialogFragment
    {
        private string title;
        private string message;

        // Android makes the fragment again with this one when it restores the activity.
        public ErrorDialogFragment() { }

        public ErrorDialogFragment(string title, string message)
        {
            this.title = title;
            this.message = message;
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            return new AlertDialog.Builder(Activity)
                .SetTitle(title)
                .SetMessage(message)
                .SetPositiveButton(GetString(Resource.String.interface_popup_ok), (sender, e) => { })
                .Create();
        }
    }
}
