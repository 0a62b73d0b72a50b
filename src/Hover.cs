/*
 * Moves the object up and down between its starting y and that y plus movementDistance, reversing
 * at each end. Speed is 2 × movementDistance × floatSpeed units per second, so one full
 * up-and-down cycle takes 1/floatSpeed seconds.
 */
using UnityEngine;

public class Hover : MonoBehaviour
{
    public float startingYPos;
    public float movementDistance;
    public float floatSpeed;
    public bool isMovingUp;

    public void Start()
    {
        startingYPos = transform.position.y;
    }


    public void Update()
    {
        float currentYPos = transform.position.y;

        currentYPos += (isMovingUp ? 1 : -1)*2*movementDistance*floatSpeed*Time.deltaTime;

        if (currentYPos > (startingYPos + movementDistance))
        {
            currentYPos = startingYPos + movementDistance;
            isMovingUp = false;
        }
        else if (currentYPos < startingYPos)
        {
            currentYPos = startingYPos;
            isMovingUp = true;
        }

        transform.position = new Vector3(transform.position.x, currentYPos, transform.position.z);
    }
}
