/*
 * Base row for leaderboard and fight lists. It holds shared UI references and the row's player id,
 * and subclasses override the virtual Init, Refresh and Submit. Select records this row as the
 * selected entry and raises a "Select" event.
 */
using PlayFab.ClientModels;
using PlayFab.Json;
using TMPro;
using TutorialDesigner;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class DataEntry : MonoBehaviour {
    public TextMeshProUGUI playerName;
	public TextMeshProUGUI playerLevel;
	public TextMeshProUGUI rank;
	public TextMeshProUGUI lastDate;
	public GameObject[] status;
	public Image statusBackgroundImage;
	public Color[] statusBackgroundColors;

    internal string playerId;

    public virtual void Init(PlayerLeaderboardEntry entry, UIPageList.BoardType type) { }

    public virtual void Init(string id, JsonObject data) { }

    public virtual void Refresh() { }

	public virtual void Select() {
		CombatUI.selectedEntry = this;
		EventManager.TriggerEvent("Select");
	}

    public virtual void Submit() { }
}
