/*
 * Holds a fixed text taken from the constructor's tabname argument.
 */
using UnityEngine;

public class TextValue : PolicyBase{public TextValue(string tabname, bool isSystem) : base(isSystem){text = tabname;}
private string text;
public string Text{get{return text;}}}
