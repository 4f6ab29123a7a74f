/*
 * Links one character body section to a swatch Image, a button and a shared color picker. It
 * pushes the chosen color into both UICharacterCustomization and the character's shader
 * properties. Start seeds the section's color from the swatch. A button click seeds and opens the
 * picker, and from then on Update copies the picker's color each frame until the picker goes
 * inactive. Every color write goes through a section property, whose setter updates the central
 * store, then the cached material, then the active child renderers. A race-change event re-reads
 * the stored color at end of frame, and two public methods let other code set colors directly.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UICharacterColorCustomization : MonoBehaviour
{
    /// <summary>
    /// Picks the case every switch takes, and is the key under which every setter stores its color,
    /// whichever property is written. The race-change handler treats the enum's default value as
    /// having no color.
    /// </summary>
    public PlayerManager.PlayerBodyType colorSection;
    
    /// <summary>
    /// Root searched for renderers. Start needs at least one Renderer under it, inactive ones
    /// included, or reading its material throws.
    /// </summary>
    [SerializeField]
    private GameObject character = null;
    /// <summary>
    /// These per-part fields keep the last value written through the matching property. No getter
    /// reads them.
    /// </summary>
    [SerializeField]
    private Color skinColor = default;
    [SerializeField]
    private Color eyeColor = default;
    [SerializeField]
    private Color beardColor = default;
    [SerializeField]
    private Color hairColor = default;
    [SerializeField]
    private Color eyebrowsColor = default;
    [SerializeField]
    private Color headColor = default;
    [SerializeField]
    private Color earsColor = default;
    [SerializeField]
    private Color scarsColor = default;
    [SerializeField]
    private Color bodyPaint = default;
    /// <summary>
    /// Must contain a CUIColorPicker somewhere beneath it, active or not. Clicked activates this
    /// object.
    /// </summary>
    [SerializeField]
    private GameObject colorPickerGO = null;

    /// <summary>
    /// The sharedMaterial of the first renderer under character, inactive ones included. Setters
    /// skip it while it is unset, before Start has run.
    /// </summary>
    private Material BodyTypeMaterial { get; set; }
    /// <summary>
    /// Swatch for this section. Its color at Start becomes the initial color, and it stays null
    /// when Start finds no candidate Image.
    /// </summary>
    public Image MyColorImage { get; set; }
    private Button MyButton { get; set; }
    /// <summary>
    /// Set by Clicked and cleared by Update once the picker's object is inactive, so it is non-null
    /// only while a picker is open.
    /// </summary>
    [SerializeField]
    private CUIColorPicker CUIColorPicker { get; set; }
    /// <summary>
    /// Writes to sharedMaterial, so the change lands on the material asset and appears on every
    /// renderer that shares it. Only active renderers are enumerated here. The cached material,
    /// found with inactive ones included, is written separately by the setters.
    /// </summary>
    private void UpdateColorOnRenderers(string colorAttribute, Color color)
    {
        foreach (var part in character.GetComponentsInChildren<Renderer>())
        {
            part.sharedMaterial.SetColor(colorAttribute, color);
        }
    }

    /// <summary>
    /// Every section property follows this pattern. The getter returns the store's value for the
    /// field colorSection, not for the property's own part, and requires
    /// UICharacterCustomization.Instance to exist. The setter stores under colorSection only when
    /// the instance exists, keeps the field, then writes the shader property to the cached material
    /// and to the active child renderers.
    /// </summary>
    public Color ScarsColor
    {
        get { return UICharacterCustomization.Instance.GetColorPart(colorSection); }
        set
        {
            if (UICharacterCustomization.Instance) UICharacterCustomization.Instance.SetColorPart(colorSection, value);

            this.scarsColor = value;
            if (BodyTypeMaterial) BodyTypeMaterial.SetColor("_Color_Scars", this.scarsColor);
            UpdateColorOnRenderers("_Color_Scars", this.scarsColor);
        }
    }
    public Color BodyPaintColor
    {
        get { return UICharacterCustomization.Instance.GetColorPart(colorSection); }
        set
        {
            if (UICharacterCustomization.Instance) UICharacterCustomization.Instance.SetColorPart(colorSection, value);

            this.bodyPaint = value;
            if (BodyTypeMaterial) BodyTypeMaterial.SetColor("_Color_BodyPaint", this.bodyPaint);
            UpdateColorOnRenderers("_Color_BodyPaint", this.bodyPaint);
        }
    }
    public Color EarsColor
    {
        get { return UICharacterCustomization.Instance.GetColorPart(colorSection); }
        set
        {
            if (UICharacterCustomization.Instance) UICharacterCustomization.Instance.SetColorPart(colorSection, value);

            this.earsColor = value;
            if (BodyTypeMaterial) BodyTypeMaterial.SetColor("_Color_Ears", this.earsColor);
            UpdateColorOnRenderers("_Color_Ears", this.earsColor);
        }
    }
    public Color EyeBrowsColor
    {
        get { return UICharacterCustomization.Instance.GetColorPart(colorSection); }
        set
        {
            if (UICharacterCustomization.Instance) UICharacterCustomization.Instance.SetColorPart(colorSection, value);

            this.eyebrowsColor = value;
            if (BodyTypeMaterial) BodyTypeMaterial.SetColor("_Color_EyeBrows", this.eyebrowsColor);
            UpdateColorOnRenderers("_Color_EyeBrows", this.eyebrowsColor);
        }
    }
    /// <summary>
    /// Writes the same _Color_Skin property as SkinColor, so on shared renderers whichever of the
    /// two was set last is what shows.
    /// </summary>
    public Color HeadColor
    {
        get { return UICharacterCustomization.Instance.GetColorPart(colorSection); }
        set
        {
            if (UICharacterCustomization.Instance) UICharacterCustomization.Instance.SetColorPart(colorSection, value);

            this.headColor = value;
            if (BodyTypeMaterial) BodyTypeMaterial.SetColor("_Color_Skin", this.headColor);
            UpdateColorOnRenderers("_Color_Skin", this.headColor);
        }
    }
    public Color SkinColor
    {
        get { return UICharacterCustomization.Instance.GetColorPart(colorSection); }
        set
        {
            if (UICharacterCustomization.Instance) UICharacterCustomization.Instance.SetColorPart(colorSection, value);
            this.skinColor = value;
            if (BodyTypeMaterial) BodyTypeMaterial.SetColor("_Color_Skin", this.skinColor);
            UpdateColorOnRenderers("_Color_Skin", this.skinColor);
        }
    }
    public Color EyeColor
    {
        get { return UICharacterCustomization.Instance.GetColorPart(colorSection); }
        set
        {
            if (UICharacterCustomization.Instance) UICharacterCustomization.Instance.SetColorPart(colorSection, value);

            this.eyeColor = value;
            if (BodyTypeMaterial) BodyTypeMaterial.SetColor("_Color_Eyes", this.eyeColor);
            UpdateColorOnRenderers("_Color_Eyes", this.eyeColor);
        }
    }
    public Color BeardColor
    {
        get { return UICharacterCustomization.Instance.GetColorPart(colorSection); }
        set
        {
            if (UICharacterCustomization.Instance) UICharacterCustomization.Instance.SetColorPart(colorSection, value);

            this.beardColor = value;
            if (BodyTypeMaterial) BodyTypeMaterial.SetColor("_Color_Beard", this.beardColor);
            UpdateColorOnRenderers("_Color_Beard", this.beardColor);
        }
    }
    public Color HairColor
    {
        get { return UICharacterCustomization.Instance.GetColorPart(colorSection); }
        set
        {
            if (UICharacterCustomization.Instance) UICharacterCustomization.Instance.SetColorPart(colorSection, value);

            this.hairColor = value;
            if (BodyTypeMaterial) BodyTypeMaterial.SetColor("_Color_Hair", this.hairColor);
            UpdateColorOnRenderers("_Color_Hair", this.hairColor);
        }
    }
    private void OnEnable()
    {
        if (MyButton == null) MyButton = GetComponent<Button>();
        if (MyButton != null) MyButton.onClick.AddListener(() => Clicked());
        // Removing the handler before adding it keeps exactly one subscription, however many times
        // OnEnable runs.
        UICharacterSelectRace.ChangeItemReference -= UICharacterSelectRace_ChangeItemReference;
        UICharacterSelectRace.ChangeItemReference += UICharacterSelectRace_ChangeItemReference;

    }

    private void OnDisable()
    {
        // RemoveAllListeners drops every runtime listener on this button, not only Clicked.
        // Listeners set in the Inspector remain.
        if (MyButton != null) MyButton.onClick.RemoveAllListeners();
        UICharacterSelectRace.ChangeItemReference -= UICharacterSelectRace_ChangeItemReference;
    }
    /// <summary>
    /// Runs on the static race-change event. It warns and returns when there is no swatch or the
    /// section is the enum's default value. Otherwise it defers the refresh to the end of the
    /// frame.
    /// </summary>
    private void UICharacterSelectRace_ChangeItemReference()
    {
        if (!MyColorImage || default(PlayerManager.PlayerBodyType) == colorSection)
        {
            Utils.DebugCustomDisplay(true, null,
                                     Utils.DebugCode.HighWarning, "No Color for this category!" + this.gameObject.name,
                                     Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
            return;
        }

        // Deactivating this GameObject before the frame ends stops the coroutine, and the refresh
        // is lost.
        StartCoroutine(this.WaitAFrame());
    }

    /// <summary>
    /// Waits until rendering for this frame is done, so the store is read after the rest of the
    /// frame's work. It then shows the stored color on the swatch and reapplies it through
    /// RefreshColor.
    /// </summary>
    IEnumerator WaitAFrame()
    {
        yield return new WaitForEndOfFrame();

        MyColorImage.color = UICharacterCustomization.Instance.GetColorPart(colorSection);
        RefreshColor();
    }


    // Start is called before the first frame update
    void Start()
    {
        // Must come before SetDefaultColor, whose setters write to this material.
        BodyTypeMaterial = character.GetComponentInChildren<Renderer>(true).sharedMaterial;
        // Only an Image on this object itself shares this object's parent, so the filter drops it.
        // The swatch is therefore the first descendant Image, inactive ones included.
        var validImages = GetComponentsInChildren<Image>(true).Where(x => x.gameObject.transform.parent != this.transform.parent).ToList();
        // With no swatch, setup stops here and no initial color is applied or registered. Clicked
        // would later dereference the null swatch, while the event handler only warns.
        if (validImages.Count < 1) return;
        this.MyColorImage = validImages[0];

        SetDefaultColor();
    }

    // Update is called once per frame
    void Update()
    {
        if (!CUIColorPicker) return;

        // Copies the picker's color on every frame the picker is assigned. This includes the frame
        // it is found inactive, after which the reference is dropped and copying stops until the
        // next click.
        UpdateColor();
        if (!CUIColorPicker.gameObject.activeInHierarchy)
        {
            this.CUIColorPicker = null;
        }
    }

    private void Clicked()
    {
        // includeInactive lets the picker be found while colorPickerGO is still hidden.
        this.CUIColorPicker = colorPickerGO.GetComponentInChildren<CUIColorPicker>(true);
        this.CUIColorPicker.UICharacterColorCustomization = this;
        // Seeded from the swatch before activation. From the next Update on, the picker's color
        // flows back through UpdateColor.
        this.CUIColorPicker.Color = MyColorImage.color;
        colorPickerGO.SetActive(true);
    }

    /// <summary>
    /// Treats the swatch's color at Start as the section's initial color: it is set through the
    /// property, then registered with InitializeColorPart. Some cases pass the field and others the
    /// getter, which reads back from the store under colorSection. A section without a case is left
    /// untouched.
    /// </summary>
    void SetDefaultColor()
    {
        switch (colorSection)
        {
            case PlayerManager.PlayerBodyType.Hair:
                HairColor = MyColorImage.color;
                UICharacterCustomization.Instance.InitializeColorPart(colorSection, HairColor);
                break;
            case PlayerManager.PlayerBodyType.Skin:
                SkinColor = MyColorImage.color;
                UICharacterCustomization.Instance.InitializeColorPart(colorSection, skinColor);
                break;
            case PlayerManager.PlayerBodyType.Eyes:
                EyeColor = MyColorImage.color;
                UICharacterCustomization.Instance.InitializeColorPart(colorSection, EyeColor);
                break;
            case PlayerManager.PlayerBodyType.Beard:
                BeardColor = MyColorImage.color;
                UICharacterCustomization.Instance.InitializeColorPart(colorSection, beardColor);
                break;
            case PlayerManager.PlayerBodyType.Ears:
                EarsColor = MyColorImage.color;
                UICharacterCustomization.Instance.InitializeColorPart(colorSection, EarsColor);
                break;
            case PlayerManager.PlayerBodyType.Head:
                HeadColor = MyColorImage.color;
                UICharacterCustomization.Instance.InitializeColorPart(colorSection, HeadColor);
                break;
            case PlayerManager.PlayerBodyType.EyeBrows:
                EyeBrowsColor = MyColorImage.color;
                UICharacterCustomization.Instance.InitializeColorPart(colorSection, EyeBrowsColor);
                break;
            case PlayerManager.PlayerBodyType.Scar:
                ScarsColor = MyColorImage.color;
                UICharacterCustomization.Instance.InitializeColorPart(colorSection, scarsColor);
                break;
            case PlayerManager.PlayerBodyType.BodyPaint:
                BodyPaintColor = MyColorImage.color;
                UICharacterCustomization.Instance.InitializeColorPart(colorSection, BodyPaintColor);
                break;
        }
    }

    /// <summary>
    /// Reapplies the stored color for colorSection through the matching setter. That setter also
    /// writes the color back to the store and to the renderers.
    /// </summary>
    void RefreshColor()
    {
        switch (colorSection)
        {
            case PlayerManager.PlayerBodyType.Hair:
                HairColor = UICharacterCustomization.Instance.GetColorPart(colorSection);
                break;

            case PlayerManager.PlayerBodyType.Skin:
                SkinColor = UICharacterCustomization.Instance.GetColorPart(colorSection);
                break;
            case PlayerManager.PlayerBodyType.Eyes:
                EyeColor = UICharacterCustomization.Instance.GetColorPart(colorSection);
                break;
            case PlayerManager.PlayerBodyType.Beard:
                BeardColor = UICharacterCustomization.Instance.GetColorPart(colorSection);
                break;
            case PlayerManager.PlayerBodyType.Ears:
                EarsColor = UICharacterCustomization.Instance.GetColorPart(colorSection);
                break;
            case PlayerManager.PlayerBodyType.Head:
                HeadColor = UICharacterCustomization.Instance.GetColorPart(colorSection);
                break;
            case PlayerManager.PlayerBodyType.EyeBrows:
                EyeBrowsColor = UICharacterCustomization.Instance.GetColorPart(colorSection);
                break;
            case PlayerManager.PlayerBodyType.Scar:
                ScarsColor = UICharacterCustomization.Instance.GetColorPart(colorSection);
                break;
            case PlayerManager.PlayerBodyType.BodyPaint:
                BodyPaintColor = UICharacterCustomization.Instance.GetColorPart(colorSection);
                break;
        }

    }

    /// <summary>
    /// Needs a non-null swatch and picker. The swatch takes the getter's value, which comes from
    /// the store, so it shows what UICharacterCustomization kept after SetColorPart.
    /// </summary>
    void UpdateColor()
    {
        switch (colorSection)
        {
            case PlayerManager.PlayerBodyType.Hair:
                HairColor = CUIColorPicker.Color;
                MyColorImage.color = HairColor;
                break;

            case PlayerManager.PlayerBodyType.Skin:
                SkinColor = CUIColorPicker.Color;
                MyColorImage.color = SkinColor;
                break;
            case PlayerManager.PlayerBodyType.Eyes:
                EyeColor = CUIColorPicker.Color;
                MyColorImage.color = EyeColor;
                break;
            case PlayerManager.PlayerBodyType.Beard:
                BeardColor = CUIColorPicker.Color;
                MyColorImage.color =BeardColor;
                break;
            case PlayerManager.PlayerBodyType.Ears:
                EarsColor = CUIColorPicker.Color;
                MyColorImage.color = EarsColor;
                break;
            case PlayerManager.PlayerBodyType.Head:
                HeadColor = CUIColorPicker.Color;
                MyColorImage.color = HeadColor;
                break;
            case PlayerManager.PlayerBodyType.EyeBrows:
                EyeBrowsColor = CUIColorPicker.Color;
                MyColorImage.color = EyeBrowsColor;
                break;
            case PlayerManager.PlayerBodyType.Scar:
                ScarsColor = CUIColorPicker.Color;
                MyColorImage.color = ScarsColor;
                break;
            case PlayerManager.PlayerBodyType.BodyPaint:
                BodyPaintColor = CUIColorPicker.Color;
                MyColorImage.color = BodyPaintColor;
                break;
        }

    }

    /// <summary>
    /// Must be started with StartCoroutine on an active component. The argument picks the property
    /// without being checked against this component's section. A mismatched section therefore
    /// writes that part's shader property, while the setter still stores the color under this
    /// component's colorSection. The final yield only delays completion by one frame.
    /// </summary>
    public IEnumerator UpdateColorInGame(PlayerManager.PlayerBodyType myColorSection, Color color)
    {
        yield return new WaitForEndOfFrame();
        SetColorInGame(myColorSection, color);
        yield return null;
    }

    /// <summary>
    /// Ignores colors for other sections. Many components can receive every generated color, and
    /// each applies only its own, immediately.
    /// </summary>
    public void UpdateGeneratedColor(PlayerManager.PlayerBodyType myColorSection, Color color)
    {
        if (myColorSection != colorSection) return;
        SetColorInGame(myColorSection, color);
    }

    /// <summary>
    /// The parameter shadows the field only for this switch; the setters still key the store by the
    /// field. An unmatched value does nothing.
    /// </summary>
    private void SetColorInGame(PlayerManager.PlayerBodyType colorSection, Color color)
    {
        switch (colorSection)
        {
            case PlayerManager.PlayerBodyType.Hair:
                HairColor = color;
                break;

            case PlayerManager.PlayerBodyType.Skin:
                SkinColor = color;
                break;

            case PlayerManager.PlayerBodyType.Eyes:
                EyeColor = color;
                break;

            case PlayerManager.PlayerBodyType.Beard:
                BeardColor = color;
                break;

            case PlayerManager.PlayerBodyType.Ears:
                EarsColor = color;
                break;

            case PlayerManager.PlayerBodyType.Head:
                HeadColor = color;
                break;

            case PlayerManager.PlayerBodyType.EyeBrows:
                EyeBrowsColor = color;
                break;

            case PlayerManager.PlayerBodyType.Scar:
                ScarsColor = color;
                break;

            case PlayerManager.PlayerBodyType.BodyPaint:
                BodyPaintColor = color;
                break;
        }
    }

}
