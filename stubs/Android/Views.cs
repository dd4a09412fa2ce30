// Stands in for Android.Views (View, ViewGroup, LayoutInflater, Window) as the app calls them.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using AndroidStandIn;

namespace Android.Views;

public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }
[Flags] public enum GravityFlags { Left = 3, Right = 5, CenterVertical = 16, Center = 17 }
[Flags] public enum SoftInput { AdjustResize = 16, AdjustPan = 32 }
public interface IViewParent { }

// A view: id, visibility, click, parent; Show() is its line on the console screen.
public class View(Context context) : Java.Lang.Object
{
	public interface IOnClickListener { void OnClick(View v); }
	public interface IOnLayoutChangeListener { void OnLayoutChange(View v, int left, int top, int right, int bottom, int oldLeft, int oldTop, int oldRight, int oldBottom); }

	public Context Context => context;
	public virtual int Id { get; set; } = -1;
	public virtual ViewStates Visibility { get; set; }
	public IViewParent Parent { get; internal set; }
	public ViewGroup.LayoutParams LayoutParameters { get; set; }
	public Drawable Background { get; set; }
	public Android.OS.IBinder WindowToken => null; // the keyboard stand-in needs no token

	public event EventHandler Click;
	IOnClickListener clickListener;
	public void SetOnClickListener(IOnClickListener l) => clickListener = l;
	public virtual bool PerformClick()
	{
		if (!HasOnClickListeners) return false;
		clickListener?.OnClick(this);
		Click?.Invoke(this, EventArgs.Empty);
		return true;
	}
	public bool HasOnClickListeners => Click != null || clickListener != null;
	/// <summary>
	/// The listener is called once, posted, with all bounds zero, while Android calls it after each
	/// real layout change with the view's coordinates.
	/// </summary>
	public void AddOnLayoutChangeListener(IOnLayoutChangeListener l) => Post(() => l.OnLayoutChange(this, 0, 0, 0, 0, 0, 0, 0, 0));

	public bool Post(Action action) { Device.Current.Post(action); return true; }
	public bool RequestFocus() { if (Context is Android.App.Activity a) a.focus = this; return true; }
	/// <summary>
	/// Padding is ignored here, while Android stores it and uses it when measuring and drawing the
	/// view.
	/// </summary>
	public void SetPadding(int left, int top, int right, int bottom) { }
	public void SetBackgroundColor(Color color) => Background = new ColorDrawable(color);
	/// <summary>
	/// A blank Drawable is set without loading resid, while Android loads that resource as the
	/// background.
	/// </summary>
	public void SetBackgroundResource(int resid) => Background = new Drawable();

	public View FindViewById(int id) => Find(id);
	public T FindViewById<T>(int id) where T : View => Find(id) as T;
	internal virtual View Find(int id) => Id == id ? this : null;
	internal virtual IEnumerable<View> Children => Enumerable.Empty<View>();
	// Shown on the console: visible all the way up.
	internal bool Shown { get { for (View v = this; v != null; v = v.Parent as View) if (v.Visibility != ViewStates.Visible) return false; return true; } }
	// This view's text on the console screen (after its id); null shows only the id.
	internal virtual string Show() => null;
}

public class ViewGroup(Context context) : View(context), IViewParent
{
	public class LayoutParams : Java.Lang.Object
	{
		public const int MatchParent = -1, WrapContent = -2;
		public LayoutParams(int width, int height) { }
	}
	public class MarginLayoutParams(int width, int height) : LayoutParams(width, height)
	{
		public int LeftMargin { get; set; }
		public int RightMargin { get; set; }
	}

	readonly List<View> children = new();
	public virtual void AddView(View child) => AddView(child, -1);
	public virtual void AddView(View child, int index)
	{
		if (child.Parent != null) throw new Java.Lang.IllegalStateException("The specified child already has a parent. You must call removeView() on the child's parent first.");
		child.LayoutParameters ??= DefaultParams();
		if (index < 0 || index > children.Count) children.Add(child); else children.Insert(index, child);
		child.Parent = this;
	}
	public virtual void AddView(View child, LayoutParams lp) { child.LayoutParameters = lp; AddView(child, -1); }
	public virtual void RemoveView(View child) { if (children.Remove(child)) child.Parent = null; }
	public virtual void RemoveAllViews() { foreach (var c in children) c.Parent = null; children.Clear(); }
	internal override IEnumerable<View> Children => children;
	// The layout params a child gets from this parent (Android's generated defaults).
	internal virtual LayoutParams DefaultParams() => new(LayoutParams.WrapContent, LayoutParams.WrapContent);
	internal override View Find(int id) => Id == id ? this : children.Select(c => c.Find(id)).FirstOrDefault(v => v != null);
}

public class LayoutInflater(Context context) : Java.Lang.Object
{
	public static LayoutInflater FromContext(Context context) => new(context);
	public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);
	public View Inflate(int resource, ViewGroup root, bool attachToRoot)
	{
		var v = Inflater.Build(context, resource);
		if (root == null) return v;
		v.LayoutParameters = root.DefaultParams();
		if (!attachToRoot) return v;
		root.AddView(v);
		return root;
	}
}

public class MotionEvent : Java.Lang.Object { }
public class KeyEvent : Java.Lang.Object { }

public enum WindowFeatures { NoTitle = 1 }
public class Window : Java.Lang.Object
{
	public View DecorView { get; } = new(null);
	public bool RequestFeature(WindowFeatures featureId) => true;
	public void SetSoftInputMode(SoftInput mode) { }
}
