/*
 * Shows the result summary of a finished training round, with a button to play again and two views
 * that open the round details. The view reads the static training field, so it must be set before
 * the fragment creates its view. Clicks run under the shared GameData lock.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Java.Lang;
using SharedCodeBase.Model;
using Android.Util;
using SharedCodeBase.Utilities;
using Android.Content;

namespace AndroidInterface
{
    public class GameOverviewTrainingFragment : BaseFragment, View.IOnClickListener
    {
        public static Training training;
        private Button play;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // On restore from saved state the base view is returned without inflating this layout,
            // so play stays null and training is not read.
            if (savedInstanceState != null) return base.OnCreateView(inflater, container, savedInstanceState);

            View view = inflater.Inflate(Resource.Layout.fragment_game_overview, container, false);

            play = view.FindViewById<Button>(Resource.Id.fragment_game_overview_play);
            play.SetOnClickListener(this);
            view.FindViewById(Resource.Id.fragment_game_overview_cross).SetOnClickListener(this);
            view.FindViewById(Resource.Id.fragment_game_overview_resultcontainer).SetOnClickListener(this);

            // A round counts as 12 questions, and 1f forces float division. With 9 correct,
            // percent is 0.75, giving "75%", "25%", "9/12" and "3/12"; with 5 correct, 0.4167
            // rounds to 42% and 58%.
            float percent = training.correct * 1f / 12;
            view.FindViewById<TextView>(Resource.Id.fragment_game_overview_result_user_correct).Text = System.Math.Round(percent * 100) + "%";
            view.FindViewById<TextView>(Resource.Id.fragment_game_overview_result_user_incorrect).Text = System.Math.Round((1f - percent) * 100) + "%";
            view.FindViewById<TextView>(Resource.Id.fragment_game_overview_result_user_correct_number).Text = training.correct + "/" + 12;
            view.FindViewById<TextView>(Resource.Id.fragment_game_overview_result_user_incorrect_number).Text = (12 - training.correct) + "/" + 12;

            ((MainActivity)Activity).initActionBar("Spiel Übersicht", Resource.Drawable.training_icon, 0);

            return view;
        }

        /* Hardware back button. For performing stuff on fragment click, override Fragment#onBack to do that */
        public override bool onBack()
        {
            // Back always leads to the overview, the same page pushes open by default, and is reported
            // as handled.
            BaseFragment.changeFragment((int)SideMenuActions.OVERVIEW);
            return true;
        }

        public async void OnClick(View v)
        {
            // Awaiting the shared lock keeps click handling from running at the same time as other
            // code holding GameData.m_lock.
            using (await GameData.m_lock.LockAsync())
            {
                switch (v.Id)
                {
                    case Resource.Id.fragment_game_overview_play:
                        GameFragment.startTraining(Activity);
                        break;
                    case Resource.Id.fragment_game_overview_cross:
                    // The cross and the result container both open the same round result popup.
                    case Resource.Id.fragment_game_overview_resultcontainer:
                        openRoundResult();
                        break;
                }
            }
        }

        private void openRoundResult() {
            new RoundResultPopup(training).Show(FragmentManager, "RoundResult");
        }
    }
}
