/*
 * Asks the ContactLoader singleton to load contacts, waits for its ContactsChanged event, then
 * reports the count and fills six labels from the first contact. The handler removes itself when
 * it runs, so each load request updates the panel once.
 */
using System.Collections.Generic;
using UnityEngine;

public class AddressBookPanel : MonoBehaviour
{
    public SA_Label NameLabel;
    public SA_Label PhoneLabel;
    public SA_Label NoteField;
    public SA_Label EmailLabel;
    public SA_Label ChatNameLabel;
    public SA_Label CountryLabel;

    private List<AndroidContactInfo> contacts = new List<AndroidContactInfo>();


	void OnContactsLoaded() {
	
		// Unsubscribing first keeps later ContactsChanged events from running this handler again.
		ContactLoader.ContactsChanged -= OnContactsLoaded;
        contacts = MonoSingleton<ContactLoader>.Instance.Contacts;
		NativeMessageBridge.showMessage("On Contacts Loaded", "Andress book has " + contacts.Count + " Contacts");
        

		// The break after the first pass shows only the first contact; an empty list leaves every
		// label unchanged.
		foreach(AndroidContactInfo contact in contacts) {
            NameLabel.text = "Name " + contact.FullName;
            PhoneLabel.text = "Phone " + contact.PhoneNumbers;
            NoteField.text = "Note " + contact.Note;
            EmailLabel.text = "Email " + contact.Email.Address;
            ChatNameLabel.text = "Chat.name " + contact.Chat.name;	
            CountryLabel.text = "Country " + contact.Address.Country;
            break;
        }

	}


    private void LoadAdressBook() {
        MonoSingleton<ContactLoader>.Instance.LoadContacts();
        ContactLoader.ContactsChanged += OnContactsLoaded;
    }


}
