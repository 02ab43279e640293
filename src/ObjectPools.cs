/*
 * Pools reused objects: audio sources for one-shot sounds, and instances of any prefab handed out
 * active and taken back by the same prefab. Instance() creates the pool on first use and keeps it
 * across scene loads; GameLoader destroys it on a game reset.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectPools : MonoBehaviour
{
    static ObjectPools instance;

    List<AudioSource> freeAudioSources = new List<AudioSource>();
    Dictionary<GameObject, List<GameObject>> freeObjects = new Dictionary<GameObject, List<GameObject>>();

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
        AudioSource source;
        if (freeAudioSources.Count > 0)
        {
            source = freeAudioSources[freeAudioSources.Count - 1];
            freeAudioSources.RemoveAt(freeAudioSources.Count - 1);
        }
        else
        {
            source = new GameObject("PooledAudioSource").AddComponent<AudioSource>();
            source.transform.SetParent(transform, false);
        }
        source.gameObject.SetActive(true);
        return source;
    }

    public void RecycleAudioSource(AudioSource source)
    {
        source.Stop();
        source.clip = null;
        source.gameObject.SetActive(false);
        freeAudioSources.Add(source);
    }

    public GameObject GetGeneric(GameObject prefab)
    {
        List<GameObject> free;
        if (freeObjects.TryGetValue(prefab, out free) && free.Count > 0)
        {
            GameObject pooled = free[free.Count - 1];
            free.RemoveAt(free.Count - 1);
            pooled.transform.SetParent(null, false);
            pooled.SetActive(true);
            return pooled;
        }
        GameObject obj = Instantiate(prefab);
        obj.SetActive(true);
        return obj;
    }

    public void RecycleGeneric(GameObject prefab, GameObject pooledObject)
    {
        List<GameObject> free;
        if (!freeObjects.TryGetValue(prefab, out free))
        {
            free = new List<GameObject>();
            freeObjects.Add(prefab, free);
        }
        pooledObject.SetActive(false);
        pooledObject.transform.SetParent(transform, false);
        free.Add(pooledObject);
    }
}
