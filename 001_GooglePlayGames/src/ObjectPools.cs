/*
 * Pools reused objects: audio sources for one-shot sounds, and instances of any prefab handed out
 * active and taken back by the same prefab. Instance() creates the pool on first use and keeps it
 * across scene loads; GameLoader destroys it on a game reset. The pooling itself is written by
 * issue "Play a board round".
 */
using UnityEngine;

public class ObjectPools : MonoBehaviour
{
    static ObjectPools instance;

    public static ObjectPools Instance()
    {
        if (!instance)
        {
            instance = new GameObject("ObjectPools").AddComponent<ObjectPools>();
            DontDestroyOnLoad(instance.gameObject);
        }
        return instance;
    }

    public AudioSource GetAudioSource()
    {
        throw new System.NotImplementedException("ObjectPools.GetAudioSource: written by issue \"Play a board round\"");
    }

    public void RecycleAudioSource(AudioSource source)
    {
        throw new System.NotImplementedException("ObjectPools.RecycleAudioSource: written by issue \"Play a board round\"");
    }

    public GameObject GetGeneric(GameObject prefab)
    {
        throw new System.NotImplementedException("ObjectPools.GetGeneric: written by issue \"Play a board round\"");
    }

    public void RecycleGeneric(GameObject prefab, GameObject pooledObject)
    {
        throw new System.NotImplementedException("ObjectPools.RecycleGeneric: written by issue \"Play a board round\"");
    }
}
