/*
 * Holds a stage's id and its wave and boss lists, both null until assigned.
 */
using System.Collections.Generic;

public class StageData
{
    public int StageId;
    public List<WaveEntry> Waves;
    public List<WaveEntry> Bosses;
};
