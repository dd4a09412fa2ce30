// [premium]: the purchase flow on the billing stand-in, an unverified owned entry, a refused promo code.
using AndroidInterface;
using SharedCodeBase.Utilities;
using Xamarin.InAppBilling;
using Xunit;

namespace GamesMedia.Tests.App
{
	[Collection("app")]
	public class PremiumTests
	{
		readonly ServerFixture f;
		public PremiumTests(ServerFixture f) { this.f = f; }

		bool Premium(App app) => app.device.Run(() => MainActivity.activity.isPremiumVersion());

		[Fact]
		public void Buying_and_an_unverified_owned_entry_leave_the_user_without_premium()
		{
			using var app = new App(f);
			app.Register(App.NewName());
			app.Do("tap Actionbar_backButton", "tap 1004", "tap settings_premium", "tap premium_buy");
			Assert.IsType<PremiumFragment>(app.Screen);
			Assert.False(Premium(app));

			BillingStandIn.AddOwned(GameData.PREMIUM, "{\"productId\":\"premium\",\"purchaseState\":0}", "c2lnbmF0dXJl");
			try
			{
				app.Do("tap premium_buy");
				Assert.False(Premium(app));
				Assert.False(Settings.Instance.gotPremium);
			}
			finally { BillingStandIn.ClearOwned(); }
		}

		[Fact]
		public void A_refused_promo_code_shows_the_error_and_unlocks_nothing()
		{
			using var app = new App(f);
			app.Register(App.NewName());
			string screen = app.Do("tap Actionbar_backButton", "tap 1004", "tap settings_promocode", "type promocode_code GRATIS", "tap promocode_send");
			Assert.Contains("PROMO_INVALID_CODE", screen);
			Assert.False(app.device.Run(() => PromocodeFragment.isCBActivated(MainActivity.activity)));
		}
	}
}
