/*
 * Spawns short-lived visual effects: floating score or message text built from the GardenGame
 * score prefab, timed prefab effects, and coroutines that ease a light's intensity or move a
 * transform. Static methods need a MonoBehaviour to run coroutines, so Instance lazily creates an
 * "EffectsUtil" GameObject, and the floating text coroutine runs on it. Text is spawned inactive
 * and only appears when floatUpObj begins its rise after the delay.
 */
using UnityEngine;
using System.Collections;

public class EffectsUtilities : MonoBehaviour
{
    private static EffectsUtilities instance;

	public EffectsUtilities()
	{}

    /// <summary>
    /// Creates the host object on first use and reuses it while it exists.
    /// </summary>
    static EffectsUtilities Instance()
    {
        if(instance==null)
        {
            instance = new GameObject("EffectsUtil").AddComponent<EffectsUtilities>();
        }
        return instance;
    }

    public static void AddScoreEffect(int amount, Vector3 location, float delay = 0f, float scale=1f)
    {
        GardenGame game = GardenGame.Instance();
        // Zero or negative amounts spawn nothing.
        if(amount > 0)
        {
            GameObject f = GameObject.Instantiate(game.scoreTextPrefab.gameObject, location, game.scoreTextPrefab.transform.rotation);
            TextMesh tm = f.GetComponent<TextMesh>();
            tm.text = "+" + amount;
            // Hidden so a delayed effect does not show before its delay has passed.
            f.SetActive(false);
            tm.transform.localScale = scale * game.scoreTextPrefab.transform.localScale;
            Instance().StartCoroutine(floatUpObj(f, delay));
        }
    }

	public static void AddMessageEffect(string msg, Vector3 location, float delay = 0f, float scale=1f)
	{
		GardenGame game = GardenGame.Instance();
		GameObject f = GameObject.Instantiate(game.scoreTextPrefab.gameObject, location, game.scoreTextPrefab.transform.rotation);
		TextMesh tm = f.GetComponent<TextMesh>();
		tm.text = string.Empty + msg;
		f.SetActive(false);
		tm.transform.localScale = scale * game.scoreTextPrefab.transform.localScale;
		Instance().StartCoroutine(floatUpObj(f, delay));
	}

    public static GameObject PlayFX(GameObject prefab, Vector3 loc, float lifetime = 2.5f)
    {
        GameObject fx_instance = GameObject.Instantiate(prefab, loc, prefab.transform.rotation);
        GameObject.Destroy(fx_instance, lifetime);
        return fx_instance;
    }

    /// <summary>
    /// This instance is destroyed after 2.5 seconds, while SpawnPatternGlow leaves removal to the
    /// caller.
    /// </summary>
    public static void PlayPatternGlow(GameObject prefab, GamePiece piece)
    {
        GameObject fx_instance = GameObject.Instantiate(prefab, piece.transform.position, piece.transform.rotation);
        GameObject.Destroy(fx_instance, 2.5f);
    }

    public static GameObject SpawnPatternGlow(GameObject prefab, GamePiece piece)
    {
        return GameObject.Instantiate(prefab, piece.transform.position, piece.transform.rotation);
    }

    static IEnumerator floatUpObj(GameObject obj, float delay=0f)
    {
		Vector3 startPos = obj.transform.position;
		Vector3 targetPos = startPos + (Vector3.up * 2f);
        if(delay>0f)
            yield return new WaitForSeconds(delay);
        obj.SetActive(true);
        float totalT = 1f;
        float tLeft = totalT;
        while(tLeft > 0f)
        {
            tLeft = Mathf.Max(0f, tLeft - Time.deltaTime);
            float pct = (totalT - tLeft) / totalT;
            // The square root eases the motion out: at half the time, the text has covered about
            // 71% of the 2-unit rise.
            pct = Mathf.Sqrt(pct);
            obj.transform.position = Vector3.Lerp(startPos, targetPos, pct);
            yield return new WaitForEndOfFrame();
        }
        // Holds at the top for 0.2 seconds before the object is destroyed.
        yield return new WaitForSeconds(0.2f);
        GameObject.Destroy(obj);
    }

	public static IEnumerator InterpolateLightIntensity(Light l, float targetIntensity, float lerpTime)
	{
		float t = 0f;
		float startIntensity = l.intensity;
		while(t < lerpTime)
		{
			// Clamping t to lerpTime makes the last step land exactly on the target.
			t = Mathf.Min (lerpTime, t + Time.deltaTime);
			float pct = t / lerpTime;
			l.intensity = Mathf.SmoothStep(startIntensity, targetIntensity, pct);
			yield return null;
		}
	}

	public static IEnumerator InterpolateObjectPos(Vector3 startPos, Vector3 endPos, Transform obj, float moveTime, BoardHandler.FinishedMoveDelegate onFinished=null)
	{
		float time = 0f;
		while(time < moveTime)
		{
			// Stops quietly if the transform is destroyed mid-move; onFinished is then not called.
			if(!obj || !obj.gameObject)
				yield break;
			time = Mathf.Min(time + Time.deltaTime, moveTime);
			float pct = time / moveTime;
			obj.position = Vector3.Lerp(startPos, endPos, pct);
			yield return null;
		}
		if(onFinished != null)
			onFinished(obj.gameObject);
	}
}
