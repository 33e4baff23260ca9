/*
 * Replaces every child with a fresh instance of the Resources prefab named like it, taken from the
 * player folder for PlayerTank tags and the enemy folder otherwise. Each new tank keeps its
 * child's pose, and the component disables itself after one run.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ReplaceTankPrefabs : MonoBehaviour {

    public const string ENEMY_TANK_RESOURCES_PATH = "Tanks/Enemies/";
    public const string PLAYER_TANK_RESOURCES_PATH = "Tanks/";

	void Start()
    {
        this.enabled = false;
    }

    void Update () {
        Replace();
        this.enabled = false;
    }

    public void Replace()
    {
        Transform[] childs = new Transform[transform.childCount];

        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);

            string resourcesPath = string.Empty;
            if (child.CompareTag("PlayerTank"))
            {
                resourcesPath = PLAYER_TANK_RESOURCES_PATH + child.name;
            }
            else
            {
                resourcesPath = ENEMY_TANK_RESOURCES_PATH + child.name;
            }

            GameObject tank = Resources.Load<GameObject>(resourcesPath);
            
            GameObject newTank = Instantiate(tank);
            // Parenting to the old child with a zeroed local pose copies its world pose. Detaching
            // afterwards keeps the new tank when the old children are destroyed.
            newTank.transform.parent = child;
            // Drops the suffix that Instantiate adds to the name.
            newTank.name = tank.name;
            newTank.transform.localPosition = Vector3.zero;
            newTank.transform.localRotation = Quaternion.identity;
            newTank.transform.parent = null;
            childs[i] = newTank.transform;
        }

        // The increment leaves i at 0, so each pass destroys the current first child until none
        // remain.
        for (int i = 0; i < transform.childCount; i--, i++)
        {
            DestroyImmediate(transform.GetChild(i).gameObject);
        }

        foreach (Transform child in childs)
        {
            child.transform.parent = transform;
        }
	}
}
