/*
 * At start, gives every listed renderer the same material from the list, chosen by the obstacle
 * data value overrideMaterial, which defaults to the inspector's defaultOverride.
 */
using MazeEngine;
using System;
using UnityEngine;

namespace Uncle
{
  public class ObstacleMaterialOnStart : ObstacleBehaviour
  {
    [SerializeField]
    private UnityEngine.Renderer[] renderers;
    [SerializeField]
    private UnityEngine.Material[] mats;

    [Header( "Material Override Default: Specific Mat Element nr OR -1 for Random from list" )]
    [SerializeField]
    [Tooltip( "-1 for random" )]
    private int defaultOverride;

    protected override void RegisterDataDependencies()
    {
      RegisterDependency( "overrideMaterial", defaultOverride );
    }

    private void Start()
    {
      int overrideIndex = GetDependencyData<int>( "overrideMaterial" );

      // A negative value means random: with three materials, Range(0, 3) picks 0, 1 or 2, because
      // the integer upper bound is excluded.
      if( overrideIndex < 0 )
      {
        overrideIndex = UnityEngine.Random.Range( 0, mats.Length );
      }
      else if( overrideIndex >= mats.Length )
      {
        // An index past the end throws rather than being clamped.
        throw new ArgumentException( String.Format( "[ObstacleMaterialOnStart] Index out of bounds, we only have {0} mats", mats.Length ) );
      }

      UnityEngine.Material overrideMat = mats[overrideIndex];
      for( int i = 0; i < renderers.Length; ++i )
      {
        renderers[i].material = overrideMat;
      }
    }

    protected override void OnReset()
    {
    }
  }
}
