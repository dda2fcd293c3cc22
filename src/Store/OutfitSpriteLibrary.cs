/*
 * Produces outfit preview sprites by having a CharacterDisplayRenderer draw the outfit into a
 * 256x256 render texture and copying those pixels into a readable Texture2D. Sprites are cached
 * two ways: per outfit instance, and per outfit type plus colour, with the colour taken from
 * PaletteService when none is given. RenderToTexture skips both the copy and the caches and leaves
 * the image in the caller's texture.
 */
using MazeRunner;
using GalvaVik;
using Sticky.Utils.Services;
using System.Collections.Generic;
using UnityEngine;

namespace Store {
    public class OutfitSpriteLibrary : IService {

        /// <summary>
        /// Keyed by instance, so two instances of the same type and colour each get their own
        /// sprite; entries are never removed.
        /// </summary>
        private Dictionary<CommodityInstance, Sprite> lookupCI = new Dictionary<CommodityInstance, Sprite>();
        /// <summary>
        /// Nested by outfit type, then by colour; the inner dictionary for a type is created the
        /// first time that type is asked for.
        /// </summary>
        private Dictionary<CommodityType, Dictionary<PaletteService.PaletteColor, Sprite>> lookupCT = new Dictionary<CommodityType, Dictionary<PaletteService.PaletteColor, Sprite>>();
        CommodityGraphicLibrary graphicLibrary;
        PaletteService paletteService;

        public OutfitSpriteLibrary(CommodityGraphicLibrary graphicLibrary, PaletteService paletteService) {
            this.graphicLibrary = graphicLibrary;
            this.paletteService = paletteService;        
        }

        /// <summary>
        /// On a miss the sprite is built with this instance's own colour; every later call returns
        /// that same Sprite object.
        /// </summary>
        public Sprite GetSprite(CommodityInstance outfit) {
            if (!lookupCI.ContainsKey(outfit)) {
                Sprite sprite = MakeSprite(outfit.CommodityType, paletteService.GetOutfitColor(outfit));
                lookupCI.Add(outfit, sprite);
            }
            return lookupCI[outfit];
        }
        /// <summary>
        /// Resolves the palette colour for the type, then shares the type-and-colour cache below.
        /// </summary>
        public Sprite GetSprite(CommodityType outfitType) {
            return GetSprite(outfitType, paletteService.GetOutfitColor(outfitType));
        }
        
        public Sprite GetSprite(CommodityType outfitType, PaletteService.PaletteColor color) {
            if (!lookupCT.ContainsKey(outfitType)) {
                lookupCT.Add(outfitType, new Dictionary<PaletteService.PaletteColor, Sprite>());
            }
            if (!lookupCT[outfitType].ContainsKey(color)) {
                Sprite sprite = MakeSprite(outfitType, color);
                lookupCT[outfitType].Add(color, sprite);
            }
            return lookupCT[outfitType][color];
        }

        public Sprite MakeSprite(CommodityType outfitType, PaletteService.PaletteColor color, Quaternion? rotation = null) {
            RenderTexture tempTex = new RenderTexture(256, 256, 16, RenderTextureFormat.ARGB32);
            tempTex.antiAliasing = 2;
            Texture2D tex = new Texture2D(tempTex.width, tempTex.height);

            using (CharacterDisplayRenderer cdr = new CharacterDisplayRenderer(graphicLibrary)) {
                cdr.Begin(outfitType, color, tempTex, new Vector3(0, 1.24f, 1.0f), rotation);

                // ReadPixels copies from the active render target, so tempTex must be made active
                // first, and the read happens before the renderer is disposed at the end of the
                // using block.
                Graphics.SetRenderTarget(tempTex);
                tex.ReadPixels(new Rect(0, 0, tempTex.width, tempTex.height), 0, 0);
                tex.Apply();
                Graphics.SetRenderTarget((RenderTexture)null);
                tempTex.Release();
                Object.Destroy(tempTex);
            }

            // The pivot of (0.5, 0.5) centres the sprite on the rendered character.
            return Sprite.Create(tex, new Rect(0, 0, tempTex.width, tempTex.height), Vector2.one * .5f);
        }

        public void RenderToTexture(RenderTexture renderTex, CommodityType outfitType, PaletteService.PaletteColor color, Quaternion? rotation = null) {
            using (CharacterDisplayRenderer cdr = new CharacterDisplayRenderer(graphicLibrary)) {
                cdr.Begin(outfitType, color, renderTex, new Vector3(0, 1.24f, 1.0f), rotation);
            }
        }
    }
}
