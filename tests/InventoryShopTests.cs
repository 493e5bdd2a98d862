/*
 * Tests the inventory and shop panels of the Game scene by tapping fixed screen points and panel
 * buttons, after moving those buttons apart. Items reach the pack through Give, which builds a
 * bare item and adds it as a purchase would, or through buying from the blacksmith and healer that
 * OpenShop opens. Results are read from panel texts, gold, potions, the pack without its empty
 * slots, and the equipped aspects. Logged captures the engine's log lines, both to check that a
 * tap raised no exception and to read the Java call made by the Android ad client.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using GoogleMobileAds.Api;
using UnityEngine;
using Xunit;

public class InventoryShopTests : Play
{
	// A new game at the camp; the scene's buttons without a layout are placed apart for the taps.
	static void NewGame(string classe)
	{
		GlobalVars.Classe = classe;
		Start("Game");
		// After five frames, the inventory button is moved to (3, -2.5), the point where later
		// taps open the inventory.
		Run("frames 5", "move GameUI/Buttons/InventoryBtn 3 -2.5");
	}

	static void Tap(float x, float y)
	{
		// The invariant culture keeps decimal points as dots in the command.
		Run(string.Format(CultureInfo.InvariantCulture, "click {0} {1}", x, y), "frames 10");
	}

	static void Tap(string path)
	{
		Vector3 p = Obj(path).transform.position;
		Tap(p.x, p.y);
	}

	static string Text(string path) { return Obj(path).GetComponent<TextMesh>().text; }

	// The lines that the engine logs while it runs.
	static List<string> Logged(System.Action run)
	{
		var lines = new List<string>();
		// The previous logger is restored in finally, even if run throws, so later tests log as
		// before.
		System.Action<string> log = Host.Log;
		Host.Log = lines.Add;
		try { run(); }
		finally { Host.Log = log; }
		return lines;
	}

	static int Gold { get { return GlobalVars.Sprite.GetGold(); } }

	/// <summary>
	/// Empty package slots are null; leaving them out lets Count, Single and Empty see only real
	/// items.
	/// </summary>
	static List<Dropped> Pack { get { return GlobalVars.Inventory.GetPackage().Where(d => d != null).ToList(); } }

	// Puts an item in the pack as Shop.Buy does.
	static T Give<T>(string type, int aspect) where T : Dropped
	{
		// A bare GameObject gets the item component; Init stores the type and the aspect that
		// decides how the item looks once worn.
		T item = new GameObject().AddComponent<T>();
		item.Init(1, 1, aspect, type);
		GlobalVars.Inventory.Add(item);
		return item;
	}

	static void OpenShop(string seller)
	{
		Tap("Board/" + seller + "(Clone)");
		// Sixty frames after the tap on the seller, the shop must be open; its buttons are then
		// moved to the four corners that the taps use.
		Run("frames 60");
		Assert.True(GlobalVars.Shop.IsOpen());
		Run("move Shop/Close 3 2.5", "move Shop/SellAll 3 -2.5", "move Shop/VideoTxt -3 2.5", "move Shop/TutoShop -3 -2.5");
	}

	// The articles on show in the shop's grid (left of the pack).
	static List<Dropped> Articles()
	{
		// Shop articles lie left of x = 0.5, while the pack sits to the right.
		return Obj("Shop").GetComponentsInChildren<Dropped>().Where(d => d.transform.position.x < 0.5f).ToList();
	}

	[Fact]
	public void WarriorComparesEquipsThrowsAwayAndLooksThePart()
	{
		NewGame("Warrior");
		Helmet helmet = Give<Helmet>("Helmet", 2);
		Arme sword = Give<Arme>("Sword", 3);
		Tap(3, -2.5f);
		Assert.True(GlobalVars.Inventory.IsOpen());
		Run("move Inventory/Close 3 2.5", "frames 1");
		Assert.Equal("0", Text("Inventory/Character/Texts/DefenseTxt"));

		// (1.13, 1.386) is the first pack slot and (1.616, 1.386) the second; tapping one shows
		// its info, and the tap at (-0.53, 1.36) equips the helmet, raising defense above 0.
		Tap(1.13f, 1.386f);
		Assert.Equal(helmet.GetTitre(), Text("Inventory/ObjectInfo/TitreTxt"));
		Tap(-0.53f, 1.36f);
		Assert.True(int.Parse(Text("Inventory/Character/Texts/DefenseTxt")) > 0);

		Tap(1.616f, 1.386f);
		Assert.Equal(sword.GetTitre(), Text("Inventory/ObjectInfo/TitreTxt"));
		Assert.Equal("Basic Sword", Text("Inventory/EquippedInfo/TitreTxt"));
		Assert.True(Obj("Inventory/EquippedInfo").transform.position.x < Obj("Inventory/ObjectInfo").transform.position.x);
		// The tap at (0.1, -0.18) leaves the sword in the pack; the one at (-1.14, -0.18) equips
		// it and sends the Basic Sword back to the pack.
		Tap(0.1f, -0.18f);
		Assert.Equal("Sword", GlobalVars.Inventory.GetPackage()[1].Type);
		Tap(1.616f, 1.386f);
		Tap(-1.14f, -0.18f);
		Assert.Equal(3, GlobalVars.Inventory.GetAspect("Right"));
		Assert.Equal("Basic Sword", Pack.Single().GetTitre());

		Tap(1.616f, 1.386f);
		Tap("Inventory/ObjectInfo/Trash");
		Assert.Empty(Pack);

		Tap(3, 2.5f);
		Assert.False(GlobalVars.Inventory.IsOpen());
		// Each look is named with the aspect plus one: helmet aspect 2 gives "Head3", and sword
		// aspect 3 gives "Right4".
		Assert.Equal("Head3", Obj("Warrior(Clone)/Head").GetComponent<Animator>().runtimeAnimatorController.name);
		Assert.Equal("Right4", Obj("Warrior(Clone)/Right").GetComponent<Animator>().runtimeAnimatorController.name);
	}

	[Fact]
	public void AHiddenTrashIconIsNoButton()
	{
		NewGame("Warrior");
		Give<Helmet>("Helmet", 2);
		Tap(3, -2.5f);
		Run("move Inventory/Close 3 2.5");
		Tap(1.13f, 1.386f);
		Tap(-1.14f, -0.18f);
		Assert.Equal("Basic Sword", Text("Inventory/ObjectInfo/TitreTxt"));
		Assert.False(Obj("Inventory/ObjectInfo/Trash").activeSelf);
		// The Trash object is inactive, so a tap on its place must raise no exception, and the
		// pack keeps its one item.
		Assert.DoesNotContain(Logged(() => Tap("Inventory/ObjectInfo/Trash")), l => l.StartsWith("[exception]"));
		Assert.Single(Pack);
	}

	[Fact]
	public void OnlyTheWarriorTakesShieldsAndEachClassItsWeapon()
	{
		NewGame("Wizard");
		Give<Shield>("Shield", 2);
		Give<Arme>("Sword", 2);
		Tap(3, -2.5f);
		Run("move Inventory/Close 3 2.5");
		// For a wizard, neither the shield nor the sword leaves the pack: the left hand stays at
		// aspect 0 and the weapon stays a staff.
		Tap(1.13f, 1.386f);
		Tap(0.1f, -0.18f);
		Tap(1.616f, 1.386f);
		Tap(-1.14f, -0.18f);
		Assert.Equal(2, Pack.Count);
		Assert.Equal(0, GlobalVars.Inventory.GetAspect("Left"));
		Assert.Equal("Staff", GlobalVars.Inventory.GetArmeType());
	}

	[Fact]
	public void BlacksmithAndHealerSellBuyAndTakeBack()
	{
		NewGame("Warrior");
		GlobalVars.Sprite.AddGold(20000);
		OpenShop("Blacksmith");
		List<Dropped> articles = Articles();
		Assert.True(articles.Count >= 14);
		Assert.All(articles, a => Assert.Contains(a.Type, new[] { "Armor", "Boots", "Helmet", "Sword", "Shield", "Axe" }));

		Dropped[] cheap = articles.OrderBy(a => a.GetPrice()).Take(3).ToArray();
		Tap(cheap[0].transform.position.x, cheap[0].transform.position.y);
		Assert.Equal(cheap[0].GetTitre(), Text("Shop/ArticleInfo/TitreTxt"));
		Tap("Shop/ArticleInfo/Buy");
		// Buying costs ten times GetPrice and selling returns it once, so for a price of 5 the
		// gold goes from 20000 to 19950, then to 19955.
		Assert.Equal(20000 - 10 * cheap[0].GetPrice(), Gold);
		Assert.Equal(cheap[0].GetTitre(), Pack.Single().GetTitre());

		Tap(1.156f, 1.386f);
		Tap("Shop/ArticleInfo/Sell");
		Assert.Empty(Pack);
		Assert.Equal(20000 - 9 * cheap[0].GetPrice(), Gold);

		foreach (Dropped a in cheap.Skip(1))
		{
			Tap(a.transform.position.x, a.transform.position.y);
			Tap("Shop/ArticleInfo/Buy");
		}
		Assert.Equal(2, Pack.Count);
		int gold = Gold;
		// SellAll at (3, -2.5) sells the whole pack, paying each item's price once.
		Tap(3, -2.5f);
		Assert.Empty(Pack);
		Assert.Equal(gold + cheap[1].GetPrice() + cheap[2].GetPrice(), Gold);
		Tap(3, 2.5f);
		Assert.False(GlobalVars.Shop.IsOpen());

		int potions = GlobalVars.Sprite.GetPotionLife();
		OpenShop("Healer");
		Dropped potion = Articles().First(a => a.Type == "PotionLife");
		Tap(potion.transform.position.x, potion.transform.position.y);
		Tap("Shop/ArticleInfo/Buy");
		Assert.Equal(potions + 1, GlobalVars.Sprite.GetPotionLife());
	}

	[Fact]
	public void NoPurchaseWithoutGoldOrRoom()
	{
		NewGame("Warrior");
		OpenShop("Blacksmith");
		Dropped article = Articles().OrderBy(a => a.GetPrice()).First();
		Tap(article.transform.position.x, article.transform.position.y);
		// With no gold the article shows the Expensive button, and nothing is bought.
		Tap("Shop/ArticleInfo/Expensive");
		Assert.Equal(0, Gold);
		Assert.Empty(Pack);
		Tap(3, 2.5f);

		// After 28 helmets, the Buy button lies off screen beyond x = 5, and the gold stays at
		// 20000.
		for (int i = 0; i < 28; i++) Give<Helmet>("Helmet", 1);
		GlobalVars.Sprite.AddGold(20000);
		OpenShop("Blacksmith");
		article = Articles().OrderBy(a => a.GetPrice()).First();
		Tap(article.transform.position.x, article.transform.position.y);
		Assert.True(Obj("Shop/ArticleInfo/Buy").transform.position.x > 5);
		Assert.Equal(20000, Gold);
	}

	[Fact]
	public void TheVideoPaysFiveThousandOnceWhenAsked()
	{
		// The ad service's instance outlives scenes; each test starts with a new one.
		typeof(RewardBasedVideoAd).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		NewGame("Wizard");
		Run("frames 30");
		// A second visit: the shop of the first, gone with its scene, pays no more.
		NewGame("Wizard");
		Run("frames 30");
		// Gold starts at 0, so any later gold comes from the video.
		Assert.Equal(0, Gold);
		OpenShop("Healer");
		// VideoTxt at (-3, 2.5) pays 5000 and hides itself, so a second tap adds nothing.
		Tap(-3, 2.5f);
		Assert.Equal(5000, Gold);
		Assert.False(Obj("Shop/VideoTxt").activeSelf);
		Tap(-3, 2.5f);
		Assert.Equal(5000, Gold);
	}

	[Fact]
	public void AndroidAdStartHandsTheAppIdToMobileAds()
	{
		// Initialize on the Android client shows up as a logged Java call to MobileAds.initialize
		// with the current activity and the app id.
		List<string> lines = Logged(() => GoogleMobileAds.Android.MobileAdsClient.Instance.Initialize("app-7"));
		Assert.Contains("[java] com.google.android.gms.ads.MobileAds.initialize(com.unity3d.player.UnityPlayer.currentActivity, app-7)", lines);
	}
}
