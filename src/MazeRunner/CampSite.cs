/*
 * Component on a camp prefab that owns its camera, character displays and label anchors. Awake
 * finds the child camera and camera layer and fetches the party service, which PlaceCharacters
 * needs to map each character to its slot. FocusOnLocation cross-fades the camera layer to a
 * subscene's configured behaviour, and GetLabelLocation turns a subscene's label anchor into a
 * screen point for UI.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Sticky.Utils.Services;

namespace MazeRunner
{
public class CampSite : MonoBehaviour
{
    public enum Subscene
    {
        CampFire,
        RunnerSelection,
        Wardrobe,
        CraftingTable,
        ResultScreen,
        ScreenshotLocation,
        RunnerOverview
    }

    /// <summary>
    /// Inspector entry linking a subscene to a camera behaviour and to the crossfade duration and
    /// easing used when switching to it.
    /// </summary>
    [Serializable]
    private class SubsceneCamera
    {
        [SerializeField]
        private Subscene scene;

        [SerializeField]
        private CameraBehaviour camerBehaviour;

        [SerializeField]
        private float crossfadeDuration;

        [SerializeField]
        private EasingType easing = EasingType.easeOut;

        public Subscene Scene { get { return scene; } }

        /// <summary>
        /// Builds the easing function from the configured type on each call, then cross-fades the
        /// given layer to this entry's behaviour.
        /// </summary>
        public void Activate(CameraLayer layer)
        {
            EasingFunction easingFunc = EasingFunction.Create(easing);
            layer.CrossFade(camerBehaviour, crossfadeDuration, easingFunc);
        }
    }

    /// <summary>
    /// Inspector entry linking a subscene to the transform whose world position anchors its
    /// floating UI label.
    /// </summary>
    [Serializable]
    private class SubsceneLabel
    {
        [SerializeField]
        private Subscene scene;

        [SerializeField]
        private Transform location;

        public Subscene Scene { get { return scene; } }
        public Transform Location { get { return location; } }
    }

    [SerializeField]
    private Transform characterScreenshotLocation;
     
    private CameraLayer cameraBehaviourLayer;
    private PartyService party;

    [SerializeField]
    private SubsceneCamera[] subsceneCameras = new SubsceneCamera[0];

    [SerializeField]
    private SubsceneLabel[] subsceneLabels = new SubsceneLabel[0];

    [SerializeField]
    private List<CampSiteCharacterDisplay> characterDisplays = new List<CampSiteCharacterDisplay>();
    private List<Character> charactersToPlace = new List<Character>();
    /// <summary>
    /// Last requested visibility, starting as visible; it is reapplied after every placement so new
    /// displays match the last show or hide call.
    /// </summary>
    private bool charactersVisible = true;

    public Transform CharacterScreenshotLocation { get { return characterScreenshotLocation; } }

    public List<CampSiteCharacterDisplay> CharacterDisplays { get { return characterDisplays; } }

    public Camera WorldCamera { get; private set; }


    protected void Awake()
    { 
        WorldCamera = GetComponentInChildren<Camera>();
        cameraBehaviourLayer = GetComponentInChildren<CameraLayer>();

        party = ServiceLocator.Instance.Get<PartyService>();
    }

    /// <summary>
    /// For each character, every display whose slot matches that character's party slot shows it,
    /// unless it already shows the same character. Displays whose slot gets no character keep what
    /// they already showed.
    /// </summary>
    public void PlaceCharacters(IEnumerable<Character> characters)
    {
        charactersToPlace.Clear();
        charactersToPlace.AddRange(characters);

        for (int i = 0; i < charactersToPlace.Count; i++)
        {
            var character = charactersToPlace[i];
            var slot = party.GetSlotOfCharacter(character);
            for (int j = 0; j < characterDisplays.Count; j++)
            {
                if (characterDisplays[j].Slot == slot && characterDisplays[j].CurrentCharacter != character)
                {
                    characterDisplays[j].DisplayCharacter(character);
                }
            }
        }

        SetCharacterVisibillity(charactersVisible);
    }

    public void ShowCharacters()
    {
        SetCharacterVisibillity(true);
    }

    public void HideCharacters()
    {
        SetCharacterVisibillity(false);
    }

    /// <summary>
    /// Uses the first camera entry configured for the subscene and starts its crossfade on the
    /// child camera layer.
    /// </summary>
    public void FocusOnLocation(Subscene subscene)
    {
        SubsceneCamera subCamera = GetSubsceneCamera(subscene);
        subCamera.Activate(cameraBehaviourLayer);
    }

    /// <summary>
    /// Uses the first label entry for the subscene and returns null when none is configured or when
    /// the anchor is not in front of the camera.
    /// </summary>
    public Vector3? GetLabelLocation(Subscene subscene)
    {
        foreach (var subSceneLabel in subsceneLabels)
        {
            if (subSceneLabel.Scene == subscene)
            {
                // check if the camera sees the label
                Transform cameraTransform = WorldCamera.transform;
                Vector3 position = subSceneLabel.Location.position;
                Vector3 fromCameraToLabel = position - cameraTransform.position;

                // A dot product of zero or less with the camera's forward vector means the anchor
                // is level with or behind the camera, where WorldToScreenPoint would still return
                // a point, just not one on screen.
                float dot = Vector3.Dot(fromCameraToLabel, cameraTransform.forward);
    
                // Not seeing the object in the view
                if (dot <= 0)
                {
                    return null;
                }

                // seeing the object in the view
                return WorldCamera.WorldToScreenPoint(position);
            }
        }

        return null;
    }

    private SubsceneCamera GetSubsceneCamera(Subscene subscene)
    {
        foreach (var subCamera in subsceneCameras)
        {
            if (subCamera.Scene == subscene)
            {
                return subCamera;
            }
        }

        return null;
    }

    /// <summary>
    /// The state is stored first so PlaceCharacters can reapply it; null entries in the display
    /// list are skipped.
    /// </summary>
    private void SetCharacterVisibillity(bool visible)
    {
        charactersVisible = visible;

        foreach (var characterDisplay in characterDisplays)
        {
            if (characterDisplay != null)
            {
                characterDisplay.gameObject.SetActive(visible);
            }
        }
    }
}
}
