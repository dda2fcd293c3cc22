/*
 * On the first Update after each enable, sets the global shader float _FloorHeight to zero.
 */
using UnityEngine;

public class FloorHeightReset : MonoBehaviour
{
  bool RanOnce;

  void OnEnable()
  {
    RanOnce = false;
  }

void Update ()
  {
    if( RanOnce == false )
    {
      Shader.SetGlobalFloat( "_FloorHeight", 0 );
      RanOnce = true;
    }
  }
}
