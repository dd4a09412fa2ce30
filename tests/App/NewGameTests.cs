// [newgame]: a training with its overview, round results and sounds; the terms page; Facebook friends.
using System;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Android.Preferences;
using AndroidInterface;
using SharedCodeBase.Model;
using SharedCodeBase.Web;
using Xamarin.Facebook;
using Xunit;

namespace GamesMedia.Tests.App
{
	[Collection("app")]
	public class NewGameTests
	{
		readonly ServerFixture f;
		public NewGameTests(ServerFixture f) { this.f = f; }

		[Fact]
		public void Training_shows_its_shares_results_and_sounds_then_plays_again_silently()
		{
			using var app = new App(f);
			app.Do("tap login_guest", "tap overview_new_game", "tap new_game_training");
			var single = (SingleInfo)typeof(GameFragment).GetField("single", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
			Assert.Equal(12, single.questions.Count);
			var given = single.questions.Select((q, i) => q.answers.FindIndex(a => a.correct == i < 5)).ToList();
			string screen = null;
			foreach (int n in given)
				screen = app.Do("tap game_answer_" + n);
			Assert.IsType<GameOverviewTrainingFragment>(app.Screen);
			Assert.Contains("[fragment_game_overview_result_user_correct] \"42%\" [fragment_game_overview_result_user_correct_number] \"5/12\" [fragment_game_overview_result_user_incorrect] \"58%\" [fragment_game_overview_result_user_incorrect_number] \"7/12\"", screen);
			Assert.Equal(Enumerable.Repeat("richtig", 5).Concat(Enumerable.Repeat("falsch", 7)), app.device.Sounds);

			var rows = Regex.Matches(app.Do("tap fragment_game_overview_resultcontainer"), "\\[answerText\\] \"(.*)\"").Select(m => m.Groups[1].Value);
			Assert.Equal(given.Select((n, i) => single.questions[i].answers[n].text), rows);

			PreferenceManager.GetDefaultSharedPreferences(app.device.CurrentActivity).Edit().PutBoolean("sound", false).Commit();
			Assert.Contains("[game_progress] \"2/12\"", app.Do("dialog OK", "tap fragment_game_overview_play", "tap game_answer_0"));
			Assert.Equal(12, app.device.Sounds.Count);

			Assert.Contains("Allgemeine Geschäftsbedingungen", app.Do("back", "tap gameselection_agb_link"));
			app.Do("back");
			Assert.IsType<NewGameFragment>(app.Screen);
		}

		[Fact]
		public void Facebook_button_signs_in_first_then_lists_friends_who_play()
		{
			using var app = new App(f);
			app.Do("tap login_guest", "tap overview_new_game");
			AccessToken.CurrentAccessToken = null;
			string token = "fb-" + App.NewName();
			string friend = App.AsOther(async u => (await AuthenticationClient.loginFacebook(token, "F" + u.name)).name);
			Environment.SetEnvironmentVariable("FACEBOOK_FRIENDS", token + ",fb-nobody");
			try
			{
				string row = "new_game_friends: 0 \"" + friend + "\"";
				Assert.Contains(row, app.Do("tap fragment_new_game_facebook").Split('\n'));
				Assert.Equal(AccessToken.CurrentAccessToken.UserId, GameData.user.facebookId);
				Assert.Contains(row, app.Do("tap fragment_new_game_facebook").Split('\n'));
				Assert.Contains("Deine Herausforderung wurde verschickt.", app.Do("item new_game_friends 0"));
			}
			finally { Environment.SetEnvironmentVariable("FACEBOOK_FRIENDS", null); }
		}
	}
}
