/*
 * Holds scene names, PlayerPrefs keys and session state shared across screens. Helpers turn server
 * error codes into messages and total XP into a level and progress within it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using PlayFab.ClientModels;
using PlayFab.Json;

public class Data
{
    #region Constants
    public const string sceneLogin = "01.Login";
    public const string sceneCreation = "02.Creation";
    public const string sceneMain = "03.Main";
    public const string sceneGame = "04.Game";

    public const string loginPref = "LoginMethod";
    public const string musicPref = "PlayMusic";
    public const string searchPref = "SearchHistory";
    public const string newItemPref = "NewShopItems";
    public const string newLevelPref = "LevelUp";
    #endregion

    #region Variables
    public static GetPlayerCombinedInfoResultPayload loginResult;
	public static int playerNo = 0;
    public static Dictionary<string, string> fightList = new Dictionary<string, string>();
    public static Dictionary<string, object> customData = new Dictionary<string, object>();

    public static JsonObject battleData = new JsonObject();

	/// <summary>
	/// XP needed to reach each level: level n spans lvls[n-1] up to lvls[n], and the 40 entries
	/// make 40 the top level.
	/// </summary>
	private static readonly int[] lvls = new int[] { 0, 30, 60, 90, 130, 170, 210, 260, 310, 360, 420, 480, 540, 610, 680, 750, 830, 910, 990, 1080, 1170, 1260, 1360, 1460, 1560, 1670, 1780, 1890, 2010, 2130, 2250, 2380, 2510, 2640, 2780, 2920, 3060, 3210, 3360, 3510 };
    #endregion

    #region Functions
    /// <summary>
    /// Reads the code from the result's string form: null maps to 1000, text that does not parse
    /// leaves 0, and unknown codes return an empty string.
    /// </summary>
    static public string GetError(object result) {
        int code = -1;
        if (result == null) {
			code = 1000;
		} else
			int.TryParse(result.ToString(), out code);

        string error = string.Empty;
        switch (code) {
            case 1000: error = "Unexpected server error."; break;
            case 1002: error = "Wrong input."; break;

            case 1001:
            case 1010:
            case 1011: error = "Player does not exist."; break;

            case 1012: error = "You already challenged this player."; break;
            case 1013: error = "The other player did not watch your fight yet."; break;

            case 1014: error = "You reached the maximum of open fights (limit reached)."; break;
            case 1015: error = "The other player cannot accept new fights (limit reached)."; break;

            case 1020: error = "Could not find player matching your skills."; break;
            case 1021: error = "Cannot remove, match is already in progress."; break;
            case 1022: error = "Opponent level too low, level difference is too big."; break;

            case 1099: error = "You are banned for 24 hours, because you have tried to hack your item inventory."; break;

            case 1200: error = "Short break while the camera man gets ready...\n\nDid you know? All shop purchases remove ads!"; break;
            case 1201: error = "You did not watch the full video ad. Please try again."; break;
            case 1202: error = "Match could not be loaded. Please check your internet connection and try again."; break;
        }

        // Only recognised codes are logged as a LevelFail analytics event carrying the code.
        if (!string.IsNullOrEmpty(error))
            AnalyticsEvent.LevelFail(code);
        return error;
    }

	/// <summary>
	/// Returns the index of the first threshold above the XP. For example, 45 XP first falls below
	/// lvls[2] = 60, giving level 2; 0 XP gives level 1; 3510 XP or more gives 40; negative XP
	/// gives 0.
	/// </summary>
	public static int GetLevel(int totalXP) {
		for (int i = 0; i < lvls.Length; i++)
			if (totalXP < lvls[i])
				return i;

		if (totalXP >= lvls[lvls.Length - 1])
			return lvls.Length;

		return 1;
	}

	/// <summary>
	/// True only for the top level, which equals the number of thresholds.
	/// </summary>
	public static bool isMaxLevel(int lvl) {
		return lvl == lvls.Length;
	}

	/// <summary>
	/// Returns XP into the level, the XP span of the level, and their ratio rounded to 2 decimals.
	/// For 45 XP that is 45−30 = 15, 60−30 = 30, and 0.5. At the top level, 3600 XP gives 90, 90 and 1.
	/// </summary>
	public static float[] GetLevelPercentage(int totalXP) {
		int level = GetLevel(totalXP);
		// The clamp keeps the index at 0 when level 0 comes from negative XP.
		int lvlStart = Mathf.Clamp(level - 1, 0, lvls.Length);
		float xp = totalXP - lvls[lvlStart];
		// The top level has no next threshold: its XP so far is its span, so the bar is full.
		if (isMaxLevel(level))
			return new float[] { xp, xp, 1 };
		float xpNext = lvls[level] - lvls[lvlStart];
		float procent = (float)Math.Round(xp / xpNext, 2);
		return new float[] { xp, xpNext, procent };
	}
	#endregion
}
