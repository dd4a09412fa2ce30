/*
 * Static UI helpers. One replaces a default typeface with an asset font through reflection; the
 * others hide or show the soft keyboard.
 */
using System;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views.InputMethods;
using Android.Widget;

namespace AndroidInterface
{
    public static class Utility
    {
        // Replaces one of Typeface's static default faces (e.g. "MONOSPACE") with a font from the
        // assets. Without that font asset the default face stays.
        public static void setDefaultFont(Context context, string staticTypefaceFieldName, string fontAssetName)
        {
            try
            {
                Typeface regular = Typeface.CreateFromAsset(context.Assets, fontAssetName);
                // Static fields of any access level are searched. A name that matches no field is
                // ignored without an error.
                FieldInfo field = typeof(Typeface).GetField(staticTypefaceFieldName, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
                if (field != null)
                    field.SetValue(null, regular);
            }
            catch (Exception e)
            {
                // A missing asset or a failed reflection call is only logged at debug level, so
                // the error does not reach the caller.
                Android.Util.Log.Debug("Utility", "font: " + e.Message);
            }
        }

        public static void hideKeyBoard(Activity activity)
        {
            InputMethodManager imm = (InputMethodManager)activity.GetSystemService(Context.InputMethodService);
            // Without a focused view there is no window token to hide the keyboard from, so
            // nothing is done.
            if (activity.CurrentFocus != null)
                imm.HideSoftInputFromWindow(activity.CurrentFocus.WindowToken, HideSoftInputFlags.None);
        }

        public static void showKeyBoard(EditText editText)
        {
            // The field takes focus first so that the input method shows the keyboard for this
            // field.
            editText.RequestFocus();
            InputMethodManager imm = (InputMethodManager)editText.Context.GetSystemService(Context.InputMethodService);
            imm.ShowSoftInput(editText, ShowFlags.Implicit);
        }
    }
}
