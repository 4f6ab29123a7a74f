/*
 * Each frame, hides goToDisable when this text's rect leaves a vertical band derived from
 * ParentRectTransform, and shows it again when it returns. Nothing happens until another script
 * assigns ParentRectTransform. The parent's starting height is recorded once, and later movement
 * is measured against it.
 */
using UnityEngine;

public class UIDisableTMPOutsideOfRect : MonoBehaviour
{
    public GameObject goToDisable;

    private float offsetBuffer = 40;
    private float initScreenPos;
    private float currentScreenPos;

    private RectTransform TMPRectTransform { get; set; }
    private float ParentPosY { get; set; }
    private Transform ParentTransform { get; set; }
    public RectTransform ParentRectTransform { get; set; }
    private bool IsInitScreenPosSet { get; set; }

    void OnEnable()
    {
        if (TMPRectTransform == null)
        {
            TMPRectTransform = GetComponent<RectTransform>();
        }
    }

    void Update()
    {
        if (!TMPRectTransform)
        {
            return;
        }

        if(!ParentRectTransform)
        {
            return;
        }

        if (ParentRectTransform != null && !IsInitScreenPosSet)
        {
            // Records the parent's y on the first frame it is available; currentScreenPos then
            // holds how far the parent has moved since.
            initScreenPos = ParentRectTransform.position.y;
            IsInitScreenPosSet = true;
        }

        if (ParentTransform == null)
        {
            ParentTransform = ParentRectTransform.transform;
        }

        // The lower bound is the world y of the parent rect's bottom-left corner, minus the text
        // height, minus the buffer. For example, 100 - 30 - 40 = 30. Zero means not yet computed,
        // so a result of exactly zero is recomputed every frame.
        if (ParentPosY == 0)
        {
            ParentPosY = ParentRectTransform.TransformPoint(ParentRectTransform.rect.position).y - TMPRectTransform.rect.height - offsetBuffer;
        }

        currentScreenPos = ParentRectTransform.position.y - initScreenPos;

        // Hides when the text's bottom-left corner falls below the shifted lower bound, or when
        // its pivot sits more than offsetBuffer above the parent's pivot. The same shift is added
        // to both sides of the second test.
        if (ParentPosY + currentScreenPos > TMPRectTransform.TransformPoint(TMPRectTransform.rect.position).y
             || ParentTransform.position.y + currentScreenPos  + offsetBuffer < TMPRectTransform.transform.position.y + currentScreenPos)
        {
            // The activeSelf checks avoid calling SetActive every frame.
            if(goToDisable.activeSelf)
            {
                goToDisable.SetActive(false);
            }
        }
        else
        {
            if (!goToDisable.activeSelf)
            {
                goToDisable.SetActive(true);
            }
        }
    }
}
