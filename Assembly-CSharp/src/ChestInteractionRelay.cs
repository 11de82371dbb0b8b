/*
 * Forwards an open-chest call from this GameObject to the assigned ChestPanel.
 */
using UnityEngine;

public class ChestInteractionRelay : MonoBehaviour {

    public ChestPanel Chest;

	public void OnOpenChest() {Chest.OnOpenChest();} 
}
