// [premium]: the purchase flow on the billing stand-in, an unverified owned entry, a refused promo code.
using AndroidInterface;
using SharedCodeBase.Utilities;
using Xamarin.InAppBilling;
using Xunit;

namespace GamesMedia.Tests.App;

public class PremiumTests : AppTest
{
	bool Premium() => device.Run(() => MainActivity.activity.isPremiumVersion());

	[Fact]
	public void Buying_and_an_unverified_owned_entry_leave_the_user_without_premium()
	{
		Register();
		Menu(1004, "tap settings_premium", "tap premium_buy");
		Assert.False(Premium());

		BillingStandIn.AddOwned(GameData.PREMIUM, "{\"productId\":\"premium\",\"purchaseState\":0}", "c2lnbmF0dXJl");
		// The owned entry is cleared in finally so that later tests never start with it.
		try
		{
			Do("tap premium_buy");
			Assert.False(Premium());
			Assert.False(Settings.Instance.gotPremium);
		}
		finally { BillingStandIn.ClearOwned(); }
	}

	[Fact]
	public void A_refused_promo_code_shows_the_error_and_unlocks_nothing()
	{
		Register();
		Assert.Contains("PROMO_INVALID_CODE", Menu(1004, "tap settings_promocode", "type promocode_code GRATIS", "tap promocode_send"));
		Assert.False(device.Run(() => PromocodeFragment.isCBActivated(MainActivity.activity)));
	}
}
