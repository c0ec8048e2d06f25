using UnityEngine;

/// <summary>
/// Keeps the minimap camera above the player on X and Z. The height is set per level when a level
/// loads.
/// </summary>
public class MinimapCamera : MonoBehaviour
{
    private Transform thisTransform;

    private Transform playerTransform;

    void Awake()
    {

    }

    void Start()
    {
        thisTransform = GetComponent<Transform>();

        playerTransform = GameManager.playerTransform;
    }

    void LateUpdate()
    {
        // Done in LateUpdate so it follows the player's position after this frame's movement.
        // playerTransform is read once in Start and must already be set by then.
        thisTransform.position = new Vector3(playerTransform.position.x, thisTransform.position.y, playerTransform.position.z);
    }

    private void OnLevelWasLoaded(int _level)
    {
        // id 2 = start cutscene level
        if (_level == 2)
        {
            return;
        }

        _level = GameManager.levelToLoad;

        // The old DisableFog is removed before a new one may be added, so loads do not stack
        // copies. OverWorld goes to height 140 with fog kept. Cave to FinalBoss go to 30 with fog
        // disabled, and other levels keep the current height.
        deleteDisableFog();

        if (_level == (int)GameManager.Scenes.OverWorld)
        {
            transform.position = new Vector3(transform.position.x, 140f, transform.position.z);
        }
        else if (_level == (int)GameManager.Scenes.Cave)
        {
            transform.position = new Vector3(transform.position.x, 30f, transform.position.z);
            gameObject.AddComponent<DisableFog>();
        }
        else if (_level == (int)GameManager.Scenes.Dungeon)
        {
            transform.position = new Vector3(transform.position.x, 30f, transform.position.z);
            gameObject.AddComponent<DisableFog>();
        }
        else if (_level == (int)GameManager.Scenes.Temple)
        {
            transform.position = new Vector3(transform.position.x, 30f, transform.position.z);
            gameObject.AddComponent<DisableFog>();
        }
        else if (_level == (int)GameManager.Scenes.FinalBoss)
        {
            transform.position = new Vector3(transform.position.x, 30f, transform.position.z);
            gameObject.AddComponent<DisableFog>();
        }
    }

    private void deleteDisableFog()
    {
        DisableFog disFog = GetComponent<DisableFog>();
        
        if (disFog != null)
        {
            Destroy(disFog);
        }
    }
}
