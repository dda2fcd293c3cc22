/*
 * Holds the runner's current visual model and exposes its root, Animation, AnimationProperties and
 * MaterialManager. SetGraphics adopts a new model, passes animation state from the previous model
 * and then destroys the previous model. EnableGraphics and DisableGraphics toggle the current
 * model and throw if there is none.
 */
using UnityEngine;
using System;
using GalvaVik;

namespace MazeRunner
{
	public class RunnerGraphics : MonoBehaviour
	{
		public Transform GraphicsRoot { get; private set; }
		public GameObject Graphics { get; private set; }
		public Animation GraphicsAnimation { get; private set; }
		public AnimationProperties GraphicsAnimationProperties { get; private set; }
		public MaterialManager Materials { get; private set; }

		public void SetGraphics(GameObject graphics)
		{
			// Ensures every adopted model has a MaterialManager, adding one when missing.
			Materials = graphics.GetComponent<MaterialManager>();
			if (Materials == null)
			{
				Materials = graphics.AddComponent<MaterialManager>();
			}

			Transform graphicsTransform = graphics.transform;
			graphicsTransform.SetParent(transform);
			graphicsTransform.localPosition = Vector3.zero;
			graphicsTransform.localRotation = Quaternion.identity;

			// The true argument includes inactive children in the search.
			Animation newGraphicsAnimation = graphics.GetComponentInChildren<Animation>(true);
			if (newGraphicsAnimation != null)
			{
				newGraphicsAnimation.playAutomatically = false;
				// GraphicsAnimation still refers to the old model here, so both animations are
				// handed to CopyState before CleanupGraphic destroys the old model.
				if (GraphicsAnimation != null)
				{
					AnimationExtensions.CopyState(newGraphicsAnimation, GraphicsAnimation);
				}
			}

			// Must run before Graphics is reassigned, otherwise it would destroy the newly adopted
			// model instead of the old one.
			CleanupGraphic();
			Graphics = graphics;
			GraphicsRoot = graphicsTransform;
			GraphicsAnimation = newGraphicsAnimation;
			GraphicsAnimationProperties = Graphics.GetComponentInChildren<AnimationProperties>(true);


		}

		public void CleanupGraphic()
		{
			if(Graphics != null)
			{
				GameObject.Destroy(Graphics);
				Graphics = null;
			}
		}

		public void DisableGraphics()
		{
			if (Graphics == null)
			{
				// Throws rather than ignoring the call when no model has been set or after
				// CleanupGraphic.
				throw new ArgumentException("[RunnerGraphics] There are no graphics to disable.");
			}
			Graphics.SetActive(false);
		}

		public void EnableGraphics()
		{
			if (Graphics == null)
			{
				throw new ArgumentException("[RunnerGraphics] There are no graphics to enable.");
			}
			Graphics.SetActive(true);
		}
	}
}
