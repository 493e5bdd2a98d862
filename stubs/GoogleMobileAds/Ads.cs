// Stand-in for the mobile ad SDK's GoogleMobileAds.Api classes that the game names: no ad network
// is reached; the banner works through the project's IBannerClient and a local client.
using System;
using GoogleMobileAds.Common;

namespace GoogleMobileAds.Api
{
	public class AdSize
	{
		public int Width { get; private set; }
		public int Height { get; private set; }
		public AdSize(int width, int height) { Width = width; Height = height; }
		public static readonly AdSize Banner = new AdSize(320, 50);
	}

	public class AdRequest
	{
		AdRequest() { }

		public class Builder
		{
			public AdRequest Build() { return new AdRequest(); }
		}
	}

	public class AdFailedToLoadEventArgs : EventArgs
	{
		public string Message { get; set; }
	}

	public class CustomNativeEventArgs : EventArgs { }

	public class Reward : EventArgs
	{
		public string Type { get; set; }
		public double Amount { get; set; }
	}

	public class BannerView
	{
		readonly IBannerClient client;

		public BannerView(string adUnitId, AdSize adSize, int x, int y)
		{
			// Each banner gets a LocalBannerClient, so no request leaves the program, and LoadAd
			// raises OnAdLoaded at once instead of after a network reply.
			client = new LocalBannerClient();
			client.CreateBannerView(adUnitId, adSize, x, y);
		}
		public BannerView(string adUnitId, AdSize adSize, AdPosition position)
		{
			client = new LocalBannerClient();
			client.CreateBannerView(adUnitId, adSize, position);
		}
		public IBannerClient Client { get { return client; } }
		public void LoadAd(AdRequest request) { client.LoadAd(request); }
		public void Show() { client.ShowBannerView(); }
		public void Hide() { client.HideBannerView(); }
		public void Destroy() { client.DestroyBannerView(); }
	}

	/// <summary>A rewarded video that loads at once; Show rewards the watcher.</summary>
	public class RewardBasedVideoAd
	{
		static RewardBasedVideoAd instance;
		bool loaded;

		public static RewardBasedVideoAd Instance { get { return instance ?? (instance = new RewardBasedVideoAd()); } }

		public event EventHandler<Reward> OnAdRewarded;

		/// <summary>
		/// This loads at once, and Show rewards synchronously with a fixed 1 coins. The real SDK
		/// loads asynchronously and takes the reward from the ad unit.
		/// </summary>
		public void LoadAd(AdRequest request, string adUnitId) { loaded = true; }
		public bool IsLoaded() { return loaded; }
		public void Show()
		{
			if (!loaded) return;
			loaded = false;
			OnAdRewarded?.Invoke(this, new Reward { Type = "coins", Amount = 1 });
		}
	}
}

namespace GoogleMobileAds.Common
{
	/// <summary>The ad service's banner, kept here as its state: loaded, shown, hidden, destroyed.</summary>
	public class LocalBannerClient : IBannerClient
	{
		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<GoogleMobileAds.Api.AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<EventArgs> OnAdOpening;
		public event EventHandler<EventArgs> OnAdClosed;
		public event EventHandler<EventArgs> OnAdLeavingApplication;

		public bool Loaded { get; private set; }
		public bool Shown { get; private set; }
		public bool Destroyed { get; private set; }

		public void CreateBannerView(string adUnitId, GoogleMobileAds.Api.AdSize adSize, GoogleMobileAds.Api.AdPosition position) { Shown = true; }
		public void CreateBannerView(string adUnitId, GoogleMobileAds.Api.AdSize adSize, int x, int y) { Shown = true; }
		public void LoadAd(GoogleMobileAds.Api.AdRequest request)
		{
			if (Destroyed) return;
			Loaded = true;
			OnAdLoaded?.Invoke(this, EventArgs.Empty);
		}
		public void ShowBannerView() { if (!Destroyed) Shown = true; }
		public void HideBannerView() { Shown = false; }
		public void DestroyBannerView() { Destroyed = true; Shown = false; Loaded = false; }
	}
}
