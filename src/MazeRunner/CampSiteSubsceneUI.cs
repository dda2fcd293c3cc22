/*
 * Keeps a UI element on the canvas pinned over one camp subscene's label anchor. Each LateUpdate
 * it asks the current camp site for the anchor's screen point, clamps it inside the configured
 * screen margins, picks the element's floating layout side from the screen half, and converts the
 * point onto the canvas. The element is hidden whenever there is no camp, no visible anchor or no
 * canvas hit.
 */
using UnityEngine;
using Sticky.Utils.Services;
using Sticky.Utils;

namespace MazeRunner
{
public class CampSiteSubsceneUI : MonoBehaviour
{
    [SerializeField]
    private RectTransform targetObject;

    /// <summary>
    /// Normalized margins from the edges, where if 1 the UI element will be outside of the sreen.
    /// </summary>
    [SerializeField]
    private Vector2 screenSpaceMargin; // Partial Screen Space

    [SerializeField]
    private UIElement uiElement;

    [SerializeField]
    private CampSite.Subscene subscene;

    private CampSiteService service;

    private Canvas canvas;
    private RectTransform canvasRect;

    protected void OnEnable()
    {
        service = ServiceLocator.Instance.Get<CampSiteService>();
        canvas = GetComponentInParent<Canvas>();
        canvasRect = canvas.GetComponent<RectTransform>();
    }

    /// <summary>
    /// LateUpdate runs after every Update, so the label uses the camera position that is final for
    /// this frame whenever the camera is moved in Update.
    /// </summary>
    protected void LateUpdate()
    {
        UpdateUI();
    }

    private void UpdateUI()
    {
        CampSite campSite = service.CurrentCampSite;
        if (campSite == null)
        {
            SetEnabled(false);
            return;
        }

        Vector3? labelPosition = campSite.GetLabelLocation(subscene);

        if (labelPosition == null)
        {
            SetEnabled(false);
            return;
        }

        // Margins are fractions of the screen size: with x = 0.1 on a 1000-pixel-wide screen, the
        // point is clamped to the range 100 to 900.
        float leftmostX = screenSpaceMargin.x * Screen.width;
        float rightmostX = Screen.width - leftmostX;

        float topMostY = screenSpaceMargin.y * Screen.height;
        float bottomMostY = Screen.height - topMostY;

        float targetXScreen = Mathf.Clamp(labelPosition.Value.x, leftmostX, rightmostX);
        float targetYScreen = Mathf.Clamp(labelPosition.Value.y, topMostY, bottomMostY);

        // A point right of the screen centre selects the Left setting, and a point at or left of
        // the centre selects Right.
        UIElementFloatingLayoutSetting.Setting anchorSide =
            targetXScreen > Screen.width * 0.5f
                ? UIElementFloatingLayoutSetting.Setting.Left
                : UIElementFloatingLayoutSetting.Setting.Right;
        
        uiElement.Get<UIElementFloatingLayoutSetting>(null).SetData(anchorSide);

        Vector3 screenPos;
        // This casts the screen point through the canvas camera onto the canvas plane and returns
        // false when that ray misses the plane.
        if (!RectTransformUtility.ScreenPointToWorldPointInRectangle(
                canvasRect,
                new Vector2(targetXScreen, targetYScreen),
                canvas.worldCamera,
                out screenPos))
        {
            SetEnabled(false);
            return;
        }

        SetEnabled(true);
        targetObject.position = screenPos;
    }

    private void SetEnabled(bool enabled)
    {
        targetObject.gameObject.SetActive(enabled);
    }
}
}
