/*
 * Shows a frame-rate readout and a bottom panel with the user layer's pay total, layer name and
 * reward counters. A button shows or hides the panel and refreshes its text at once, and the text
 * also refreshes every second while the panel is visible.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class DebugUI : MonoBehaviour
{
	public UnityEngine.UI.Button debugButton;
	public UnityEngine.UI.Text fpsText;
	public UnityEngine.UI.Text bottomText;
	public GameObject bottomPanel;

	private float lastInterval;
	private int frames = 0;
	private readonly double updateInterval = 0.25;

	void Awake() {
        bottomPanel.SetActive(false);
	}

	void Start ()
    {
        lastInterval = Time.realtimeSinceStartup;
        frames = 0;

        debugButton.SetClick(() => {
            bottomPanel.SetActive(!bottomPanel.activeSelf);
            UpdateUI();
        });
		// Runs UpdateUI at once and then every second, and UpdateUI does nothing while the panel
		// is hidden.
		InvokeRepeating("UpdateUI", 0, 1);
    }

	void UpdateUI()
	{
		if (bottomPanel.activeSelf)
		{
			string info = "充值总额: " + GD.UserLayer.TotalCent;
			info += "\t当前分层: " + GD.UserLayer.Name;
			info += "\n游戏: " + GD.UserLayer.DebugGame;
			info += "\t体力: " + GD.UserLayer.DebugHeart;
			info += "\t错误: " + GD.UserLayer.DebugWrong;
			info += "\tCD: " + GD.UserLayer.DebugCD;
			bottomText.text = info;
		}
	}

	void Update ()
	{
        this.frames ++;
        float timeNow = Time.realtimeSinceStartup;
        if (timeNow > lastInterval + updateInterval)
        {
            // Realtime is not affected by time scale; for example, 15 frames over 0.3 s gives 50,
            // shown as FPS:50.
            float fps = frames / (timeNow - lastInterval);
            fpsText.text = "FPS:" + fps.ToString("0.#");
            frames = 0;
            lastInterval = timeNow;
        }
    }
}
