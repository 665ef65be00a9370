/*
 * Holds a team's id, name and player list, and links each added player back to its team.
 */
using System.Collections.Generic;
using UnityEngine;

public class Team
{
    public int Id;
    public string Name;
    public List<Player> Players = new List<Player>();

    public void AddPlayer(Player p) {
        Players.Add(p);
        p.CurrentTeam = this;
    }
}
