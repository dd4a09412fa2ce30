/*
 * Builds a scrollable dialog that reviews each question of either one game round or a training
 * session. It shows the question, the correct answer, the local user's answer and, for games, the
 * opponent's answer. Each answer is tinted green or red by whether it was correct. The constructor
 * that was used decides the data source. OnCreateView reads the question and answer lists once,
 * adds a block of views per question, and ends with an OK button whose click reaches OnClick and
 * dismisses the dialog.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Android.Support.V4.App;
using SharedCodeBase.Model;

namespace AndroidInterface
{
    public class RoundResultPopup : Android.Support.V4.App.DialogFragment, View.IOnClickListener {
        Game game;
        Training training;
        /// <summary>
        /// Index into game.rounds; it is only read when game is set.
        /// </summary>
        private int roundNr;
        private Button button;

        public RoundResultPopup() {}

        /// <summary>
        /// Game mode: the round's opponent answers will be shown next to the user's.
        /// </summary>
        public RoundResultPopup(Game game, int round) {
            this.game = game;
            this.roundNr = round;
        }

        /// <summary>
        /// Training mode: oppanswers stays null in OnCreateView, so no opponent rows are built.
        /// </summary>
        public RoundResultPopup(Training training) {
            this.training = training;
        }

        public override Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) {
            // Window features must be requested before the dialog's content is set, which is why
            // this runs here, before the view is returned.
            Dialog.Window.RequestFeature(Android.Views.WindowFeatures.NoTitle);
            Dialog.Window.DecorView.SetBackgroundColor(Android.Graphics.Color.White);

            // Density converts dp values to pixels; for example, at density 2.0 the padding of 10
            // becomes 20 px on each side.
            float scale = Resources.DisplayMetrics.Density;

            ScrollView view = (ScrollView) inflater.Inflate(Resource.Layout.result_popup_layout, container, false);
            LinearLayout layout = view.FindViewById<LinearLayout>(Resource.Id.resultLayout);
            layout.SetPadding((int)(scale * 10), (int)(scale * 10), (int)(scale * 10), (int)(scale * 10));

            List<Question> questions;
            List<Answer> answers;
            // Left null in training mode; the opponent block uses null to mean "no opponent".
            List<Answer> oppanswers = null;

            if (game != null) {
                PastRound pr = game.rounds[roundNr];
                questions = pr.questions;
                answers = pr.myAnswers;
                oppanswers = pr.oppAnswers;
            } else {
                questions = training.questions;
                answers = training.answers;
            }
                       

            // The question count drives the loop, and answers and oppanswers are read at the same
            // index i, so the lists are expected to line up one to one.
            for (int i = 0; i < questions.Count; i++) {
                LinearLayout qa = new LinearLayout(Activity);
                qa.SetPadding((int)(scale * 5), (int)(scale * 5), (int)(scale * 5), (int)(scale * 5));
                qa.SetBackgroundResource(Resource.Drawable.rounded_corners_h);
                qa.Orientation = Android.Widget.Orientation.Vertical;
                layout.AddView(qa);


                // question view
                TextView question = new TextView(Activity);
                // Numbering is 1-based for display, so i = 0 yields "Frage 1" followed by the
                // question text on a new line.
                question.Text = "Frage " + (i+1) + "\n" + questions[i].text;
                // GetDimension already returns pixels, so the size is applied with the Px unit
                // rather than sp.
                question.SetTextSize(Android.Util.ComplexUnitType.Px, Resources.GetDimension(Resource.Dimension.buttonText));
                question.Gravity = GravityFlags.Center;
                qa.AddView(question);

                // correct answer view
                TextView answer = new TextView(Activity);
                answer.Text = "Antwort: " + questions[i].correctAnswerText;
                answer.SetTextSize(Android.Util.ComplexUnitType.Px, Resources.GetDimension(Resource.Dimension.buttonText));
                answer.SetTypeface(answer.Typeface, TypefaceStyle.Bold);
                answer.Gravity = GravityFlags.Center;
                qa.AddView(answer);

                // my answer view
                try {
                    TextView me = new TextView(Activity);
                    me.Text = GameData.user.name;
                    me.SetPadding((int)(scale * 10), 0, 0, 0);
                    me.SetTextSize(Android.Util.ComplexUnitType.Px, Resources.GetDimension(Resource.Dimension.buttonText));
                    me.Gravity = GravityFlags.Left | GravityFlags.CenterVertical;
                    // The name label starts hidden and is shown only after the answer row has been
                    // added. If any step in between throws, the empty catch leaves the label
                    // hidden instead of showing a name with no answer.
                    me.Visibility = ViewStates.Gone;
                    // This label and the answer row go into the outer layout, not the qa card, so
                    // they appear below the card.
                    layout.AddView(me);

                    RelativeLayout selfLayout = (RelativeLayout) inflater.Inflate(Resource.Layout.summary_layout, container, false);
                    // Invisible keeps the space these icons take, which pads the user's row; the
                    // opponent row at 118 uses Gone to collapse them.
                    selfLayout.FindViewById(Resource.Id.idler).Visibility = ViewStates.Invisible;
                    selfLayout.FindViewById(Resource.Id.hourglass).Visibility = ViewStates.Invisible;
                    selfLayout.FindViewById<TextView>(Resource.Id.answerText).Text = answers[i].text;
                    ((RelativeLayout.MarginLayoutParams)selfLayout.FindViewById<TextView>(Resource.Id.answerText).LayoutParameters).RightMargin = (int)(15 * scale);
                    selfLayout.FindViewById<AvatarView>(Resource.Id.userImage).loadSettings(GameData.user);
                    selfLayout.FindViewById<AvatarView>(Resource.Id.userImage).Visibility = ViewStates.Visible;
                    ((RelativeLayout.LayoutParams)selfLayout.FindViewById<AvatarView>(Resource.Id.userImage).LayoutParameters).AddRule(LayoutRules.AlignParentLeft);
                    ((RelativeLayout.LayoutParams)selfLayout.FindViewById<AvatarView>(Resource.Id.userImage).LayoutParameters).AddRule(LayoutRules.AlignParentRight, 0);
                    // SrcAtop tints only the background's drawn pixels, so the rounded shape stays
                    // while its colour becomes green for a correct answer or red for a wrong one.
                    selfLayout.Background.SetColorFilter(Resources.GetColor(answers[i].correct ? Resource.Color.CorrectGreen : Resource.Color.WrongRed), Android.Graphics.PorterDuff.Mode.SrcAtop);

                    layout.AddView(selfLayout);
                    me.Visibility = ViewStates.Visible;
                } catch (Exception e) {}

                // opponent answer view
                try {
                    if (oppanswers != null) {
                        TextView opponent = new TextView(Activity);
                        // game is non-null here because oppanswers is only assigned in the game
                        // branch.
                        opponent.Text = game.opponent.name;
                        opponent.SetPadding(0, 0, (int)(scale * 10), 0);
                        opponent.SetTextSize(Android.Util.ComplexUnitType.Px, Resources.GetDimension(Resource.Dimension.buttonText));
                        opponent.Gravity = GravityFlags.Right | GravityFlags.CenterVertical;
                        opponent.Visibility = ViewStates.Gone;
                        layout.AddView(opponent);

                        RelativeLayout opponentLayout = (RelativeLayout) inflater.Inflate(Resource.Layout.summary_layout, container, false);
                        // Gone removes the icons entirely so the answer text can sit directly left
                        // of the avatar.
                        opponentLayout.FindViewById(Resource.Id.idler).Visibility = ViewStates.Gone;
                        opponentLayout.FindViewById(Resource.Id.hourglass).Visibility = ViewStates.Gone;
                        opponentLayout.FindViewById<TextView>(Resource.Id.answerText).Text = oppanswers[i].text;
                        ((RelativeLayout.LayoutParams)opponentLayout.FindViewById<TextView>(Resource.Id.answerText).LayoutParameters).AddRule(LayoutRules.LeftOf, Resource.Id.userImage);
                        ((RelativeLayout.MarginLayoutParams)opponentLayout.FindViewById<TextView>(Resource.Id.answerText).LayoutParameters).RightMargin = (int)(15 * scale);
                        opponentLayout.FindViewById<AvatarView>(Resource.Id.userImage).Visibility = ViewStates.Visible;
                        opponentLayout.FindViewById<AvatarView>(Resource.Id.userImage).loadSettings(game.opponent);
                        opponentLayout.Background.SetColorFilter(Resources.GetColor(oppanswers[i].correct ? Resource.Color.CorrectGreen : Resource.Color.WrongRed), Android.Graphics.PorterDuff.Mode.SrcAtop);

                        layout.AddView(opponentLayout);
                        opponent.Visibility = ViewStates.Visible;
                    }
                } catch (Exception e) {}


                // Empty spacer 20 dp tall that separates one question's block from the next.
                View v = new View(Activity);
                v.LayoutParameters = new LinearLayout.LayoutParams(0, (int)(20 * scale));

                layout.AddView(v);
            }

            button = new Button(Activity);
            button.Text = "OK";
            button.SetBackgroundResource(Resource.Drawable.btn_yellow);
            button.SetOnClickListener(this);
            button.SetTextColor(Resources.GetColorStateList(Resource.Color.btnTextColor));
            // Clearing the minimum height lets the button size itself to its text and background
            // instead of the default button height.
            button.SetMinHeight(0);
            button.SetTextSize(Android.Util.ComplexUnitType.Px, Resources.GetDimension(Resource.Dimension.buttonText));
            layout.AddView(button);
            return view;
        }

        /// <summary>
        /// Only the OK button registers this listener; the check keeps any other view from
        /// dismissing the dialog.
        /// </summary>
        public void OnClick(View v) {
            if (v == button)
                Dismiss();
        }
    }
}
