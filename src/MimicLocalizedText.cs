/*
 * Each frame copies the source text's current string into the target, wrapped as an unlocalized
 * string item with no effect.
 */
using UnityEngine;
using Sticky.Utils;
using Sticky.Utils.Localization;

public class MimicLocalizedText : MonoBehaviour
{

  [SerializeField]
  private LocalizedText targetText;
  [SerializeField]
  private LocalizedText sourceText;
	
	// Update is called once per frame
	void Update ()
	{
    this.targetText.text = (string) new UnlocalizedStringItem(this.sourceText.text, StringItem.Effect.NoEffect);
	}
}
