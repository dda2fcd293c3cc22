/*
 * Builds small off-screen 3D scenes that render a character, or an outfit on its own, into a
 * RenderTexture. Each Begin overload creates a parent turned 180 degrees and gets a model from the
 * graphic library. SetupGraphics then moves the parent to a free slot and puts the model and a new
 * camera under it on one layer, and the camera renders once into the texture. Pause, Resume,
 * StopAnims and RenderUpdated act on the camera and model from the latest Begin, so Begin must be
 * called first; Dispose destroys the scene and frees its slot.
 */
using MazeRunner;
using Store;
using System;
using System.Collections.Generic;
using Sticky.Utils;
using UnityEngine;

namespace GalvaVik
{
    public class CharacterDisplayRenderer : IDisposable
    {
        /// <summary>
        /// The model and the camera share this layer, and the camera's culling mask admits only
        /// this layer, so objects on other layers never appear in the texture.
        /// </summary>
        const int LAYER = 17;
        const float FOV = 40f;
        const float NEAR_CLIP_PLANE = 0.1f;
        /// <summary>
        /// With clip planes at 0.1 and 5, the camera draws only a short range in front of it.
        /// </summary>
        const float FAR_CLIP_PLANE = 5f;

        /// <summary>
        /// Slot indices held by live renderers, shared by all instances. FindLocation claims the
        /// lowest free index at or above this instance's location and Dispose gives it back, so
        /// scenes that exist at the same time sit at different positions.
        /// </summary>
        static HashSet<int> offsets = new HashSet<int>();

        readonly CommodityGraphicLibrary graphicLibrary;

        /// <summary>
        /// This instance's slot index; it starts at 0 and only goes up while searching for a free
        /// slot.
        /// </summary>
        int location = 0;
        /// <summary>
        /// Distance between neighbouring slots: the scene in slot n is shifted by n times 50 units
        /// along x.
        /// </summary>
        Vector3 locationOffset = new Vector3(50, 0, 0);

        /// <summary>
        /// Camera position and rotation are local to the parent object; this position is used
        /// whenever a Begin call passes no camera position.
        /// </summary>
        readonly Vector3 defaultCameraPosition = new Vector3(-0.12f, 1.28f, 1.65f);
        readonly Vector3 cameraRotation = new Vector3(1.1749f, 180, 0);
        Camera currentCamera;
        GameObject parentObject;
        GameObject currentGraphics;
        bool holdsLocation;
        Material backFaceMaterial;

        public CharacterDisplayRenderer(CommodityGraphicLibrary graphicLibrary)
        {
            this.graphicLibrary = graphicLibrary;
        }

        /// <summary>
        /// Create a 3D scene that displays a character.
        /// Use the CharacterDisplayRenderer to mainuplate the scene.
        /// </summary>
        /// <param name="character">Character to display</param>
        /// <param name="texture">RenderTexture to save the render to</param>
        /// <param name="cameraPosition">Optional local position of the camera. Defaults to a head shot position.</param>
        /// <param name="aspect">Optional aspect of the camera. Defaults to square aspect.</param>
        public void Begin(Character character,
                          RenderTexture texture,
                          Vector3? cameraPosition = null,
                          Quaternion? rotation = null,
                          float? aspect = null)
        {
            // Replaces a missing camera position with the default, so CreateGraphics always
            // receives a value.
            if (cameraPosition == null)
            {
                cameraPosition = defaultCameraPosition;
            }

            Dispose();
            // Renders the character's identifier with its currently assigned outfit; the returned
            // scene root is stored so Dispose can destroy it.
            parentObject = CreateGraphics( character.CharacterIdentifier,
                                           character.OutfitIdentifier, 
                                           texture, 
                                           cameraPosition.Value, 
                                           rotation, 
                                           aspect );
        }

        /// <summary>
        /// Create a 3D scene that displays a character.
        /// Use the CharacterDisplayRenderer to mainuplate the scene.
        /// </summary>
        /// <param name="characterIdentifier">Character identifier to display</param>
        /// <param name="outfitIdentifier">Outfit identifier to display</param>
        /// <param name="texture">RenderTexture to save the render to</param>
        /// <param name="cameraPosition">Optional local position of the camera. Defaults to a head shot position.</param>
        /// <param name="aspect">Optional aspect of the camera. Defaults to square aspect.</param>
        public void Begin(CommodityType characterCommodityType,
                          CommodityType outfitCommodityType,
                          RenderTexture texture,
                          Vector3? cameraPosition = null,
                          Quaternion? rotation = null,
                          float? aspect = null)
        {
            if (cameraPosition == null)
            {
                cameraPosition = defaultCameraPosition;
            }

            Dispose();
            parentObject = CreateGraphics( characterCommodityType, 
                                           outfitCommodityType,
                                           texture, 
                                           cameraPosition.Value, 
                                           rotation, 
                                           aspect );
        }

        /// <summary>
        /// Create a 3D scene that displays an outfit.
        /// Use the CharacterDisplayRenderer to mainuplate the scene.
        /// </summary>
        /// <param name="characterIdentifier">Character identifier to display</param>
        /// <param name="outfitIdentifier">Outfit identifier to display</param>
        /// <param name="texture">RenderTexture to save the render to</param>
        /// <param name="cameraPosition">Optional local position of the camera. Defaults to a head shot position.</param>
        /// <param name="aspect">Optional aspect of the camera. Defaults to square aspect.</param>
        public void Begin(CommodityType outfitCommodityType,
                          PaletteService.PaletteColor color,
                          RenderTexture texture,
                          Vector3? cameraPosition = null,
                          Quaternion? rotation = null,
                          float? aspect = null)
        {
            if (cameraPosition == null)
            {
                cameraPosition = defaultCameraPosition;
            }

            Dispose();
            // Builds the outfit alone, in the given palette color, rather than on a character.
            parentObject = CreateOutfit( outfitCommodityType, 
                                         color, 
                                         texture, 
                                         cameraPosition.Value, 
                                         rotation, 
                                         aspect );
        }

        /// <summary>
        /// Pause the displayed graphics
        /// </summary>
        public void Pause()
        {
            // Disabling the camera stops it rendering every frame; the texture keeps the last
            // image drawn.
            currentCamera.enabled = false;
        }

        /// <summary>
        /// Resume the displayed graphics
        /// </summary>
        public void Resume()
        {
            // Renders once right away so the texture is current, then turns per-frame rendering
            // back on.
            currentCamera.Render();
            currentCamera.enabled = true;
        }

        /// <summary>
        /// Stop animations on all graphics.
        /// </summary>
        public void StopAnims()
        {
            // Requires a prior Begin, because it reads the model stored by SetupGraphics.
            foreach (var animation in currentGraphics.GetComponentsInChildren<Animation>())
            {
                animation.Stop();
            }
        }

        /// <summary>
        /// Alter the rendered character.
        /// </summary>
        /// <param name="rotation">New rotation of the character to display</param>
        /// <param name="aspect">New aspect applied to the camera</param>
        public void RenderUpdated(Quaternion? rotation, float? aspect)
        {
            // Either argument may be null to keep its current value; the rotation is applied to
            // the model, not to the camera.
            if(rotation != null)
            {
                currentGraphics.transform.localRotation = rotation.Value;
            }
            if(aspect != null)
            {
                currentCamera.aspect = aspect.Value;
            }

            // Renders explicitly so the change reaches the texture even while the camera is
            // paused.
            currentCamera.Render();
        }

        /// <summary>
        /// Clean up any game objects used to create the graphics scene.
        /// </summary>
        public void Dispose()
        {
            // Destroying the root also removes the model and the camera under it.
            if (parentObject != null)
            {
                GameObject.DestroyImmediate(parentObject);
            }
            // Frees this instance's slot for other renderers; location keeps its value, so a later
            // Begin on this instance starts searching from there.
            if (holdsLocation)
            {
                offsets.Remove(location);
                holdsLocation = false;
            }
            if (backFaceMaterial != null)
            {
                GameObject.DestroyImmediate(backFaceMaterial);
                backFaceMaterial = null;
            }
        }

        void FindLocation( Transform parentObject )
        {
            // Example: with slots 0 and 1 held by other renderers and location at 0, the loop
            // stops at 2, claims it, and moves the parent by 2 × (50,0,0) = (100,0,0).
            while( offsets.Contains(location) )
            {
                location++;
            }
            offsets.Add(location);
            holdsLocation = true;
            parentObject.position += location * locationOffset;
        }

        Camera SetupGraphics( GameObject graphics,
                             Transform parentObject,
                             Vector3 cameraPosition,
                             Quaternion? rotation = null,
                             float? aspect = null)
        {
            // The parent is moved before anything is attached, so the model and the camera, which
            // are then set with local values, sit inside the parent's slot.
            FindLocation( parentObject );
            graphics.transform.SetParent( parentObject );
            graphics.transform.Reset( false );
            // A null rotation means the model gets no extra turn beyond the parent's 180 degrees.
            graphics.transform.localRotation = rotation == null ? Quaternion.identity : rotation.Value;
            // Applied recursively so that every child renderer of the model is on the layer the
            // camera draws.
            graphics.SetLayerRecursively( LAYER );
            currentGraphics = graphics;

            var cameraObject = new GameObject("Camera");
            cameraObject.transform.SetParent( parentObject );
            cameraObject.transform.Reset( false );
            cameraObject.transform.localPosition = cameraPosition;
            // Every scene uses the same fixed camera rotation; only the position and aspect can be
            // configured.
            cameraObject.transform.localRotation = Quaternion.Euler( cameraRotation );
            currentCamera = cameraObject.AddComponent<Camera>();
            // Clearing to fully transparent black leaves alpha at zero wherever no model is drawn.
            currentCamera.clearFlags = CameraClearFlags.Color;
            currentCamera.backgroundColor = new Color( 0,0,0,0);
            currentCamera.fieldOfView = FOV;
            currentCamera.cullingMask = 1 << LAYER;
            currentCamera.nearClipPlane = NEAR_CLIP_PLANE;
            currentCamera.farClipPlane = FAR_CLIP_PLANE;
            // If no aspect is given, the camera's aspect is left unchanged.
            if (aspect != null)
            {
                currentCamera.aspect = aspect.Value;
            }

            return currentCamera;
        }

        GameObject CreateGraphics( CommodityType characterCommodityType,
                                   CommodityType outfitCommodityType,
                                   RenderTexture texture,
                                   Vector3 cameraPosition,
                                   Quaternion? rotation = null,
                                   float? aspect = null)
        {
            var parentObject = new GameObject("CharacterDisplayRenderer").transform;
            // The whole scene is turned 180 degrees about y, and the model and camera placed under
            // it inherit that turn.
            parentObject.Rotate( 0, 180, 0 );

            // Characters built here always use a fixed grey, white and black palette.
            GameObject graphics = graphicLibrary.InstantiateGraphicsForCharacter( characterCommodityType, 
                                                                                  outfitCommodityType,
                                                                                  new PaletteService.PaletteColor( Color.grey, Color.white, Color.black) );

            Camera camera = SetupGraphics( graphics,
                                           parentObject,
                                           cameraPosition,
                                           rotation,
                                           aspect );

            // Rendering once right away fills the texture during the Begin call itself.
            camera.targetTexture = texture;
            camera.Render();

            return parentObject.gameObject;
        }

        GameObject CreateOutfit( CommodityType outfitCommodityType,
                                 PaletteService.PaletteColor color,
                                 RenderTexture texture,
                                 Vector3 cameraPosition,
                                 Quaternion? rotation = null,
                                 float? aspect = null)
        {
            var parentObject = new GameObject("OutfitDisplayRenderer").transform;
            parentObject.Rotate( 0, 180, 0 );

            // Outfits are always instantiated for the male gender, in the palette passed to Begin.
            GameObject graphics = graphicLibrary.InstantiateGraphicsForOutfit( outfitCommodityType, color, Gender.MALE );

            // One material is made from the shader found by name and shared by every renderer of
            // this outfit.
            var blackShader = Shader.Find("MazeRunner/Unlit/Black - BackFace");
            var blackMaterial = new Material(blackShader);
            backFaceMaterial = blackMaterial;

            foreach (var childRenderer in graphics.GetComponentsInChildren<Renderer>())
            {
                var newMaterials = new List<Material>(childRenderer.sharedMaterials);
                // Only the first shared material's render queue is checked; a renderer whose first
                // material has a queue of 3000 or more keeps its material list unchanged.
                if (childRenderer.sharedMaterials[0].renderQueue < 3000)
                {
                    newMaterials.Add(blackMaterial);
                }
                // With more materials than submeshes, Unity draws the extra material as another
                // pass over the last submesh.
                childRenderer.sharedMaterials = newMaterials.ToArray();
            }

            Camera camera = SetupGraphics( graphics,
                                           parentObject,
                                           cameraPosition,
                                           rotation,
                                           aspect );

            camera.targetTexture = texture;
            camera.Render();

            return parentObject.gameObject;
        }
    }
}
