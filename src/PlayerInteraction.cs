/*
 * Holds interactables that other code registers and unregisters, and calls Interact on each when E
 * is pressed; duplicates are kept, and Remove drops one copy.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerInteraction : MonoBehaviour
{
    List<Interactable> interactables = new List<Interactable>();

    public void AddInteractable(Interactable interactable)
    {
        interactables.Add(interactable);
    }

    public void RemoveInteractable(Interactable interactable)
    {
        interactables.Remove(interactable);
    }

    void Update()
    {
        // Interactions
        if(Input.GetKeyDown(KeyCode.E))
        {
            // Loops over a copy so Interact may add or remove entries.
            foreach(Interactable interactable in interactables.ToArray())
            {
                interactable.Interact();
            }
        }
    }
}
