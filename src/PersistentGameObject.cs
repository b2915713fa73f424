/*
 * Gathers the saved state of every ISaveable component on this object into one dictionary keyed by
 * each component's type name, and hands each entry back to the matching component on restore; Id
 * identifies the object and is set from the editor context menu.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[ExecuteAlways]
public class PersistentGameObject : MonoBehaviour
{
    public string Id;

    [ContextMenu("Generate Id")]
    void GenerateId()
    {
        Id = Guid.NewGuid().ToString();
    }
    
    public object CaptureState()
    {
        var state = new Dictionary<string, object>();
        
        foreach (var saveable in GetComponents<ISaveable>())
        {
            // Two components of the same type share one key, so the later one overwrites the
            // earlier.
            state[saveable.GetType().ToString()] = saveable.CaptureState();
        }

        return state;
    }

    public void RestoreState(object state)
    {
        // The state must be the dictionary built by CaptureState; a component whose type name has
        // no entry is left untouched.
        var stateDict = (Dictionary<string, object>)state;
        
        foreach (var saveable in GetComponents<ISaveable>())
        {
            var typeString = saveable.GetType().ToString();
            if (stateDict.TryGetValue(typeString, out var value))
            {
                saveable.RestoreState(value);
            }
        }
    }
}
