/*
 * Shows floating combat text. DisplayText writes the damage number and an optional localized
 * critical, backstab or XP label, and places the text near the creature at the player's height
 * with a random x/z jitter, facing the camera. Start picks the lifetime and color. Update scrolls
 * the text up, keeps it facing the camera, scales its font with distance to the player, and
 * destroys the object when the lifetime ends. The text only moves after DisplayText is called,
 * because Update waits for the transform cached there.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class CreatureDisplayDamage : MonoBehaviour
{
    /// <summary>
    /// scrollSpeed is added to the height every frame, so the rise depends on frame rate; duration
    /// and durationXp are lifetimes in seconds.
    /// </summary>
    [SerializeField] private float scrollSpeed = 0.0025f, duration = 0.5f;
    [SerializeField] private Vector3 textPosition = Vector3.zero;
    [SerializeField] private float durationXp = 1.0f;
    [Tooltip ("Increase font size modifier by tile distance (6m => +1, etc.)")]
    public int fontSizeModifier = 1;
    private float timer;
    Transform textDmgDisplayTr;
    Transform playerCamera;
    Transform player;
    [Tooltip("If we ignore the offset created with the player, instead we spawn the dmg text on the creature")]
    [SerializeField] private bool shouldIgnorePlayerOffsetSpawn = false;
    // Test to have them spawned at different directions at once...
    [SerializeField]
    private List<float> spawnDamageX = new List<float>()
    {
        0f, 0.05f,0.1f, 0.15f, 0.2f, -0.05f,-0.1f, -0.15f, -0.2f
    };
    [SerializeField]
    private List<float> spawnDamageZ = new List<float>()
    {
        0f, 0.05f,0.1f, 0.15f, 0.2f, -0.05f,-0.1f, -0.15f, -0.2f
    };
    int ranX, ranZ;
    System.Random randomSpawnXZ = new System.Random();
    [Tooltip("Add a default offset to the spawned text in addition to the list of random positions in X and Z.")]
    public float spawnDamageModifier = 2f;

    [SerializeField] TextMeshPro[] texts = default;
    [SerializeField] TextMeshPro specialTextMsg;
    [SerializeField] TextMeshPro dmgText;
    private const string criticalHit = "CriticalHit";
    private const string backStab = "Backstab";
    public enum SpecialTextDisplay
    {

        None,
        Critical,
        Backstab,
        XP,
        CriticalBackstab
    }
    public bool IsXpString { get; set; }
    public bool IsPoison { get; set; }
    public bool IsBleeding { get; set; }
    public bool IsBurning { get; set; }
    public bool IsHitByBrokenWeapon { get; set; }
    private void Start()
    {
        // XP text lives durationXp seconds and other text duration seconds; the status checks
        // below then override the color, with poison first, then burning, bleeding and broken
        // weapon.
        if (IsXpString)
        {
            timer = Time.time + durationXp;
            ChangeColor(UIColorTemplate.Instance.xpColorText);
            name = "IsXpString";
        }
        else
        {
            timer = Time.time + duration;
            ChangeColor(UIColorTemplate.Instance.colorText);
        }
        if (IsPoison)
        {
            ChangeColor(UIColorTemplate.Instance.poisonColorText);
        }
        else if (IsBurning)
        {
            ChangeColor(UIColorTemplate.Instance.burnColorText);
        }
        else if (IsBleeding)
        {
            ChangeColor(UIColorTemplate.Instance.bleedColorText);
        }
        else if (IsHitByBrokenWeapon)
        {
            ChangeColor(UIColorTemplate.Instance.brokenWeaponColorText);
        }
    }
    private void ChangeColor(Color32 newColor)
    {
        foreach (TextMeshPro t in texts)
        {
            t.color = newColor;
        }
    }
    public void DisplayText(bool shouldDisplaySpecial, SpecialTextDisplay specialTextDisplay, int dmg, Transform mainCameraTransform)
    {
        playerCamera = mainCameraTransform;
        SetTextDefaultPosition();
        dmgText.text = dmg.ToString();
        if (shouldDisplaySpecial)
        {
            string txt = "";
            switch (specialTextDisplay)
            {
                case SpecialTextDisplay.Critical:
                    txt = I2.Loc.LocalizationManager.GetTranslation(criticalHit);
                    break;
                case SpecialTextDisplay.Backstab:
                    txt = I2.Loc.LocalizationManager.GetTranslation(backStab);
                    break;
                case SpecialTextDisplay.CriticalBackstab:
                    txt = I2.Loc.LocalizationManager.GetTranslation(criticalHit) + " " + I2.Loc.LocalizationManager.GetTranslation(backStab);
                    break;
            }
            specialTextMsg.text = txt;
        }
        else
        {
            specialTextMsg.text = "";
        }
        // The XP suffix is added whether or not the special label is shown.
        if (specialTextDisplay == SpecialTextDisplay.XP)
        {
            dmgText.text += " XP";
        }
    }
    private void SetTextDefaultPosition()
    {
        player = PlayerMovement.Instance.playerTr;
        textDmgDisplayTr = transform;
        ranX = randomSpawnXZ.Next(spawnDamageX.Count);
        ranZ = randomSpawnXZ.Next(spawnDamageZ.Count);
        // Both branches set the height to the player's height plus textPosition.y; unless the
        // offset is ignored, the text is also pulled 1.5 units back along the player's forward
        // direction.
        if (shouldIgnorePlayerOffsetSpawn)
        {
            textDmgDisplayTr.position = new Vector3(textDmgDisplayTr.position.x + (spawnDamageX[ranX] * spawnDamageModifier), player.position.y + textPosition.y, textDmgDisplayTr.position.z + (spawnDamageZ[ranZ] * spawnDamageModifier)); ;
        }
        else
        {
            textDmgDisplayTr.position = new Vector3(textDmgDisplayTr.position.x + (spawnDamageX[ranX] * spawnDamageModifier), player.position.y + textPosition.y, textDmgDisplayTr.position.z + (spawnDamageZ[ranZ] * spawnDamageModifier)) - player.forward * 1.5f;
        }
        textDmgDisplayTr.rotation = playerCamera.rotation;
    }
    void Update()
    {
        // So that the damage text auto destroy after a while
        if (timer > Time.time)
        {
            if (textDmgDisplayTr != null)
            {
                textDmgDisplayTr.rotation = playerCamera.rotation;
                textDmgDisplayTr.position = new Vector3(textDmgDisplayTr.position.x, textDmgDisplayTr.position.y + scrollSpeed, textDmgDisplayTr.position.z);
                SetFontSizeByDistance();
            }
        }
        else
        {
            Destroy(gameObject);
        }
    }
    void SetFontSizeByDistance()
    {
        // Size grows with distance in grid tiles. For example, 12 units with a gridSize of 6 gives
        // 2 tiles: label size 2, damage size 2 + fontSizeModifier = 3, clamped to 1–10 and 2–10.
        float distance = Vector3.Distance(textDmgDisplayTr.position, player.position);
        // Indexed by one meter, we calculate how much tiles
        float distanceTile = distance / PlayerMovement.Instance.gridSize;
        if (!string.IsNullOrEmpty(specialTextMsg.text))
        {
            specialTextMsg.fontSize = Mathf.Clamp(distanceTile, 1, 10f);
        }
        if (!string.IsNullOrEmpty(dmgText.text))
        {
            dmgText.fontSize = Mathf.Clamp(distanceTile + fontSizeModifier, 2f, 10f);
        }
    }
}
