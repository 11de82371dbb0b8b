/*
 * Keeps a room's name, description, sequence, mode and Message participants, which are looked up
 * by label.
 */
using System.Collections.Generic;

public class Room
{
	public void AddParticipant(Message participant)
	{
		Participants.Add(participant);
	}

	public Message GetParticipantById(string id)
	{
		List<Message>.Enumerator en = Participants.GetEnumerator();
		// Linear scan comparing id to each participant's Label; it returns the first match, or
		// null when none matches.
		while (en.MoveNext())
		{
			if (en.Current.Label.Equals(id))
			{
				return en.Current;
			}
		}
		return null;
	}

	public Room()
	{
		Participants = new List<Message>();
	}

	public string Name = string.Empty;

	public string Description = string.Empty;

	public long Sequence;

	public Choice Mode = Choice.None;

	public List<Message> Participants = new List<Message>();

}
