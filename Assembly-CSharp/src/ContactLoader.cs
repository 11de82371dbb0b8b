/*
 * Keeps a single persistent list of contacts, filled from one delimited string. LoadContacts asks
 * ContactService to load contacts, and OnContactsLoaded takes the resulting text. OnContactsLoaded
 * rebuilds the list through parseContacts, then sets the static loaded flag and raises
 * ContactsChanged. Readers use Contacts, which always returns the same list instance that each
 * parse clears and refills.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class ContactLoader : MonoSingleton<ContactLoader>
{
    const string FieldSeparator = "&#&";
    const string ValueSeparator = "#&#";
    const int ByteRange = 256;
    /// <summary>
    /// Static, so it is shared by all instances. It is set after the first non-empty result and
    /// nothing here resets it.
    /// </summary>
    static bool loaded = false;
    public static bool IsLoaded { get { return loaded; } }

    private List<AndroidContactInfo> contact = new List<AndroidContactInfo>();

    public List<AndroidContactInfo> Contacts { get { return contact; } }

    public static event Action ContactsChanged;

    public void LoadContacts()
    {
        ContactService.LoadContacts();
    }

    private void Awake()
    {
        // Keeps this object, and the list it holds, alive across scene loads.
        UnityEngine.Object.DontDestroyOnLoad(this.gameObject);
    }

    private void OnContactsLoaded(string a)
    {
        // An empty result leaves the previous list, the flag and subscribers untouched.
        if (a.Equals(string.Empty))
        {
            return;
        }
        // Parsing happens before the flag and the event, so handlers already see the rebuilt list.
        parseContacts(a);
        loaded = true;
        if (ContactsChanged != null)
        {
            ContactsChanged();
        }
    }

    private void parseContacts(string data)
    {
        // The list is cleared rather than appended to, so a reload drops every earlier contact.
        this.contact.Clear();
        string[] array = data.Split(new char[]
		{
			"|"[0]
		});
        for (int i = 0; i < array.Length; i++)
        {
            string text = array[i];
            // Records that fail the check are skipped silently and never reach the list.
            if (isValid(text))
            {
                AndroidContactInfo contact = new AndroidContactInfo();
                // A full record needs at least eight fields. If it has fewer, the index reads
                // below throw.
                if (text.Contains("&#&"))
                {
                    string[] array2 = System.Text.RegularExpressions.Regex.Split(text, "&#&");
                    // Each field starts with a fixed-width prefix that trimString cuts off, and
                    // the cut width differs per field.
                    contact.RecIndex = trimString(array2[0], 5);
                    contact.Id = trimString(array2[1], 6);

                    contact.UserInfo = new NameInfo();
                    // Fields 2, 4 and 5 may carry a second value after the value separator, which
                    // is stored untrimmed.
                    if (array2[2].Contains("#&#"))
                    {
                        string[] array3 = System.Text.RegularExpressions.Regex.Split(array2[2], "#&#");
                        contact.UserInfo.Name = trimString(array3[0], 6);
                        contact.UserInfo.ID = array3[1];
                    }
                    else
                    {
                        contact.UserInfo.Name = trimString(array2[2], 6);
                    }
                    contact.Photo = trimString(array2[3], 5);
                    contact.Action = new TitleInfo();
                    if (array2[4].Contains("#&#"))
                    {
                        string[] array4 = System.Text.RegularExpressions.Regex.Split(array2[4], "#&#");
                        contact.Action.ActionName = trimString(array4[0], 5);
                        contact.Action.Code = array4[1];
                    }
                    else
                    {
                        contact.Action.ActionName = trimString(array2[4], 5);
                    }
                    contact.CustomData = new StatusInfo();
                    if (array2[5].Contains("#&#"))
                    {
                        string[] array5 = System.Text.RegularExpressions.Regex.Split(array2[5], "#&#");
                        contact.CustomData.StrParam = trimString(array5[0], 13);
                        contact.CustomData.ContentParam = array5[1];
                    }
                    else
                    {
                        contact.CustomData.StrParam = trimString(array2[5], 13);
                    }
                    byte[] data2;
                    string text2 = trimString(array2[6], 6);
                    // The photo field is a comma-separated list of signed byte values.
                    if (havePhoto(text2))
                    {
                        string[] array6 = text2.Split(new char[]
						{
							","[0]
						});
                        List<byte> list = new List<byte>();
                        string[] array7 = array6;
                        foreach (string text3 in array7)
                        {
                            int num = Convert.ToInt32(text3);
                            // Negative values are shifted into 0..255, so -1 becomes 255 and -128
                            // becomes 128, while 127 stays 127.
                            int num2 = (num < 0) ? (256 + num) : num;
                            list.Add(Convert.ToByte(num2));
                        }
                        data2 = list.ToArray();
                        // The 150x150 size is only a starting size. LoadImage resizes the texture
                        // to the decoded image.
                        Texture2D texture2D = new Texture2D(150, 150);
                        texture2D.LoadImage(data2);

                        contact.avatar = texture2D;
                    }
                    else
                    {
                        contact.avatar = null;
                    }

                    contact.TimePack = new DetailInfo();
                    // Field 7 must split into at least seven parts, and only the first part is
                    // trimmed.
                    string[] array8 = System.Text.RegularExpressions.Regex.Split(array2[7], "#&#");
                    contact.TimePack.Date = trimString(array8[0], 8);
                    contact.TimePack.StrA = array8[1];
                    contact.TimePack.StrB = array8[2];
                    contact.TimePack.StrC = array8[3];
                    contact.TimePack.StrD = array8[4];
                    contact.TimePack.StrE = array8[5];
                    contact.TimePack.StrF = array8[6];
                }
                else
                {
                    // A record without field separators keeps only its index; all other members
                    // stay unset.
                    contact.RecIndex = trimString(text, 5);
                }
                this.contact.Add(contact);
            }
        }
    }

    // Returns the rest of the string from the given index
    private string trimString(string str, int separator)
    {
        // Throws ArgumentOutOfRangeException when the index is past the end. An index equal to the
        // length gives an empty string.
        return str.Substring(separator);
    }

    // Checks if the entry holds a name
    private bool isValid(string contact)
    {
        // The match is case-sensitive and can be anywhere in the record.
        return contact.Contains("Name");
    }

    private bool havePhoto(string avatar)
    {
        // Only an exact "-" means no photo. An empty field passes this check, and converting it
        // then throws.
        return avatar.Equals("-") ? false : true;

    }
}
