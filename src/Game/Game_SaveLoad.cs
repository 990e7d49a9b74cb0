/*
 * Stores the game's saved state in PlayerPrefs, one key per property, with a default returned when
 * the key is missing. Bools are stored as 1 or 0. A candle's unlock is kept as the presence of a
 * "candle_" + id key. Writing sStayLevelIndexEndless also raises sClearLevelEndless, so a value
 * written through it never leaves the clear level lower.
 */
using UnityEngine;

namespace Game
{
	public static class Game_SaveLoad
	{
		const string _candlePrefix	= "candle_";

		public static int sStayLevelIndexEndless
		{
			get
			{
				return PlayerPrefs.GetInt("sStayLevelIndexEndless", 0);
			}
			set
			{
				PlayerPrefs.SetInt("sStayLevelIndexEndless", value);
				// If stay is set to 5 while clear is 3, clear becomes 5; setting stay to 2
				// afterwards leaves clear at 5.
				if(value > sClearLevelEndless)
				{
					sClearLevelEndless = value;
				}
			}
		}

		public static int sClearLevelEndless
		{
			get
			{
				return PlayerPrefs.GetInt("sClearLevelEndless", 0);
			}
			set
			{
				PlayerPrefs.SetInt("sClearLevelEndless", value);
			}
		}

		public static int sClearLevel
		{
			get
			{
				return PlayerPrefs.GetInt("sClearLevel", 0);
			}
			set
			{
				PlayerPrefs.SetInt("sClearLevel", value);
			}
		}

		public static int sGold
		{
			get
			{
				return PlayerPrefs.GetInt("sGold", 0);
			}
			set
			{
				PlayerPrefs.SetInt("sGold", value);
			}
		}

		public static string sGiftTime
		{
			get
			{
				// Returns null when no gift time has been saved.
				return PlayerPrefs.GetString("sGiftTime", null);
			}
			set
			{
				PlayerPrefs.SetString("sGiftTime", value);
			}
		}

		public static int sHighScore
		{
			get
			{
				return PlayerPrefs.GetInt("sHighScore", 0);
			}
			set
			{
				PlayerPrefs.SetInt("sHighScore", value);
			}
		}

		public static int sHighLevel
		{
			get
			{
				return PlayerPrefs.GetInt("sHighLevel", 0);
			}
			set
			{
				PlayerPrefs.SetInt("sHighLevel", value);
			}
		}

		public static bool sEvaluate
		{
			get
			{
				// The stored key is "sEvaluste"; changing the string would drop values already
				// saved. The default is true.
				return PlayerPrefs.GetInt("sEvaluste", 1) == 1;
			}
			set
			{
				PlayerPrefs.SetInt("sEvaluste", value ? 1 : 0);
			}
		}

		public static int sEnterGame
		{
			get
			{
				return PlayerPrefs.GetInt("sEnterGame", 0);
			}
			set
			{
				PlayerPrefs.SetInt("sEnterGame", value);
			}
		}

		public static int sAdStore
		{
			get
			{
				// Returns 3 when the key has never been written.
				return PlayerPrefs.GetInt("sAdStore", 3);
			}
			set
			{
				PlayerPrefs.SetInt("sAdStore", value);
			}
		}

		public static string sLastAdStoreTime
		{
			get
			{
				return PlayerPrefs.GetString("sLastAdStoreTime", "0");
			}
			set
			{
				PlayerPrefs.SetString("sLastAdStoreTime", value);
			}
		}

		public static bool sIsShowAd
		{
			get
			{
				return PlayerPrefs.GetInt("sIsShowAd", 1) == 1;
			}
			set
			{
				PlayerPrefs.SetInt("sIsShowAd", value ? 1 : 0);
			}
		}

		public static bool sShareReward
		{
			get
			{
				return PlayerPrefs.GetInt("sShareReward", 0) == 1;
			}
			set
			{
				PlayerPrefs.SetInt("sShareReward", value ? 1 : 0);
			}
		}

		public static bool hasCandle(string id)
		{
			// Only the key's existence counts; unlockCandle writes 1 and lockCandle deletes the
			// key.
			if (PlayerPrefs.HasKey(_candlePrefix + id)) 
			{
				return true;
			}
			return false;
		}

		public static void unlockCandle(string id)
		{
			PlayerPrefs.SetInt(_candlePrefix + id, 1);
		}

		public static void lockCandle(string id)
		{
			PlayerPrefs.DeleteKey(_candlePrefix + id);
		}

		public static string sSelectCandle
		{
			get
			{
				return PlayerPrefs.GetString("sSelectCandle", null);
			}
			set
			{
				PlayerPrefs.SetString("sSelectCandle", value);
			}
		}

		/// <summary>
		/// Music and sound are on until they are turned off.
		/// </summary>
		public static bool sGameBgm		{ get { return PlayerPrefs.GetInt("sGameBgm", 1) == 1; } set { PlayerPrefs.SetInt("sGameBgm", value ? 1 : 0); } }
		public static bool sGameSound	{ get { return PlayerPrefs.GetInt("sGameSound", 1) == 1; } set { PlayerPrefs.SetInt("sGameSound", value ? 1 : 0); } }

	}
}
