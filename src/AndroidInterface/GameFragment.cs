using System;
using System.Collections.Generic;
using System.Json;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using SharedCodeBase.Model;
using SharedCodeBase.Web;

namespace AndroidInterface
{
    // A practice round, or a round of a game against an opponent: each question with its answers
    // as buttons. The last answer opens the training overview, or submits the round.
    public class GameFragment : BaseFragment, View.IOnClickListener
    {
        private static SingleInfo single;
        // The game's round to play (null in a practice round), and whether the opponent started it.
        public static RoundInfo round;
        public static bool unpicked;

        // A game has 4 rounds, as a training has 12 questions.
        private const int ROUNDS = 4;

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
                    round = null;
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
            ((MainActivity)Activity).initActionBar(round == null ? GetString(Resource.String.training_title) : round.opponent != null ? round.opponent.name : "?");
            showQuestion();
            return view;
        }

        private List<Question> questions
        {
            get { return round != null ? round.questions : single.questions; }
        }

        private void showQuestion()
        {
            Question question = questions[answers.Count];
            view.FindViewById<TextView>(Resource.Id.game_progress).Text = (answers.Count + 1) + "/" + questions.Count;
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
            Answer answer = questions[answers.Count].answers[Array.IndexOf(ANSWER_BUTTONS, v.Id)];
            answers.Add(answer);
            if (answer.correct)
                correct++;
            AudioManager.StartPlayer(answer.correct ? AudioManager.RICHTIG : AudioManager.FALSCH);

            if (answers.Count < questions.Count)
            {
                showQuestion();
                return;
            }
            if (round != null)
            {
                submit();
                return;
            }
            Training training = new Training();
            training.questions = single.questions;
            training.answers = answers;
            training.correct = correct;
            GameOverviewTrainingFragment.training = training;
            changeFragment((int)SideMenuActions.TRAINING);
        }

        // The reply is read by the submit call that fits the turn: a round the player started
        // passes the turn (game_info), the opponent's round starts the next one (round_info), which
        // is played at once while the game overview takes the game from the server, and the last
        // round ends the game (results). Else the game overview opens with the updated game.
        private async void submit()
        {
            JsonObject turn = new JsonObject { { "game_id", round.gameId }, { "answers", new JsonArray(answers.ConvertAll(a => (JsonValue)new JsonObject { { "text", a.text } }).ToArray()) } };
            RoundInfo next = null;
            showProgressDialog();
            try
            {
                if (!unpicked)
                    GameOverviewFragment.game = await GameClient.submitPickedTurn(turn);
                else if (GameOverviewFragment.game.rounds.Count == ROUNDS)
                    GameOverviewFragment.game = await GameClient.submitLastTurn(turn);
                else
                {
                    next = await GameClient.submitUnpickedTurn(turn);
                    GameOverviewFragment.game = await GameClient.getGameForGameID(round.gameId);
                }
            }
            catch (Exception e)
            {
                showErrorDialog(e);
            }
            hideProgressDialog();
            if (next == null)
            {
                changeFragment(21);
                return;
            }
            round = next;
            unpicked = false;
            answers.Clear();
            showQuestion();
        }

        public override bool onBack()
        {
            changeFragment(round != null ? 21 : (int)SideMenuActions.NEW_GAME);
            return true;
        }
    }
}
