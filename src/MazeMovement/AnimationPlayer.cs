/*
 * Wraps the legacy Animation component of the assigned runner graphics so callers can cross-fade,
 * blend, queue and inspect clips by name. Every operation first checks through Validate that the
 * component exists and has the named clip, and otherwise does nothing or returns false. Fade
 * lengths come from the graphics' AnimationProperties when present, and are 0.1 seconds otherwise.
 */
using UnityEngine;


namespace MazeMovement
{
	public class AnimationPlayer : MonoBehaviour
	{
		[SerializeField]
		private MazeRunner.RunnerGraphics graphics = null;

		protected Animation Anim
		{
			get { return graphics.GraphicsAnimation; }
		}

		protected AnimationProperties AnimProps
		{
			get { return graphics.GraphicsAnimationProperties; }
		}

		public MazeRunner.RunnerGraphics Graphics
		{
			get { return graphics; }
			set { graphics = value; }
		}

		public bool Validate(string animationName)
		{
			bool v = Anim != null && Anim.GetClip(animationName) != null;

			return v;
		}

		public void StopAnimations()
		{
			if (Anim != null)
			{
				Anim.Stop();
			}
		}

		public void StopAnimation(string animationName)
		{
			if (Validate(animationName))
			{
				// Stopping fades the clip's weight to zero over its fade-in time rather than
				// cutting it off.
				Anim.Blend(animationName, 0, (AnimProps != null) ? AnimProps.GetFadeInTime(animationName) : 0.1f);
			}
		}

		public void Rewind(string animationName)
		{
			if (Validate(animationName))
			{
				Anim.Rewind(animationName);
			}
		}

		public void SyncTime(string animationName1, string animationName2)
		{
			if (Validate(animationName1) && Validate(animationName2))
			{
				// The modulo keeps only the position within the current loop, so a source at
				// normalized time 2.3 puts the target at 0.3.
				Anim[animationName1].normalizedTime = Anim[animationName2].normalizedTime % 1;
			}
		}

		public void CrossFadeAnimation(string animationName, float? overrideFadeLenght = null)
		{
			if (Validate(animationName))
			{
				float lenght;

				// An explicit fade length takes precedence over the configured one, even when it
				// is zero.
				if (overrideFadeLenght.HasValue == true)
				{
					lenght = overrideFadeLenght.Value;
				}
				else if (AnimProps != null)
				{
					lenght = AnimProps.GetFadeInTime(animationName);
				}
				else
				{
					lenght = 0.1f;
				}

				Anim.CrossFade(animationName, lenght);
			}
		}

		public void Blend(string animationName, float targetWeight, float fadeLenght)
		{
			if (Validate(animationName))
			{
				Anim.Blend(animationName, targetWeight, fadeLenght);
			}
		}

		public void EnableAnimation(string animationName)
		{
			if (Validate(animationName))
			{
				Anim[animationName].enabled = true;
			}
		}

		public void QueueAnimation(string animationName)
		{
			if (Validate(animationName))
			{
				Anim.CrossFadeQueued(animationName, (AnimProps != null) ? AnimProps.GetFadeInTime(animationName) : 0.1f);
				// Queued clips get a looping wrap mode, so they repeat once they start.
				Anim[animationName].wrapMode = WrapMode.Loop;
			}
		}

		public bool AnimationEnded(string animationName)
		{
			if (Validate(animationName))
			{
				float fadeTime = (AnimProps != null) ? AnimProps.GetFadeInTime(animationName) : 0.1f;
				// Counts the clip as ended one fade length early: with length 1.0 and fade 0.1,
				// this returns true once time reaches 0.9.
				return Anim[animationName].time >= Anim[animationName].length - fadeTime;
			}

			return false;
		}

		public void SetTime(string animationName, float w)
		{
			if (Validate(animationName))
			{
				Anim[animationName].normalizedTime = w;
			}
		}

		public void SetSpeed(string animationName, float speed)
		{
			if (Validate(animationName))
			{
				Anim[animationName].speed = speed;
			}
		}

		public void SetWeight(string animationName, float w)
		{
			if (Validate(animationName))
			{
				Anim[animationName].weight = w;
			}
		}
	}
}
