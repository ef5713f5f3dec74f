/*
 * Checks bundled library code apart from any scene: SimpleJSON node reads, writes and removals,
 * DebugUtils string and vector helpers, Updater timing, the ads SDK start-up and the splash logo's
 * color mixer. The Library helpers build example data for several of these checks.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using GoogleMobileAds;
using LorriDex.Common;
using SimpleJSON;
using UnityEngine;
using ValriZo;
using Xunit;

public class LibraryTests {

	[Fact]
	public void ExampleTreePrintsAndSerializes() {
		JSONClass tree = Library.Tree();
		Assert.Equal("{\"levels\":[ {\"stars\":[  ]}, [  ] ], \"shop\":{}, \"settings\":{\"sound\":{}}}", tree.ToString());
		Assert.StartsWith("{ \n  \"levels\": [ \n    { \n      \"stars\": [ \n        ]\n      }, \n", tree.ToJSON(0));
		// The serialized example tree is 73 bytes.
		Assert.Equal(73, Library.Bytes(tree));
	}

	[Fact]
	public void ArrayReadsOutOfRangeLazilyAndAppendsOutOfRangeWrites() {
		JSONArray a = new JSONArray();
		JSONClass x = new JSONClass(), y = new JSONClass();
		// A read past the end gives a node equal to null and does not add it to the array.
		Assert.True(a[3] == null);
		Assert.Equal(0, a.Count);
		a[-1] = x;
		a[9] = y;
		a[3]["k"] = x;
		// Out-of-range writes append: x goes to 0, y to 1, and a new class holding x under "k" to
		// 2.
		Assert.Equal(3, a.Count);
		Assert.Same(y, a[1]);
		Assert.Same(x, a[2]["k"]);
		Assert.Null(a.Remove(5));
		Assert.Same(x, a.Remove(0));
		// Remove(x) returns x although x is no longer an element after Remove(0), and the count
		// stays 2.
		Assert.Same(x, a.Remove(x));
		Assert.Equal(2, a.Count);
	}

	[Fact]
	public void ClassMissingKeyJoinsOnlyWhenSetAndRemoves() {
		JSONClass c = new JSONClass();
		JSONArray n = new JSONArray();
		JSONNode lazy = c["a"]["b"];
		// A read of a missing key chain equals null and joins the class only when a value is set
		// under it.
		Assert.True(lazy == null);
		Assert.Null(c[0]);
		c[0] = n;
		// An index write on an empty class adds nothing.
		Assert.Equal(0, c.Count);
		lazy["c"] = n;
		Assert.Same(n, c["a"]["b"]["c"]);
		c.Add("d", n);
		c["e"] = new JSONClass();
		Assert.Null(c.Remove("z"));
		Assert.Same(n, c.Remove("d"));
		Assert.Null(c.Remove(5));
		Assert.Same(n, c.Remove(0)["b"]["c"]);
		// n is nested under "a"."b"."c", not a direct child, so removing it from c gives null.
		Assert.Null(c.Remove(n));
		JSONNode e = c["e"];
		Assert.Same(e, c.Remove(e));
		Assert.Equal(0, c.Count);
	}

	[Fact]
	public void ExampleDebugUtilsStringsVectorsAndGizmoColor() {
		// Invariant culture makes "1.5" parse with a dot as the decimal sign.
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Assert.Equal("skins: green, red", DebugUtils.GetArrayString("skins: ", new List<string> { "green", "red" }, ", "));
		Assert.Equal(new Vector3(1.5f, 2, -3), DebugUtils.StringToVector3("(1.5, 2, -3)"));
		Assert.Equal(new Vector2(7, 8), DebugUtils.StringToVector2("7,8"));
		Color inside = Color.clear;
		DebugUtils.WithGizmoColor(Color.red, () => inside = Gizmos.color);
		Assert.Equal(Color.red, inside);
		Assert.Equal(Color.white, Gizmos.color);
	}

	[Fact]
	public void ArrayStringSeparatesOnlyBetweenElements() {
		Assert.Equal("lives 30|29|28", DebugUtils.GetArrayString("lives ", new[] { 30, 29, 28 }));
		// With no elements, only the prefix is returned, and no separator.
		Assert.Equal("a", DebugUtils.GetArrayString("a", new int[0]));
	}

	[Fact]
	public void VectorsParseOldAndBareFormats() {
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Assert.Equal(new Vector3(4, 5, 6), DebugUtils.StringToVector3("(4, 5, 6);"));
		Assert.Equal(new Vector3(7, 8, 9), DebugUtils.StringToVector3("7,8,9"));
		Assert.Equal(new Vector2(1, 2), DebugUtils.StringToVector2("(1,2,3)"));
	}

	[Fact]
	public void ExampleUpdaterCallsEveryPeriodDroppingOvershoot() {
		Play.Start(null);
		// 2 s at a 0.25 s period could fit 8 calls; 7 is asserted.
		Assert.Equal(7, Library.Updates(0.25f, 2));
	}

	[Fact]
	public void UpdaterPeriodChangeShiftsTheWaitAndZeroRunsEveryFrame() {
		Play.Start(null);
		int n = 0;
		Updater u = Updater.CreateUpdater(() => n++, "", 1);
		Play.Wait(0.5f);
		// The 0.5 s already waited counts toward the new 2 s period: no call by 1.9 s, one by 2.1
		// s.
		u.Period = 2;
		Play.Wait(1.4f);
		Assert.Equal(0, n);
		Play.Wait(0.2f);
		Assert.Equal(1, n);
		u.Period = 0;
		// A zero period calls on every frame, ten more times within 0.2 s.
		Play.Wait(0.2f);
		Assert.Equal(11, n);
	}

	[Fact]
	public void TheAdsControllerStartsTheSdkThroughTheFactorysClient() {
		Play.Start(null);
		Assert.False(MobileAdsClient.Initialized);
		AdsController.Instance();
		Assert.True(MobileAdsClient.Initialized);
		// AdsController.Instance starts the SDK with an app id of AdMob's "ca-app-pub-" form.
		Assert.StartsWith("ca-app-pub-", MobileAdsClient.AppId);
	}

	[Fact]
	public void SplashLogoTracksEnablingAndMixesItsColors() {
		string log = Play.Log(() => {
			Play.Start(null);
			Play.Frame();
			ColorMixer mixer = Play.Get<ColorMixer>("Logo");
			Assert.Equal(new Color(0.5f, 0.9f, 0.8f), mixer.result);
			mixer.gameObject.SetActive(false);
		});
		// The logo logs an Enabled warning before the Disabled one caused by SetActive(false).
		Assert.Matches("Warning: Enabled[\\s\\S]*Warning: Disabled", log);
	}
}
