/*
 * Shows each user in the adapter as a plain text view holding the user's name.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using SharedCodeBase.Model;

namespace AndroidInterface
{
    // A list of users (group members too) by name.
    public class UserAdapter : ArrayAdapter<User>
    {
        public UserAdapter(Context context, int resource) : base(context, resource) { }

        public override View GetView(int position, View view, ViewGroup parent)
        {
            // A recycled view is reused only if it is a TextView; otherwise a new TextView is made
            // for the row.
            TextView text = view as TextView ?? new TextView(Context);
            text.Text = GetItem(position).name;
            return text;
        }
    }
}
