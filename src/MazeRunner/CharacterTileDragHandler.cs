using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

namespace MazeRunner
{
	/// <summary>
	/// This class provides dragging functionality for the character Tile prefab
	/// </summary>
	public class CharacterTileDragHandler : MonoBehaviour, IDragHandler, IEndDragHandler
	{
		private RectTransform rectTrans = null;
		private RectTransform canvasRectTrans = null;
		public Camera UICamera { get; set; }

		private Vector3 originalLocalPosition;
		private CanvasGroup canvasGroup;


		/// <summary>
		/// Called by a BaseInputModule while the tile is being dragged.
		/// </summary>
		/// <param name="eventData">Current event.</param>
		public void OnDrag(PointerEventData eventData)
		{
			canvasGroup.blocksRaycasts = false;
			Vector3 worldPos;
			if (RectTransformUtility.ScreenPointToWorldPointInRectangle(canvasRectTrans, eventData.position, this.UICamera, out worldPos))
			{
				rectTrans.position = worldPos;
			}
		}


		/// <summary>
		/// Called by a BaseInputModule when a drag is ended.
		/// </summary>
		/// <param name="eventData">The current event data.</param>
		public void OnEndDrag(PointerEventData eventData)
		{
			StartCoroutine(this.MoveTileBack());
		}

		/// <summary>
		/// Called when the script instance is being loaded.
		/// </summary>
		protected void Awake()
		{
			this.canvasRectTrans = this.GetComponentInParent<Canvas>().transform as RectTransform;
			this.rectTrans = this.transform as RectTransform;
			this.canvasGroup = this.gameObject.AddComponent<CanvasGroup>();
		}

		/// <summary>
		/// Called once at the beginning of the scene
		/// </summary>
		protected void Start()
		{
			this.originalLocalPosition = this.rectTrans.localPosition;
		}

		private IEnumerator MoveTileBack()
		{

			while (this.rectTrans.localPosition != this.originalLocalPosition)
			{
				this.rectTrans.localPosition = Vector3.MoveTowards(this.rectTrans.localPosition, this.originalLocalPosition, 10000f * Time.deltaTime);
				yield return null;
			}

			this.canvasGroup.blocksRaycasts = true;
		}
	}
}
