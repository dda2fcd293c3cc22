/*
 * Each frame, fits flexibleArea into the canvas width left over beside unFlexibleArea. E.g. a
 * 1080-pixel canvas at scale 1.5 is 720 units, and an unflexible area at x = -100 and 200 wide
 * uses 200. That leaves width 520, placed at x = -(200 + 260) = -460.
 */
using UnityEngine;

namespace MazeRunner
{
    public class SquadScreenNameLayoutHelper : MonoBehaviour
    {

        [SerializeField] RectTransform unFlexibleArea;
        [SerializeField] RectTransform flexibleArea;
        [SerializeField] Canvas canvas;

        protected void Update()
        {
            int windowWidth = Mathf.RoundToInt(canvas.pixelRect.width / canvas.scaleFactor);

            float unFlexWidth = Mathf.Abs(unFlexibleArea.anchoredPosition.x) + (unFlexibleArea.rect.width / 2);
            float flexWidth = windowWidth - unFlexWidth;
            
            float flexPosX = -1.0f * (unFlexWidth + (flexWidth / 2)); 

            flexibleArea.anchoredPosition = new Vector2(flexPosX, flexibleArea.anchoredPosition.y); 
            flexibleArea.sizeDelta = new Vector2(flexWidth, flexibleArea.sizeDelta.y); 
        }
    }
}
