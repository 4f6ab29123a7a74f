using UnityEngine;

public class CreatureEndGame : MonoBehaviour
{
    public static CreatureEndGame Instance { get; set; }
    /// <summary>
    /// The first enabled instance keeps the slot; later ones do not replace it.
    /// </summary>
    private void OnEnable()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }
    /// <summary>
    /// End the game after the end creature is dead.
    /// </summary>
    public void CreatureIsKilled()
    {
        if (PlayerEndGame.Instance)
        {
            PlayerEndGame.Instance.StartEndGame();
        }
    }
}
