using System;
using System.Collections.Generic;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using SharedCodeBase.Model;
using SharedCodeBase.Web;

namespace AndroidInterface
{
    // A practice round: each question with its answers as buttons; the last answer opens the
    // training overview.
    public class GameFragment : BaseFragment, View.IOnClickListener
    {
        private static SingleInfo single;

        private List<Answer> answers;
        private int correct;
        private View view;

        private static readonly int[] ANSWER_BUTTONS = { Resource.Id.game_answer_0, Resource.Id.game_answer_1, Resource.Id.game_answer_2, Resource.Id.game_answer_3 };

        public static async void startTraining(Activity activity)
        {
            using (await GameData.m_lock.LockAsync())
            {
                try
                {
                    single = await GameClient.playSingle();
                    ((MainActivity)activity).changeFragment(22);
                }
                catch (Exception e)
                {
                    ((MainActivity)activity).showErrorDialog(new ErrorDialogFragment(activity.GetString(Resource.String.error_popup_title), e.Message));
                }
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            view = inflater.Inflate(Resource.Layout.fragment_game, container, false);
            foreach (int id in ANSWER_BUTTONS)
                view.FindViewById(id).SetOnClickListener(this);
            answers = new List<Answer>();
            correct = 0;
            ((MainActivity)Activity).initActionBar(GetString(Resource.String.training_title));
            showQuestion();
            return view;
        }

        private void showQuestion()
        {
            Question question = single.questions[answers.Count];
            view.FindViewById<TextView>(Resource.Id.game_progress).Text = (answers.Count + 1) + "/" + single.questions.Count;
            view.FindViewById<TextView>(Resource.Id.game_question).Text = question.text;
            for (int i = 0; i < ANSWER_BUTTONS.Length; i++)
            {
                Button button = view.FindViewById<Button>(ANSWER_BUTTONS[i]);
                button.Visibility = i < question.answers.Count ? ViewStates.Visible : ViewStates.Gone;
                if (i < question.answers.Count)
                    button.Text = question.answers[i].text;
            }
        }

        public void OnClick(View v)
        {
            Answer answer = single.questions[answers.Count].answers[Array.IndexOf(ANSWER_BUTTONS, v.Id)];
            answers.Add(answer);
            if (answer.correct)
                correct++;
            AudioManager.StartPlayer(answer.correct ? AudioManager.RICHTIG : AudioManager.FALSCH);

            if (answers.Count < single.questions.Count)
            {
                showQuestion();
                return;
            }
            Training training = new Training();
            training.questions = single.questions;
            training.answers = answers;
            training.correct = correct;
            GameOverviewTrainingFragment.training = training;
            changeFragment((int)SideMenuActions.TRAINING);
        }

        public override bool onBack()
        {
            changeFragment((int)SideMenuActions.NEW_GAME);
            return true;
        }
    }
}
