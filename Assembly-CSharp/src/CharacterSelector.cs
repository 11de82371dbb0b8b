/*
 * Lets the player cycle through character prefabs with the '=' and '-' keys and can spawn random
 * enemies on a timer. Start selects index 0. Each switch destroys the current unit and creates the
 * new one at the old unit's position and team. It then shows a floating name label above the new
 * unit and points the camera follower at it.
 */
using UnityEngine;

public class CharacterSelector : MonoBehaviour
{
    public Canvas overlayCanvas;
    public FloatingText2 labelFactory;

    public PlayerCharacter[] characters;
    public HazardZone[] enemyPrefabs;

    public bool autoSpawn = false;

    public float spawnInterval = 5f;
    /// <summary>
    /// Counts down by frame time while autoSpawn is on; it starts at zero, so the first enemy
    /// appears on the first frame with autoSpawn enabled.
    /// </summary>
    private float TimerCreatingMonster;

    public Transform fallbackAnchor;

    private int selectedUnit = -1;
    private PlayerCharacter spawnedUnit;


    #region Character spawn

    private void Start()
    {
        selectedUnit = 0;
        SelectCharacter(selectedUnit);
    }

    private void Update()
    {
        if (characters.Length <= 0)
            return;

        if (Input.GetKeyDown(KeyCode.Equals))
        {
            selectedUnit++;

            // Wraps around: with 3 characters, '=' at index 2 goes to 0, and '-' at index 0 goes
            // to 2.
            if (selectedUnit >= characters.Length)
                selectedUnit = 0;

            SelectCharacter(selectedUnit);
        }
        else if (Input.GetKeyDown(KeyCode.Minus))
        {
            selectedUnit--;

            if (selectedUnit < 0)
                selectedUnit = characters.Length - 1;

            SelectCharacter(selectedUnit);
        }

        if (autoSpawn)
        {
            TimerCreatingMonster -= Time.deltaTime;

            if (TimerCreatingMonster <= 0f)
            {
                TimerCreatingMonster = spawnInterval;
                SpawnEnemy();
            }
        }
    }

    private void SelectCharacter(int index)
    {
        if (index >= 0 && index < characters.Length)
        {
            Vector3 spawnPos = new Vector3();
            PlayerCharacter.FacingDirection team = PlayerCharacter.FacingDirection.Player1;

            // The new unit inherits the old unit's position and team; with no old unit it uses the
            // fallback anchor or the origin, with team Player1.
            if (spawnedUnit != null)
            {
                spawnPos = spawnedUnit.transform.position;
                team = spawnedUnit.Facing2;

                Destroy(spawnedUnit.gameObject);
            }
            else if (fallbackAnchor != null)
            {
                spawnPos = fallbackAnchor.position;
            }

            spawnedUnit = PlayerCharacter.Create(characters[selectedUnit], team, spawnPos);
            Vector3 popupPos = spawnedUnit.transform.position + Vector3.up * 1f;
            // Turns an instance name such as "Knight_Red(Clone)" into "Knight Red" for the label.
            string characterName = spawnedUnit.name.Replace("_", " ").Replace("(Clone)", string.Empty);
            FloatingText2.Create(labelFactory, overlayCanvas, popupPos, characterName);

            OrthoCameraFollower cam = Camera.main.GetComponent<OrthoCameraFollower>();
            if(cam != null)
            {
                cam.TargetTransform = spawnedUnit.transform;
            }
        }
    }

    #endregion Character spawn

    #region Enemy spawn

    private void SpawnEnemy()
    {
        // The integer overload of Random.Range excludes the upper bound, so the index stays within
        // the array.
        HazardZone RandomEnemy = enemyPrefabs[Random.Range(0, enemyPrefabs.Length)];
        PlayerCharacter enemy = PlayerCharacter.Create(RandomEnemy.GetComponent<PlayerCharacter>(), PlayerCharacter.FacingDirection.Enemy, new Vector3(5f, 5f, 0f));
        // Gives each timed enemy a HazardZone if its created instance has none.
        if (enemy.GetComponent<HazardZone>() == null)
            enemy.gameObject.AddComponent<HazardZone>();
    }

    #endregion Enemy spawn
}
