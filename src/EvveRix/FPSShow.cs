/*
 * Measures the frame rate over windows of at least half a second and writes it to a Text component
 * on the same object.
 */
using UnityEngine;

namespace EvveRix
{
    using UnityEngine;
using UnityEngine.UI;

    public class FPSShow : MonoBehaviour
    {
        private float updateInterval = 0.5f;
        private double lastInterval;                 //  最后间隔
        private int frames;                          //  帧
        private float fps;                           //  帧数

        // Use this for initialization
        void Start()
        {
            lastInterval = Time.realtimeSinceStartup;
            frames = 0;
        }

        // Update is called once per frame
        void Update()
        {
            ++frames;
            float timeNow = Time.realtimeSinceStartup;
            if (timeNow > lastInterval + updateInterval)
            {
                // Divides frames by the real time elapsed, so 31 frames over 0.52 seconds gives
                // about 59.6.
                fps = (float)(frames / (timeNow - lastInterval));
                frames = 0;
                lastInterval = timeNow;
            }
        }
        
        void OnGUI()
        {
            // OnGUI can run several times per frame; each call only rewrites the latest value.
            GetComponent<Text>().text = "FPS: " + fps.ToString("F");
        }

    }
}
