/*
 * Fades the screen toward a colour kept per fade Type. Static Fade calls start DoFade through
 * CoroutineService, which moves the shared colour for that Type over time. Every CameraFader of
 * that Type draws the current colour over its camera after rendering. Each new Fade takes a fresh
 * id, so an older coroutine for the same Type quits at its next frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Sticky.Utils;
using Sticky.Utils.Services;

public class CameraFader : MonoBehaviour
{
	public enum Type
	{
		Game,
		GUI
	};

	private static Dictionary<Type, Color> colors = new Dictionary<Type, Color>();
	private static Dictionary<Type, int> fades = new Dictionary<Type, int>();
	private static int fadeCounter = 0;

	private static Dictionary<Type, HashSet<object>> objects = new Dictionary<Type, HashSet<object>>() {
		{ Type.Game, new HashSet<object>() },
		{ Type.GUI, new HashSet<object>() }
	};
	
	[SerializeField]
	private Type type;

	private Material mat;

	public static YieldInstruction Fade(Type type, float to, float time, object requester)
	{
		Color cur;
		// With no entry yet, TryGetValue leaves cur as the default all-zero Color, so only the
		// alpha comes from to.
		colors.TryGetValue(type, out cur);
		return Fade(type, new Color(cur.r, cur.g, cur.b, to), time, requester);
	}

	public static YieldInstruction Fade(Type type, Color to, float time, object requester)
	{
		if (!colors.ContainsKey(type))
			colors.Add(type, new Color());

		objects[type].Add(requester);

		fades[type] = fadeCounter++;
		return ServiceLocator.Instance.Get<CoroutineService>().StartCoroutine(DoFade(type, fades[type], to, time), colors);
	}

	private static IEnumerator DoFade(Type type, int fadeId, Color to, float time)
	{
		Color startColor = colors[type];

		if (time > 0)
		{
			Timer t = new Timer(time, true);
			while (t)
			{
				colors[type] = Color.Lerp(startColor, to, t.progress);
				yield return null;
				if (fades[type] != fadeId)
				{
					yield break;
				}				
			}
		}
		// A time of zero or less sets the colour at once.
		colors[type] = to;
	}

	void Start()
	{
		mat = new Material(Shader.Find("Hidden/FaderShader"));
	}

	void OnPostRender()
	{
		if (!colors.ContainsKey(type))
		{
			return;
		}
		Color col = colors[type];

		if (col.a <= 0)
		{
			return;
		}

		mat.SetPass(0);

		GL.PushMatrix();
        GL.LoadOrtho();
        GL.Begin(GL.QUADS);

		GL.Color(col);
		// LoadOrtho maps 0..1 to the whole viewport, so these four corners cover the full screen.
		GL.Vertex(new Vector3(0, 1, 0));
		GL.Vertex(new Vector3(1, 1, 0));
		GL.Vertex(new Vector3(1, 0, 0));
		GL.Vertex(new Vector3(0, 0, 0));
		
		GL.End();
		GL.PopMatrix();
	}
}
