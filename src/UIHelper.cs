using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ----------------------------------------------------->
/// 
/// This script manages the UI helper window
/// 
/// <summary/>
/// ----------------------------------------------------->
/// </summary/>
public class UIHelper : MonoBehaviour
{
    [SerializeField]
    private GameObject worldMap = default;
    [SerializeField]
    private Button closeButtonMap = default;
    [SerializeField]
    private GameObject helper = default;
    [SerializeField]
    private Button closeButtonControls = default;

    // Start is called before the first frame update
    void Start()
    {
        helper.SetActive(false);
        worldMap.SetActive(false);

        // Both close buttons close both panels.
        closeButtonControls.onClick.AddListener(() => { CloseUI(); });
        closeButtonMap.onClick.AddListener(() => { CloseUI(); });
    }

    private void CloseUI()
    {
        helper.SetActive(false);
        worldMap.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        // Escape toggles the map only while the help panel is closed, and Tab toggles the help
        // only while the map is closed, so the two never open together.
        if (Input.GetKeyDown(KeyCode.Escape) && !helper.activeSelf)
        {
            worldMap.SetActive(!worldMap.activeSelf);

        }

        if (Input.GetKeyDown(KeyCode.Tab) && !worldMap.activeSelf)
        {
            helper.SetActive(!helper.activeSelf);
        }
    }
}
