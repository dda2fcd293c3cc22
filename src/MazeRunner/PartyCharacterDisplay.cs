/*
 * Places party character models at the spawn points when enabled and hands them back to the
 * display service when disabled. With one spawn point, only the current selection is shown.
 * Otherwise, party members fill the points in order, and members beyond the last point are not
 * shown. Listeners to OnCharacterSpawned get each placed model, and SpawnedGraphics lists the
 * recorded ones.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Sticky.Utils.Services;

namespace MazeRunner{
public class PartyCharacterDisplay : MonoBehaviour {
    [SerializeField]
    List<Transform> spawnPoints;

    //component passed on character spawned
    public event Action<GameObject> OnCharacterSpawned = delegate { };

    //the graphic for each spawned gameobject
    private Dictionary<Character, GameObject> spawnedCharacterGraphics = new Dictionary<Character, GameObject>();

    //the party data model
    private PartyService party;
    //for outfit pooling and overlaying with color
    private PartyCharacterDisplayService partyCharacterDisplayService;

    public IEnumerable<GameObject> SpawnedGraphics
    {
        get
        {
            foreach (KeyValuePair<Character, GameObject> entry in spawnedCharacterGraphics)
            {
                yield return entry.Value;
            }
        }
    }

    /// <summary>
    /// Services are fetched on each enable, before any model is requested.
    /// </summary>
    void OnEnable()
    {
        party = Sticky.Utils.Services.ServiceLocator.Instance.Get<PartyService>();
        partyCharacterDisplayService = Sticky.Utils.Services.ServiceLocator.Instance.Get<PartyCharacterDisplayService>();

        var spawnPoint = spawnPoints.GetEnumerator();
        if(spawnPoints.Count == 1) {
            SetCharacter(spawnPoints[0], party.CurrentSelection);
        } else {
            // The enumerator advances once per member, so the nth character goes to the nth point.
            foreach(var character in party) {
                if(spawnPoint.MoveNext()) {
                        SetCharacter(spawnPoint.Current, character);
                }
            }
        }
    }

    /// <summary>
    /// Each recorded character's model goes back to the service, with this display named as the
    /// requester.
    /// </summary>
    void OnDisable() {
        foreach (var entry in spawnedCharacterGraphics)
        {
            partyCharacterDisplayService.ReturnCharacterModel (entry.Key, this);
        }
        spawnedCharacterGraphics.Clear();
    }

    /// <summary>
    /// Parents the model to the point, resets its local position and rotation, and records only the
    /// first model for each character. The event is raised every time.
    /// </summary>
    private void SetCharacter(Transform parentTransform, Character character) {
        var graphic = partyCharacterDisplayService.RequestCharacterModel (character, this);
        graphic.transform.parent = parentTransform;
        graphic.transform.localPosition = Vector3.zero;
        graphic.transform.localRotation = Quaternion.identity;

        if(!spawnedCharacterGraphics.ContainsKey(character)) {
            spawnedCharacterGraphics.Add(character, graphic);
        }

        OnCharacterSpawned(graphic);
    }
}
}
