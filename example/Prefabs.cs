// The host's part: the prefabs the game instantiates or the scenes hold as prefab instances (engine prefab
// files are not part of the project), built in code as the prefab holds them. See GameHost.cs.
using UnityEngine;

public static partial class GameHost
{
    // ---- prefabs SingletonLoader instantiates ----

    // [SingletonLoader.OnEnable] instantiated when PlayerPositionManager.Instance is missing.
    // [PlayerPositionManager.OnEnable] finds the party (BuildParty) when it wakes.
    static GameObject PlayerManagerPrefab()
    {
        var prefab = PlayerLoop.CreatePrefab("PlayerManager");
        prefab.AddComponent<PlayerPositionManager>();
        return prefab;
    }

    // [SingletonLoader.OnEnable] instantiated when GameManager.instance is missing.
    static GameObject GameManagerPrefab()
    {
        var prefab = PlayerLoop.CreatePrefab("GameManager");
        prefab.AddComponent<GameManager>();
        return prefab;
    }
}
