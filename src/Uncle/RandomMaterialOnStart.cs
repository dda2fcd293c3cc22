/*
 * At start, picks one material at random and applies it to every listed renderer; the integer
 * Random.Range never returns mats.Length.
 */
using System;
using UnityEngine;


namespace Uncle
{
  public class RandomMaterialOnStart : MonoBehaviour
  {
    [SerializeField]
    private UnityEngine.Renderer[] renderers;
    [SerializeField]
    private UnityEngine.Material[] mats;

    private void Start()
    {
      UnityEngine.Material randomMat = mats[UnityEngine.Random.Range( 0, mats.Length )];
      for( int i = 0; i < renderers.Length; ++i )
      {
        renderers[i].material = randomMat;
      }
    }
  }
}
