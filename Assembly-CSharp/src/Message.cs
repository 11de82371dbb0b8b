/*
 * Holds one message's string fields, fixed at construction, plus a Record result that starts null
 * and is attached afterwards through SetResult.
 */
using System;

public class Message
{
    private string _Label;
    private string _Source;
    private string _Target;
    private string _Owner;
    private string _Tag;
    private Record _Result;
    private Day _Kind;

    public Message(string Label, string Source, string Kind, string Target, string Owner, string Tag)
    {
        _Label = Label;
        _Source = Source;
        // Kind arrives as decimal text and is cast to Day; a null string yields 0, non-numeric
        // text throws FormatException, and no range check is made.
        _Kind = (Day)System.Convert.ToInt32(Kind);
        _Target = Target;
        _Owner = Owner;
        _Tag = Tag;
    }

    public string Label
    {
        get { return _Label; }
    }

    public string Source
    {
        get { return _Source; }
    }

    public string Target
    {
        get { return _Target; }
    }

    public string Owner
    {
        get { return _Owner; }
    }

    public string Tag
    {
        get { return _Tag; }
    }

    public Day Kind
    {
        get { return _Kind; }
    }

    public Record Result
    {
        get { return _Result; }
    }

    public void SetResult(Record Result)
    {
        _Result = Result;
    }
}
