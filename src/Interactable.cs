/*
 * Marks a hidden devil spot. Its trigger collider registers with the PlayerInteraction on any
 * entering collider whose tag is in TargetTags, and unregisters on exit. Interacting turns off the
 * collider so the spot can't trigger again, asks GameController to spawn a devil at its position,
 * and restores the sprite and light to their normal look.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering.Universal;

[RequireComponent(typeof(Collider2D))]
public class Interactable : MonoBehaviour
{
    public string[] TargetTags = {"Player"};

    public SpriteRenderer parentRenderer;
    public Sprite normalForm;
    public Light2D lightParent;

    private void Awake()
    {
        // Logs a configuration error when neither visual target is set.
        if (parentRenderer == null && lightParent == null)
        {
            Debug.LogError("Tak ale má se to mìnit pøece");
        }
        if (!GetComponent<Collider2D>().isTrigger)
        {
            Debug.LogError("Assigned collider is not a trigger", this);
        }
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if(!TargetTags.Any(collision.CompareTag))
            return;

        var interaction = collision.GetComponent<PlayerInteraction>();
        interaction.AddInteractable(this);
    }

    void OnTriggerExit2D(Collider2D collision)
    {
        if(!TargetTags.Any(collision.CompareTag))
            return;

        var interaction = collision.GetComponent<PlayerInteraction>();
        interaction.RemoveInteractable(this);
    }

    public void Interact()
    {
        GetComponent<Collider2D>().enabled = false;
        GameController.Instance.SpawnDevil(transform.position, this);
        if(parentRenderer != null){
            parentRenderer.sprite = normalForm;
        }
        if(lightParent != null){
            lightParent.color = Color.white;
        }
    }
}
