/*
 * create stores the title, message, type and cancelability on a new instance. OnCreateDialog then
 * builds an AlertDialog around a single text field and hands its text to the host activity when OK
 * is pressed.
 */
using Android.App;
using Android.OS;
using Android.Widget;

namespace AndroidInterface
{
    // Asks for one text. OK reports onFragmentClick((int)type, text) to the activity, so the type
    // is the action the activity acts on.
    public class InputDialogFragment : Android.Support.V4.App.DialogFragment
    {
        /// <summary>
        /// The numbers are the action ids the activity receives: LoginFragment sends Email for a
        /// password reset and Nickname for a Facebook account without a nickname.
        /// </summary>
        public enum InputType
        {
            Email = 0,
            Nickname = 1,
            Password = 3
        }

        private string title;
        private string message;
        private InputType type;

        public static InputDialogFragment create(Activity activity, string title, string message, int type, bool cancelable)
        {
            InputDialogFragment f = new InputDialogFragment();
            f.title = title;
            f.message = message;
            f.type = (InputType)type;
            f.Cancelable = cancelable;
            return f;
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            EditText input = new EditText(Activity);
            input.Id = Resource.Id.input_dialog_text;
            // Only the password type hides the typed characters.
            if (type == InputType.Password)
                input.InputType = Android.Text.InputTypes.ClassText | Android.Text.InputTypes.TextVariationPassword;

            AlertDialog.Builder builder = new AlertDialog.Builder(Activity)
                .SetTitle(title)
                .SetMessage(message)
                .SetView(input)
                .SetPositiveButton(GetString(Resource.String.interface_popup_ok), (sender, e) =>
                {
                    ((OnFragmentClickListener)Activity).onFragmentClick((int)type, input.Text);
                });
            // A Cancel button is added only for a cancelable dialog, and its empty handler is
            // enough because the dialog closes on any button press.
            if (Cancelable)
                builder.SetNegativeButton(GetString(Resource.String.guest_popup_cancel), (sender, e) => { });
            return builder.Create();
        }
    }
}
