/*
 * Serializable player record: nickname, last and best score and kills, control and emote choice,
 * tutorial and ad flags, coins, avatar and inventory.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Save
{
    public string nickname;
    public int lastScore;
    public int bestScore;

    public int lastKill;
    public int bestKill;

    public int currentControl;
    public int emote;
    public bool hasSeenTuto;

    public int nbParties;
    public bool extralife;

    public int coins;

    public string avatarIdText;

    public bool noAds;

    public List<string> inventaire;

}
