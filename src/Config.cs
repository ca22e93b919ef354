/*
 * Game-wide settings read by other code: versions, server endpoints, notification and ad timings,
 * purchase amounts, rewards and social request payloads. Static fields can be reassigned at
 * runtime, while const values are compiled into the code that uses them.
 */
using System;
using System.Collections.Generic;

public static class Config
{
	public const int Version = 188;

	public const string VersionName = "1.58";

	public const int LastLevel = 47;

	public const int AssetVersion = 154;

	public static string AssetBundlesUrl = "http://cdn.game.example/Bundles";

	public static string ServerApiUrl = "http://cdn.game.example/api/";

	public static string PersistentStorageFileName = "persistentdata.json";

	public static string GameAPIPublicKey = "YOUR_GAME_API_KEY";

	/// <summary>
	/// The three-argument TimeSpan is hours, minutes and seconds, so this is 20 hours and the
	/// timeout below is 23 hours.
	/// </summary>
	public static TimeSpan RepeatingNotificationDelay = new TimeSpan(20, 0, 0);

	public static TimeSpan RepeatingNotificationTimeout = new TimeSpan(23, 0, 0);

	public static string GooglePlayKey = "YOUR_GOOGLE_PLAY_LICENSE_KEY";

	/// <summary>
	/// Maps each purchasable product id to the coins it grants; each "_rus" id grants the same
	/// amount as its base id.
	/// </summary>
	public static Dictionary<string, int> CoinsPurchases = new Dictionary<string, int>
	{
		{ "gold_nano_pack", 1000 },
		{ "gold_micro_pack", 5500 },
		{ "gold_mini_pack", 12000 },
		{ "gold_standart_pack", 25000 },
		{ "gold_big_pack", 53000 },
		{ "gold_extra_pack", 150000 },
		{ "gold_nano_pack_rus", 1000 },
		{ "gold_micro_pack_rus", 5500 },
		{ "gold_mini_pack_rus", 12000 },
		{ "gold_standart_pack_rus", 25000 },
		{ "gold_big_pack_rus", 53000 },
		{ "gold_extra_pack_rus", 150000 }
	};

	/// <summary>
	/// Keyed by currency code, then by base product id, giving the product id to use for that
	/// currency; only "RUB" has an entry.
	/// </summary>
	public static Dictionary<string, Dictionary<string, string>> CoinsPurchasesMap = new Dictionary<string, Dictionary<string, string>>
	{
		{
			"RUB",
			new Dictionary<string, string>
			{
				{ "gold_nano_pack", "gold_nano_pack_rus" },
				{ "gold_micro_pack", "gold_micro_pack_rus" },
				{ "gold_mini_pack", "gold_mini_pack_rus" },
				{ "gold_standart_pack", "gold_standart_pack_rus" },
				{ "gold_big_pack", "gold_big_pack_rus" },
				{ "gold_extra_pack", "gold_extra_pack_rus" }
			}
		}
	};

	public static int HealthCount = 5;

	public static int HealthBuyPrice = 700;

	public static int FacebookLinkReward = 1000;

	public const float GameTimeScale = 0.9f;

	public const int GameTimePrice = 150;

	public const float QueuedJumpDelay = 0.3f;

	public const string RewardAdsId = "rewardedVideo";

	public const int RewardAdsAmount = 150;

	public const bool AdsEnabled = true;

	public static TimeSpan AdsTimeout = new TimeSpan(1, 0, 0);

	public const int RemoveGarbageReward = 20;

	public const int CompleteInTimeReward = 100;

	public const int CompleteReward = 10;

	public const int CoinsPerCollected = 10;

	public static List<string> FacebookPermissions = new List<string> { "user_friends" };

	public const int LifeSendDelay = 43200;

	public const int LifeRequestDelay = 43200;

	public const string AskLifeRequestData = "AskLife";

	public const string SendLifeRequestData = "SendLife";
}
