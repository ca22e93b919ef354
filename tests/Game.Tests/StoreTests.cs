/*
 * Drives the home scene's coin store, booster choice, booster purchase and gold rewards through
 * clicks on named objects. The OpenIAB and Facebook test hooks supply prices, currency and whether
 * a purchase is paid, and Payments reads the analytics records that result. Gold and booster
 * counts are checked both in DataBase.instance and, after PersistentStorage.Load, in the saved
 * data. Dispose sets the store's user currency back to USD before the base cleanup, so a test that
 * switches currency does not affect later ones.
 */
using System.Linq;
using Assets.Scripts.Base.Services.UI.ViewModel;
using Assets.Scripts.Game.UI;
using Assets.Scripts.Game.UI.Views.Store;
using Assets.Scripts.Game.UI.Views.Store.Boosters;
using DevToDev;
using Example;
using Facebook.Unity;
using OnePF;
using RaceForNuts;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>The coin store with its billing, the boosters' choice and purchase, and the gold rewards and refills, on the home scene.</summary>
    public class StoreTests : EngineTest
    {
        /// <summary>
        /// Unlike the quest tests, this registers only the home scene. The test that starts a level
        /// registers the other scenes itself.
        /// </summary>
        private static void StartHome()
        {
            HomeScene.Register();
            SceneManager.LoadScene(HomeScene.Name);
            Frames(1);
        }

        private static BindingProperty<int> Gold
        {
            get { return DataBase.instance.ResourcesData.Gold; }
        }

        private static string[] Payments()
        {
            // Keeps only payment and currency accrual records, as strings and in the order they
            // were recorded, so tests can compare exact lines.
            return Analytics.Recorded.Where(r => r.Method == "RealPayment" || r.Method == "CurrencyAccrual")
                .Select(r => r.ToString()).ToArray();
        }

        public override void Dispose()
        {
            StoreService.UserCurrency = "USD";
            base.Dispose();
        }

        [Fact]
        public void TheStoreShowsTheInventoryPricesOnTheChosenTabAndRubleUsersBuyTheRublePacks()
        {
            // Both packs have a ruble price, and the "_rus" pack is the cheaper one. The Facebook
            // login reports RUB as the user's currency.
            OpenIAB.TestCurrencyCode = "RUB";
            OpenIAB.TestCurrencySign = "₽";
            OpenIAB.TestPrices["gold_nano_pack"] = 75m;
            OpenIAB.TestPrices["gold_nano_pack_rus"] = 59m;
            FB.Init();
            FB.Host.UserId = "100";
            FB.Host.Currency = "RUB";
            FB.LogInWithReadPermissions();
            HomeScene.Register();
            SceneManager.LoadScene(HomeScene.StartMenu);
            Seconds(3.1f); // the user's currency is asked for 3 s after the start, on the start menu
            StartHome();

            Click("Boosters Shop");
            Assert.Same(BoostersStore.Instance, Assert.Single(UnityEngine.Object.FindObjectsOfType<BoostersStore>())); // the game's one booster store, the tab
            // With no gold boosters owned, the pack shows "+" and the OutOfStock mark.
            Assert.Equal("+", Text("Store/Booster Packs/Gold Pack/Count"));
            Assert.Equal("OutOfStock", Find("Store/Booster Packs/Gold Pack/Mark").GetComponent<Image>().sprite.name);
            // Only the chosen tab's packs exist, and switching to the coins tab removes the
            // booster packs.
            Assert.Null(GameObject.Find("Store/Coin Packs"));
            Click("Store/Coins Tab");
            Assert.Null(GameObject.Find("Store/Booster Packs"));
            // The gold_nano_pack entry shows the "_rus" price of 59 in rubles.
            Assert.Equal("₽59.00", Text("Store/Coin Packs/gold_nano_pack/Price"));

            // Purchases stay unpaid unless this mark is set, so the next click pays.
            OpenIAB.TestMarkNextPurchasePaid();
            Click("Store/Coin Packs/gold_nano_pack");
            Assert.Equal(1000, Gold.Value);
            // The payment is recorded under the "_rus" product, while the clicked entry is
            // gold_nano_pack.
            Assert.Contains("RealPayment \"gold_nano_pack_rus\" paymentId=TEST.0001 price=59 currency=RUB", Payments());
            Click("Store Close");
            Assert.Null(GameObject.Find("Store"));
        }

        [Fact]
        public void AnUnpaidPurchaseGrantsNothingAndAPaidOneGrantsThePackWithAnalyticsAndTheCoinAnimation()
        {
            OpenIAB.TestPrices["gold_micro_pack"] = 4.99m;
            StartHome();
            var dialogs = UIController.Instance.DialogsLayer.transform;
            Click("Coins Button");
            Assert.Equal("$4.99", Text("Store/Coin Packs/gold_micro_pack/Price"));

            // Without the paid mark, the click grants no gold and records nothing.
            Click("Store/Coin Packs/gold_micro_pack");
            Assert.Equal(0, Gold.Value);
            Assert.Empty(Payments());

            OpenIAB.TestMarkNextPurchasePaid();
            // The pointer position is where the flying coins start.
            Input.SetMousePosition(new Vector2(640, 300));
            Click("Store/Coin Packs/gold_micro_pack");
            Assert.Equal(5500, Gold.Value);
            // The currency accrual is recorded before the real payment.
            Assert.Equal(new[]
            {
                "CurrencyAccrual \"Coins\" amount=5500 accrualType=Purchased",
                "RealPayment \"gold_micro_pack\" paymentId=TEST.0001 price=4.99 currency=USD"
            }, Payments());
            Frames(5);
            var coins = dialogs.Cast<Transform>().Where(t => t != null && t.name.StartsWith("Coin Icon")).ToArray();
            Assert.Equal(6, coins.Length); // bulks of 1000 fly in from the pointer to the coin icon, wobbling a little
            // Every coin stays within 30 units of the rectangle from the origin to the pointer at
            // (640, 300).
            Assert.All(coins, c => Assert.True(c.position.x > -30 && c.position.x < 670 && c.position.y > -30 && c.position.y < 330, c.position.ToString()));
            Seconds(1.5f);
            Assert.Equal(0, dialogs.Cast<Transform>().Count(t => t != null && t.name.StartsWith("Coin Icon")));
            // The coin counter shows 5500 with a space between the thousands and the hundreds.
            Assert.Equal("5 500", Text("Coins Button/Coins"));
            // Loading the save again confirms that the gold was written to storage, not just held
            // in memory.
            PersistentStorage.Load();
            Assert.Equal(5500, PersistentStorage.data.Resources.Gold.Value);
        }

        [Fact]
        public void BoostersAreSelectedAndUnselectedAndShowTheirCountOrPlusAtZero()
        {
            StartHome();
            // Two gold boosters are set straight in the save data, while armor boosters stay at
            // zero.
            PersistentStorage.data.SetBoostersCount(BoosterType.GOLD_ENABLE, 2);
            Click("Main Menu/Footer/Play");
            Assert.Equal("2", Text("Boosters/Gold Booster/Count"));
            Assert.Equal("+", Text("Boosters/Armor Booster/Count"));
            Assert.Equal("InStock", GameObject.Find("Boosters/Gold Booster/Mark").GetComponent<Image>().sprite.name);
            Assert.Equal("OutOfStock", GameObject.Find("Boosters/Armor Booster/Mark").GetComponent<Image>().sprite.name);

            // A second click on the same booster unselects it and removes its Selected child.
            Click("Boosters/Gold Booster");
            Assert.True(BoostersManager.Instance.IsSelected(BoosterType.GOLD_ENABLE));
            Assert.NotNull(GameObject.Find("Boosters/Gold Booster/Selected"));
            Click("Boosters/Gold Booster");
            Assert.False(BoostersManager.Instance.IsSelected(BoosterType.GOLD_ENABLE));
            Assert.Null(GameObject.Find("Boosters/Gold Booster/Selected"));
        }

        [Fact]
        public void ABoosterBoughtInTheBoosterStoreOfTheChoiceTakesThePriceRaisesTheSavedCountAndClosesItsPurchase()
        {
            StartHome();
            // A trap costs 300, so 1000 gold leaves 700 after one purchase.
            Gold.Value = 1000;
            Click("Main Menu/Footer/Play");
            Click("Buy Boosters"); // the store's boosters tab, in place of the choice
            Assert.Null(GameObject.Find("Boosters"));
            Click("Store/Booster Packs/Trap Pack"); // none left: "+" opens its purchase
            Assert.Equal(("Trap", "300"), (Text("Booster Purchase/Booster Name"), Text("Booster Purchase/Booster Price")));

            Click("Booster Purchase/Buy Booster");
            Assert.Equal(700, Gold.Value);
            Assert.Equal("700", Text("Coins Button/Coins"));
            PersistentStorage.Load();
            Assert.Equal(1, PersistentStorage.data.GetBoostersCount(BoosterType.TRAP_DISABLE));
            Assert.Null(GameObject.Find("Booster Purchase"));
            Assert.Equal("1", Text("Store/Booster Packs/Trap Pack/Count"));
        }

        [Fact]
        public void WithoutEnoughGoldForABoosterTheCoinStoreOpens()
        {
            StartHome();
            // 299 gold is too little, so the purchase takes no gold and adds no booster. It opens
            // the coin tab while the purchase dialog stays open.
            Gold.Value = 299;
            Click("Main Menu/Footer/Play");
            Click("Boosters/Armor Booster");
            Click("Booster Purchase/Buy Booster");
            Assert.Equal(299, Gold.Value);
            Assert.Equal(0, PersistentStorage.data.GetBoostersCount(BoosterType.ARMOR_ENABLE));
            Assert.NotNull(GameObject.Find("Store/Coin Packs"));
            Assert.Null(GameObject.Find("Store/Booster Packs"));
            Assert.NotNull(GameObject.Find("Booster Purchase"));
        }

        [Fact]
        public void TheBoosterChoiceOpenedTwiceStartsTheLevelForOneLife()
        {
            // Registers all scenes, so clicking Play Level can load the level.
            Scenes.Register();
            StartHome();
            var lives = DataBase.instance.ResourcesData.Health.Value.Data.Count;
            Click("Main Menu/Footer/Play");
            Click("Boosters Close");
            Click("Main Menu/Footer/Play");
            Click("Boosters/Play Level");
            // Opening the choice twice still spends exactly one life.
            Assert.Equal(lives - 1, DataBase.instance.ResourcesData.Health.Value.Data.Count);
        }

        [Fact]
        public void TheFacebookLinkRewardIsGivenOncePerAccount()
        {
            StartHome();
            // Before a Facebook id is stored, there is no reward to give.
            Assert.False(FacebookRewardDialog.HasReward);
            PersistentStorage.data.FaceBookId = "100";
            GlobalEventBus.Send(new FBLinkEvent()); // the main menu offers the reward
            Click("Facebook Reward/Take Reward");
            Assert.Equal(Config.FacebookLinkReward, Gold.Value);
            Assert.Null(GameObject.Find("Facebook Reward"));
            Assert.False(FacebookRewardDialog.HasReward);
            // Showing the dialog again after the reward was taken pays nothing more.
            Dialogs.Show<FacebookRewardDialog>();
            Click("Facebook Reward/Take Reward");
            Assert.Equal(Config.FacebookLinkReward, Gold.Value);

            // A different id makes the reward available again, which is why it counts per account.
            PersistentStorage.data.FaceBookId = "200";
            Assert.True(FacebookRewardDialog.HasReward);
        }

        [Fact]
        public void AnEnergyRefillCostsItsPriceInGoldAndIsOnlySoldWhenEnergyIsMissing()
        {
            StartHome();
            var health = DataBase.instance.ResourcesData.Health;
            // With the price plus 100 in gold, one refill leaves exactly 100.
            Gold.Value = Health.HealthPrice + 100;
            health.Value = health.Value.Full();
            Click("Energy Button");
            Click("Energy Dialog/Refill Energy"); // full: nothing to refill
            Assert.Equal(Health.HealthPrice + 100, Gold.Value);

            // Two lives are spent, so the refill has something to restore, back up to
            // Config.HealthCount.
            health.Value = health.Value.SpendOne().SpendOne();
            Click("Energy Dialog/Refill Energy");
            Assert.Equal(100, Gold.Value);
            Assert.Equal(Config.HealthCount, health.Value.Data.Count);
            Assert.Equal("5", Text("Energy Dialog/Energy Count"));
            // A new DataBase shows 100 gold, so the spend was saved.
            Assert.Equal(100, new DataBase().ResourcesData.Gold.Value); // kept

            health = DataBase.instance.ResourcesData.Health;
            // Health is fetched again before a third life is spent. With 100 gold left, the refill
            // takes nothing and energy stays one short.
            health.Value = health.Value.SpendOne();
            Click("Energy Dialog/Refill Energy");
            Assert.Equal(100, DataBase.instance.ResourcesData.Gold.Value);
            Assert.Equal(Config.HealthCount - 1, health.Value.Data.Count);
        }
    }
}
