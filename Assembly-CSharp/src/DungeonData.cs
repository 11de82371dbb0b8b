/*
 * Holds one dungeon's id and its groups, keyed by int; the dictionary starts empty.
 */
using System.Collections.Generic;

public class DungeonData
{
    public int DungeonId;
    public Dictionary<int, GroupData> Groups = new Dictionary<int, GroupData>();
};
