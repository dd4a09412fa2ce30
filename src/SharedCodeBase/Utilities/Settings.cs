// App settings kept across starts (premium flags, ad counters, shown popups).
using System;

namespace SharedCodeBase.Utilities
{
	public class Settings : StoredValues
	{
		/// <summary>
		/// The single instance is created on first access and reads settings.json once. Every
		/// setter below rewrites the file.
		/// </summary>
		static readonly Lazy<Settings> instance = new Lazy<Settings> (() => new Settings ());

		public static Settings Instance { get { return instance.Value; } }

		Settings () : base ("settings.json")
		{
		}

		public bool accountPremium { get { return get<bool> (); } set { set (value); } }
		public bool gotPremium { get { return get<bool> (); } set { set (value); } }
		public bool disableIVW { get { return get<bool> (); } set { set (value); } }
		public bool didShowGuestConvertPopup { get { return get<bool> (); } set { set (value); } }
		/// <summary>
		/// A key that was never set reads as the default of its type: false for the flags and 0 for
		/// the counter.
		/// </summary>
		public int chatInterstitialCounter { get { return get<int> (); } set { set (value); } }
	}
}
