/*
 * Shows a list of categories fetched from the question web client, highlights the one whose id
 * came in the arguments, and passes the user's choice on to fragment 17. OnCreateView reads the
 * incoming id and starts getCategories, which loads the list under the shared GameData lock and
 * hands it to onReceivedCategories to build the adapter. Picking a row and pressing back both go
 * to fragment 17 carrying the question and answer strings, but only a row pick adds the category
 * id and name.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Webkit;
using Android.Runtime;
using Newtonsoft.Json.Linq;
using SharedCodeBase.Model;

using System;

namespace AndroidInterface
{
    public class ChooseCategoryFragment : BaseFragment, AdapterView.IOnItemClickListener
    {
        private ListView listView;
        private String categoryId;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.choose_category, container, false);

            listView = view.FindViewById<ListView>(Resource.Id.list_view);
            listView.OnItemClickListener = this;

            if (Arguments != null)
            {
                categoryId = Arguments.GetString("category_id");
            }

            // getCategories is async void and not awaited, so the view is returned before the list
            // arrives; listView must already be assigned because onReceivedCategories later sets
            // its adapter.
            getCategories();

            ((MainActivity)Activity).initActionBar(GetString(Resource.String.category), Resource.Drawable.act_back, 0);

            return view;
        }

        public override bool onBack()
        {
            Bundle bundle = new Bundle();
            keepQuestionData(bundle);
            // Back sends only the question strings, so the target receives no category fields from
            // this path.
            changeFragment(17, bundle);

            return true;
        }

        /// <summary>
        /// Copies the question, correct and two wrong answers so they survive the trip to fragment
        /// 17; with null Arguments, args is left unchanged.
        /// </summary>
        private void keepQuestionData(Bundle args)
        {
            if (Arguments != null)
            {
                args.PutString("question", Arguments.GetString("question"));
                args.PutString("correct", Arguments.GetString("correct"));
                args.PutString("wrong_1", Arguments.GetString("wrong_1"));
                args.PutString("wrong_2", Arguments.GetString("wrong_2"));
            }
        }

        public void OnItemClick(AdapterView parent, View view, int position, long id)
        {
            CategoryAdapter adapter = (CategoryAdapter) listView.Adapter;
            Category category = adapter.GetItem(position);

            Bundle bundle = new Bundle();
            bundle.PutString("category_id", category.categoryId);
            bundle.PutString("category_name", category.name);
            keepQuestionData(bundle);
            changeFragment(17, bundle);
        }

        private async void getCategories()
        {
            // Holding GameData.m_lock serializes this fetch with other code using the same lock,
            // and the progress dialog appears only once the lock is acquired.
            using (await GameData.m_lock.LockAsync())
            {
                showProgressDialog();

                List<Category> categories = null;
                try
                {
                    categories = await SharedCodeBase.Web.QuestionClient.getCategories();
                }
                catch (SharedCodeBase.Web.ClientException e)
                {
                    showErrorDialog(e);
                }
                catch (Exception e)
                {
                    showErrorDialog(e);
                }

                // After a caught failure categories is still null, so an empty adapter is
                // installed and the progress dialog is still hidden.
                onReceivedCategories(categories);

                hideProgressDialog();
            }
        }

        private void onReceivedCategories(List<Category> categories)
        {
            // Resource 0 is passed because GetView builds its own TextView rather than inflating a
            // layout.
            CategoryAdapter adapter = new CategoryAdapter(Activity, 0, categoryId);
            if (categories != null)
            {
                adapter.AddAll(categories);
            }

            listView.Adapter = adapter;
        }

        private class CategoryAdapter : ArrayAdapter<Category>
        {
            private string categoryId;

            public CategoryAdapter(Context context, int res, string categoryId)
                : base(context, res)
            {
                this.categoryId = categoryId;
            }

            public override View GetView(int position, View view, ViewGroup parent)
            {
                // A recycled view is reused as is; only new views get the centered white text and
                // pixel size from the dimension resource.
                if (view == null)
                {
                    TextView v = new TextView(Context);
                    v.Gravity = GravityFlags.Center;
                    v.SetTextColor(Context.Resources.GetColor(Resource.Color.white));
                    v.SetTextSize(Android.Util.ComplexUnitType.Px, (int) Context.Resources.GetDimension(Resource.Dimension.choose_category_box_text_size));

                    view = v;
                }

                Category category = GetItem(position);
                TextView box = (TextView) view;
                box.Text = category.name;
                // Pink marks the category matching the incoming id; with no id passed, Equals
                // against null is false and every box is light blue.
                box.SetBackgroundResource(category.categoryId.Equals(categoryId) ? Resource.Drawable.cate_box_pink : Resource.Drawable.cate_box_lightblue);

                return view;
            }
        }
    }
}
