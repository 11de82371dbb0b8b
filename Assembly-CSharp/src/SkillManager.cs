/*
 * Pools SkillController objects. PlaySkill reuses a finished controller from active_pool or
 * creates one, starts it for the owner's PlayerCharacter and adds it to play_skill. Each
 * FixedUpdate calls Run, which steps every playing controller and moves finished ones back to the
 * pool.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkillManager : MonoBehaviour 
{
    public void PlaySkill(GameObject critterOwner, PlayerCharacter.SkillSlot skillData)
    {
        // Takes the oldest pooled controller first, and allocates a new one only when the pool is
        // empty.
        if (0 < active_pool.Count)
        {
            skill_observer_ = active_pool[0];
            active_pool.RemoveAt(0);
        }
        else
        {
            skill_observer_ = new SkillController();
        }

        if (skill_observer_ != null)
        {
            skill_observer_.Play(critterOwner.GetComponent<PlayerCharacter>(), skillData);
            play_skill.Add(skill_observer_);
        }
    }

    void FixedUpdate()
    {
        Run();
    }

    private static SkillManager instance_;
    public static SkillManager Instance
    {
        get
        {
            if ( instance_ == null )
            {
                instance_ = FindObjectOfType(typeof(SkillManager)) as SkillManager;

                if (instance_ == null)
                {
                    GameObject skillManager = new GameObject("SkillManager");
                    instance_ = skillManager.AddComponent<SkillManager> ();
                }
            }
            return instance_;
        }
    }

    public void Run()
    {
        // Walks backwards so that removing the current entry does not shift an unvisited one into
        // its index.
        for (int i = play_skill.Count - 1; 0 <= i; --i)
        {
            skill_observer_ = play_skill[i];
            // A finished controller is pooled rather than run again in that tick.
            if (skill_observer_.IsDone())
            {
                active_pool.Add(skill_observer_);
                play_skill.Remove(skill_observer_);
            }
            else
            {
                skill_observer_.Run();
            }
        }
    }

    SkillController skill_observer_;
    List<SkillController> play_skill = new List<SkillController>();
    List<SkillController> active_pool = new List<SkillController>();
}
