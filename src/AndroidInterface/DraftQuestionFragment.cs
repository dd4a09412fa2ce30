/*
 * The draft travels through a Bundle. Tapping the category button packs the four texts and
 * category_id and opens screen 18. When this fragment is created again with those arguments, it
 * refills the fields and takes back any category_id and category_name. The category lives in
 * static fields, so it outlasts a single fragment instance. send submits under GameData.m_lock and
 * clears the fields only when the submission succeeds.
 */
using System;
using Android.OS;
using Android.Views;
using Android.Widget;
using SharedCodeBase.Web;

namespace AndroidInterface
{
    // Drafting a question for the quiz: the question, the right answer, two wrong ones and a
    // category chosen on screen 18, which hands the draft back in the arguments.
    public class DraftQuestionFragment : BaseFragment, View.IOnClickListener
    {
        private static string categoryId;
        private static string categoryName;

        /// <summary>
        /// KEYS and FIELDS pair by index: KEYS[i] is the bundle key for the text field FIELDS[i].
        /// </summary>
        private static readonly string[] KEYS = { "question", "correct", "wrong_1", "wrong_2" };
        private static readonly int[] FIELDS = { Resource.Id.draft_question, Resource.Id.draft_correct, Resource.Id.draft_wrong_1, Resource.Id.draft_wrong_2 };

        private View view;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            view = inflater.Inflate(Resource.Layout.fragment_draft_question, container, false);
            if (Arguments != null)
            {
                for (int i = 0; i < KEYS.Length; i++)
                    field(i).Text = Arguments.GetString(KEYS[i]);
                // Overwritten only when the arguments carry a category, so a draft returned
                // without one keeps the earlier choice.
                if (Arguments.GetString("category_id") != null)
                {
                    categoryId = Arguments.GetString("category_id");
                    categoryName = Arguments.GetString("category_name");
                }
            }
            Button category = view.FindViewById<Button>(Resource.Id.draft_category);
            // Falls back to the generic label while no category has been chosen.
            category.Text = categoryName ?? GetString(Resource.String.category);
            category.SetOnClickListener(this);
            view.FindViewById(Resource.Id.draft_send).SetOnClickListener(this);
            ((MainActivity)Activity).initActionBar(GetString(Resource.String.draft_title), Resource.Drawable.btn_back, 0);
            return view;
        }

        /// <summary>
        /// Looked up on every call from the view inflated last.
        /// </summary>
        private EditText field(int i)
        {
            return view.FindViewById<EditText>(FIELDS[i]);
        }

        public void OnClick(View v)
        {
            if (v.Id == Resource.Id.draft_category)
            {
                Bundle bundle = new Bundle();
                for (int i = 0; i < KEYS.Length; i++)
                    bundle.PutString(KEYS[i], field(i).Text);
                // This is still null if no category has been chosen yet.
                bundle.PutString("category_id", categoryId);
                changeFragment(18, bundle);
            }
            else
            {
                send();
            }
        }

        private async void send()
        {
            using (await GameData.m_lock.LockAsync())
            {
                showProgressDialog();
                try
                {
                    // The argument order follows the field indices: question, correct answer, then
                    // the two wrong answers.
                    await QuestionClient.submitQuestion(categoryId, field(0).Text, field(1).Text, field(2).Text, field(3).Text);
                    for (int i = 0; i < KEYS.Length; i++)
                        field(i).Text = "";
                    showErrorDialog(GetString(Resource.String.draft_title), GetString(Resource.String.draft_sent));
                }
                catch (Exception e)
                {
                    showErrorDialog(e);
                }
                // Reached after both success and failure, because the catch does not return.
                hideProgressDialog();
            }
        }

        /// <summary>
        /// Leaves without sending; the typed texts are not kept, but the category stays in the
        /// static fields.
        /// </summary>
        public override bool onBack()
        {
            changeFragment((int)SideMenuActions.SETTINGS);
            return true;
        }
    }
}
