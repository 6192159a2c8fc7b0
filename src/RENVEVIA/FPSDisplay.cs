/*
 * Shows a smoothed frame rate as a whole number in the sibling TextMeshPro text every frame.
 */
using UnityEngine;
using TMPro;

namespace RENVEVIA
{
    public class FPSDisplay : MonoBehaviour
    {
        float deltaTime = 0.0f;

        TextMeshProUGUI textMesh;

        void Awake()
        {
            textMesh = gameObject.GetComponent<TextMeshProUGUI>();
            Assert.IsAssigned (textMesh);
        }

        void Update()
        {
            // Moves the average 10% toward the latest frame time; starting from 0, a 0.016 s frame
            // gives 0.0016, which shows 625 until the average settles.
            deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
            float fps = 1.0f / deltaTime;
            textMesh.text = string.Format("{0:0.}", fps);
        }

        void OnDestroy()
        {
            textMesh = null;
        }
    }
}
