using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Gms.Gcm;
using Android.Gms.Gcm.Iid;
using Android.OS;
using Android.Preferences;
using Android.Util;
using AndroidInterface;
using SharedCodeBase.Auth;
using SharedCodeBase.Web;

namespace DroidSource{
	/// <summary>
	/// Runs when the instance ID token is refreshed. It hands the work to
	/// GcmRegistrationIntentService, which fetches the new token off the main thread.
	/// </summary>
	[Service(), IntentFilter(new[] { "com.google.android.gms.iid.InstanceID" })]
	public class GcmInstanceIdListenerService : InstanceIDListenerService
	{	
        public override void OnTokenRefresh()
        {
             var intent = new Intent(this, typeof (GcmRegistrationIntentService));
             StartService(intent);
        }

        public override void OnCreate()
        {
            base.OnCreate();
            Log.Debug("gcmintent", "created GcmInstanceIdListenerService ");
        }
	}

	[Service()]
	public class GcmRegistrationIntentService: IntentService{
		const string SENDER_ID = "YOUR_GCM_SENDER_ID";

        public GcmRegistrationIntentService()
        {
        }

        public override void OnCreate()
        {
            base.OnCreate();
            Log.Debug("gcmintent", "created GcmRegistrationIntentService ");
        }

	    /// <summary>
	    /// Runs on the IntentService worker thread, so the blocking GetToken call is allowed here.
	    /// </summary>
	    protected override void OnHandleIntent(Intent intent)
        {
            var sharedPreferences = PreferenceManager.GetDefaultSharedPreferences(this);

	        try
	        {
                InstanceID instanceID = InstanceID.GetInstance(this);
                // GetToken blocks until a token is issued and throws on failure, which lands in
                // the catch below.
                string token = instanceID.GetToken(SENDER_ID, GoogleCloudMessaging.InstanceIdScope, null);
                Log.Debug("GCM", "GcmRegistrationIntentService 1");
                sendRegistrationToServer(token).Wait();
                Log.Debug("GCM", "GcmRegistrationIntentService 2");

				// You should store a boolean that indicates whether the generated token has been
				// sent to your server. If the boolean is false, send the token to your server,
				// otherwise your server should have already received the token.
				sharedPreferences.Edit().PutBoolean(GcmPrefs.SENT_TOKEN_TO_SERVER, true).Apply();
                sharedPreferences.Edit().PutString(GcmPrefs.GCM_TOKEN, token).Apply();
			}catch (Exception){

				// If an exception happens while fetching the new token or updating our registration data
				// on a third-party server, this ensures that we'll attempt the update at a later time.
				sharedPreferences.Edit().PutBoolean(GcmPrefs.SENT_TOKEN_TO_SERVER, false).Apply();
			}
		}

	    /// <summary>
	    /// Sends the token only while SENT_TOKEN_TO_SERVER is false or the token is not the one
	    /// sent, so an already-registered device makes no call. A failed call is thrown on to
	    /// OnHandleIntent, which then leaves the token marked as not sent.
	    /// </summary>
	    private async Task sendRegistrationToServer(string token)
	    {
	        var sharedPreferences = PreferenceManager.GetDefaultSharedPreferences(this);
	        if (!sharedPreferences.GetBoolean(GcmPrefs.SENT_TOKEN_TO_SERVER, false) || sharedPreferences.GetString(GcmPrefs.GCM_TOKEN, null) != token)
	        {
	            try
                {
                    // Holds GameData.m_lock so this call never overlaps other GameData work that
                    // takes the same lock.
                    using (await GameData.m_lock.LockAsync())
	                {
                        await AuthenticationClient.GCM_PushToken(token, MainApp.DEBUG, GCMIntentService.PUSH_VERSION);
	                    Log.Debug("GCM", "Register Done");	
	                }
	            }
	            catch (ClientException ex)
	            {
	                Log.Debug("GCM", "Register Error:" + ex.Message);	
	                throw;
	            }
	            catch (Exception ex)
	            {
	                Log.Debug("GCM", "Register Error:" + ex.Message);	
	                throw;
	            }
	        }
	    }
    }

	/// <summary>
	/// Holds the preference keys shared by the GCM services. The private constructor means it is
	/// never instantiated.
	/// </summary>
	public class GcmPrefs{
		public const string SENT_TOKEN_TO_SERVER = "sentTokenToServer";
		public const string GCM_TOKEN = "gcmToken";

		private GcmPrefs(){
		}
	}
}
