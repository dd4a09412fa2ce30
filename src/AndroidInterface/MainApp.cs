/*
 * Registers the Android application class with debug and reporting flags and keeps the platform's
 * default startup behaviour.
 */
using System;
using Android.App;
using Android.Runtime;
using Android.Gms.Analytics;

namespace AndroidInterface
{
	[Application(Debuggable = false, Icon="@drawable/ic_launcher")]
	public class MainApp : Application
	{
		public static bool DEBUG = false;

		public MainApp(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

		/// <summary>
		/// Being const, this value is compiled into any code that reads it.
		/// </summary>
		public const bool HOCKEY_APP = false;
		public const string HOCKEYAPP_APPID = "YOUR_HOCKEYAPP_APP_ID";

		public override void OnCreate()
		{
			base.OnCreate();
		}
	}
}
