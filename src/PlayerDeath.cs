/*
 * Shows one character's death on its in-game UI card. It listens to the global death event,
 * ignores other characters, swaps the portrait, strips buffs and secondary effects and, once per
 * character, drops a corpse item in front of the player and plays the death cry. Start waits for
 * the card's player to be assigned and replays the death state for a character that is already
 * dead.
 */
using Dravivan.Items;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PlayerDeath : MonoBehaviour
{
    [SerializeField] private Image playerPicture;
    [SerializeField] private Image deathPicture;
    [SerializeField] private UICharacterInGame UICharacterInGame;
    [SerializeField] private DisplayTutorial displayTutorial;

    private void OnEnable()
    {
        // Removing before adding means repeated enables leave a single subscription, since a
        // delegate built from the same method on the same target compares equal.
        PlayerFormulas.PlayerIsDead -= new PlayerFormulas.OnPlayerDeath(PlayerIsDead);
        PlayerFormulas.PlayerIsDead += new PlayerFormulas.OnPlayerDeath(PlayerIsDead);
    }

    private void OnDisable()
    {
        PlayerFormulas.PlayerIsDead -= new PlayerFormulas.OnPlayerDeath(PlayerIsDead);
    }

    /// <summary>
    /// Catches characters that died before this card subscribed, such as on loading a save.
    /// </summary>
    private IEnumerator Start()
    {
        while (UICharacterInGame.MyPlayer == null) yield return null;

        if (UICharacterInGame.MyPlayer.IsPlayerDead)
        {
            PlayerIsDead(UICharacterInGame.MyPlayer, true);
        }
    }

    private void PlayerIsDead(PlayerManager.Player player, bool isPlayerDead)
    {
        if (UICharacterInGame == null || UICharacterInGame.MyPlayer == null) return;

        if (player._Id != UICharacterInGame.MyPlayer._Id)
        {
            return;
        }

        if (isPlayerDead)
        {
            // The tutorial is shown only if another team member remains.
            if (PlayerManager.Instance.ReturnAllCharacterInTeam().Count > 1)
            {
                StartCoroutine(displayTutorial.DelayBeforeDisplayTutorial());
            }

            SpellsManager.Instance.RemoveAllBuffs(player);
            SpellsManager.Instance.RemoveAllSecondaryEffectsOnDeath(player);
            deathPicture.enabled = true;
            playerPicture.enabled = false;

            // SpawnDeadBody sets this flag, so the corpse and the death cry happen once per
            // character even if the event fires again or Start replays it.
            if (!UICharacterInGame.MyPlayer.attributes.isPlayerBonesGenerated)
            {
                SpawnDeadBody();
                PlayerAudio.Instance.PlayCharacterDeath(player.attributes.isCharacterMale);
            }
        }
        else
        {
            deathPicture.enabled = false;
            playerPicture.enabled = true;
        }
    }

    private void SpawnDeadBody()
    {
        // Spawned 1.5 units ahead of the player transform, using the player's rotation.
        GameObject projectileContainer = Instantiate(AssetsManager.Instance.itemProjectileContainer, PlayerMovement.Instance.playerTr.position + PlayerMovement.Instance.playerTr.TransformDirection(Vector3.forward) * 1.5f, PlayerMovement.Instance.playerTr.rotation);

        LootRandomInstantiate lootRandom = projectileContainer.GetComponentInChildren<LootRandomInstantiate>();

        ResourcesItem resource = (ResourcesItem)ResourceManager.Instance.ReturnResourcesItemNewSerialized(EnumToString.ReturnQuestStringFromEnum(ResourcesEnum.QuestType.CharacterCorpse));
        resource.isCharacterDead = true;
        // Ties the corpse item to the dead character's id.
        resource.deadCharacterGUID = UICharacterInGame.MyPlayer._Id;

        UICharacterInGame.MyPlayer.attributes.isPlayerBodyDropped = true;
        UICharacterInGame.MyPlayer.attributes.isPlayerBonesGenerated = true;

        lootRandom.ResourceItemAssigned = resource;
        lootRandom.IsPushableOnSpawn = false;

        ProjectileThrow projectileThrow = projectileContainer.GetComponentInChildren<ProjectileThrow>(true);
        projectileThrow.GetGUID();

        projectileContainer.name = UICharacterInGame.MyPlayer.attributes.name;
        projectileContainer.GetComponent<ProjectilePush>().CanMoveProjectile = true;

        // Registers the dropped corpse with the save system.
        SerializationManager.Instance.ItemIsDropped(projectileThrow, false, lootRandom.ResourceItemAssigned);
    }
}
