/*
 * Averages the frame rate over windows of updateInterval seconds and writes it to a TextMeshPro
 * label, coloured red below 10, yellow below 30 and green otherwise; Start turns the component off
 * when no label is assigned.
 */
using UnityEngine;

/// <summary>
/// Display the FPS count in the TMP
/// </summary>
public class FPSCounter : MonoBehaviour
{
    public float updateInterval = 0.5f;
    private float accum;
    private int frames;
    private float timeleft;

    [SerializeField] private TMPro.TextMeshProUGUI textMesh;

    private void Start()
    {
        if (!textMesh)
        {
            Utils.DebugCustomDisplay(true, this.gameObject, Utils.DebugCode.Informative,
                "UtilityFramesPerSecond needs a Text UI child component!", Utils.DebugCode.Informative, "",
                Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");

            enabled = false;
            return;
        }

        timeleft = updateInterval;
    }

    private void Update()
    {
        if (!textMesh)
        {
            return;
        }

        timeleft -= Time.deltaTime;
        // Adds this frame's rate, scaled by timeScale, so the shown value is the mean of per-frame
        // rates; at timeScale 1, 25 frames of 0.02 s sum to 1250 and display 50.00 FPS.
        accum += Time.timeScale / Time.deltaTime;
        ++frames;

        // Interval ended - update GUI text and start new interval
        if (timeleft <= 0.0)
        {
            // display two fractional digits (f2 format)
            float fps = accum / frames;

            var format = string.Format("{0:F2} FPS", fps);
            textMesh.text = format;

            if (fps < 10)
            {
                textMesh.color = Color.red;
            }
            else
            {
                if (fps < 30)
                {
                    textMesh.color = Color.yellow;
                }
                else
                {
                    textMesh.color = Color.green;
                }
            }

            // Starting a fresh window keeps each reading independent of the earlier ones.
            timeleft = updateInterval;
            accum = 0.0f;
            frames = 0;
        }
    }
}
