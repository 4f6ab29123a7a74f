using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using static TagsList;

public class TextureArraySetter : MonoBehaviour
{
    [HideInInspector]
    public MaterialPropertyBlock propertyBlock;
    private int textureArrayIndex = -1;
    public Vector2Int textureIndexRange = new Vector2Int(0, 17);

    [HeaderAttribute("Will pick randomly between these two values - Max is exclusive")]
    public bool setRandomTextureOnStart = false;
    private bool isTextureRandom = false;

    [Tooltip("List of materials the property block can edit")]
    [SerializeField] private List<string> editableMaterials = new List<string>() { "M_Array", "TextureArray" };
    [SerializeField] private bool shouldGetDisabledRenderer = false;

    [Tooltip("As the buildings are expanding, we need to make sure we set the right materials even when disabled.")]
    [SerializeField] private bool shouldGetDisabledRendererForCraftingStation = false;

    [SerializeField] public List<RendererPrtoperty> myRendererProperties = new List<RendererPrtoperty>();

    [System.Serializable]
    public class RendererPrtoperty
    {
        public Renderer renderer;
        public int textureArrayValue;
    }

    private void OnEnable()
    {
        SetMaterialPropertiesFromEditor();
    }

    private bool PrefabModeIsActive()
    {
        var scene = this.gameObject.scene;
        return !string.IsNullOrEmpty(scene.path) && !string.IsNullOrEmpty(scene.name);
    }

    public void SetMaterialPropertiesFromEditor()
    {
        if (myRendererProperties.Count > 0)
        {
            UpdateMeshRendererFromList();
        }
        else
        {
            UpdateRenderer();
        }
    }

    public void UpdateRendererInEditor()
    {
        UpdateRenderer();
    }

    private void UpdateMeshRendererFromList()
    {
        if (propertyBlock == null)
        {
            propertyBlock = new MaterialPropertyBlock();
        }

        for (int i = 0; i < myRendererProperties.Count; i++)
        {
            if (myRendererProperties[i].renderer == null)
            {
                Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Error, "myRendererProperties[x].renderer is null - prefab has changed?", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
                continue;
            }

            propertyBlock.SetInt("_TextureIndex", myRendererProperties[i].textureArrayValue);
            myRendererProperties[i].renderer.SetPropertyBlock(propertyBlock);
        }
    }

    private void UpdateRenderer()
    {
        if (propertyBlock == null)
        {
            propertyBlock = new MaterialPropertyBlock();
        }

        List<Renderer> renderers = GetComponentsInChildren<Renderer>(shouldGetDisabledRenderer)
           .Where(x => x.GetComponent<TextMeshPro>() == null)
            .Where(x => !x.CompareTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.EditorOnly)))
            .ToList();

        if (shouldGetDisabledRendererForCraftingStation)
        {
            List<Renderer> FindRenderersInCraftingStation = GameObject.FindGameObjectsWithTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.CraftingStation))
            .SelectMany(go => go.GetComponentsInChildren<Renderer>(true))
            .Where(x => x.GetComponent<TextMeshPro>() == null)
            .Where(x => !x.CompareTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.EditorOnly)))
            .Where(renderer => renderer != null)
            .ToList();

            renderers = renderers.Union(FindRenderersInCraftingStation).ToList();
        }

        MaterialPropertySetterManager materialSetterManager = MaterialPropertySetterManager.Instance;

        if (materialSetterManager == null)
        {
            materialSetterManager = FindObjectOfType<MaterialPropertySetterManager>();
        }

        if (materialSetterManager == null)
        {
            materialSetterManager = Utils.FindComponentInChildrenWithTag<MaterialPropertySetterManager>(gameObject, TagsList.ReturnSelectedTag(TagsList.TagsLists.MaterialPropertySetterManager));
        }

        if (materialSetterManager == null)
        {
            Utils.DebugCustomDisplay(true, this.gameObject, Utils.DebugCode.HighWarning, "Didn't find MaterialPropertySetterManager - CANNOT upgrade materials / textures.", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
            return;
        }

        myRendererProperties.Clear();
        foreach (Renderer renderer in renderers)
        {
            if (renderer.sharedMaterial == null) continue;

            if (editableMaterials.Contains(renderer.sharedMaterial.name))
            {
                // No random texture, then only set the texture array if the current name is a key in the dictionnary
                if (!isTextureRandom)
                {
                    // Set a new array texture index
                    textureArrayIndex = materialSetterManager.ReturnIndexFromCurrentMaterial(renderer.tag);

                    if (textureArrayIndex < 0)
                    {
                        continue;
                    }

                }

                // Random texture, then set the random texture if the current index is a valid index in the array texture
                if (isTextureRandom)
                {
                    if (!materialSetterManager.ReturnIfTagIsValid(renderer.tag))
                    {
                        continue;
                    }
                }

                propertyBlock.SetInt("_TextureIndex", textureArrayIndex);
                renderer.SetPropertyBlock(propertyBlock);
                myRendererProperties.Add(new RendererPrtoperty { renderer = renderer, textureArrayValue = textureArrayIndex });
            }
        }
        SetDirty();
        isTextureRandom = false;
    }

    private void SetDirty()
    {
#if UNITY_EDITOR
        UnityEditor.EditorUtility.SetDirty(this);
#endif
    }

    private void SetRandomTextureIndex()
    {
        textureArrayIndex = Random.Range(textureIndexRange.x, textureIndexRange.y);
        isTextureRandom = true;
    }
}
