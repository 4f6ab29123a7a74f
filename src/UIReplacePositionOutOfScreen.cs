/*
 * Moves a RectTransform back inside the screen when settings are applied, and also on enable if
 * the flag is set. After a short real-time delay it rebuilds the layout and reads the rect's four
 * world corners. If any corner lies outside the screen rectangle, the position is clamped so that
 * half the width and half the height stay inside each edge.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UIReplacePositionOutOfScreen : MonoBehaviour
{
    [Tooltip("Should the script trigger when the object is enabled? Useful when the canvas is disabled and don't use the canvas callbacks")]
    [SerializeField]
    private bool shouldTriggerOnEnable;

    [ConditionalHide(nameof(shouldTriggerOnEnable), true)]
    [SerializeField]
    private RectTransform myRectUIToReplace;

    private void OnEnable()
    {
        SettingsManager.SettingsApplied -= SettingsHaveBeenApplied;
        SettingsManager.SettingsApplied += SettingsHaveBeenApplied;

        if (shouldTriggerOnEnable)
        {
            SettingsHaveBeenApplied();
        }
    }

    private void OnDisable()
    {
        SettingsManager.SettingsApplied -= SettingsHaveBeenApplied;
    }

    private void SettingsHaveBeenApplied()
    {
        StartCoroutine(ReplaceIfOutOfScreen(myRectUIToReplace));
    }

    public IEnumerator ReplaceIfOutOfScreen(RectTransform currentRectUI)
    {
        // Realtime waiting lets the check run even while Time.timeScale is 0.
        yield return new WaitForSecondsRealtime(0.1f);

        if (currentRectUI == null)
        {
            // When no RectTransform is assigned or passed, the component's own RectTransform is
            // used.
            currentRectUI = GetComponent<RectTransform>();
        }

        LayoutRebuilder.ForceRebuildLayoutImmediate(currentRectUI);
        // GetWorldCorners fills bottom-left, top-left, top-right, bottom-right, so [2]-[0] gives
        // the width and [1]-[0] the height.
        Vector3[] _worldCorners = new Vector3[4];

        if (currentRectUI)
        {
            currentRectUI.GetWorldCorners(_worldCorners);
        }

        // Corners are compared with a pixel rectangle of the screen, which matches world
        // coordinates on a screen-space overlay canvas.
        Rect _rectScreen = new(0f, 0f, Screen.width, Screen.height);
        bool _isOutOfScreen = false;

        Vector3 _uiPosition = currentRectUI.transform.position;

        foreach (Vector3 _corner in _worldCorners)
        {
            if (!_rectScreen.Contains(_corner))
            {
                _isOutOfScreen = true;
                break;
            }
        }

        if (_isOutOfScreen)
        {
            // Example: a 200-pixel-wide rect on a 1920-pixel screen has its x clamped to the range
            // 100–1820. This range treats the transform position as the rect's center.
            float _minX = _rectScreen.xMin + (_worldCorners[2].x - _worldCorners[0].x) / 2f;
            float _maxX = _rectScreen.xMax - (_worldCorners[2].x - _worldCorners[0].x) / 2f;
            _uiPosition.x = Mathf.Clamp(currentRectUI.transform.position.x, _minX, _maxX);

            float _minY = _rectScreen.yMin + (_worldCorners[1].y - _worldCorners[0].y) / 2f;
            float _maxY = _rectScreen.yMax - (_worldCorners[1].y - _worldCorners[0].y) / 2f;
            _uiPosition.y = Mathf.Clamp(currentRectUI.transform.position.y, _minY, _maxY);

            currentRectUI.transform.position = _uiPosition;
        }
    }
}
