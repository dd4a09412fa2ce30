// [question]: drafting a question, choosing its category, submitting it.
using System.Collections;
using System.Linq;
using System.Reflection;
using GameServer;
using SharedCodeBase.Auth;
using Xunit;

namespace GamesMedia.Tests.App;

public class QuestionTests : AppTest
{
	const string Kept = "[draft_question] \"Wie hoch ist die Zugspitze?\"\n[draft_correct] \"2962 m\"\n[draft_wrong_1] \"3100 m\"\n"
		+ "[draft_wrong_2] \"\" (Falsche Antwort 2)\n[draft_category] \"Sport\"";

	[Fact]
	public void Draft_survives_the_category_screen_and_reaches_the_server_with_its_category()
	{
		Register();
		Menu(1004, "tap settings_question", "type draft_question Wie hoch ist die Zugspitze?", "type draft_correct 2962 m", "type draft_wrong_1 3100 m");

		// A bad token makes the category load fail. The real token is restored before the
		// assertions so the later steps run as the registered player again.
		string token = Authentication.Instance.authToken;
		Authentication.Instance.authToken = "x";
		string screen = Do("tap draft_category");
		Authentication.Instance.authToken = token;
		Assert.Contains("list_view: (empty)", screen);
		Assert.Contains("AUTH_INVALID_TOKEN", screen);

		Assert.Contains(Kept, Do("dialog OK", "back", "tap draft_category", "item list_view 2"));
		Assert.Contains(Kept, Do("tap draft_category", "back"));
		screen = Do("tap draft_send");
		Assert.Contains(Kept, screen);
		Assert.Contains("GAME_INVALID_QUESTION", screen);

		// The submit only goes through once the second wrong answer is filled in. The stored entry
		// must carry category 3, the one picked from list item 2.
		Assert.Contains("Deine Frage wurde eingereicht.", Do("dialog OK", "type draft_wrong_2 2500 m", "tap draft_send"));
		var proposed = (IEnumerable)typeof(StandIn).GetField("proposed", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ServerFixture.server);
		Assert.Contains(proposed.Cast<object>(), q => q.ToString().Contains("category = 3, text = Wie hoch ist die Zugspitze?, correct = 2962 m"));
	}
}
