using UnityEngine;
public class HintArrow : MonoBehaviour
{
	public bool scheduledDeath = false;
	public bool loopy = false;

	private Transform parent;
	// Use this for initialization
	private void Start()
	{
		parent = transform;
		while (parent.parent)
		{
			parent = parent.parent;
		}
	}

	// Update is called once per frame
	private void Update()
	{

	}

	public void ArrowAnimEnd()
	{
		if (scheduledDeath)
		{
			Destroy(parent.gameObject);
		}
	}
}
