/*
 * Shows buff icons for one character's active spells and keeps this object last among its
 * siblings. Start restores the character's current buffs from SpellsManager, creating one icon per
 * spell and registering it back. AddSpellToBuff either refreshes an icon already registered for
 * that spell or creates and registers a new one. Each position update and each added buff moves
 * this object to the last sibling at the end of the frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UISpellEffectOnCharacter : MonoBehaviour
{
    public GameObject spellTemplate;
    [SerializeField]
    private UICharacterInGame UICharacterInGame;

    private void OnEnable()
    {
        UICharacterInGamePosition.CharacterPositionUpdate -= CharacterPositionUpdated;
        UICharacterInGamePosition.CharacterPositionUpdate += CharacterPositionUpdated;
    }

    private void OnDisable()
    {
        UICharacterInGamePosition.CharacterPositionUpdate -= CharacterPositionUpdated;
    }

    private void Start()
    {
        CharacterPositionUpdated();

        ResumeSpellToPlayerScreen();
    }

    private void ResumeSpellToPlayerScreen()
    {
        if (UICharacterInGame == null)
        {
            return;
        }
        // A negative index means no character slot, so no buffs are restored.
        if (UICharacterInGame.indexPosInCharactersList <0)
        {
            return;
        }
        List<Spells> spells =
            SpellsManager.Instance.ReturnAllBuffForPlayer(UICharacterInGame.MyPlayer);

        for (int i = 0; i < spells.Count; i++)
        {
            GameObject spellGoTemplate = Instantiate(spellTemplate, transform);
            spellGoTemplate.name = spells[i].spellName;
            UISpellUpdate uISpellUpdate = spellGoTemplate.GetComponentInChildren<UISpellUpdate>();
            uISpellUpdate.StartEffect(spells[i], UICharacterInGame.MyPlayer);
            // Registers the restored icon so that later lookups for the same player and spell find
            // it.
            SpellsManager.Instance.AddUISpellUpdateOnReload(UICharacterInGame.MyPlayer, spells[i], uISpellUpdate);
        }
    }

    public void AddSpellToBuff(Spells mySpell)
    {
        CharacterPositionUpdated();
        // An icon already registered for this spell is reused and updated, so the same buff never
        // gets a second icon.
        if (SpellsManager.Instance.ReturnIfSpellActifInPlayerBuff(UICharacterInGame.MyPlayer, mySpell, out UISpellUpdate uISpellUpdate))
        {
            SpellsManager.Instance.AddSpellToPlayerBuff(UICharacterInGame.MyPlayer, mySpell, uISpellUpdate);
            uISpellUpdate.UpdateEffect(mySpell, UICharacterInGame.MyPlayer);

            return;
        }
        GameObject spellGoTemplate = Instantiate(spellTemplate, transform);
        spellGoTemplate.name = mySpell.spellName;

        uISpellUpdate = spellGoTemplate.GetComponentInChildren<UISpellUpdate>();

        SpellsManager.Instance.AddSpellToPlayerBuff(UICharacterInGame.MyPlayer, mySpell, uISpellUpdate);
        uISpellUpdate.StartEffect(mySpell, UICharacterInGame.MyPlayer);
    }



    private void CharacterPositionUpdated()
    {
        StartCoroutine(ResetTransformPosition());
    }



    private IEnumerator ResetTransformPosition()
    {
        // Waiting until the end of the frame makes the move happen after other changes made during
        // this frame.
        yield return new WaitForEndOfFrame();
        // Last sibling in a UI hierarchy draws on top of the others under the same parent.
        transform.SetAsLastSibling();
    }
}
