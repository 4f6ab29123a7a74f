using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TutorialFrame : MonoBehaviour
{
    [SerializeField] private Sprite horizontalFrame;
    [SerializeField] private Sprite verticalFrame;
    //This is the gameobject holding the main frame image to be changed at runtime
    [SerializeField] private Image frameImage;
    [SerializeField] private GameObject arrowLeft;
    [SerializeField] private GameObject arrowRight;
    [SerializeField] private GameObject arrowUp;

    [Tooltip("Frame that will auto scale based on the content RECT below")]
    [SerializeField] private RectTransform frame;
    [Tooltip("This is the dynamic content that needs to be used as a ref for the frame")]
    [SerializeField] private RectTransform content;

    [SerializeField] float offsetFrame = 7.5f; // Because we have a combination of vertical with horizontal images, we need to offset the frame for it to fit properly, ugh.. I messed up the fliping of my images horizontally! 

    public enum ArrowDisplay
    {
        None,
        Left, 
        Right, 
        Both, 
        Up
    };

    /// <summary>
    /// Kept so the coroutine applies the most recent request, even if UpdateFrame is called again
    /// before the frame ends.
    /// </summary>
    private ArrowDisplay MyArrowDisplay { get; set; }

    public void UpdateFrame(ArrowDisplay arrowDisplay)
    {
        MyArrowDisplay = arrowDisplay;

        // Coroutines can't start on an inactive object. While inactive, only the arrow choice is
        // stored and the frame is not updated.
        if(gameObject.activeInHierarchy)
            StartCoroutine(WaitForUpdate());
    }

    IEnumerator WaitForUpdate()
    {
        // Waits for the end of the frame so the content rect holds its size for this frame before
        // the frame is resized to match it.
        yield return new WaitForEndOfFrame();

        switch (MyArrowDisplay)
        {
            case ArrowDisplay.None:
                ActivateHorizontalFrame(false, false, false);
                break;
            case ArrowDisplay.Left:
                // The arguments are in the order (isHorizontal, isRight, isLeft), so Left passes
                // true as the last one.
                ActivateHorizontalFrame(false, false, true);
                break;
            case ArrowDisplay.Right:
                ActivateHorizontalFrame(false, true, false);
                break;
            case ArrowDisplay.Both:
                ActivateHorizontalFrame(false, true, true);
                break;
            case ArrowDisplay.Up:
                // The up arrow is the only layout that uses the horizontal sprite. All others use
                // the vertical one.
                ActivateHorizontalFrame(true, false, false);
                break;
        }

        // The height is padded to fit the mixed sprites. Content of 200 by 80 gives a frame of 200
        // by 87.5 with the default offset.
        frame.sizeDelta = new Vector2(content.sizeDelta.x, content.sizeDelta.y + offsetFrame);

        yield return null;
    }

    // We are disabling one arrow or the other because both frame are quite different
    void ActivateHorizontalFrame(bool isHorizontal, bool isRight, bool isLeft)
    {
        frameImage.sprite = isHorizontal ? horizontalFrame : verticalFrame;
        arrowUp.SetActive(isHorizontal);
        arrowLeft.SetActive(isLeft);
        arrowRight.SetActive(isRight);

    }
}
