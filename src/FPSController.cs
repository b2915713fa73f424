/*
 * Moves a CharacterController each frame from the horizontal and vertical input axes, relative to
 * this object's facing, and keeps the walking sound enabled and looping only while either axis is
 * nonzero.
 */
using UnityEngine;

public class FPSController : MonoBehaviour
{
    private CharacterController controller;
    private float speed = 10f;
    public AudioSource audioWalk;

    void Start()
    {
        controller = GetComponent<CharacterController>();
        audioWalk.enabled = false;
        audioWalk.loop = false;
    }

    void Update()
    {
        float x = Input.GetAxis("Horizontal");
        float y = Input.GetAxis("Vertical");

        Vector3 move = transform.right * x + transform.forward * y;

        // Scaling by deltaTime keeps the speed at 10 units per second whatever the frame rate.
        controller.Move(move * speed * Time.deltaTime);
          
        if (x != 0 || y != 0)
        {
            audioWalk.enabled = true;
            audioWalk.loop = true;
        }
        else
        {
            audioWalk.enabled = false;
            audioWalk.loop = false;
        }
    }
}
