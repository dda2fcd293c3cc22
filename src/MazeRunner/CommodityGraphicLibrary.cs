/*
 * Builds the 3D models of runners and outfits from their parts, loaded from Resources: each runner
 * has a head and a gender, each outfit a body per gender and may bring a head of its own instead of
 * the runner's. A runner's model is the outfit's body for the runner's gender with the head set on
 * the body's head bone, its materials tinted with the outfit's colour. A part whose art is missing
 * is built as a blank model (an empty object with an animation player) named after it.
 */
using System;
using GalvaVik;
using SkinnedCharacter;
using Sticky.Utils.Services;
using Store;
using UnityEngine;

namespace MazeRunner
{
	public class CommodityGraphicLibrary : ScriptableObject, IService
	{
		[SerializeField] private CommodityHeadSettings[] heads = new CommodityHeadSettings[0];
		[SerializeField] private CommodityBodySettings[] bodies = new CommodityBodySettings[0];

		public GameObject InstantiateGraphicsForCharacter(Character character, CommodityType? outfit = null)
		{
			return InstantiateGraphicsForCharacter(character.CharacterIdentifier, outfit ?? character.OutfitIdentifier, character.GetOutfitColor());
		}

		public GameObject InstantiateGraphicsForCharacter(CommodityType character, CommodityType outfit, PaletteService.PaletteColor color)
		{
			CommodityHeadSettings head = Array.Find(heads, h => h.CharacterName == character.Identifier);
			CommodityBodySettings body = Array.Find(bodies, b => b.OutfitName == outfit.Identifier);
			GameObject model = InstantiateGraphicsForOutfit(outfit, color, head.Gender);
			GameObject headModel = Build(body.HeadOverride != null ? body.HeadOverride : head.HeadPrefab, character.Identifier + "_head");
			BoneLookup bones = model.GetComponentInChildren<BoneLookup>();
			headModel.transform.SetParent(bones == null ? model.transform : bones.GetBone(BoneLookup.Bone.Head), false);
			return model;
		}

		public GameObject InstantiateGraphicsForOutfit(CommodityType outfit, PaletteService.PaletteColor color, Gender gender)
		{
			CommodityBodySettings body = Array.Find(bodies, b => b.OutfitName == outfit.Identifier);
			GameObject model = Build(body.Prefab(gender), outfit.Identifier);
			if (color != null)
			{
				foreach (Renderer renderer in model.GetComponentsInChildren<Renderer>())
				{
					renderer.material.color = color.Primary;
				}
			}
			return model;
		}

		private static GameObject Build(GameObject prefab, string name)
		{
			if (prefab != null)
			{
				return Instantiate(prefab);
			}
			GameObject blank = new GameObject(name);
			blank.AddComponent<Animation>();
			return blank;
		}
	}
}
