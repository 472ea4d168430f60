/*
 * Records every player's score once per second, keyed by player ID and then by whole seconds since
 * the level loaded. The coroutine reschedules itself instead of looping.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Log : MonoBehaviour
{
    public static Log instance;
    public Hashtable datas = new Hashtable();

    // Use this for initialization
    void Start()
    {
        instance = this;
        StartCoroutine(LogScore());
    }

    // Update is called once per frame
    void Update()
    {

    }

    public IEnumerator LogScore()
    {
        // The players are fetched again on every tick, so players who join later get their own
        // table.
        List<Player> players = GameManager.instance.GetPlayers();

        foreach (Player player in players)
        {
            if (!datas.ContainsKey(player.playerId))
            {
                datas.Add(player.playerId, new Hashtable());
            }
            Hashtable timeStampedDatasForSpecificPlayer = (Hashtable)datas[player.playerId];

            timeStampedDatasForSpecificPlayer.Add(Mathf.FloorToInt(Time.timeSinceLevelLoad), player.score);
        }

        yield return new WaitForSeconds(1);

        // Starts a fresh coroutine for the next sample instead of looping inside this one.
        StartCoroutine(LogScore());
    }
}
