/*
 * Animates a number of sprite images flying from one transform to another, for example collected
 * loot. Each AnimateSprites call creates hidden Image children and queues a command. Update
 * advances every command by the frame time and staggers the instances across emissionTime. Each
 * instance moves for animationTime, and a command is destroyed together with its images once its
 * total time passes emissionTime plus animationTime.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace MazeRunner
{
		public class AnimateSpritesToPosition : MonoBehaviour
		{
			protected void Update()
			{
				// Iterates backwards so that RemoveAt does not skip the command after the one
				// removed.
				for (int i = this.commands.Count - 1; i >= 0; i--)
				{
					this.AnimateCommand(this.commands[i], Time.deltaTime);
					if (this.commands[i].Time > this.emissionTime + this.animationTime)
					{
						for (int j = 0; j < this.commands[i].Instances.Length; j++)
						{
							UnityEngine.Object.Destroy(this.commands[i].Instances[j].gameObject);
						}
						this.commands.RemoveAt(i);
					}
				}
			}

			/// <summary>
			/// The instance count is the smaller of maxCount and amount, rounded down; maxCount 10
			/// with amount 25 gives 10 images. An amount of 0 queues a command with no images,
			/// which is removed once its time runs out.
			/// </summary>
			public void AnimateSprites(Sprite sprite, int amount, Transform from, Transform to)
			{
				AnimateSpritesToPosition.SpriteAnimationCommand spriteAnimationCommand = new AnimateSpritesToPosition.SpriteAnimationCommand();
				spriteAnimationCommand.Sprite = sprite;
				spriteAnimationCommand.From = from;
				spriteAnimationCommand.To = to;
				int num = Mathf.FloorToInt(Mathf.Min(this.maxCount, (float)amount));
				spriteAnimationCommand.Instances = new Image[num];
				spriteAnimationCommand.EndPositionOffset = new Vector3[num];
				for (int i = 0; i < num; i++)
				{
					GameObject gameObject = new GameObject(sprite.name + "_" + i);
					gameObject.transform.parent = base.transform;
					gameObject.transform.Reset(false);
					spriteAnimationCommand.Instances[i] = gameObject.AddComponent<Image>();
					spriteAnimationCommand.Instances[i].sprite = sprite;
					// A random point on the unit sphere, scaled per axis, spreads the landing
					// points around the target.
					spriteAnimationCommand.EndPositionOffset[i] = Vector3.Scale(UnityEngine.Random.onUnitSphere, this.endPositionOffset);
					gameObject.SetActive(false);
				}
				this.commands.Add(spriteAnimationCommand);
			}

			private void AnimateCommand(AnimateSpritesToPosition.SpriteAnimationCommand spriteAnimationCommand, float deltaTime)
			{
				spriteAnimationCommand.Time += deltaTime;
				for (int i = 0; i < spriteAnimationCommand.Instances.Length; i++)
				{
					// Instance i starts at emissionTime / count * i. With emissionTime 1, 4 images
					// and animationTime 0.5, image 2 runs from 0.5 to 1.0, and at time 0.75 it is
					// halfway along its path.
					float num = this.emissionTime / (float)spriteAnimationCommand.Instances.Length * (float)i;
					float num2 = num + this.animationTime;
					bool flag = spriteAnimationCommand.Time > num && spriteAnimationCommand.Time < num2;
					spriteAnimationCommand.Instances[i].gameObject.SetActive(flag);
					if (flag)
					{
						float num3 = (spriteAnimationCommand.Time - num) / (num2 - num);
						// The start and end positions are read every frame, so images follow the
						// two transforms if they move.
						spriteAnimationCommand.Instances[i].transform.position = Vector3.Lerp(spriteAnimationCommand.From.position, spriteAnimationCommand.To.position + spriteAnimationCommand.EndPositionOffset[i], num3);
						// Scale goes from scaling.x at the start to scaling.y on arrival.
						spriteAnimationCommand.Instances[i].transform.localScale = Vector3.one * Mathf.Lerp(this.scaling.x, this.scaling.y, num3);
					}
				}
			}

			[SerializeField]
			private float maxCount;

			[SerializeField]
			private float emissionTime;

			[SerializeField]
			private float animationTime;

			[SerializeField]
			private Vector3 endPositionOffset;

			[SerializeField]
			private Vector2 scaling = Vector2.one;

			private List<AnimateSpritesToPosition.SpriteAnimationCommand> commands = new List<AnimateSpritesToPosition.SpriteAnimationCommand>();

			private class SpriteAnimationCommand
			{
				[SerializeField]
				public Sprite Sprite;

				[SerializeField]
				public Image[] Instances;

				[SerializeField]
				public Transform From;

				[SerializeField]
				public Transform To;

				[SerializeField]
				public float Time;

				[NonSerialized]
				public Vector3[] EndPositionOffset;
			}
		}
}
