using UnityEngine;
using MazeMovement;

public class FloorHeightSetter : MonoBehaviour
{
  public MazeView mazieview;
	// Update is called once per frame
	void Update ()
  {
    Shader.SetGlobalFloat( "_FloorHeight", mazieview.Data.position.y );

	}
}
