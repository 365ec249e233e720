/*
 * Registers itself as the static instance in Awake and calls Init from Start. It exposes a
 * fullscreen-dismiss event that always has a handler, and holds publisher and zone identifiers as
 * constants.
 */
using System;
using UnityEngine;

public class BurstlyListener : MonoBehaviour {
    const string PubId = "YOUR_PUB_ID";
    const string ZoneId = "YOUR_ZONE_ID";
    const string PubIdNetworkGame = "YOUR_PUB_ID";
    const string ZoneIdNetworkGame = "YOUR_NETWORK_GAME_ZONE_ID";
    /// <summary>
    /// Assigned in Awake, so if several components exist, the one whose Awake runs last is the one
    /// stored.
    /// </summary>
    public static BurstlyListener instance;

    /// <summary>
    /// Starts with an empty delegate, so raising the event needs no null check even with no
    /// subscribers.
    /// </summary>
    public event Action OnDismissFullscreen = delegate { };

    private void Awake() {
        instance = this;
    }

    private void Start() {
        Init();
    }

    public void Init() {

    }

    public void InitNetwork() {

    }

    private void BalanceUpdate(string balanceString) {

    }

    private void OnAdNetworkControllerDismissFullScreen() {

    }

    private class Balances {
        public int gold_coins;
        public int gold_bars;
    } 
}
