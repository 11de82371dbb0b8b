using System.Collections.Generic;


/// <summary>
/// Event handler for certain type.
/// </summary>
public class Lifecycle<T>
{
    /// <summary>
    /// Do start things so this system must be start/end two step.
    /// </summary>
    /// <param name="a">The handled object.</param>
    public virtual void Start(T a)
    {
    }
    /// <summary>
    /// If need to be looped, run this one.
    /// </summary>
    /// <param name="a">The handled object.</param>
    public virtual void Run(T a)
    {
    }
    /// <summary>
    /// If need to be end for cleanup.
    /// </summary>
    /// <param name="a">The handled object.</param>
    public virtual void End(T a)
    {
    }
    public string Description
    {
        get
        {
            // Follows any ToString override in a subclass.
            return ToString();
        }
    }
}

/// <summary>
/// Maps each key to one handler; the first handler added for a key is kept.
/// </summary>
public class Registry<T1,T2>
{
    private Dictionary<T1, Lifecycle<T2>> factorys = new Dictionary<T1, Lifecycle<T2>>();
    public Lifecycle<T2> Get(T1 a)
    {
        Lifecycle<T2> s = null;
        if (factorys.TryGetValue(a,out s))
        {
            return s;
        }
        // An unknown key yields null, so callers must check.
        return null;
    }
    public bool Add(T1 a, Lifecycle<T2> o)
    {
        Lifecycle<T2> s = null;
        if (factorys.TryGetValue(a, out s))
        {
            // On a duplicate key the existing handler stays and the caller gets false.
            return false;
        }
        factorys.Add(a, o);
        return true;
    }
}
