using UnityEngine;

public class FloorHeightReset : MonoBehaviour
{
  bool RanOnce;
void Update ()
  {
    if( RanOnce == false )
    {
      Shader.SetGlobalFloat( "_FloorHeight", 0 );
    }
  }
}
