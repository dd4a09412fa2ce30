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
using static GamesMedia.Tests.Account;

namespace GamesMedia.Tests.App;

public class NewGameTests : AppTest
{
	[Fact]
	public void Training_shows_its_shares_results_and_sounds_then_plays_again_silently()
	{
		Do("tap login_guest", "tap overview_new_game", "tap new_game_training");
		// The training's private static field holds the questions the game screen asks.
		var single = (SingleInfo)typeof(GameFragment).GetField("single", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		Assert.Equal(12, single.questions.Count);
		// For the first 5 questions the right answer's index is chosen; for the other 7, the first
		// wrong one. Results are 5/12 ≈ 42% right and 7/12 ≈ 58% wrong, with 5 "richtig" sounds
		// then 7 "falsch".
		var given = single.questions.Select((q, i) => q.answers.FindIndex(a => a.correct == i < 5)).ToList();
		string screen = Do(given.Select(n => "tap game_answer_" + n).ToArray());
		Assert.Matches("_correct\\] \"42%\" .*_correct_number\\] \"5/12\" .*_incorrect\\] \"58%\" .*_incorrect_number\\] \"7/12\"", screen);
		Assert.Equal(Enumerable.Repeat("richtig", 5).Concat(Enumerable.Repeat("falsch", 7)), device.Sounds);

		var rows = Regex.Matches(Do("tap fragment_game_overview_resultcontainer"), "\\[answerText\\] \"(.*)\"").Select(m => m.Groups[1].Value);
		Assert.Equal(given.Select((n, i) => single.questions[i].answers[n].text), rows);

		// With the sound preference off, answering again adds no sound: the count stays at 12.
		PreferenceManager.GetDefaultSharedPreferences(device.CurrentActivity).Edit().PutBoolean("sound", false).Commit();
		Assert.Contains("[game_progress] \"2/12\"", Do("dialog OK", "tap fragment_game_overview_play", "tap game_answer_0"));
		Assert.Equal(12, device.Sounds.Count);

		Assert.Contains("Allgemeine Geschäftsbedingungen", Do("back", "tap gameselection_agb_link"));
		Do("back");
		Assert.IsType<NewGameFragment>(Screen);
	}

	[Fact]
	public void Facebook_button_signs_in_first_then_lists_friends_who_play()
	{
		Do("tap login_guest", "tap overview_new_game");
		// With no access token, the Facebook button has to sign in before it can list friends.
		AccessToken.CurrentAccessToken = null;
		string token = NewName();
		// The other account logs in by Facebook with token as its Facebook id, under the name "F"
		// plus its own name. That name is the expected friends row.
		string row = "new_game_friends: 0 \"" + Other(async a => (await AuthenticationClient.loginFacebook(token, "F" + a.user.name)).name) + "\"";
		// Sets the friends list reported to the app to the other account's token and fb-nobody;
		// only the first has a row. The finally clears the variable so later tests do not see it.
		Environment.SetEnvironmentVariable("FACEBOOK_FRIENDS", token + ",fb-nobody");
		try
		{
			// The first tap signs in and stores the Facebook id on the user. The second tap,
			// already signed in, lists the same friend.
			Assert.Contains(row, Do("tap fragment_new_game_facebook").Split('\n'));
			Assert.Equal(AccessToken.CurrentAccessToken.UserId, GameData.user.facebookId);
			Assert.Contains(row, Do("tap fragment_new_game_facebook").Split('\n'));
			Assert.Contains("Deine Herausforderung wurde verschickt.", Do("item new_game_friends 0"));
		}
		finally { Environment.SetEnvironmentVariable("FACEBOOK_FRIENDS", null); }
	}
}
