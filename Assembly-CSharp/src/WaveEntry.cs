/*
 * Describes one wave entry: its spawn id, count, delay, group, flags and interval.
 */
using System;

public class WaveEntry
{
    public int SpawnId;
    public int Count;
    public int Delay;
    public int Group;
    public int Flags;
    public float Interval;
};
