/*
 * Nested Mission subclasses, each overriding RandomConditionValue to assign Target a random
 * integer from its own range and step. Five of them draw a count from 1 to 5, and the rest draw
 * multiples of ten, multiples of five or a count up to three.
 */
using System;
public partial class MissionManager : UnityEngine.MonoBehaviour
{
    public partial class MissionKind5 : MissionManager.Mission
    {
    }


    public class MissionKind6 : MissionManager.Mission
    {
        public override void RandomConditionValue()
        {
            // Unity's integer Random.Range excludes its upper bound, so Target is 1 to 5.
            Target = UnityEngine.Random.Range(1, 6);
        }
    }


    public class MissionKind7 : MissionManager.Mission
    {
        public override void RandomConditionValue()
        {
            Target = UnityEngine.Random.Range(1, 6);
        }
    }


    public class MissionKind8 : MissionManager.Mission
    {
        public override void RandomConditionValue()
        {
            // Range(2, 6) gives 2 to 5, so Target is 20, 30, 40 or 50.
            Target = UnityEngine.Random.Range(2, 6) * 10;
        }
    }


    public class MissionKind9 : MissionManager.Mission
    {
        public override void RandomConditionValue()
        {
            Target = UnityEngine.Random.Range(1, 6);
        }
    }


    public class MissionKind10 : MissionManager.Mission
    {
        public override void RandomConditionValue()
        {
            // Same 20 to 50 in tens as MissionKind8.
            Target = UnityEngine.Random.Range(2, 6) * 10;
        }
    }


    public class MissionKind11 : MissionManager.Mission
    {
        public override void RandomConditionValue()
        {
            Target = UnityEngine.Random.Range(1, 6);
        }
    }


    public class MissionKind12 : MissionManager.Mission
    {
        public override void RandomConditionValue()
        {
            // Range(1, 3) gives 1 or 2, so Target is 5 or 10.
            Target = UnityEngine.Random.Range(1, 3) * 5;
        }
    }


    public class MissionKind13 : MissionManager.Mission
    {
        public override void RandomConditionValue()
        {
            // The upper bound is excluded, so Target is 1, 2 or 3.
            Target = UnityEngine.Random.Range(1, 4);
        }
    }


    public class MissionKind14 : MissionManager.Mission
    {
        public override void RandomConditionValue()
        {
            Target = UnityEngine.Random.Range(1, 3) * 5;
        }
    }


    public partial class IntRandomConditions : MissionManager.Mission
    {
    }
}
