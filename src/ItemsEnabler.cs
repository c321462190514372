/*
 * Activates the scene objects listed for the selected mission when the scene starts. It reads
 * GameManager's selectedMission once in Start and enables each GameObject in the matching
 * inspector array. Mission numbers outside 1 to 15 enable nothing. Objects listed for other
 * missions are not touched, so they keep whatever active state the scene gives them.
 */
using UnityEngine;

public class ItemsEnabler : MonoBehaviour
{
    /// <summary>
    /// Arrays filled in the inspector. An array left empty enables nothing for its mission. Array
    /// names follow a level number, which matches the mission number except for missions 14 and 15.
    /// </summary>
    public GameObject[] level1Items, level2Items, level3Items,level4Items,level5Items,level6Items,level7Items,level8Items,level9Items,level10Items,level11Items,level12Items,level13Items,level19Items,level20Items;

    // Start is called before the first frame update
    void Start()
    {
        // GameManager.instance must already be set when this Start runs, since selectedMission is
        // read here without a check.
        switch (GameManager.instance.selectedMission)
        {
            case 1:
                // Only activates objects, so an object already active stays active and none are
                // ever switched off here.
                foreach(GameObject objectToEnable in level1Items)
                {
                    objectToEnable.SetActive(true);
                }
                break;
            case 2:
                foreach(GameObject objectToEnable in level2Items)
                {
                    objectToEnable.SetActive(true);
                }
                break;
            case 3:
                foreach(GameObject objectToEnable in level3Items)
                {
                    objectToEnable.SetActive(true);
                }
                break;
            case 4:
                foreach(GameObject objectToEnable in level4Items)
                {
                    objectToEnable.SetActive(true);
                }
                break;
            case 5:
                foreach(GameObject objectToEnable in level5Items)
                {
                    objectToEnable.SetActive(true);
                }
                break;
            case 6:
                foreach(GameObject objectToEnable in level6Items)
                {
                    objectToEnable.SetActive(true);
                }
                break;
            case 7:
                foreach(GameObject objectToEnable in level7Items)
                {
                    objectToEnable.SetActive(true);
                }
                break;
            case 8:
                foreach(GameObject objectToEnable in level8Items)
                {
                    objectToEnable.SetActive(true);
                }
                break;
            case 9:
                foreach(GameObject objectToEnable in level9Items)
                {
                    objectToEnable.SetActive(true);
                }
                break;
            case 10:
                foreach(GameObject objectToEnable in level10Items)
                {
                    objectToEnable.SetActive(true);
                }
                break;
            case 11:
                foreach(GameObject objectToEnable in level11Items)
                {
                    objectToEnable.SetActive(true);
                }
                break;
            case 12:
                foreach(GameObject objectToEnable in level12Items)
                {
                    objectToEnable.SetActive(true);
                }
                break;
            case 13:
                foreach(GameObject objectToEnable in level13Items)
                {
                    objectToEnable.SetActive(true);
                }
                break;
            // Mission 14 uses the level19Items array.
            case 14:
                foreach(GameObject objectToEnable in level19Items)
                {
                    objectToEnable.SetActive(true);
                }
                break;
            // Mission 15 uses the level20Items array.
            case 15:
                foreach(GameObject objectToEnable in level20Items)
                {
                    objectToEnable.SetActive(true);
                }
                break;
        }
    }
}
