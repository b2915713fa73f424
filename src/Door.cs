using UnityEngine;

/*
La clase que lleva tu puerta debe de heredar de la interface "IInteractable" para poder hacer la interaccion.
*/
public class Door : MonoBehaviour, IInteractable
{
    private bool rotated;

    [SerializeField] private GameObject doorObject;
    
    public void Interact()
    {
        if (!rotated)
        {
            doorObject.transform.Rotate(0f, -90f, 0f); //Si quieres que se abra un cierto tanto la puerta, modifica el valor de -90.
            rotated = true;
        }
        else if(rotated)
        {
            doorObject.transform.Rotate(0f, 90f, 0f);
            rotated = false;
        }
    }
}
