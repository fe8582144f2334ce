// Stand-in for the ad network (not the service): caching makes an ad ready at a location, showing
// uses it. The rewarded video's reward is a setting, as the network's dashboard sets it. Every
// event comes through the engine stand-in's queue, at the start of the next frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ChartboostSDK
{
	public class CBLocation
	{
		public static readonly CBLocation GameScreen = new CBLocation("Game Screen");
		public static readonly CBLocation MainMenu = new CBLocation("Main Menu");
		public static readonly CBLocation HomeScreen = new CBLocation("Home Screen");

		string name;

		CBLocation(string name)
		{
			this.name = name;
		}

		public override string ToString()
		{
			return name;
		}
	}

	public enum CBImpressionError
	{
		NoAdFound
	}

	public static class Chartboost
	{
		enum Kind
		{
			Interstitial,
			MoreApps,
			RewardedVideo
		}

		static HashSet<(Kind, CBLocation)> ready = new HashSet<(Kind, CBLocation)>();

		public static int rewardedVideoReward = 50;
		public static int interstitialsShown;

		public static event Action<CBLocation, int> didCompleteRewardedVideo;
		public static event Action<CBLocation, CBImpressionError> didFailToLoadRewardedVideo;
		public static event Action<CBLocation> didCacheRewardedVideo;
		public static event Action<CBLocation> didDismissInterstitial;
		public static event Action<CBLocation> didCloseInterstitial;
		public static event Action<CBLocation> didClickInterstitial;

		public static void cacheInterstitial(CBLocation location)
		{
			ready.Add((Kind.Interstitial, location));
		}

		public static void cacheMoreApps(CBLocation location)
		{
			ready.Add((Kind.MoreApps, location));
		}

		public static void cacheRewardedVideo(CBLocation location)
		{
			ready.Add((Kind.RewardedVideo, location));
			EngineHost.Post(() => didCacheRewardedVideo?.Invoke(location));
		}

		public static bool hasMoreApps(CBLocation location)
		{
			return ready.Contains((Kind.MoreApps, location));
		}

		public static void showInterstitial(CBLocation location)
		{
			if (!ready.Remove((Kind.Interstitial, location)))
				return;
			interstitialsShown++;
			Console.WriteLine("ad: interstitial at " + location);
			EngineHost.Post(() => didCloseInterstitial?.Invoke(location));
		}

		public static void showMoreApps(CBLocation location)
		{
			if (ready.Remove((Kind.MoreApps, location)))
				Console.WriteLine("ad: more apps at " + location);
		}

		public static void showRewardedVideo(CBLocation location)
		{
			int reward = rewardedVideoReward;
			if (ready.Remove((Kind.RewardedVideo, location)))
				EngineHost.Post(() => didCompleteRewardedVideo?.Invoke(location, reward));
			else
				EngineHost.Post(() => didFailToLoadRewardedVideo?.Invoke(location, CBImpressionError.NoAdFound));
		}

		/// <summary>
		/// Host and tests: no handlers, no ready ads, the default reward.
		/// </summary>
		public static void Reset()
		{
			ready.Clear();
			rewardedVideoReward = 50;
			interstitialsShown = 0;
			didCompleteRewardedVideo = null;
			didFailToLoadRewardedVideo = null;
			didCacheRewardedVideo = null;
			didDismissInterstitial = null;
			didCloseInterstitial = null;
			didClickInterstitial = null;
		}
	}
}
