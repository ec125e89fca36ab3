/*
 * Tracks the level's devils through one shared instance. At start, every active Interactable
 * counts as one devil and sets the progress bar maximum. SpawnDevil, called from
 * Interactable.Interact, removes the spot from the list and creates a devil. Each dying Devil
 * calls KillDevil, and once kills reach the starting total, the first PanelNextLevel found is
 * shown, even if it is inactive.
 */
using System.Collections.Generic;
using Unisave.Facets;
using Unisave.Facades;
using UnityEngine;

public class GameController : MonoBehaviour
{
    public int FoundDevils = 0;
    public int KilledDevils = 0;
    public int TotalDevils = 0;

    public readonly List<Interactable> Interactables = new();

    public static GameController Instance;

    public GameObject DevilPrefab;

    public ProgressBar DevilsProgress;

    public AudioSource devilKillSource;
    
    void Awake()
    {
        // A second controller destroys its own object, so Instance stays on the first.
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        var devils = FindObjectsByType<Interactable>(FindObjectsInactive.Exclude, FindObjectsSortMode.None);
        foreach (var devil in devils)
        {
            Interactables.Add(devil);
        }
        TotalDevils = Interactables.Count;
        DevilsProgress.Max = TotalDevils;
    }

    public void SpawnDevil(Vector3 position, Interactable interactable)
    {
        FoundDevils++;
        Interactables.Remove(interactable);
        Instantiate(DevilPrefab, position, Quaternion.identity);
    }
    
    public void KillDevil()
    {
        KilledDevils++;
        DevilsProgress.SetValue(KilledDevils);
        devilKillSource.Play();

        if (KilledDevils == TotalDevils)
        {
            Win();
        }
    }

    void Win()
    {
        var panels = Resources.FindObjectsOfTypeAll<PanelNextLevel>();
        if (panels.Length == 0)
        {
            Debug.LogError("Add PanelNextLevel prefab to the scene.");
            return;
        }

        var panel = panels[0];
        panel.Appear();
    }
}
