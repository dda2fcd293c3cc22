/*
 * Spins the attached Image around its z axis every frame by speed times the frame's elapsed time.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class ImageUIRotation : MonoBehaviour
{

    Image imageComponent;
    [SerializeField]
    float speed = 1.0f;

    protected void Start()
    {
        imageComponent = GetComponent<Image>();
    }

    protected void Update()
    {
        imageComponent.transform.Rotate(0, 0, speed * Time.deltaTime);
    }
}
