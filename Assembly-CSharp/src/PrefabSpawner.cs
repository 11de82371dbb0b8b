/*
 * Instantiates the Resources prefab at Prefabs/Cloud once on start and keeps the copy in
 * SpawnedObject.
 */
using UnityEngine;
public class PrefabSpawner : MonoBehaviour {
    public GameObject SpawnedObject;
    private void Update() {
    }
    private void Start() {
        SpawnedObject = Instantiate(Resources.Load("Prefabs/Cloud")) as GameObject;
    }
}
