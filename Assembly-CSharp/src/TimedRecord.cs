using System;
using System.Text;
using UnityEngine;

public class TimedRecord
{
	public TimedRecord(string text)
	{
		// Expects plain "code|||label|||tag|||ticks" text, not Base64. Fewer than four parts
		// throws, and a label or tag containing "|||" shifts the later fields.
		string[] array = text.Split(new string[]
		{
			"|||"
		}, StringSplitOptions.None);
		this.code = Convert.ToInt32(array[0]);
		this.label = array[1];
		this.tag = array[2];
		// Expiry is rebuilt from its raw tick count, which is the same value Serialized writes.
		this.expiry = new DateTime(Convert.ToInt64(array[3]));
	}

	public TimedRecord(int code, string label, string tag, DateTime expiry)
	{
		this.code = code;
		this.label = label;
		this.tag = tag;
		this.expiry = expiry;
	}

	public string Serialized
	{
		get
		{
			// Joins the four fields with "|||" and returns the UTF-8 bytes as Base64, so code 5
			// encodes text starting "5|||".
			return Convert.ToBase64String(Encoding.UTF8.GetBytes(string.Concat(new string[]
			{
				this.Code.ToString(),
				"|||",
				this.Label,
				"|||",
				this.Tag,
				"|||",
				this.Expiry.Ticks.ToString()
			})));
		}
	}

	public int Code
	{
		get
		{
			return this.code;
		}
	}

	public string Label
	{
		get
		{
			return this.label;
		}
	}

	public string Tag
	{
		get
		{
			return this.tag;
		}
	}

	public DateTime Expiry
	{
		get
		{
			return this.expiry;
		}
	}

	public bool IsExpired
	{
		get
		{
			// Compares against local time, and equal ticks still count as not expired.
			return DateTime.Now.Ticks > this.Expiry.Ticks;
		}
	}

	private int code;

	private string label;

	private string tag;

	private DateTime expiry;

	private const string Separator = "|||";
}
