/*
 * Activates the assigned GameObject when this component awakes.
 */
using UnityEngine;

namespace GalvaVik
{
  public class EnableObjectOnAwake : MonoBehaviour
  {
    [SerializeField]
    private GameObject objectToEnable;

    protected void Awake()
    {
      objectToEnable.SetActive( true );
    }
  }
}
